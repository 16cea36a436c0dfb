using UnityEngine;

public class SpiderStockMove : GameMove
{
    public override void Restore(Map map)
    {
        // Goes from pile 9 down to 0, taking the top card of each of the ten tableau piles back to
        // the stock face down.
        for (int i = 9; i >= 0; i--)
        {
            var card = map.GetPile(new PileProperties(Card.PileType.tableau, i)).GetTopCard();
            card.GetComponent<Card>().isFaceUp = false;
            card.GetComponent<CanvasGroup>().blocksRaycasts = false;
            map.MoveCardToPile(card.GetComponent<Card>(), new PileProperties(Card.PileType.stock, 0), 0.5f, iTween.EaseType.linear, true);
        }
        // The deal took no point, but like every undo this one costs a point.
        GameRound.CurrentScore += CONSTANTS.SPIDER_MOVE_SCORE;      
    }
}
