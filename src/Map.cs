using UnityEngine;
using System;

/// <summary>
/// Class that defines a collection of piles, as on a map, that form the game board
/// </summary>
public class Map : MonoBehaviour 
{
    // An array of piles that form the class
    public Pile[] Piles;
    // To cache orientation changes and limit recalc
    private ScreenOrientation currentOrientation;

    /// <summary>
    /// An event called when one card object is moved from one pile onto another
    /// </summary>
    public static event Action<PileProperties> OnCardRemovedFromPile;
    /// <summary>
    /// An event that is called when a card is moved to a new pile
    /// </summary>
    public static event Action<PileProperties,PileProperties> OnCardMovedToPile;
    /// <summary>
    /// An event that is called when the height is calculated
    /// </summary>
    public static event Action<float> OnGameViewVerticalSizeChanged;

    /// <summary>
    /// This function is called when the behaviour becomes enabled.
    /// </summary>
    void OnEnable()
    {
        SettingsManager.SettingWasChanged += ToggleLandscapeMode;
    }
    /// <summary>
    /// This function is called when the behaviour becomes disabled or inactive.
    /// </summary>
    void OnDisable()
    {
        SettingsManager.SettingWasChanged -= ToggleLandscapeMode;
    }

    /// <summary>
    /// This method returns a pile for a set of properties
    /// </summary>
    /// <param name="properties">The properties specifying what pile to return</param>
    /// <returns>The matching pile, if found</returns>
    public Pile GetPile(PileProperties properties)
    {
        for (int i = 0; i < Piles.Length; i++)
        {
            // Returns the first pile that matches. It returns null when no pile matches, and
            // callers then get a null pile.
            if(Piles[i].Matches(properties))
            {
                return Piles[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Attempts to move a card object to a pile
    /// </summary>
    /// <param name="card">The card to move</param>
    /// <param name="properties">The pile to move the card to</param>
    /// <returns>If the move valid or not</returns>
    public bool MoveCardToPile(Card card, PileProperties properties, float time = 0, iTween.EaseType easing = iTween.EaseType.linear, bool moveAny = false)
    {
        var pile = GetPile(properties);
        // When moveAny is set, the pile's rules are skipped. Undo uses this to put cards back
        // wherever they came from.
        if(!moveAny && !pile.CanAcceptCard(card))
        {
            return false;
        }
        // The source pile is noted before AcceptCard changes pileType, because the events need it.
        PileProperties movedFrom = card.pileType;
        card.SnapToCurrentTarget();
        pile.AcceptCard(card ,time, easing);
        card.SetHighlightActive(false, Color.white);
        // Cards dragged under this card as a run are moved back under the map one by one and
        // placed right after it, so the pile keeps the same order.
        if(card.transform.childCount != 0)
        {
            var cards = card.transform.GetComponentsInChildren<Card>();
            for (int i = 0; i < cards.Length; i++)
            {
                if(cards[i]!= card)
                {
                    cards[i].SnapToCurrentTarget();
                    cards[i].transform.SetParent(this.transform, true);
                    cards[i].transform.SetSiblingIndex(card.transform.GetSiblingIndex() + i + 1);
                    pile.AcceptCard(cards[i], time, easing);
                    cards[i].SetHighlightActive(false, Color.white);
                }
            }
        }
        // The view size is reported after every move, so scrolling follows the lowest card.
        ReportGameViewSize();
        if(OnCardRemovedFromPile != null)
        {
            OnCardRemovedFromPile(movedFrom);
        }
        if (OnCardMovedToPile != null)
        {
            OnCardMovedToPile(movedFrom, properties);
        }
        return true;
    }
    /// <summary>
    /// Calculates the size of the game view from the top of the card furthest down the screen
    /// </summary>
    public void ReportGameViewSize()
    {
        // Starts at the top of the screen. A pile whose top card is lower on screen pulls this
        // point down.
        float topMostPoint = Screen.height;
        float cardHeight = 0;
        for (int i = 0; i < Piles.Length; i++)
        {
            if(Piles[i].GetTopCard()!= null)
            {
                var topCard = Piles[i].GetTopCard();
                // When a tween is running, the card's target position is used, so the size matches
                // where the card will end up.
                var position = topCard.GetComponent<iTween>() == null ? topCard.transform.localPosition : topCard.GetComponent<Card>().targetTweenPosition;
                Vector2 pos = Piles[i].transform.TransformPoint(position);
                var screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);
                if(screenPoint.y < topMostPoint)
                {
                    topMostPoint = screenPoint.y;
                    // The margin is twice the height of that card. For example, with 100-pixel
                    // cards the view reaches 200 pixels below that card's position.
                    cardHeight = topCard.GetComponent<Card>().GetSize().y * 2;
                }
            }
        }
        if (OnGameViewVerticalSizeChanged != null)
        {
            OnGameViewVerticalSizeChanged(topMostPoint - cardHeight);
        }
    }

    /// <summary>
    /// Triggers a layout update if a certain setting is changed
    /// </summary>
    /// <param name="setting">The short code for the setting</param>
    private void ToggleLandscapeMode(string setting)
    {
        if("landscape_mode" == setting || "deck_location" == setting)
        {
            UpdateLayout(Screen.orientation,SettingsManager.Instance.CurrentSettings.LandscapeCompact);
        }
    }
    /// <summary>
    /// Updates the layout for all the piles in this map
    /// </summary>
    /// <param name="orientation">The screen orientation of the device</param>
    public virtual void UpdateLayout(ScreenOrientation orientation, bool isCompact)
    {
        // The offsets are recalculated only when the orientation changes. The view size is still
        // reported on every call.
        if(currentOrientation != orientation)
        {
            foreach (var pile in Piles)
            {
                pile.RecalculateOffsets();
            }
        }
        ReportGameViewSize();
        currentOrientation = orientation;
    }

    /// <summary>
    /// Updates the layout using only the compact setting, without checking the orientation
    /// </summary>
    public virtual void UpdateLayout(bool isCompact)
    {
        foreach (var pile in Piles)
        {
            pile.RecalculateOffsets();
        }
        ReportGameViewSize();
    }
}
