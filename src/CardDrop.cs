/*
 * Drop zone on a card that passes the dragged card to GameManager.ProcessDrop; DropActive switches
 * the zone's Image and the parent GraphicRaycaster together, so an inactive zone catches no
 * pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardDrop : MonoBehaviour, IDropHandler {
	private bool dropActive = true;

	public bool DropActive {
		get {
			return dropActive;
		}
		set {
			this.GetComponent<Image>().enabled = value;
			this.GetComponentInParent<GraphicRaycaster>().enabled = value;
			dropActive = value;
		}
	}
	public void OnDrop(PointerEventData eventData) {
		if (this.DropActive) {
			if (GameManager.itemBeingDragged != null) {
				// Drops coming from the dragged card's own pile are ignored.
				if (!this.GetComponentInParent<Card>().pileType.Equals(GameManager.itemBeingDragged.GetComponent<Card>().pileType)) {
					GameManager.Instance.ProcessDrop(GameManager.itemBeingDragged.GetComponent<Card>(), this.GetComponentInParent<Card>());
				}
			}
		}
	}
}
