/*
 * Defines the stock pile, which never accepts a dropped card. After a card is taken from it, and
 * after cards are snapped onto it either animated or instantly, it asks the affected cards to
 * refresh their back rendering, so the stack's look follows its contents.
 */
using UnityEngine;

public class Stock : Pile {
    void Start()
    {
        properties = new PileProperties(Card.PileType.stock, index);
    }

    public override bool CanAcceptCard(Card theCard)
    {
        // Cards only leave the stock; nothing is dropped onto it.
        return false;
    }

    public override void OnCardRemoved(PileProperties props)
    {
        if (Matches(props) && GetTopCard() != null)
            GetTopCard().GetComponent<Card>().UpdateBackRendering();
    }

    public override void SnapCardsAnimated(GameObject[] cards, bool shouldReverseOrder = false)
    {
        base.SnapCardsAnimated(cards, shouldReverseOrder);

        // A null array is passed to the base snap but skipped here.
        if(cards != null)
        {
            foreach (var card in cards)
            {
                card.GetComponent<Card>().UpdateBackRendering();
            }
        }
    }

    public override void SnapCardsInstant(GameObject[] cards, bool shouldReverseOrder = false)
    {
        base.SnapCardsInstant(cards, shouldReverseOrder);

        if(cards != null)
        {
            foreach (var card in cards)
            {
                card.GetComponent<Card>().UpdateBackRendering();
            }
        }
    }

}
