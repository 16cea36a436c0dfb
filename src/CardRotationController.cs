/*
 * Keeps a card's Front and Back faces aligned every frame, in edit mode too, and shows only the
 * face the card's rotation points toward.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CardRotationController : MonoBehaviour {
	public RectTransform Front, Back;

	RectTransform cardRectTransform;

	// Use this for initialization
	void Start () {
		cardRectTransform = GetComponent<RectTransform>();
	}

	// Update is called once per frame
	void Update () {
		if(Front == null || Back == null) {
			return;
		}

		Front.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		if(Front != Back) {
			Back.anchoredPosition = Front.anchoredPosition;
			Back.transform.localScale = new Vector3(Front.transform.localScale.x, Front.transform.localScale.y, Front.transform.localScale.z);
			Back.sizeDelta = Front.sizeDelta;
			// Back copies Front's placement and is turned half a turn about Y, so it faces the
			// other way.
			Back.localRotation = Front.localRotation * Quaternion.Euler(0, -180, 0);
		}
		Back.gameObject.SetActive(!IsFaceUp());
		Front.gameObject.SetActive(IsFaceUp());
	}

	public bool IsFaceUp(){
		if(cardRectTransform == null) {
			cardRectTransform = GetComponent<RectTransform>();
		}
		// Y rotation 0 gives forward (0,0,1) and a dot of 1, face up; -180 gives -1, face down;
		// edge-on at 90 gives 0 and counts as face down.
		return Vector3.Dot(Vector3.forward, cardRectTransform.forward) > 0;
	}
}
