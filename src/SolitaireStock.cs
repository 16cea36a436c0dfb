/*
 * Stock pile for solitaire: draws take cards from its last children, and it accepts only face-down
 * cards.
 */
using System.Collections.Generic;
using UnityEngine;

public class SolitaireStock : Stock
{
    /// <summary>
    /// Returns null when empty, otherwise up to amount cards starting from the last child. With 2
    /// children and amount 3, both come back, last child first.
    /// </summary>
    public override GameObject[] GetTopCards(int amount)
    {
        if (transform.childCount == 0)
        {
            return null;
        }
        
        var drawCount = amount > transform.childCount ? transform.childCount : amount;

        var list = new List<GameObject>();
        for (int i = 0; i < drawCount; i++)
        {
            if (transform.GetChild(transform.childCount - 1 - i).GetComponent<Card>())
            {
                list.Add(transform.GetChild(transform.childCount - 1 - i).gameObject);
            }
        }
        
        return list.ToArray();
    }

    public override bool CanAcceptCard(Card theCard)
    {
        if (theCard == null)
        {
            return false;
        }

        return !theCard.isFaceUp;
    }
}
