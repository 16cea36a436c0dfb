/// <summary>
/// The deck that cards are dealt from is the stock pile.
/// </summary>
public static class DeckInfo
{
	public const Card.PileType Deck = Card.PileType.stock;
}
