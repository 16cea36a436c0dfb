using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A class that is the root parent of a game round.  It handles saving, validating moves and checking for a victory.
/// </summary>
public class GameRound : MonoBehaviour 
{
    // Tracks if the round was working on victory
    public bool DidWinRound;
    // Holds the current deck at runtime
    protected Deck currentDeck;
    // Holds the current map at runtime
    protected Map currentMap;
    // Used to prevent layout from forming before the board is set
    public bool BoardIsReady;
    // Holds the current score at all times.  Can be in a public getter as it is okay that it be readonly.
    private static int currentScore;
    // An event called when the score is changed to update the players score UI
    public static event Action<int> OnCurrentScoreChanged;
    // An event called when the round is over. Triggers a saves cleanup and stats update
    public static event Action OnRoundFinished;
    // An event called when the round state is changed and a save should be performed
    public static event Action OnRoundShouldBeSaved;
    // Exposes the getter for the current score
    public static int CurrentScore
    {
        get
        {
        return currentScore;
        }
        set
        {
            // The setter always raises OnCurrentScoreChanged, even when the value has not changed.
            currentScore = value;
            if(OnCurrentScoreChanged != null)
            {
                OnCurrentScoreChanged(CurrentScore);
            }

        }
    }
    // Every round needs a starting score, needs to be implemented
    public virtual int StartingScore { get; }
	
    /// <summary>
    /// An event that validates a block is able to respond to the block being dropped on it and moves the cardBlock if so
    /// </summary>
    /// <param name="dropped">The block first begin dragged</param>
    /// <param name="receiving">The card block that received the first block</param>
    public virtual void CardDrop(Card dropped, Card receiving)

    {
        // IsHigher runs first, so the map is never asked to move a card that the rule rejects.
        if (receiving.IsHigher(dropped) && currentMap.MoveCardToPile(dropped, receiving.pileType))
        {
            GameManager.Instance.moves++;
        }
    }

    /// <summary>
    /// An event that validates a block is able to respond to the block being dropped on it and moves the cardBlock if so
    /// </summary>
    /// <param name="dropped">The block first begin dragged</param>
    /// <param name="receiving">The card block that received the first block</param>
    public virtual void CardDrop(Card dropped, PileProperties receiving)

    {
        if(currentMap.MoveCardToPile(dropped,receiving))
        {
            GameManager.Instance.moves++;
        }
    }


    /// <summary>
    /// Exposes an button inteface to the undo function
    /// </summary>
    public void Undo()
    {
        // Undo asks the recorder to restore its latest move onto the current map.
        StateRecorder.Instance.RestoreState(currentMap);
    }
    /// <summary>
    /// Call to change the layout for the landscape mode
    /// </summary>
    public virtual void OnUpdateLayout(ScreenOrientation ori, bool isCompact)
    {
        currentMap.UpdateLayout(ori, isCompact);
    }

    /// <summary>
    /// Call to change the layout for iPad
    /// </summary>
    public virtual void OnUpdateLayout(bool isCompact)
    {
        currentMap.UpdateLayout(isCompact);
    }

    /// <summary>
    /// Called when a map change happens
    /// </summary>
    public virtual void OnSwitchToMap(Map map)
    {

    }


    /// <summary>
    /// Like a scene in a movie, you call here to set the scene.  This function is called when this object is loaded.Try to put long running functions elsewhere so this can be resolved fast
    /// </summary>
    protected virtual void OnEnable ()
    {
        Card.OnCardFinishedAnimation += OnCardMovedToPile;
    }
    /// <summary>
    /// This function is called when the game object is disabled.
    /// </summary>
    protected virtual void OnDisable ()
    {
        Card.OnCardFinishedAnimation -= OnCardMovedToPile;
    }

