/*
 * Undoes a stock move: the target pile's top cards are turned face down, made non-draggable and
 * moved onto the stock pile without an acceptance check.
 */
using UnityEngine;

public class SolitaireStockPileMove : GameMove {

    public override void Restore (Map map)
    {
        var cards = map.GetPile(toPile).GetTopCards(amount);
        for (int i = 0; i < cards.Length; i++)
        {
            iTween.Stop(cards[i]);
            cards[i].GetComponent<Card>().isFaceUp = false;
            cards[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
            map.MoveCardToPile(cards[i].GetComponent<Card>(), new PileProperties(Card.PileType.stock, 0), 0.5f, iTween.EaseType.linear, true);
        }
    }
}
