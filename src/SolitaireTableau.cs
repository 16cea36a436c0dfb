/*
 * Tableau pile for solitaire. It accepts a card one rank lower in the opposite colour, or a king
 * when empty. After a removal it turns a face-down top card up and announces it through
 * RevealedCard.
 */
using UnityEngine;

public class SolitaireTableau : Tableau
{
    public static event System.Action<Card> RevealedCard;
    
    public override bool CanAcceptCard(Card theCard)
    {
        if (GetTopCard())
        {
            var thisCardIsRed = theCard.suit == Card.Suit.Diamonds ||
                                theCard.suit == Card.Suit.Hearts;
            
            var otherCardIsRed = GetTopCard().GetComponent<Card>().suit == Card.Suit.Diamonds ||
                                 GetTopCard().GetComponent<Card>().suit == Card.Suit.Hearts;
        
            // A black 8 on top accepts only a red 7; ranks are compared as ints.
            return (int)GetTopCard().GetComponent<Card>().rank == (int)theCard.rank + 1 
                   && thisCardIsRed != otherCardIsRed;
        }
        else
        {
            return theCard.rank == Card.Rank.king;
        }
    }
    
    public override void OnCardRemoved(PileProperties props)
    {
        if (Matches(props))
        {
            if (GetTopCard() && !GetTopCard().GetComponent<Card>().isFaceUp)
            {
                GetTopCard().GetComponent<Card>().FlipCard();

                // RevealedCard is static, so a reveal on any tableau reaches every subscriber;
                // SolitaireRound adds the reveal score from it.
                if (props.type == Card.PileType.tableau)
                {
                    if (GetCurrentNumberOfCards() > 0)
                    {
                        RevealedCard?.Invoke(GetTopCard().GetComponent<Card>());
                    }
                }
            }
        }
    }
}