    public virtual void DestroyRound()
    {
		// Each card is moved under the dragged-cards root before it is destroyed, so it is no
		// longer part of its pile.
		for (int i = 0; i < currentDeck.GetCurrentSize (); i++) 
		{
            currentDeck.GetCardForDeckIndex (i).transform.SetParent(GameManager.Instance.DraggedCardsRoot.transform);
			Destroy (currentDeck.GetCardForDeckIndex (i));
		}
        // This destroys only this component, not its GameObject.
        Destroy(this);
    }

    /// <summary>
    /// Saves the state of the cards so it can be saved
    /// </summary>
    public virtual void SaveCardsToList(out List<SavedCard> cards)
    {
        cards = new List<SavedCard>();
		for (int i = 0; i < currentDeck.GetCurrentSize (); i++) 
		{
		SavedCard card = new SavedCard();
		Card thisCard = currentDeck.GetCardForDeckIndex(i).GetComponent <Card> ();
		card.CurrentPile = thisCard.pileType;
		card.Index = thisCard.index;
		// The card's position inside its pile is saved so that FormBoardFromSave can put the cards
		// back in the same order.
		card.PositionInPile = currentMap.GetPile(thisCard.pileType).GetCardPosition(thisCard.index);
		card.IsFaceUp = thisCard.isFaceUp;
		card.IsDraggable = thisCard.GetComponent <CanvasGroup>().blocksRaycasts;
        card.CardDropEnabled = thisCard.GetComponentInChildren<CardDrop>().DropActive;
		cards.Add(card);
		}
	}

