using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Tableau move that also undoes the card flip the move caused.
/// </summary>
public class TableauMove : GameMove {
	//if as a result of the move, a card became visible after the card that was moved was originally on top
	public bool cardWasFlipped;

	public override void Restore(Map map) {
		// The flip is undone first, while the card that was revealed is still on top of the source
		// pile.
		if (cardWasFlipped) {
			map.GetPile(fromPile).GetTopCard().GetComponent<Card>().FlipCard();
		}
		if (SceneManager.GetActiveScene().name == "Solitaire")
		{
			GameObject[] cards = map.GetPile(toPile).GetTopCards(amount);
			for(int i = 0; i < cards.Length; i++) {
				// In Solitaire the moved cards are made clickable again before they go back.
				cards[i].GetComponent<Card>().colliderImage.enabled = true;
			}
		}
		base.Restore(map);
	}
}
