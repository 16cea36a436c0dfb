/*
 * A pile marked as a foundation at its index on Start that accepts any card.
 */
using UnityEngine;

public class Foundation : Pile
{

	// Use this for initialization
	void Start()
	{
		properties = new PileProperties(Card.PileType.foundation, index);
	}

	public override bool CanAcceptCard(Card theCard)
	{
        return true;
    }
}