    /// <summary>
    /// Sets up before the round is created.  Call to init the new round then OnStartRound to activate.
    /// </summary>
    public virtual void InitRoundWith(RoundSettings settings)
    {
        currentDeck = settings.theDeck;
        currentMap = settings.map;
        // Only maps that have a draw pile get the draw amount. A map with no draw pile skips this
        // step.
        if(currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)) != null)
        {
            currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn = settings.drawAmount;
        }

        // The score is set both before and after the save is loaded and the history is cleared.
        // This keeps the final score at the starting score whatever those steps do to it.
        CurrentScore = settings.startingScore;
        if(settings.cardSaves != null)
        {
            FormBoardFromSave(settings.cardSaves);
        }
        if(OnCurrentScoreChanged != null)
        {
            OnCurrentScoreChanged(CurrentScore);
        }
        // The history is cleared after the board is formed, so the first undo cannot go back past
        // the restored state.
        StateRecorder.Instance.ClearHistory();
        CurrentScore = settings.startingScore;
    }


    /// <summary>
    /// Called to form a board if it has not been formed elsewhere, then report the game view size and save, causing a load at start of the app
    /// </summary>
    public virtual void OnStartRound()
    {
        // The board is built only when no save has built it already, so a saved game is not dealt
        // again.
        if (!BoardIsReady)
        {
            FormTheBoard();
        }
        currentMap.ReportGameViewSize();
        if (OnRoundShouldBeSaved != null)
        {
            OnRoundShouldBeSaved();
        }
    }

    /// <summary>
    /// Triggers an end to the round
    /// </summary>
    public void OnFinishRound()
    {
        // Finishing the round by hand always counts as a loss.
        FinishGame(false);
        if (OnRoundFinished != null)
        {
            OnRoundFinished();
        }
    }

    /// <summary>
    /// Forms the board from the save if one exists and is provided
    /// </summary>
    /// <param name="cards">A list of cards from the savegame</param>
    protected virtual void FormBoardFromSave(List<SavedCard> cards)
    {
        // Saved cards are grouped by pile and sorted by position, so every pile is rebuilt bottom
        // to top in one snap.
        var piles = from x in cards group x by x.CurrentPile;
        foreach(var pile in piles)
        {
            var savedCards = from x in pile orderby x.PositionInPile select x;
            var cardsForPile = savedCards.ToArray();
            List<GameObject> cardObjectsForThisPile = new List<GameObject>();
            for (int i = 0; i < cardsForPile.Length; i++)
            {
                var card = currentDeck.GetCardWithIndex(cardsForPile[i].Index).GetComponent<Card>();
                card.isFaceUp = cardsForPile[i].IsFaceUp;
                card.GetComponent<CanvasGroup>().blocksRaycasts = cardsForPile[i].IsDraggable;
                card.pileType = cardsForPile[i].CurrentPile;
                card.GetComponentInChildren<CardDrop>().DropActive = cardsForPile[i].CardDropEnabled;
                cardObjectsForThisPile.Add(card.gameObject);
            }
            // The cards are placed at once, with no animation.
            currentMap.GetPile(pile.Key).SnapCardsInstant(cardObjectsForThisPile.ToArray(),false);
        }
        currentMap.UpdateLayout(SettingsManager.Instance.CurrentSettings.LandscapeCompact);
        BoardIsReady = true;
    }
    /// <summary>
    /// Forms the board when no save method is provided.  Sets up the board with base rules.  Define a version that gets overwritten with all the functionality of a new game
    /// </summary>
    protected virtual void FormTheBoard()
    {
        BoardIsReady = true;
    }

    /// <summary>
    /// Triggers an event call to perform a state save
    /// </summary>
    protected void SaveRound()
    {
        if (OnRoundShouldBeSaved != null)
        {
            OnRoundShouldBeSaved();
        }
    }

    /// <summary>
    /// Records a move in the state recorder for possible undo
    /// </summary>
    /// <param name="fromPile">The pile to move from</param>
    /// <param name="toPile">The pile to move to</param>
    /// <param name="amount">The amount of cards to move</param>
    /// <param name="scoreValue">The value the move generates towards score</param>
    protected void RecordMove(PileProperties fromPile, PileProperties toPile, int amount, int scoreValue = 0)
    {
        // A plain GameMove is recorded. It also counts toward the moves total, the same as a drag.
        GameMove move = new GameMove();
        move.fromPile = fromPile;
        move.toPile = toPile;
        move.amount = amount;
        move.scoreValue = scoreValue;
        StateRecorder.Instance.RecordState(move);
        GameManager.Instance.moves++;
    }
    /// <summary>
    /// Records a move in the state recorder for possible undo
    /// </summary>
    /// <param name="fromPile">The pile to move from</param>
    /// <param name="toPile">The pile to move to</param>
    /// <param name="amount">The amount of cards to move</param>
    /// <param name="scoreValue">The value the move generates towards score</param>
    protected void RecordTableauMove(PileProperties fromPile, PileProperties toPile, int amount, bool cardWasFlipped, int scoreValue = 0)
    {
        TableauMove move = new TableauMove();
        move.fromPile = fromPile;
        move.toPile = toPile;
        move.amount = amount;
        move.cardWasFlipped = cardWasFlipped;
        move.scoreValue = scoreValue;

        StateRecorder.Instance.RecordState(move);
        GameManager.Instance.moves++;
    }

    public virtual void ProcessCardAction(Card card)
    {
       
    }
	/// <summary>
	/// Validates if the game is completed
	/// </summary>
    protected virtual void CheckForVictory()
    {
        // DidWinRound becomes true whenever the round is finished, even when IsVictory returns
        // false. FinishGame gets the real result.
        var didWin = IsVictory();
        var isFinished = IsFinished();
        if(isFinished)
        {
            DidWinRound = true;
            FinishGame(didWin);
        }
    }
    public virtual bool IsVictory()
    {
        return false;
    }
    protected virtual bool IsFinished()
    {
        return false;
    }

    /// <summary>
	/// Ends a game round
	/// </summary>
	protected virtual void FinishGame(bool isVictory)
    {
        GameManager.Instance.OnRoundFinished(isVictory);
    }
    /// <summary>
    /// Called when one card object is moved from one pile to another
    /// </summary>
    protected virtual void OnCardMovedToPile(PileProperties type)
    {
       
    }
    
    public virtual void DrawCardsFromStock()
    {
        
    }
    
    public virtual void Hint()
    {
        
    }

    public virtual void HandleSettingChanged(string shortCode)
    {
        
    }
}
