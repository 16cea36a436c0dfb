/*
 * A base component for a card pile whose cards are its transform children, from child 0 at the
 * bottom to the last child at the top. Cards are laid out by adding up per-card steps. Each step
 * is scaled by the card's size and is the face-up or face-down step depending on the card beneath.
 * Cards are moved there through Card.SnapToObject. Drops from the UI event system go to
 * GameManager.ProcessDrop, and drags that start on the pile are passed to its first movable card.
 * While enabled, the pile hears Map's card events through virtual hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public abstract class Pile : MonoBehaviour, IDropHandler, IBeginDragHandler, IDragHandler {

    /// <summary>
    /// Steps are fractions of card width and height; z is applied without scaling.
    /// </summary>
    public Vector3 offsetsFaceUp, offsetsFaceDown;
    [SerializeField]
    public int index;
    [SerializeField]
    protected int cardsRequired = 0;
    /// <summary>
    /// Written onto each accepted card as its pileType; Matches compares against it to tell whether
    /// a dragged card already belongs here.
    /// </summary>
    protected PileProperties properties;
    [SerializeField, Header("Optional")]
    protected Image ColorOverlay;

    public abstract bool CanAcceptCard(Card theCard);

    /// <summary>
    /// Handlers are added only while enabled and removed in OnDisable, so an inactive pile gets no
    /// Map events.
    /// </summary>
    void OnEnable(){
        Map.OnCardRemovedFromPile += OnCardRemoved;
        Map.OnCardMovedToPile += OnCardMoved;
    }

    void OnDisable(){
        Map.OnCardRemovedFromPile -= OnCardRemoved;
        Map.OnCardMovedToPile -= OnCardMoved;
    }

    /// <summary>
    /// Places a card one step past the current top card. The step is the face-up one only when both
    /// the new card and the top card are face up; otherwise it is the face-down one, and an empty
    /// pile adds no step. Example: offsetsFaceUp (0, 0.3, 0), card height 150, three face-up cards:
    /// GetCurrentOffset gives (0, -90, 0), the step is (0, 45, 0), so the card goes to (0, -135,
    /// 0).
    /// </summary>
    public virtual void AcceptCard(Card card, float time = 0f, iTween.EaseType easing = iTween.EaseType.linear){
        card.pileType = properties;//Update cards pile type
        Vector3 FaceUpOffsetAccepting = new Vector3(card.GetSize().x * offsetsFaceUp.x, card.GetSize().y * offsetsFaceUp.y, offsetsFaceUp.z);
        Vector3 FaceDownOffsetAccepting = new Vector3(card.GetSize().x * offsetsFaceDown.x, card.GetSize().y * offsetsFaceDown.y, offsetsFaceDown.z);
        Vector3 Offsets = Vector3.zero;

        if (GetTopCard() != null) {
            Offsets = card.isFaceUp && GetTopCard().GetComponent<Card>().isFaceUp ? FaceUpOffsetAccepting : FaceDownOffsetAccepting;
        }
        card.SnapToObject(transform, GetCurrentOffset() - Offsets, time, easing,-500 - transform.childCount);
    }

    public virtual void OnCardRemoved(PileProperties props){}

    public virtual void OnCardMoved(PileProperties origin, PileProperties destination){}

    //Add reusable functions
    public virtual int GetCardsRequired(){
        return cardsRequired;
    }

    public bool Matches(PileProperties theProperties){
        return properties.Equals(theProperties);
    }

    //Offsets in case Pile needs to offset cards by automatic amount
    protected virtual Vector3 GetCurrentOffset(){
        // The sum gives the offset of the current last child. Child 0 adds nothing, and each later
        // child subtracts the step picked by the card below it, scaled by its own size. Callers
        // subtract one more step to place a new card, and an empty pile gives zero.
        Vector3 currentOffset = Vector3.zero;
        //Loop through every currently attached card and calculate the offset needed for new card
        for (int i = 0; i < transform.childCount; i++) {
            Vector3 direction = offsetsFaceDown;
            if(i != 0 && transform.GetChild(i-1).GetComponent<Card>().isFaceUp){
                direction = offsetsFaceUp;
            }else if(i == 0){
                direction = Vector3.zero;
            }else{
                direction = offsetsFaceDown;
            }

            currentOffset -= new Vector3(direction.x * transform.GetChild(i).GetComponent<Card>().GetSize().x, direction.y * transform.GetChild(i).GetComponent<Card>().GetSize().y, direction.z);
        }

        return currentOffset;
    }

    /// <summary>
    /// Same sum as GetCurrentOffset, stopped at the given child, so it gives that child's own
    /// offset. The index must lie between 0 and childCount - 1 because every child up to it is
    /// read.
    /// </summary>
    protected virtual Vector3 GetCurrentOffsetForIndex(int index){
        Vector3 currentOffset = Vector3.zero;
        //Loop through every currently attached card and calculate the offset needed for new card
        for (int i = 0; i < index+1; i++) {
            Vector3 direction = offsetsFaceDown;
            if(i != 0 && transform.GetChild(i-1).GetComponent<Card>().isFaceUp){
                direction = offsetsFaceUp;
            }else if(i == 0){
                direction = Vector3.zero;
            }else{
                direction = offsetsFaceDown;
            }

            currentOffset -= new Vector3(direction.x * transform.GetChild(i).GetComponent<Card>().GetSize().x, direction.y * transform.GetChild(i).GetComponent<Card>().GetSize().y, direction.z);
        }

        return currentOffset;
    }

    /// <summary>
    /// Moves every child at once to its computed slot; each slot adds up all cards below it again.
    /// </summary>
    public virtual void RecalculateOffsets(){
        for(int i=0; i<transform.childCount;i++){
            transform.GetChild(i).GetComponent<Card>().SnapToObject(transform,GetCurrentOffsetForIndex(i),0f,iTween.EaseType.linear,-500f);
        }
    }

    /// <summary>
    /// Places cards by their position in the array, not by the pile's children. Card i goes i steps
    /// from the origin, using the face-up step if the previous array card is face up. Example: i =
    /// 2, offsetsFaceUp.y 0.3, height 150 gives y = -90. On a Deck pile the cards are staggered by
    /// 0.3 + 0.05 * i seconds; other piles move them at once.
    /// </summary>
    public virtual void SnapCardsAnimated(GameObject[] cards, bool shouldReverseOrder = false)
    {
        if (cards == null) {
            return;
        }
        if(shouldReverseOrder){
            Array.Reverse(cards);   //When dropping a stack of cards, they are in an array in reversed order
        }

        for (int i = 0; i < cards.Length; i++) {
            Vector3 direction =  offsetsFaceDown;

            if(i != 0 && cards[i-1].GetComponent<Card>().isFaceUp){
                direction = offsetsFaceUp;
            }

            direction = new Vector3(direction.x * cards[i].GetComponent<Card>().GetSize().x * -i, direction.y * cards[i].GetComponent<Card>().GetSize().y * -i, direction.z * -i);
            //Snap them
            cards[i].GetComponent<Card>().SnapToObject(transform, direction, properties.type == DeckInfo.Deck ? (0.05f*i) + 0.3f : 0f, iTween.EaseType.linear,direction.z);
        }
    }

	/// <summary>
	/// Puts each card one step past the top card, with the step chosen by comparing the two.
	/// GetTopCard and GetCurrentOffset are read again for every card, and z becomes the offset's z
	/// minus childCount * 0.01. SnapCardsTweened does the same with a time and easing.
	/// </summary>
	public virtual void SnapCardsInstant(GameObject[] cards, bool shouldReverseOrder = false) {
		if (cards == null) {
			return;
		}
		if (shouldReverseOrder) {
			Array.Reverse (cards);   //When dropping a stack of cards, they are in an array in reversed order
		}

		for (int i = 0; i < cards.Length; i++) {
			Vector3 direction = Vector3.zero;
			if (GetTopCard () != null) {
				direction = cards [i].GetComponent<Card> ().isFaceUp && GetTopCard ().GetComponent<Card> ().isFaceUp ? offsetsFaceUp : offsetsFaceDown;
			}
			direction = new Vector3 (direction.x * cards [i].GetComponent<Card> ().GetSize ().x, direction.y * cards [i].GetComponent<Card> ().GetSize ().y, transform.childCount * 0.01f);
			//Snap them
			cards [i].GetComponent<Card> ().SnapToObject (transform, GetCurrentOffset() - direction, 0f, iTween.EaseType.linear, -500f);
		}
	}

    public virtual void SnapCardsTweened(GameObject[] cards, float time, iTween.EaseType easing, bool shouldReverseOrder = false) {
        if (cards == null) {
            return;
        }
        if(shouldReverseOrder){
            Array.Reverse(cards);   //When dropping a stack of cards, they are in an array in reversed order
        }
        for (int i = 0; i < cards.Length; i++)
        {
            Vector3 direction = Vector3.zero;
            if (GetTopCard() != null) {
                direction = cards[i].GetComponent<Card>().isFaceUp && GetTopCard().GetComponent<Card>().isFaceUp ? offsetsFaceUp : offsetsFaceDown;
            }
            direction = new Vector3(direction.x * cards[i].GetComponent<Card>().GetSize().x, direction.y * cards[i].GetComponent<Card>().GetSize().y, transform.childCount * 0.01f);
            //Snap  them
            cards[i].GetComponent<Card>().SnapToObject(transform, GetCurrentOffset() - direction, time, easing, -500f);
        }
    }

    public Card GetCardAtPosition(int index){
        if (index >= transform.childCount || index < 0) {
            return null;
        }
        return transform.GetChild(index).GetComponent<Card>();
    }

    //Override to remove entirely
    public virtual GameObject GetTopCard(){
        if (transform.childCount == 0) {
            return null;
        }
        return transform.GetChild(transform.childCount-1).gameObject;
    }

    //Override to return only cards that pass a certain condition
    public virtual GameObject[] GetTopCards(int amount){
        // Returns cards from the top down, so element 0 is the top card. The amount is capped at
        // childCount and must not be negative. An empty pile gives null rather than an empty
        // array, and GetAllCards inherits both rules.
        if (transform.childCount == 0) {
            return null;
        }

        int max = amount > transform.childCount ? transform.childCount : amount;

        GameObject[] cards = new GameObject[max];
        for (int i = 0; i < cards.Length; i++) {
            cards [i] = transform.GetChild (transform.childCount-1-i).gameObject;
        }
        return cards;
    }

    //Get All Cards
    public GameObject[] GetAllCards(){
        return GetTopCards(transform.childCount);
    }

    /// <summary>
    /// Collects cards in bottom-to-top order whose CanvasGroup still blocks raycasts; after
    /// EnableTopCard only the top card qualifies.
    /// </summary>
    public List<GameObject> GetMovableCards(){
        List<GameObject> movable = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).GetComponent<Card>() != null && transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts) {
                movable.Add(transform.GetChild(i).gameObject);
            }
        }
        return movable;
    }

    public virtual int GetCurrentNumberOfCards(){
        return transform.childCount;
    }

    public virtual int GetCardPosition(int cardIndex){
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild (i) != null && transform.GetChild (i).GetComponent<Card> ().index == cardIndex) {
                return i;
            }
        }
        return -1;
    }
    
    public void SetHighlightActive(bool active, Color overlayColor){
        ColorOverlay.enabled = active;
        ColorOverlay.color = overlayColor;
    }
    
    //Make sure no cards are covering the top card
    public void EnableTopCard(){
        // Only the last child keeps blocksRaycasts, so the cards beneath neither take clicks nor
        // count as movable.
        for (int i = 0; i < GetCurrentNumberOfCards(); i++) {
            GetCardAtPosition (i).GetComponent<CanvasGroup>().blocksRaycasts = i == GetCurrentNumberOfCards () - 1;
        }
    }
    
    #region Event handlers
    /// <summary>
    /// Acts only when the dragged object is a card whose pileType differs from this pile, so
    /// dropping a card back on its own pile does nothing.
    /// </summary>
    public void OnDrop(PointerEventData eventData) {
		if (GameManager.itemBeingDragged != null && GameManager.itemBeingDragged.GetComponent<Card> () != null && !Matches (GameManager.itemBeingDragged.GetComponent<Card> ().pileType)) {
            //Move card to pile
            GameManager.Instance.ProcessDrop(GameManager.itemBeingDragged.GetComponent<Card>(), properties);
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        TryDragMovableCards(eventData);
    }

    /// <summary>
    /// Kept even though empty: the input module picks the drag target by looking for an
    /// IDragHandler, so without it OnBeginDrag would not reach this pile.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {}

    /// <summary>
    /// Lets a drag that starts on the pile pick up a card. This happens only when nothing is
    /// already being dragged. The pointer is turned into the local space of the pile's parent. If
    /// it lies above the local y of the lowest movable card, that card becomes the drag target and
    /// its own OnBeginDrag runs.
    /// </summary>
    public void TryDragMovableCards(PointerEventData eventData){
        if (GameManager.itemBeingDragged == null && GetMovableCards().Count > 0) {
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>().parent.GetComponent<RectTransform>(),eventData.position,eventData.pressEventCamera,out localPoint);
            if (localPoint.y > GetMovableCards()[0].transform.localPosition.y) {
                eventData.pointerDrag = GetMovableCards()[0];
                GetMovableCards()[0].GetComponent<Card>().OnBeginDrag(eventData);
            }
        }
    }
    #endregion
}
