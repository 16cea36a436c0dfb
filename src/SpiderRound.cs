/*
 * Runs a Spider solitaire round on top of GameRound: it deals the stock and tableaus, handles
 * drops and stock deals, and scores moves. It records each change with StateRecorder and tests for
 * victory by whether every foundation is filled. Drops go through ProcessDrop, which first tries
 * to move extra cards onto the target, then trims the dragged stack to the card the target
 * accepts, before asking the current Map to move it. After any card reaches a pile,
 * UpdateValidMoves rebuilds a ranked hint list that Hint steps through. HighlightCR and
 * DisableHighlight animate each hint and remember the lit cards so StopHighlight can clear them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpiderRound: GameRound
{
    /// <summary>
    /// One hint: move the top amountToMove cards from one pile to another. A stock hint uses an
    /// endOfEnum destination with index -1.
    /// </summary>
    [Serializable]
    public struct HintMove
    {
        public PileProperties from;
        public PileProperties to;
        public int amountToMove;
    }

    /// <summary>
    /// Raised with the stock's current card count after the board forms or loads, after a deal, and
    /// when a card lands in the stock.
    /// </summary>
    public static event Action<int> StockCardsAmountChanged;
    /// <summary>
    /// Raised by Hint when the hint list is empty; GameUISpider opens its loss menu on it.
    /// </summary>
    public static event Action OnNoMovesLeft;

    public override int StartingScore
    {
        get
        {
            return CONSTANTS.SPIDER_START_SCORE;
        }
    }

    /// <summary>
    /// Index into validMoves of the next hint; reset to 0 whenever the list is rebuilt and wrapped
    /// by Hint.
    /// </summary>
    private int currentHintIndex = 0;
    /// <summary>
    /// Hints ranked by UpdateValidMoves; null until the first rebuild, so Hint needs
    /// UpdateValidMoves (run from OnStartRound) to have run first.
    /// </summary>
    private List<HintMove> validMoves;
    /// <summary>
    /// Running coroutines of the current hint, kept so StopHighlight can stop them before a new
    /// hint starts.
    /// </summary>
    private IEnumerator HighlightCRRef;
    private IEnumerator DisableHighlightToCRRef;
    private IEnumerator DisableHighlightFromCRRef;
    // The cards the last hint lit, so they are cleared even after a move has rebuilt the hint list.
    private GameObject[] hintedFromCards;
    /// <summary>
    /// One element: the destination's top card, the empty pile's own object, or null for a stock
    /// hint.
    /// </summary>
    private GameObject[] hintedToCard;

    protected override void OnEnable()
    {
        base.OnEnable();

        SpiderTableau.MoveSetToFoundation += SpiderTableau_MoveSetToFoundation;
        Map.OnCardMovedToPile += Map_OnCardMovedToPile;

        // Applies the compact landscape foundation layout as soon as the round is enabled, using
        // the saved setting.
        UpdateFoundationOffsets(SettingsManager.Instance.CurrentSettings.LandscapeCompact);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        SpiderTableau.MoveSetToFoundation -= SpiderTableau_MoveSetToFoundation;
        Map.OnCardMovedToPile -= Map_OnCardMovedToPile;
    }

    /// <summary>
    /// Moves a finished 13-card run from the given tableau onto the first empty foundation. After
    /// Array.Reverse, card j gets a snap time of SPIDER_FOUNDATION_SNAP_TIME plus (13 - j - 1) *
    /// 0.01, so card 0 takes 0.12 s longer than card 12. Each card's drop target is turned off so
    /// nothing can be dropped onto it on the foundation.
    /// </summary>
    private void SpiderTableau_MoveSetToFoundation(PileProperties tableau)
    {
        GameObject[] cardsToMove = currentMap.GetPile(tableau).GetTopCards(13);

        Array.Reverse(cardsToMove);

        PileProperties destination = new PileProperties(Card.PileType.foundation, GetAvailableFoundationIndex());
        for (int j = 0; j < cardsToMove.Length; j++)
        {
            currentMap.MoveCardToPile(cardsToMove[j].GetComponent<Card>(), destination, CONSTANTS.SPIDER_FOUNDATION_SNAP_TIME + ((cardsToMove.Length - j - 1) * 0.01f), iTween.EaseType.easeOutCubic, false);
            cardsToMove[j].GetComponentInChildren<CardDrop>().DropActive = false;
        }

        CurrentScore += CONSTANTS.SPIDER_CLEAR_SCORE;
    }

    /// <summary>
    /// Scores every card that reaches a tableau from anywhere but the stock; a card reaching the
    /// stock only updates the stock counter. Either way the hint list is rebuilt, since any move
    /// can change it.
    /// </summary>
    private void Map_OnCardMovedToPile(PileProperties origin, PileProperties destination)
    {
        if (destination.type == Card.PileType.tableau && origin.type != Card.PileType.stock)
            CurrentScore += CONSTANTS.SPIDER_MOVE_SCORE;
        else
            if (destination.type == Card.PileType.stock)
                if (StockCardsAmountChanged != null)
                    StockCardsAmountChanged(currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetCurrentNumberOfCards());

        UpdateValidMoves();
    }

    /// <summary>
    /// Builds the first hint list once the round starts, so Hint has a list to read.
    /// </summary>
    public override void OnStartRound()
    {
        base.OnStartRound();
        
        UpdateValidMoves();
    }

    protected override void FormBoardFromSave(List<SavedCard> cards)
    {
        base.FormBoardFromSave(cards);

        // A loaded board does not go through FormTheBoard, so the stock counter is refreshed here.
        if (StockCardsAmountChanged != null)
            StockCardsAmountChanged(currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetCurrentNumberOfCards());
    }

    /// <summary>
    /// Deals from the shuffled deck in order: the first SPIDER_STOCK_PILE_SIZE cards go to the
    /// stock, and deckCardIndex keeps counting so each tableau takes the next GetCardsRequired
    /// cards. Example: with a stock of 50, tableau 0 starts at deck index 50.
    /// </summary>
    protected override void FormTheBoard()
    {
        int initialDeckSize = CONSTANTS.SPIDER_STOCK_PILE_SIZE;
        GameObject[] stock = new GameObject[initialDeckSize];

        //place the first cards of the deck into the stock, face down
        int deckCardIndex = 0;
        for (int i = 0; i < stock.Length; ++i)
        {
            stock[i] = currentDeck.GetCardForDeckIndex(deckCardIndex);
            currentDeck.GetCardForDeckIndex(deckCardIndex).GetComponent<Card>().pileType = new PileProperties(Card.PileType.stock, 0);
            currentDeck.GetCardForDeckIndex(deckCardIndex).GetComponent<Card>().isFaceUp = false;
            currentDeck.GetCardForDeckIndex(deckCardIndex).GetComponent<CanvasGroup>().blocksRaycasts = false;

            deckCardIndex++;
        }

        currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).SnapCardsAnimated(stock, false);

        //set up the initial position of each tableau
        for (int i = 0; i < CONSTANTS.SPIDER_TABLEAU_PILES_AMOUNT; ++i)
        {
            int cardsForTableau = currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).GetCardsRequired();
            GameObject[] tableauCards = new GameObject[cardsForTableau];

            //for each tableau, place the required number of cards starting from the shuffled deck
            for (int j = 0; j < cardsForTableau; ++j)
            {
                tableauCards[j] = currentDeck.GetCardForDeckIndex(deckCardIndex);
                currentDeck.GetCardForDeckIndex(deckCardIndex).GetComponent<Card>().pileType = new PileProperties(Card.PileType.tableau, i);
                // Only the last card dealt to a tableau is face up and takes raycasts; the cards
                // beneath stay hidden and unclickable.
                currentDeck.GetCardForDeckIndex(deckCardIndex).GetComponent<Card>().isFaceUp = (j == cardsForTableau-1);
                currentDeck.GetCardForDeckIndex(deckCardIndex).GetComponent<CanvasGroup>().blocksRaycasts = (j == cardsForTableau-1);

                deckCardIndex++;
            }

            currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).SnapCardsAnimated(tableauCards, false);
        }

        if (StockCardsAmountChanged != null)
            StockCardsAmountChanged(initialDeckSize);

        // Set only after every pile has been filled and the counter sent.
        BoardIsReady = true;
    }

    /// <summary>
    /// Moves every stock, tableau and foundation card onto the new map without animation, pile by
    /// pile with matching index, then makes it the current map. Switching to the current map
    /// returns at once, which keeps cards from being snapped onto their own piles.
    /// </summary>
    public override void OnSwitchToMap(Map map)
    {
        if (map == currentMap)
            return;

        map.GetPile(new PileProperties(Card.PileType.stock, 0)).SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetAllCards(), true);

        for (int i = 0; i < CONSTANTS.SPIDER_TABLEAU_PILES_AMOUNT; ++i)
        {
            map.GetPile(new PileProperties(Card.PileType.tableau, i)).SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).GetAllCards(), true);
        }

        for (int i = 0; i < CONSTANTS.SPIDER_FOUNDATION_PILES_AMOUNT; ++i)
        {
            map.GetPile(new PileProperties(Card.PileType.foundation, i)).SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.foundation, i)).GetAllCards(), true);
        }

        currentMap = map;
    }

    public override void OnUpdateLayout(ScreenOrientation ori, bool isCompact)
    {
        base.OnUpdateLayout(ori, isCompact);

        UpdateFoundationOffsets(isCompact);
    }

    public override void OnUpdateLayout(bool isCompact)
    {
        base.OnUpdateLayout(isCompact);

        UpdateFoundationOffsets(isCompact);
    }

    /// <summary>
    /// Stacks the foundations vertically only in landscape, when both the isCompact argument and
    /// the LandscapeCompact setting are on and a map exists. Foundation i's parent keeps its x and
    /// moves to y = -i * 0.16 * card height and z = -i; with a card 100 high, foundation 3 sits at
    /// y -48, z -3. Card height is read from the card at deck index 0.
    /// </summary>
    private void UpdateFoundationOffsets(bool isCompact)
    {
        var ori = Screen.orientation;
        if (!isCompact || ori == ScreenOrientation.Portrait || ori == ScreenOrientation.PortraitUpsideDown)
            return;

        if (!SettingsManager.Instance.CurrentSettings.LandscapeCompact || currentMap == null)
            return;

        for (int i = 0; i < CONSTANTS.SPIDER_FOUNDATION_PILES_AMOUNT; ++i)
        {
            Pile pile = currentMap.GetPile(new PileProperties(Card.PileType.foundation, i));
            pile.transform.parent.localPosition = new Vector3(pile.transform.parent.localPosition.x, -i * 0.16f * currentDeck.GetCardForDeckIndex(0).GetComponent<Card>().GetSize().y, -i);
        }
    }

    /// <summary>
    /// Dropping on a card snaps with no tween and targets that card's pile; dropping on a pile
    /// tweens for 0.1 s.
    /// </summary>
    public override void CardDrop(Card dropped, Card receiving)
    {
        ProcessDrop(dropped, receiving.pileType, 0f);
    }

    public override void CardDrop(Card dropped, PileProperties receiving)
    {
        ProcessDrop(dropped, receiving, 0.1f);
    }

    /// <summary>
    /// Records a run's move to a foundation as its own undo state and counts it as one more move.
    /// </summary>
    protected void RecordFoundationMove(PileProperties fromPile, PileProperties toPile, int amount, bool cardWasFlipped, int scoreValue)
    {
        SpiderFoundationMove move = new SpiderFoundationMove();
        move.fromPile = fromPile;
        move.toPile = toPile;
        move.amount = amount;
        move.cardWasFlipped = cardWasFlipped;
        move.scoreValue = scoreValue;

        StateRecorder.Instance.RecordState(move);
        GameManager.Instance.moves++;
    }

    /// <summary>
    /// Handles a drop in order: extra cards are moved first, the dragged stack is trimmed if none
    /// were moved, and the flip state under a possible run is captured before the move. Undo states
    /// are recorded only if the map accepted the move.
    /// </summary>
    private void ProcessDrop(Card dropped, PileProperties receivingPile, float tweenTime)
    {
        PileProperties oldPileType = dropped.pileType;
        PileProperties newPileType = receivingPile;
        bool cardWasFlipped = false;
        bool cardWasFlippedAtFoundation = false;

        // Returns how many cards were moved onto the target ahead of the dragged stack; 0 when
        // none were.
        int amountOfCardsMoved = TryMovePhantomCards(dropped.pileType, receivingPile, dropped, ref cardWasFlipped);

        if (amountOfCardsMoved == 0)
        {
            Card newDropped = dropped;

            // Trimming applies only to a non-empty destination.
            if (currentMap.GetPile(newPileType).GetTopCard() != null)
                TryDiscardCards(ref newDropped, dropped.pileType, receivingPile);

            // When the stack was trimmed, the cut cards snap back onto the origin, so the origin's
            // top is not reported as flipped.
            if (newDropped != dropped)
            {
                cardWasFlipped = false;
                dropped = newDropped;
            }
            else
                cardWasFlipped = currentMap.GetPile(oldPileType).GetTopCard() != null && !currentMap.GetPile(oldPileType).GetTopCard().GetComponent<Card>().isFaceUp;
        }

        // cardCountMoving counts the dragged stack plus any cards already moved. indexBelowRun
        // uses the dragged count alone, since already-moved cards are in the destination total; it
        // is where the card under a 13-card run sits once the drop lands. Example: 20 cards in the
        // destination and 5 dragged give 20 + 5 - 1 - 13 = 11.
        int cardCountMoving = dropped.transform.GetComponentsInChildren<Card>().Length + amountOfCardsMoved;
        int indexBelowRun = currentMap.GetPile(newPileType).GetCurrentNumberOfCards() + (cardCountMoving-amountOfCardsMoved) - 1 - 13;
        cardWasFlippedAtFoundation = currentMap.GetPile(newPileType).GetCardAtPosition(indexBelowRun) != null && !currentMap.GetPile(newPileType).GetCardAtPosition(indexBelowRun).isFaceUp;

        // The dragged cards are listed before the move, for the z adjustment below.
        Card[] movedCards = dropped.transform.GetComponentsInChildren<Card>();
        bool wasMoved = currentMap.MoveCardToPile(dropped, receivingPile, tweenTime, iTween.EaseType.easeOutCubic, false);

        // After extra cards moved, a drop on a card sets the dragged cards' local z to -500 minus
        // the origin's card count minus their index, so each later card gets a lower z.
        if (amountOfCardsMoved > 0 && tweenTime == 0)
        {
            for (int i = 0; i < movedCards.Length; ++i)
            {
                movedCards[i].transform.localPosition = new Vector3(movedCards[i].transform.localPosition.x, movedCards[i].transform.localPosition.y, -500 - currentMap.GetPile(oldPileType).GetCurrentNumberOfCards() - i);
            }
        }

        if (!wasMoved)
            return;

        // Records the tableau move first; if the drop then finished a run, the run's move to a
        // foundation is a second state covering the 13 - cardCountMoving cards not counted in this
        // drop.
        RecordTableauMove(oldPileType, newPileType, cardCountMoving, cardWasFlipped, 0);

        if (dropped.pileType.type == Card.PileType.foundation)
            RecordFoundationMove(newPileType, dropped.pileType, (13 - cardCountMoving), cardWasFlippedAtFoundation, CONSTANTS.SPIDER_CLEAR_SCORE);

        // Filling the last free foundation makes GetAvailableFoundationIndex return -1, which is
        // the victory test. Checked once the move has taken its point, so a win reports the
        // score the round ends with.
        CheckForVictory();
    }

    /// <summary>
    /// Finds the last dragged card the destination accepts. If none does (-1) or it is the first
    /// card (0), the stack is left as is. Otherwise the cards before that index snap back to the
    /// origin, the accepted card becomes GameManager.itemBeingDragged and the rest are reparented
    /// under it. Example: with 4 dragged and index 2 accepted, cards 0 and 1 return, card 2 becomes
    /// the root and card 3 its child.
    /// </summary>
    private void TryDiscardCards(ref Card dropped, PileProperties fromPile, PileProperties toPile)
    {
        Pile newPile = currentMap.GetPile(toPile);
        Pile oldPile = currentMap.GetPile(fromPile);

        List<GameObject> cardsToSnap = new List<GameObject>();
        Card[] draggedCards = dropped.GetComponentsInChildren<Card>();
        int indexDiscardTo = -1;

        for (int i = 0; i < draggedCards.Length; ++i)
        {
            if (newPile.CanAcceptCard(draggedCards[i]))
                indexDiscardTo = i;
        }

        if (indexDiscardTo <= 0)
            return;

        for (int i = 0; i < indexDiscardTo; ++i)
            cardsToSnap.Add(draggedCards[i].gameObject);

        oldPile.SnapCardsTweened(cardsToSnap.ToArray(), 0.1f, iTween.EaseType.easeOutCubic, false);

        GameManager.itemBeingDragged = draggedCards[indexDiscardTo].gameObject;
        for (int i = indexDiscardTo + 1; i < draggedCards.Length; ++i)
        {
            draggedCards[i].transform.SetParent(GameManager.itemBeingDragged.transform, true);
            draggedCards[i].transform.SetAsLastSibling();
        }
        
        // dropped is passed by ref, so ProcessDrop goes on with the new root card.
        dropped = GameManager.itemBeingDragged.GetComponent<Card>();
    }

    /// <summary>
    /// Walks the origin's movable run from its deepest card toward the top, taking the first card
    /// the destination accepts; indexToMove is how many cards lie from it to the origin's top.
    /// Example: 3 movable cards with the deepest accepted gives 3. An empty destination moves
    /// nothing and returns 0.
    /// </summary>
    private int TryMovePhantomCards(PileProperties fromPile, PileProperties toPile, Card cardMoved, ref bool cardWasFlipped)
    {
        cardWasFlipped = false;

        if (currentMap.GetPile(toPile).GetTopCard() == null)
            return 0;

        Pile origin = currentMap.GetPile(fromPile);
        int indexToMove = 0;
        List<GameObject> movable = origin.GetMovableCards();
        int length = movable.Count;
        for (int i = 0; i < length; ++i)
        {
            if (currentMap.GetPile(toPile).CanAcceptCard(origin.GetCardAtPosition(origin.GetCurrentNumberOfCards() - (length - i))))
            {
                indexToMove = length - i;
                break;
            }
        }

        int indexMove = origin.GetCurrentNumberOfCards() - indexToMove;
        // Whether the card that would be left on top of the origin is face down, for the undo
        // record.
        cardWasFlipped = origin.GetCardAtPosition(indexMove - 1) != null && !origin.GetCardAtPosition(indexMove - 1).isFaceUp;

        // Each pass moves the card read at the same position indexMove and subtracts
        // SPIDER_MOVE_SCORE once per card.
        for (int i = 0; i < indexToMove; ++i)
        {
            currentMap.MoveCardToPile(origin.GetCardAtPosition(indexMove), toPile, 0.25f, iTween.EaseType.easeOutCubic, false);
            CurrentScore -= CONSTANTS.SPIDER_MOVE_SCORE;
        }

        return indexToMove;
    }

    /// <summary>
    /// First foundation with no top card, or -1 when all are filled; -1 is the victory test.
    /// </summary>
    private int GetAvailableFoundationIndex()
    {
        for (int i = 0; i < CONSTANTS.SPIDER_FOUNDATION_PILES_AMOUNT; ++i)
        {
            if (currentMap.GetPile(new PileProperties(Card.PileType.foundation, i)).GetTopCard() == null)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Deals one stock card to each tableau, card i to tableau i, and does nothing when the stock
    /// is empty. The stock move is recorded after all cards are sent, then a foundation state for
    /// each tableau whose dealt card ended up on a foundation, meaning the deal finished a run
    /// there.
    /// </summary>
    public override void DrawCardsFromStock()
    {
        if (currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetCurrentNumberOfCards() == 0)
            return;

        GameObject[] movedCards = currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetTopCards(CONSTANTS.SPIDER_TABLEAU_PILES_AMOUNT);
        bool[] hiddenUnderRun = new bool[movedCards.Length];

        for (int i = 0; i < movedCards.Length; ++i)
        {
            // The card that would lie under a run this deal finishes; undo turns it down again.
            Card underRun = currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).GetCardAtPosition(currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).GetCurrentNumberOfCards() - 13);
            // With the dealt card added, a run fills the last 13 places, so the card under it is
            // at the old count minus 13; 15 cards before the deal gives index 2.
            hiddenUnderRun[i] = underRun != null && !underRun.isFaceUp;
            movedCards[i].GetComponent<Card>().isFaceUp = true;
            currentMap.MoveCardToPile(movedCards[i].GetComponent<Card>(), new PileProperties(Card.PileType.tableau, i), CONSTANTS.SPIDER_TABLEAU_SNAP_TIME, iTween.EaseType.easeOutCubic, false);
        }

        if (StockCardsAmountChanged != null)
            StockCardsAmountChanged(currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetCurrentNumberOfCards());

        StateRecorder.Instance.RecordState(new SpiderStockMove());

        for (int i = 0; i < movedCards.Length; ++i)
        {
            if (movedCards[i].GetComponent<Card>().pileType.type == Card.PileType.foundation)
                RecordFoundationMove(new PileProperties(Card.PileType.tableau, i), movedCards[i].GetComponent<Card>().pileType, 13, hiddenUnderRun[i], CONSTANTS.SPIDER_CLEAR_SCORE);
        }

        CheckForVictory();
    }

    public override bool IsVictory()
    {
        return GetAvailableFoundationIndex() == -1;
    }

    /// <summary>
    /// Also stores the outcome in DidWinRound before answering.
    /// </summary>
    protected override bool IsFinished()
    {
        DidWinRound = IsVictory();

        return IsVictory();
    }

    /// <summary>
    /// With no hints, raises OnNoMovesLeft instead. Otherwise any running highlight is stopped
    /// first, the current hint is shown, and the index wraps to 0 after the last, so repeated calls
    /// cycle through the list.
    /// </summary>
    public override void Hint()
    {
        if (validMoves.Count == 0)
        {
            if (OnNoMovesLeft != null)
                OnNoMovesLeft();
            return;
        }

        if (HighlightCRRef != null || DisableHighlightToCRRef != null || DisableHighlightFromCRRef != null)
            StopHighlight();

        HighlightCRRef = HighlightCR(validMoves[currentHintIndex]);
        StartCoroutine(HighlightCRRef);

        currentHintIndex++;

        if (currentHintIndex >= validMoves.Count)
            currentHintIndex = 0;
    }

    /// <summary>
    /// Rebuilds the hint list: for each tableau, each run of j + 1 cards from the top of its
    /// movable cards is tried against every tableau. Accepted moves are ranked into four buckets
    /// joined in order 1, 2, 3, 4, and moves ranked 0 are dropped. If nothing is found and the
    /// stock has cards, a single stock hint stands in.
    /// </summary>
    public void UpdateValidMoves()
    {
        if (validMoves == null)
            validMoves = new List<HintMove>();

        validMoves.Clear();

        int type = 0;

        List<HintMove> orderValidMoves = new List<HintMove>();
        List<HintMove> orderValidMoves2 = new List<HintMove>();
        List<HintMove> orderValidMoves3 = new List<HintMove>();
        List<HintMove> orderValidMoves4 = new List<HintMove>();

        for (int i = 0; i < CONSTANTS.SPIDER_TABLEAU_PILES_AMOUNT; ++i)
        {
            Pile tableau = currentMap.GetPile(new PileProperties(Card.PileType.tableau, i));
            List<GameObject> movable = tableau.GetMovableCards();

            for (int j = 0; j < movable.Count; ++j)
            {
                for (int k = 0; k < CONSTANTS.SPIDER_TABLEAU_PILES_AMOUNT; ++k)
                {
                    Pile other = currentMap.GetPile(new PileProperties(Card.PileType.tableau, k));

                    // movable[movable.Count - j - 1] is the deepest card of the run of j + 1
                    // cards, so j = 0 is the single top card.
                    if (other.CanAcceptCard(movable[movable.Count - j - 1].GetComponent<Card>()))
                    {
                        bool destEmpty = other.GetTopCard() == null;
                        bool start = tableau.GetCurrentNumberOfCards() == j + 1;
                        int lengthAfterMove = j + 1;

                        // A same-suit target joins the run onto its own movable run, so
                        // lengthAfterMove counts both; 3 cards moving onto a target with 2 movable
                        // gives 5.
                        bool isPair = !destEmpty && movable[movable.Count - j - 1].GetComponent<Card>().suit == other.GetTopCard().GetComponent<Card>().suit;

                        if (isPair)
                            lengthAfterMove = other.GetMovableCards().Count + j + 1;

                        // onBottom: the joined run is longer than the source's movable run.
                        // topCard: the run is the whole movable run.
                        bool onBottom = lengthAfterMove > movable.Count;
                        bool topCard = j == movable.Count - 1;

                        // An empty target is hinted (rank 2) only for the whole movable run with
                        // cards lying beneath it; moving a whole pile, or part of a run, to an
                        // empty tableau is not hinted.
                        if (destEmpty)
                        {
                            if (start || !topCard)
                                type = 0;
                            else
                                type = 2;
                        }
                        else if (onBottom && topCard)
                            type = 1;
                        else if (onBottom)
                            type = 3;
                        else if (topCard)
                        {
                            // A whole run that does not lengthen a same-suit run ranks 4, unless
                            // the card just under it, at count - 2 - j, is face up with the same
                            // suit and rank as the target's top, so moving would leave an equal
                            // card in its place; then it is dropped.
                            Card dest = other.GetTopCard().GetComponent<Card>();
                            Card origin = null;
                            if (tableau.GetCurrentNumberOfCards() > j)
                                origin = tableau.GetCardAtPosition(tableau.GetCurrentNumberOfCards() - 2 - j);

                            if (origin == null || !origin.isFaceUp || origin.suit != dest.suit || origin.rank != dest.rank)
                                type = 4;
                            else
                                type = 0;
                        }
                        else
                            type = 0;

                        if (type > 0)
                        {
                            HintMove tempMove;
                            tempMove.from = new PileProperties(Card.PileType.tableau, i);
                            tempMove.to = new PileProperties(Card.PileType.tableau, k);
                            tempMove.amountToMove = j + 1;

                            switch (type)
                            {
                                case 1:
                                    orderValidMoves.Add(tempMove);
                                    break;
                                case 2:
                                    orderValidMoves2.Add(tempMove);
                                    break;
                                case 3:
                                    orderValidMoves3.Add(tempMove);
                                    break;
                                case 4:
                                    orderValidMoves4.Add(tempMove);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        List<HintMove> valid = new List<HintMove>();
        valid.AddRange(orderValidMoves);
        valid.AddRange(orderValidMoves2);
        valid.AddRange(orderValidMoves3);
        valid.AddRange(orderValidMoves4);

        validMoves = valid;

        // The stock hint's endOfEnum destination with index -1 is what HighlightCR treats as
        // having no pile.
        if (validMoves.Count == 0 && currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetTopCard() != null)
        {
            HintMove stockMove = new HintMove();
            stockMove.amountToMove = 1;
            stockMove.from = new PileProperties(Card.PileType.stock, 0);
            stockMove.to = new PileProperties(Card.PileType.endOfEnum, -1);

            validMoves.Add(stockMove);
        }

        // A rebuilt list starts from its best-ranked hint.
        currentHintIndex = 0;
    }

    /// <summary>
    /// Stops all three hint coroutines and turns off the highlights of the last hint's cards. It
    /// runs only when a coroutine reference is set, which happens after HighlightCR has stored the
    /// cards.
    /// </summary>
    private void StopHighlight()
    {
        if (HighlightCRRef != null)
            StopCoroutine(HighlightCRRef);

        if (DisableHighlightToCRRef != null)
            StopCoroutine(DisableHighlightToCRRef);

        if (DisableHighlightFromCRRef != null)
            StopCoroutine(DisableHighlightFromCRRef);

        HighlightCRRef = null;
        DisableHighlightToCRRef = null;
        DisableHighlightFromCRRef = null;


        // The previous hint's highlights are cleared on the cards it lit, wherever they are now.
        GameObject[] fromCards = hintedFromCards;
        GameObject[] toCard = hintedToCard;

        // A stock hint lights no destination; an empty tableau is lit on the pile itself.
        bool isStockMove = toCard[0] == null;
        bool destIsEmpty = !isStockMove && toCard[0].GetComponent<Pile>() != null;

        foreach (GameObject card in fromCards)
            card.GetComponent<Card>().SetHighlightActive(false, Color.white);

        if (!isStockMove)
        {
            if (destIsEmpty)
                toCard[0].GetComponent<Pile>().SetHighlightActive(false, Color.white);
            else
                toCard[0].GetComponent<Card>().SetHighlightActive(false, Color.white);
        }
    }

    /// <summary>
    /// Lights the source cards at half alpha, the destination 0.3 s later, then after 0.7 s starts
    /// a 0.5 s fade of the sources and 0.3 s after that one of the destination. The lit cards are
    /// stored before the first yield, so StopHighlight can clear them. Both colours come from the
    /// first source card.
    /// </summary>
    private IEnumerator HighlightCR(HintMove move)
    {
        bool isStockMove = currentMap.GetPile(move.to) == null;
        bool destIsEmpty = !isStockMove && currentMap.GetPile(move.to).GetTopCard() == null;
        GameObject[] fromCards = currentMap.GetPile(move.from).GetTopCards(move.amountToMove);
        GameObject[] toCard = new GameObject[1];

        // Stock hints leave toCard[0] null; an empty tableau lights the pile's own object.
        if (!isStockMove && !destIsEmpty)
            toCard = currentMap.GetPile(move.to).GetTopCards(1);
        else if (destIsEmpty)
            toCard[0] = currentMap.GetPile(move.to).gameObject;
        hintedFromCards = fromCards;
        hintedToCard = toCard;

        Color hintSource = fromCards[0].GetComponent<Card>().hintSource;
        Color hintDestination = fromCards[0].GetComponent<Card>().hintDestination;

        hintSource.a = 0.5f;
        hintDestination.a = 0.5f;

        for (int i = 0; i < fromCards.Length; ++i)
            fromCards[i].GetComponent<Card>().SetHighlightActive(true, hintSource);

        yield return new WaitForSeconds(0.3f);

        if (!isStockMove && !destIsEmpty)
            toCard[0].GetComponent<Card>().SetHighlightActive(true, hintDestination);
        else if (!isStockMove)
            toCard[0].GetComponent<Pile>().SetHighlightActive(true, hintDestination);

        yield return new WaitForSeconds(0.7f);

        DisableHighlightFromCRRef = DisableHighlight(fromCards, hintSource, 0.5f);
        StartCoroutine(DisableHighlightFromCRRef);

        yield return new WaitForSeconds(0.3f);

        if (!isStockMove)
        {
            DisableHighlightToCRRef = DisableHighlight(toCard, hintDestination, 0.5f);
            StartCoroutine(DisableHighlightToCRRef);
        }

        yield return null;
    }

    /// <summary>
    /// Fades alpha linearly from its start to zero over time seconds, then turns the highlight off;
    /// objects without a Card are handled as piles. Example: start alpha 0.5 and time 0.5 give 0.25
    /// after 0.25 s.
    /// </summary>
    private IEnumerator DisableHighlight(GameObject[] cards, Color startColor, float time)
    {
        float t = 0;
        float startAlpha = startColor.a;

        while (t < time)
        {
            t += Time.deltaTime;
            startColor.a = startAlpha * (1-(t / time));

            for (int i = 0; i < cards.Length; ++i)
            {
                if (cards[i].GetComponent<Card>() != null)
                    cards[i].GetComponent<Card>().SetHighlightActive(true, startColor);
                else
                    cards[i].GetComponent<Pile>().SetHighlightActive(true, startColor);
            }

            yield return null;
        }

        for (int i = 0; i < cards.Length; ++i)
        {
            if (cards[i].GetComponent<Card>() != null)
                cards[i].GetComponent<Card>().SetHighlightActive(false, startColor);
            else
                cards[i].GetComponent<Pile>().SetHighlightActive(false, startColor);
        }

        yield return null;
    }
}
