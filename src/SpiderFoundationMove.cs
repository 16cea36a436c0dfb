using System;

public class SpiderFoundationMove : TableauMove
{
    public override void Restore(Map map)
    {
        if(cardWasFlipped)
        {
            map.GetPile(fromPile).GetTopCard ().GetComponent <Card> ().FlipCard();
        }
        var cards = map.GetPile(toPile).GetAllCards();
        // The reversed array puts the top card first, so cards[0] is the card that leads the run
        // back to the source pile.
        Array.Reverse(cards);
        var currentCount = map.GetPile(toPile).GetCurrentNumberOfCards();
        for (int i = 0; i < currentCount; i++)
        {
            // Every card left in the target pile becomes a drop target again after the run is
            // removed.
            map.GetPile(toPile).GetCardAtPosition(i).GetComponentInChildren<CardDrop>().DropActive = true;
            
        }
        if (amount > 1)
        {
            for (int i = 1; i < amount; i++)
            {
                // The run is parented under its lead card so one move carries the whole run back.
                cards[i].transform.SetParent(cards[0].transform, true);
                cards[i].transform.SetAsLastSibling();
            }
        }

        map.MoveCardToPile(cards[0].GetComponent<Card>(), fromPile, 0.5f, iTween.EaseType.linear, true);
        // The score goes back by scoreValue minus one, which means this move costs one point on
        // its own.
        GameRound.CurrentScore-= scoreValue - 1;
        // This points the drop before it at the foundation, where the cards it dropped are still
        // left, and then that move is undone too, so one undo reverses both moves together. A
        // foundation move before it (a deal that finished two runs) keeps its own foundation.
        if(StateRecorder.Instance.GetLatestMove().GetType() == typeof(TableauMove))
        {
            StateRecorder.Instance.GetLatestMove().toPile = toPile;
        }
        StateRecorder.Instance.RestoreState(map);
    }
}
