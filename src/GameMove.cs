/*
 * Undo record of one card move: Restore lifts the amount top cards off toPile, nests them under
 * cards[0] after reversing, subtracts scoreValue and moves the group back to fromPile.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMove {
	public PileProperties fromPile;
	public PileProperties toPile;

	//how many cards were moved
	public int amount;

	//move non-deterministic score
	public int scoreValue;

	public virtual void Restore(Map map) {
		GameObject[] cards = map.GetPile(toPile).GetTopCards(amount);
		System.Array.Reverse(cards);
		if(amount > 1) {
			for(int i = 1; i < amount; i++) {
				cards[i].transform.SetParent(cards[0].transform, true);
				cards[i].transform.SetAsLastSibling();
			}
		}
		GameRound.CurrentScore -= scoreValue;
		if(map.MoveCardToPile(cards[0].GetComponent<Card>(), fromPile, 0.5f, iTween.EaseType.linear, true)) {
			
		}

		
	}
}
