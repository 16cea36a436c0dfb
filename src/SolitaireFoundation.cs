/*
 * Builds a foundation pile one suit at a time from the ace upward, stacking each card one z step
 * deeper than the last.
 */
using UnityEngine;

public class SolitaireFoundation : Foundation
{
	public override bool CanAcceptCard( Card theCard )
	{
		// An empty pile takes only an ace. Otherwise the card must match the top card's suit and
		// be one rank above it, so a 5 on top accepts only the 6 of that suit.
		if (GetTopCard())
			return (int)theCard.rank == (int)GetTopCard().GetComponent<Card>().rank + 1
				&& theCard.suit == GetTopCard().GetComponent<Card>().suit;
		else
			return theCard.rank == Card.Rank.ace; 
	}
	
	public override void AcceptCard( Card card, float time = 0, iTween.EaseType easing = iTween.EaseType.linear )
	{
		card.pileType = properties;
		
		Vector3 offset = Vector3.zero;
		// The depth comes from the child count at call time.
		offset.z = -offsetsFaceUp.z * transform.childCount;
															
		card.SnapToObject(transform, offset, time, easing);
	}
}
