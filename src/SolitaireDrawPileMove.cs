/*
 * Undoes a draw by moving the drawn cards from the target pile back onto the draw pile, taking the
 * move's score back off and restoring how many drawn cards the draw pile showed.
 */
using UnityEngine;

public class SolitaireDrawPileMove : GameMove
{
    /// <summary>
    /// Kept from before the move and written back into the draw pile's numberOfCardsDrawn on undo.
    /// </summary>
    public int cardsVisibleBeforeMove;
    public override void Restore(Map map)
    {
        var cards = map.GetPile(toPile).GetTopCards(amount);
        GameRound.CurrentScore -= scoreValue;
        if(cards != null)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                iTween.Stop(cards[i]);
                // moveAny is true, so the draw pile's acceptance check is skipped.
                map.MoveCardToPile(cards[i].GetComponent<Card>(), new PileProperties(Card.PileType.draw, 0), 0.5f, iTween.EaseType.linear, true);
                if (cards[i].GetComponent<Card>().pileType.type != Card.PileType.draw)
                {
                    cards[i].GetComponent<Card>().FlipCard();
                }
                else
                {
                    cards[i].GetComponent<Card>().isFaceUp = true;
                }
                cards[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
        map.GetPile(fromPile).GetComponent<DrawPile>().EnableTopCard();
        map.GetPile(fromPile).GetComponent<DrawPile>().numberOfCardsDrawn = cardsVisibleBeforeMove;

    }
}
