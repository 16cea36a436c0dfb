using System.Linq;
using UnityEngine;

public class Deck {
	private GameObject[] cards;

	public int GetCurrentSize() {
		return cards.Length;
	}

	/**
     * Create a new deck using the given generator
     **/
	public void FillDeck(DeckGenerator generator, int numOfSuits = 4, int seed = -1, int size = 52) {
		cards = generator.GenerateDeck(numOfSuits, seed, size);
	}

	/**
     * Returns the card from a given index
     **/
	public GameObject GetCardForDeckIndex(int index) {
		return cards[index];
	}

	/// <summary>
	/// First throws if no card has this index.
	/// </summary>
	public GameObject GetCardWithIndex(int index) {
		return cards.First(x => x.GetComponent<Card>().index == index);
	}

	/**
     * Shuffles the cards in the deck using the given seed
     **/
	public void ShuffleWithSeed(int seed) {
		// Sorting by index first makes the result depend only on the seed, not on the previous
		// order. Each card then leaves its pile (endOfEnum) and is redrawn.
		cards = cards.OrderBy(x => x.GetComponent<Card>().index).ToArray();
		cards.Shuffle(seed);
		foreach (var x in cards) {
			x.GetComponent<Card>().pileType = new PileProperties(Card.PileType.endOfEnum, 0);
			x.GetComponent<Card>().ResetCard();
		}
	}
}
