/*
 * Lays out cards that come off the stock and turns them face up. In draw-one mode each card slides
 * onto the pile, and in draw-three mode the whole pile is laid out again so the last few drawn
 * cards fan out while older ones only stack in depth. The fan size comes from numberOfCardsDrawn,
 * which is set outside this class and copied to otherDrawPile on every relayout, so both draw
 * piles share it.
 */
using UnityEngine;
using System;

public class DrawPile : Pile
{
	public int numberOfCardsDrawn;
	public DrawPile otherDrawPile;
	
	void Start()
	{
		properties = new PileProperties(Card.PileType.draw);
	}
	
	/// <summary>
	/// Only cards whose current pile type is stock are accepted; anything else is refused.
	/// </summary>
	public override bool CanAcceptCard( Card theCard )
	{
		if(theCard.pileType.type == Card.PileType.stock)
			return true;
		return false;
	}
	
	public override void AcceptCard( Card card, float time = 0, iTween.EaseType easing = iTween.EaseType.linear )
	{
		Vector3 offset = Vector3.zero;
		// Moves the card one z step further per card already held, plus a 0.01 margin, against the
		// pile offset.
		offset.z = offsetsFaceUp.z * GetCurrentNumberOfCards() + 0.01f;
		
		if (card.pileType.type == Card.PileType.stock && properties.type == Card.PileType.draw)
		{
			card.pileType = properties;
			// Reparents only when needed; keeping the world position lets the snap animate from
			// where the card was.
			if (card.transform.parent != transform)
			{
				card.transform.SetParent(transform, true);
			}
			
			if(SettingsManager.Instance.CurrentSettings.DrawNumber == 1)
			{
				card.SnapToObject(transform, GetCurrentOffset() - offset, 0.1f, easing);
			}
			else
			{
				// Draw-three re-lays every card because adding one shifts which cards belong to
				// the fan.
				RecalculateOffsets();
			}
		}
		else
		{
			// Cards not coming from the stock snap at once with the caller's time and easing.
			card.pileType = properties;
			card.SnapToObject(transform, GetCurrentOffset() - offset, time, easing);
		}
		
		card.isFaceUp = true;
	}
	
	public override void OnCardRemoved(PileProperties props)
	{
		// Lets the new top card receive pointer raycasts again after the card above it leaves.
		if (GetTopCard())
		{
			GetTopCard().GetComponent<CanvasGroup>().blocksRaycasts = true;
		}
	}
	
	public override void RecalculateOffsets()
	{
		otherDrawPile.numberOfCardsDrawn = numberOfCardsDrawn;
		
		GameObject[] cards = GetAllCards();
		
			Vector3 fanOffset = Vector3.zero;
			
			if(SettingsManager.Instance.CurrentSettings.DrawNumber == 3)
			{
				if(cards == null)
					return;
				
				// Reversed so the index counts in the order the fan rule below expects.
				Array.Reverse(cards);
				for (int i = 0; i < cards.Length; i++)
				{
					cards[i].GetComponent<Card>().pileType = new PileProperties(Card.PileType.draw);
					// With 5 cards counted and numberOfCardsDrawn 3 the test is i > 2, so only i =
					// 3 and 4 fan out, each adding offsetsFaceUp.x and .y times the card size to
					// the running offset. Indices 0 to 2 only step back in z.
					if(i > GetCurrentNumberOfCards() - numberOfCardsDrawn)
					{
						fanOffset = fanOffset - new Vector3(offsetsFaceUp.x * cards[i].GetComponent<Card>().GetSize().x, offsetsFaceUp.y * cards[i].GetComponent<Card>().GetSize().y, offsetsFaceUp.z);
						cards[i].GetComponent<Card>().SnapToObject(transform, fanOffset, 0.1f, iTween.EaseType.linear, -50 + i);
					}
					else
					{
						fanOffset = fanOffset - new Vector3(0, 0, offsetsFaceUp.z);
						cards[i].GetComponent<Card>().SnapToObject(transform, fanOffset, 0, iTween.EaseType.linear);
					}
				}
			}
			else
			{
				if(cards != null)
				{
					for (int i = 0; i < cards.Length; i++)
					{
						// Cards already tagged draw or stock glide over 0.2 s, and others jump.
						float duration = (cards[i].GetComponent<Card>().pileType.type == Card.PileType.draw || cards[i].GetComponent<Card>().pileType.type == Card.PileType.stock ) ? 0.2f : 0;
						
						Vector3 offsetDestination = Vector3.zero;
						// With 3 cards, z becomes -3, -2 and -1 steps, so index 0 sits deepest.
						offsetDestination.z -= offsetsFaceUp.z * (cards.Length - i);
						
						cards[i].GetComponent<Card>().SnapToObject(transform, offsetDestination, duration, iTween.EaseType.linear);
					}
				}			
			}
	}
	
	protected override Vector3 GetCurrentOffset()
	{
		Vector3 offset = Vector3.zero;
		GameObject[] cards = GetTopCards(GetCurrentNumberOfCards());
		
			if(SettingsManager.Instance.CurrentSettings.DrawNumber == 3)
			{
				if(cards == null)
					return Vector3.zero;
				
				Array.Reverse(cards);
				
				for (int i = 0; i < GetCurrentNumberOfCards(); i++)
				{
					// With 4 cards and numberOfCardsDrawn 2, i = 2 and 3 add a card-size step
					// each, and z adds -(2+3) steps.
					if(i >= GetCurrentNumberOfCards() - numberOfCardsDrawn)
					{
						offset = offset - new Vector3(offsetsFaceUp.x * cards[i].GetComponent<Card>().GetSize().x, offsetsFaceUp.y * cards[i].GetComponent<Card>().GetSize().y, offsetsFaceUp.z * i);
					}
				}
				return offset;
			}
			else
			{
				if(cards != null)
					return Vector3.zero;
				else
					return Vector3.zero;
			}
	}
}
