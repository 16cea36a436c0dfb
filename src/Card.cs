/*
 * Represents one playing card in a uGUI canvas. It shows rank, suit and themed art taken from
 * AssetsManager and SettingsManager, and rebuilds that art and its label layout whenever
 * GameManager or AssetsManager raise size, font or asset events. It moves between piles with
 * iTween. Facing is stored purely in the transform's Y rotation, which CardRotationController
 * reads to decide which side is visible. A drag lifts this card together with every later sibling
 * in its pile into GameManager.DraggedCardsRoot; OnEndDrag then either tweens the group back or
 * settles it under whatever parent a drop gave it, and clears the shared
 * GameManager.itemBeingDragged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Card : MonoBehaviour, IEndDragHandler, IBeginDragHandler, IDragHandler {

	/// <summary>
	/// Raised with the card's pile only when a timed SnapToObject tween completes; instant snaps
	/// with time 0 or less do not raise it.
	/// </summary>
	public static Action<PileProperties> OnCardFinishedAnimation;
	/// <summary>
	/// Raised at the start of every OnBeginDrag, even when another drag is already recorded in
	/// GameManager.itemBeingDragged.
	/// </summary>
	public static Action<Card> OnCardIsDragged;
	/// <summary>
	/// Raised at the start of every OnEndDrag, whether or not a drop moved the card.
	/// </summary>
	public static Action<Card> OnCardCanceled;

	public Suit suit;
	public Rank rank;

	public Image backImage;
	public Image frontImage;
	public Image suitImage;
	public Text rankLabel;
	/// <summary>
	/// Enabled only for tens; its anchored position is derived from the first label's position in
	/// UpdateFont.
	/// </summary>
	public Text rankLabel2;
	public Image hintOverlay;
	public Image styleOverlay;
	public Image colliderImage;

	public Color hintSource;
	public Color hintDestination;

	public int TriggersLeftBeforeFlip = 2;

	public PileProperties pileType;

	/// <summary>
	/// Creation order set by DeckGenerator; Deck sorts by it to restore a known order before
	/// reshuffling, and looks cards up by it.
	/// </summary>
	public int index;

	/// <summary>
	/// Reading asks CardRotationController, which tests the world forward direction; writing sets
	/// the local Y rotation to 0 for face up or -180 for face down and keeps X and Z.
	/// </summary>
	public bool isFaceUp {
		get {
			if(rotationController == null) {
				rotationController = GetComponent<CardRotationController>();
			}
			return rotationController.IsFaceUp();
		}
		set {
			if(rectTransform == null) {
				rectTransform = GetComponent<RectTransform>();
			}
			rectTransform.localRotation = value ? 
				Quaternion.Euler(new Vector3(rectTransform.localEulerAngles.x, 0, rectTransform.localEulerAngles.z)) : 
				Quaternion.Euler(new Vector3(rectTransform.localEulerAngles.x, -180, rectTransform.localEulerAngles.z));
		}
	}

	private RectTransform rectTransform;
	private CardRotationController rotationController;

	/// <summary>
	/// Final local position of the current or last move; OnReachedDestination and
	/// SnapToCurrentTarget restore it because a timed move runs at a raised z.
	/// </summary>
	public Vector3 targetTweenPosition;

	/// <summary>
	/// Parent at drag start; OnEndDrag compares against it to tell whether a drop reparented the
	/// card.
	/// </summary>
	private Transform theParent;

	/// <summary>
	/// World position at drag start; after a successful drop it is overwritten with the new resting
	/// world position so the children can be laid out from it.
	/// </summary>
	private Vector3 oldPosition;
	/// <summary>
	/// Cards stacked above this one that travel with it during a drag; filled in OnBeginDrag and
	/// cleared in OnEndDrag.
	/// </summary>
	private List<GameObject> childCards;

	public enum Suit {
		Clubs,
		Diamonds,
		Hearts,
		Spades,
		endOfEnum
	}

	/// <summary>
	/// Values run from ace at 0 to king at 12, so rank + 1 is the printed number and IsHigher
	/// treats ace as lowest.
	/// </summary>
	public enum Rank {
		ace,
		two,
		three,
		four,
		five,
		six,
		seven,
		eight,
		nine,
		ten,
		jack,
		queen,
		king,
		endOfEnum
	}

	[Serializable]
	public enum PileType {
		tableau,
		stock,
		foundation,
		draw,
		/// <summary>
		/// Deck.ShuffleWithSeed gives this value to cards not yet placed in any pile.
		/// </summary>
		endOfEnum
	}

	void Start() {
		InitCard();
		ResetCard();
	}

	/// <summary>
	/// The card size is applied and the card redrawn on every enable; the three subscriptions are
	/// removed again in OnDisable.
	/// </summary>
	void OnEnable() {
		AssetsManager.OnAssetChanged += AssetsManager_OnAssetChanged;
		GameManager.OnCardSizeChange += ResizeCard;
		GameManager.OnCardFontChange += UpdateCardGraphics;

		ResizeCard(GameManager.Instance.currentCardSize);
		ResetCard();
	}

	void OnDisable() {
		AssetsManager.OnAssetChanged -= AssetsManager_OnAssetChanged;
		GameManager.OnCardSizeChange -= ResizeCard;
		GameManager.OnCardFontChange -= UpdateCardGraphics;
	}

	void OnDestroy() {
		GameManager.OnCardSizeChange -= ResizeCard;
	}

	void AssetsManager_OnAssetChanged(AssetType type, string name) {
		UpdateCardGraphics();
	}

	void GameManager_OnCardsFaceUp(bool isOn) {
		if (isOn) {
			this.backImage.sprite = this.suitImage.sprite;
		} else {
			UpdateCardGraphics();
		}
	}

	/// <summary>
	/// The labels are re-laid out after a resize because their size and offsets are fractions of
	/// the card size.
	/// </summary>
	void ResizeCard(Vector2 newSize) {
		if(rectTransform == null) {
			rectTransform = GetComponent<RectTransform>();
		}

		rectTransform.sizeDelta = newSize;

		UpdateFont();
	}

	/// <summary>
	/// Back art comes from slot 0 of the current CardBack asset; slot 1, when present, also
	/// replaces the front face. The style overlay is hidden when the current style has no sprite.
	/// </summary>
	void UpdateCardGraphics() {
		if (AssetsManager.Instance.Assets == null) {
			return;
		}
		this.backImage.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.CardBack, AssetsManager.Instance.Assets.CurrentCardBack, 0);
		if (AssetsManager.Instance.GetTextureAsset(AssetType.CardBack, AssetsManager.Instance.Assets.CurrentCardBack, 1) != null) {
			this.frontImage.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.CardBack, AssetsManager.Instance.Assets.CurrentCardBack, 1);
		}
		this.styleOverlay.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.CardStyle, AssetsManager.Instance.Assets.CurrentCardStyle, 0);
		this.styleOverlay.enabled = this.styleOverlay.sprite != null;

		UpdateFont();
	}

	/// <summary>
	/// Does nothing until assets are loaded. Label layout is applied only once settings exist.
	/// Example: a 140 x 200 card gives xPos 28 and yPos -32.
	/// </summary>
	void UpdateFont() {
		if (AssetsManager.Instance.Assets == null) {
			return;
		}
		rankLabel.font = AssetsManager.Instance.GetFontAsset(AssetsManager.Instance.Assets.CurrentCardFont, 0);
		rankLabel2.font = AssetsManager.Instance.GetFontAsset(AssetsManager.Instance.Assets.CurrentCardFont, 0);

		// Layout needs FontSize from the settings, so until settings exist only the fonts change.
		if (SettingsManager.Instance.CurrentSettings != null)
		{
			// Both labels span the full card width; height is the FontSize fraction of card
			// height, so 200 high with FontSize 0.2 gives 40.
			rankLabel.rectTransform.sizeDelta = new Vector2(rectTransform.offsetMax.x - rectTransform.offsetMin.x, GetRankLabelSize());
			rankLabel2.rectTransform.sizeDelta = new Vector2(rectTransform.offsetMax.x - rectTransform.offsetMin.x, GetRankLabelSize());

			// Extra rightward nudge for the second label as a fraction of card width; fonts not
			// listed get none.
			float shiftFactor = 0f;
			switch(rankLabel.font.name) {
				case "HelveticaNeueLTStd-Roman":
					shiftFactor = 0.03f;
					break;
				case "Cochin":
					shiftFactor = 0.03f;
					break;
				case "Marker Felt":
					shiftFactor = 0.02f;
					break;
				case "AmericanTypewriter":
					shiftFactor = 0.02f;
					break;
			}

			float xPos = (rectTransform.offsetMax.x - rectTransform.offsetMin.x) * 0.2f;
			float yPos = -((rectTransform.offsetMax.y - rectTransform.offsetMin.y) * 0.16f);

			// For tens the first label moves left to make room: 28 becomes 16.8 on a card 140
			// wide.
			if (rankLabel2.enabled) {
				xPos *= 0.6f;
			}

			rankLabel.rectTransform.anchoredPosition = new Vector2(xPos, yPos);
			// The second label sits at width times shiftFactor plus 1.6 times xPos on the same
			// row; for a ten 140 wide with shiftFactor 0.03, that is 4.2 + 26.88 = 31.08.
			rankLabel2.rectTransform.anchoredPosition = new Vector2((rectTransform.offsetMax.x - rectTransform.offsetMin.x) * shiftFactor + (xPos * 1.6f), rankLabel.rectTransform.anchoredPosition.y);
		}
	}

	/// <summary>
	/// Needs SettingsManager.Instance.CurrentSettings, which UpdateFont checks before calling this.
	/// </summary>
	float GetRankLabelSize() {
		var cardHeight = rectTransform.offsetMax.y - rectTransform.offsetMin.y;
		return cardHeight * SettingsManager.Instance.CurrentSettings.FontSize;
	}

	/// <summary>
	/// Returns 1 when settings are missing or the font is not listed.
	/// </summary>
	float GetFontFactor() {
		float fontFactor = 1;
		if (SettingsManager.Instance.CurrentSettings != null) {
			switch(rankLabel.font.name) {
				case "Helvetica":
					fontFactor = 1;
					break;
				case "Cochin":
					fontFactor = 1.1f;
					break;
				case "Handwritten":
					fontFactor = 1.5f;
					break;
				case "Typewriter":
					fontFactor = 1.1f;
					break;
			}
		}
		return fontFactor;
	}

	/// <summary>
	/// Returns 0 when settings are missing or the font is not listed.
	/// </summary>
	float GetFontSpacing() {
		float fontSpacing = 0;
		if (SettingsManager.Instance.CurrentSettings != null) {
			switch(rankLabel.font.name) {
				case "Helvetica":
					fontSpacing = -20;
					break;
				case "Cochin":
					fontSpacing = -10;
					break;
				case "Handwritten":
					fontSpacing = -30;
					break;
				case "Typewriter":
					fontSpacing = -15;
					break;
			}
		}
		return fontSpacing;
	}

	/// <summary>
	/// Height adds label height times 0.45 divided by 0.16: 200 high with a 40 label gives 200 + 18
	/// / 0.16 = 312.5.
	/// </summary>
	public Vector3 GetSize() {
		float labelSize = GetRankLabelSize() * 0.45f;
		return new Vector3(rectTransform.offsetMax.x - rectTransform.offsetMin.x, (rectTransform.offsetMax.y - rectTransform.offsetMin.y) + labelSize / 0.16f, 0);
	}

	/// <summary>
	/// Aces and face cards have their own front art; all numbered ranks share "Generic", and the
	/// suit picks the texture index within it.
	/// </summary>
	public static string GetAssetNameForRank(Rank rank) {
		switch (rank) {
			case Rank.jack:
				return "Jack";
			case Rank.queen:
				return "Queen";
			case Rank.king:
				return "King";
			case Rank.ace:
				return "Ace";
		}

		return "Generic";
	}

	/// <summary>
	/// DeckGenerator calls this before setting rank and suit, so ResetCard must follow to show
	/// them.
	/// </summary>
	public void InitCard() {
		rectTransform = GetComponent<RectTransform>();
		rotationController = GetComponent<CardRotationController>();
		UpdateCardGraphics();
		theParent = transform.parent;
		childCards = new List<GameObject>();
	}

	/// <summary>
	/// Redraws everything that depends on rank and suit, in order: label colour, label text, front
	/// art, then graphics and size.
	/// </summary>
	public void ResetCard() {
		if (suit == Suit.Diamonds || suit == Suit.Hearts) {
			rankLabel.color = Color.red;
			rankLabel2.color = Color.red;
		} else {
			rankLabel.color = Color.black;
			rankLabel2.color = Color.black;
		}

		if (rank == Rank.ace) {
			rankLabel.text = "A";
		} else if (rank == Rank.jack) {
			rankLabel.text = "J";
		} else if (rank == Rank.queen) {
			rankLabel.text = "Q";
		} else if (rank == Rank.king) {
			rankLabel.text = "K";
		} else if (rank == Rank.ten) {
			// A ten shows "1" here and turns on rankLabel2 below, laid out beside it by
			// UpdateFont.
			rankLabel.text = "1";
		} else {
			// Other numbers print rank + 1: two (1) shows "2", nine (8) shows "9".
			rankLabel.text = ((int)(rank + 1)).ToString();
		}

		rankLabel2.enabled = rank == Rank.ten;

		// The suit is the texture index within the rank's asset, from Clubs 0 to Spades 3.
		this.suitImage.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.CardFrontPiece, GetAssetNameForRank(rank), (int)suit);

		UpdateCardGraphics();
		ResizeCard(GameManager.Instance.currentCardSize);
	}

	public void ToggleExtendedCollider(bool isActive) {
		colliderImage.enabled = isActive;
	}

	public void UpdateBackRendering() {
		// In the stock only the last sibling, the top card, shows its back; every card under it
		// draws no back.
		bool hide = pileType.type == PileType.stock && transform.GetSiblingIndex() != (transform.parent.childCount - 1);
		backImage.enabled = !hide;
	}

	public void SetHighlightActive(bool active, Color overlayColor) {
		hintOverlay.enabled = active;
		hintOverlay.color = overlayColor;
	}

	public void FlipCard() {
		// isFaceUp is read again after the rotation change, so a card just turned face up blocks
		// raycasts and one turned face down lets them pass.
		var targetRotation = isFaceUp ? new Vector3(0f, -180f, 0f) : new Vector3(0f, 0f, 0f);
		transform.localRotation = Quaternion.Euler(targetRotation);
		GetComponent<CanvasGroup>().blocksRaycasts = isFaceUp;
	}

	public void FlipCard(string funcCallback, GameObject callbackTarget) {
		var targetRotation = isFaceUp ? new Vector3(0f, -180f, 0f) : new Vector3(0f, 0f, 0f);
		// A time of 0 applies the rotation without a visible spin; funcCallback is sent by name to
		// callbackTarget when it ends.
		iTween.RotateTo(gameObject, iTween.Hash("islocal", true, "rotation", targetRotation, "time", 0.0f, "easetype", iTween.EaseType.easeInElastic, "onComplete", funcCallback, "onCompleteTarget", callbackTarget));
	}

	/// <summary>
	/// Ends a running move at its destination so a drag starts from where the card was heading, not
	/// from mid-flight; OnCardFinishedAnimation is not raised here.
	/// </summary>
	public void SnapToCurrentTarget() {
		if (GetComponent<iTween>() != null) {
			transform.localPosition = targetTweenPosition;
			iTween.Stop(gameObject);
		}
	}

	/// <summary>
	/// Reparents while keeping the world position, then places the card at once or tweens it. With
	/// time 0.2 and the default zDistance it moves toward localPosition at z -500, and
	/// OnReachedDestination then restores the stored z.
	/// </summary>
	public void SnapToObject(Transform newParent, Vector3 localPosition, float time, iTween.EaseType easing = iTween.EaseType.linear, float zDistance = -500) {
		targetTweenPosition = localPosition;
		if (this.transform.parent != newParent) {
			this.transform.SetParent(newParent, true);
		}
		if (time <= 0) {
			transform.localPosition = targetTweenPosition;
			UpdateBackRendering();
		} else {
			localPosition.z = zDistance;
			iTween.MoveTo(gameObject, iTween.Hash("islocal", true, "position", localPosition, "time", time, "easetype", easing, "onComplete", "OnReachedDestination"));
		}
	}

	/// <summary>
	/// Invoked by name through iTween's onComplete.
	/// </summary>
	void OnReachedDestination() {
		transform.localPosition = targetTweenPosition;
		UpdateBackRendering();

		if (OnCardFinishedAnimation != null) {
			OnCardFinishedAnimation(pileType);
		}
	}

	#region interactions

	public bool IsHigher(Card anotherCard) {
		return rank > anotherCard.rank;
	}

	public bool HasSameRank(Card anotherCard) {
		return rank == anotherCard.rank;
	}

	public bool HasSameSuit(Card anotherCard) {
		return suit == anotherCard.suit;
	}

	public void OnTap() {
		GameManager.Instance.OnCardButtonPressed(this);
	}

	#endregion

	/// <summary>
	/// Moves the recorded dragged object, not necessarily this card, to the pointer converted into
	/// this card's parent space, raised by half the card height and set to z -100.
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
		Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			this.GetComponent<RectTransform>().parent.GetComponent<RectTransform>(),
			eventData.position,
			eventData.pressEventCamera,
			out pos);

		GameManager.itemBeingDragged.GetComponent<RectTransform>().localPosition =
			new Vector3(pos.x, pos.y + 0.5f * (this.GetComponent<RectTransform>().offsetMax.y - this.GetComponent<RectTransform>().offsetMin.y), -100);
	}

	public void OnBeginDrag(PointerEventData eventData) {
		if (OnCardIsDragged != null) {
			OnCardIsDragged(this);
		}

		// Only the first begin-drag sets up the group; while itemBeingDragged is already set, the
		// card is only repositioned.
		if (GameManager.itemBeingDragged == null) {
			GameManager.itemBeingDragged = eventData.pointerDrag;
			SnapToCurrentTarget();
			theParent = transform.parent;
			this.oldPosition = transform.position;

			// Every later sibling counts as stacked on this card: in a pile of five, dragging the
			// third takes the fourth and fifth.
			if (transform.GetSiblingIndex() + 1 < transform.parent.childCount) {
				for (int i = transform.GetSiblingIndex() + 1; i < transform.parent.childCount; i++) {
					childCards.Add(transform.parent.GetChild(i).gameObject);
				}
			}

			foreach (GameObject card in childCards) {
				card.transform.SetParent(this.transform, true);
				// Turning off their raycasters keeps cards in the dragged group from receiving the
				// drop themselves.
				card.GetComponent<GraphicRaycaster>().enabled = false;
				iTween.Stop(card);
			}

			// Moved under DraggedCardsRoot and made the last sibling so the group draws above
			// every pile.
			GameManager.itemBeingDragged.transform.SetParent(GameManager.Instance.DraggedCardsRoot.transform, true);
			GameManager.itemBeingDragged.transform.SetAsLastSibling();
		}

		Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			this.GetComponent<RectTransform>().parent.GetComponent<RectTransform>(),
			eventData.pressPosition,
			eventData.pressEventCamera,
			out pos);

		this.GetComponent<RectTransform>().localPosition =
			new Vector3(pos.x, pos.y + 0.5f * (this.GetComponent<RectTransform>().offsetMax.y - this.GetComponent<RectTransform>().offsetMin.y), -100);

		// Letting raycasts through is what lets drop targets under the card receive OnDrop.
		this.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (OnCardCanceled != null) {
			OnCardCanceled(this);
		}

		this.GetComponent<CanvasGroup>().blocksRaycasts = true;

		// An unchanged parent, or one still under DraggedCardsRoot, means no drop kept the card,
		// so it tweens back to where the drag began unless a move is already running.
		if (theParent == GameManager.itemBeingDragged.transform.parent || GameManager.itemBeingDragged.transform.parent == GameManager.Instance.DraggedCardsRoot.transform) {
			if (GetComponent<iTween>() == null) {
				SnapToObject(theParent, theParent.InverseTransformPoint(oldPosition), 0.2f);
			}
		} else {
			// The drop reparented the card, so its resting world position is recorded, using the
			// tween target if it is still moving.
			oldPosition = GetComponent<iTween>() != null ? transform.parent.TransformPoint(targetTweenPosition) : transform.position;
		}

		if (GameManager.itemBeingDragged.transform.childCount != 0) {
			for (int i = 0; i < childCards.Count; i++) {
				if (childCards[i].transform.parent == GameManager.itemBeingDragged.transform) {
					if (childCards[i].transform.parent != transform.parent) {
						// Each child keeps its offset from this card: its local position plus this
						// card's new position in the new parent.
						childCards[i].GetComponent<Card>().SnapToObject(transform.parent, childCards[i].transform.localPosition + transform.parent.InverseTransformPoint(oldPosition), 0.2f);
					}
					// Sibling order follows this card so the stack order, and
					// UpdateBackRendering's top-card test, are kept.
					childCards[i].transform.SetSiblingIndex(transform.GetSiblingIndex() + i + 1);
				}
				// Raycasters come back only for cards whose drop zone is active.
				if (childCards[i].GetComponentInChildren<CardDrop>().DropActive) {
					childCards[i].GetComponent<GraphicRaycaster>().enabled = true;
				}
			}
		}

		// Clearing itemBeingDragged lets the next OnBeginDrag set up a new group.
		childCards.Clear();
		GameManager.itemBeingDragged = null;
	}
}
