/*
 * A tableau pile that accepts any card and flips the newly exposed top card face up after a card
 * is removed from it.
 */
using UnityEngine;

public class Tableau : Pile {
    void Start()
    {
        properties = new PileProperties(Card.PileType.tableau, index);    
    }

    public override bool CanAcceptCard(Card theCard)
    {
        return true;
    }

    public override int GetCardsRequired()
    {
        return base.GetCardsRequired();
    }

    public override void OnCardRemoved(PileProperties props)
    {
        if(Matches(props) && GetTopCard() && !GetTopCard().GetComponent<Card>().isFaceUp)
        {
            GetTopCard().GetComponent<Card>().FlipCard();
        }
    }
}
