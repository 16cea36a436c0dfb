using System;

/// <summary>
/// Struct that holds the pile properties for a card pile
/// </summary>
[Serializable]
public struct PileProperties
{
    // The index of the card pile
    public int index;
    // The type of card pile
    public Card.PileType type;
    // Constructor to assign properties from one struct another
    public PileProperties(Card.PileType pileType, int pileIndex = 0)
    {
    index = pileIndex;
    type = pileType;
    }
    public override string ToString()
    {
       return string.Format(type.ToString() + " " + index.ToString());
    }

    public override bool Equals (object obj)
    {
        // This cast throws if obj is null or not a PileProperties. Two values are equal only when
        // their type and index both match.
        PileProperties other = (PileProperties)obj;
        return this.index == other.index && this.type == other.type;
    }
}
