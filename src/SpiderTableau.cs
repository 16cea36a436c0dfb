/*
 * Drives one tableau pile of a Spider layout: it sets which cards may be dropped on it, flips
 * newly exposed cards face up, and marks which cards can be grabbed by turning on raycast blocking
 * only for the top same-suit descending face-up run. The map's removal and move events and the
 * card animation event reach it through subscriptions held while the component is enabled. After
 * an ace lands from a non-foundation pile it checks whether the top 13 cards form one grabbable
 * run, and if so raises MoveSetToFoundation with this pile's properties.
 */
using UnityEngine;
using System;

public class SpiderTableau : Pile {
    public static event Action<PileProperties> MoveSetToFoundation;

    void Start()
    {
        properties = new PileProperties(Card.PileType.tableau, index);    
    }

    void OnEnable(){
		Map.OnCardRemovedFromPile += OnCardRemoved;
		Map.OnCardMovedToPile += OnCardMoved;
		Card.OnCardFinishedAnimation += OnCardFinishedAnimating;
	}

	void OnDisable(){
		Map.OnCardRemovedFromPile -= OnCardRemoved;
		Map.OnCardMovedToPile -= OnCardMoved;
		Card.OnCardFinishedAnimation -= OnCardFinishedAnimating;
	}

	public override bool CanAcceptCard(Card theCard)
    {
        // Accepts onto an empty pile, from the stock, onto a face-down top card, onto a top card
        // exactly one rank higher, or an ace onto a two; suit is not checked here.
        return (GetTopCard() == null || theCard.pileType.type == Card.PileType.stock || ((!GetTopCard().GetComponent<Card>().isFaceUp) || ((int)GetTopCard().GetComponent<Card>().rank - (int)theCard.rank == 1) || ((GetTopCard().GetComponent<Card>().rank == Card.Rank.two) && (theCard.rank == Card.Rank.ace))));
    }

    void OnCardFinishedAnimating(PileProperties props){
        if (Matches(props))
        {
            iTween[] tweens = GetComponentsInChildren<iTween>();
            int numTweens = 0;
            for(int i = 0; i < tweens.Length; i++)
            {
                if(tweens[i].isRunning)
                    numTweens++;
            }

            // The count includes the tween that just finished, so one or fewer means the pile is
            // settled and non-animating cards can be snapped to their offsets.
            if(numTweens <= 1)
            {
                foreach(GameObject certainCard in GetMovableCards())
                {
                    if(certainCard.GetComponent<iTween>() == null || !certainCard.GetComponent<iTween>().isRunning)
                        certainCard.transform.localPosition = GetCurrentOffsetForIndex(certainCard.transform.GetSiblingIndex());
                }
            }
            else
            {
                // While other tweens still run, only the top card's depth is pushed forward, e.g.
                // 10 children gives z = -510, so it draws in front.
                if (GetTopCard().GetComponent<iTween>() == null || !GetTopCard().GetComponent<iTween>().isRunning)
                    GetTopCard().transform.localPosition = new Vector3(GetTopCard().transform.localPosition.x, GetTopCard().transform.localPosition.y, -500 - transform.childCount);
            }
        }
    }

    public override void OnCardRemoved(PileProperties props)
    {
        if (Matches(props) && GetTopCard() != null && !GetTopCard().GetComponent<Card>().isFaceUp)
        {
            GetTopCard().GetComponent<Card>().FlipCard();
        }

        UpdateCardAvailability();
    }

    public override void OnCardMoved(PileProperties origin, PileProperties destination)
    {
        if (Matches(destination))
        {
            if (GetTopCard() != null && !GetTopCard().GetComponent<Card>().isFaceUp)
                GetTopCard().GetComponent<Card>().FlipCard();

            // An ace on top can only close a run if the set was built here, so cards coming back
            // from a foundation are skipped.
            if (GetTopCard() != null && GetTopCard().GetComponent<Card>().rank == Card.Rank.ace && origin.type != Card.PileType.foundation)
                CheckForFinishedPile();
        }
    }

    void UpdateCardAvailability()
    {
        //Reset all cards
        if (transform.childCount == 0)
            return;

        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        // A single card skips the loop below, so the top card is enabled here on its own.
        transform.GetChild(transform.childCount - 1).GetComponent<CanvasGroup>().blocksRaycasts = true;

        if(transform.childCount > 1)
        {
            for(int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChild(i).GetComponent<CanvasGroup>().blocksRaycasts = true;
                if (i == 0)
                    return;

                // The walk stops at the first pair where the card beneath is not exactly one rank
                // higher, differs in suit, or either is face down; e.g. 9♠, 8♠, 7♥ leaves only 7♥
                // grabbable.
                if (((int)transform.GetChild(i).GetComponent<Card>().rank - (int)transform.GetChild(i - 1).GetComponent<Card>().rank != -1) 
                    || transform.GetChild(i).GetComponent<Card>().suit != transform.GetChild(i - 1).GetComponent<Card>().suit 
                    || transform.GetChild(i - 1).GetComponent<Card>().isFaceUp == false 
                    || transform.GetChild(i).GetComponent<Card>().isFaceUp == false)
                {
                    return;
                }
            }
        }
    }

    public override void AcceptCard(Card card, float time = 0, iTween.EaseType easing = iTween.EaseType.easeInOutSine)
    {
        if (card.isFaceUp == false)
        {
            card.FlipCard();
        }
        //Let Pile handle the rest
        base.AcceptCard(card, time, easing);
        // Availability is recomputed after the base class places the card, since the run on top
        // may have grown.
        UpdateCardAvailability();
    }

    void CheckForFinishedPile()
    {
        //We need at least 13 cards to make a set
        if(transform.childCount > 12)
        {
            for(int i = 0; i < 13; i++)
            {
                // Blocked raycasts among the top 13 mean the grabbable run is shorter, so no full
                // set exists.
                if (transform.GetChild(transform.childCount - 1 - i).GetComponent<CanvasGroup>().blocksRaycasts == false)
                    return;
            }
            //Else if all 13 cards are available:
            if (MoveSetToFoundation != null)
                MoveSetToFoundation(properties);
        }
    }
}
