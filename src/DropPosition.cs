/*
 * Drop target that accepts the dragged object only when it carries cards nested beneath it, places
 * it at snapOffset under this transform and reports it to GameManager as a card press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropPosition : MonoBehaviour, IDropHandler {
	public Vector2 snapOffset;

	public void OnDrop(PointerEventData eventData) {
		if (GetNumberOfChildCards(GameManager.itemBeingDragged) > 0) {
			GameManager.itemBeingDragged.transform.SetParent(transform);
			GameManager.itemBeingDragged.transform.localPosition = snapOffset;
			GameManager.Instance.OnCardButtonPressed(GameManager.itemBeingDragged.GetComponent<Card>());
		}
	}

	/// <summary>
	/// Counts Card children recursively, descending only through children that have a Card; a lone
	/// card gives 0.
	/// </summary>
	private int GetNumberOfChildCards(GameObject go) {
		int number = 0;
		foreach (Transform child in go.transform) {
			if (child.GetComponent<Card>()) {
				number++;
				number += GetNumberOfChildCards(child.gameObject);
			}
		}
		return number;
	}
}
