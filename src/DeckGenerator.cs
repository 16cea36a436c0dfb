/*
 * Builds a deck by instantiating the card prefab at and under startPosition, assigning rank, suit,
 * index and the stock pile to each card, then shuffling with the seed when SHOULD_SHUFFLE is set.
 */
using UnityEngine;

public class DeckGenerator : MonoBehaviour {
	public GameObject cardPrefab;
	public Transform startPosition;

	public bool SHOULD_SHUFFLE = true;

	/**
     * Generate a new deck of cards based on the formerly defined prefab card.
     **/
	public GameObject[] GenerateDeck(int suits = 4, int seed = -1, int deckSize = 52) {
		GameObject[] cards = new GameObject[deckSize];
		// i advances inside the inner loop, so the 13 by 4 pattern repeats until the array is
		// full; 104 cards take two passes.
		for (int i = 0; i < cards.Length;) {
			for (int r = 0; r < 13; r++) {
				for (int s = 0; s < 4; s++) {
					var startPos = this.startPosition.TransformPoint(Vector3.zero);
					cards[i] = Instantiate(
						cardPrefab,
						startPos,
						startPosition.rotation,
						startPosition.transform
					);

					Card card = cards[i].GetComponent<Card>();
					card.InitCard();

					card.rank = (Card.Rank)r;
					// A count other than 1, 2 or 4 leaves the prefab's suit.
					if (suits == 1) {
						card.suit = Card.Suit.Spades;
					} else if (suits == 2) {
						// With two suits the split follows position in the deck, not s.
						card.suit = (i < deckSize / 2 ? Card.Suit.Spades : Card.Suit.Hearts);
					} else if (suits == 4) {
						card.suit = (Card.Suit)s;
					}

					card.suitImage.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.CardFrontPiece, Card.GetAssetNameForRank(card.rank), (int)card.suit);
					card.index = i;
					card.pileType = new PileProperties(Card.PileType.stock, 0);
					// Two-digit rank plus suit name: r 11 with s 2 gives "12Hearts".
					cards[i].name = ((int)card.rank + 1).ToString("00") + card.suit;
					card.ResetCard();

					i++;
				}
			}
		}

		if (SHOULD_SHUFFLE) {
			cards.Shuffle(seed);
		}

		return cards;
	}
}
