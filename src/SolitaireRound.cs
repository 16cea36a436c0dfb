/*
 * Plays a round of solitaire on the current map. FormTheBoard deals the deck into the stock and
 * tableau piles. Taps (ProcessCardAction), drops (CardDrop into ProcessDrop) and stock draws
 * (DrawCardsFromStock) then move cards through the map and record each move with StateRecorder.
 * Scoring comes both from values attached to recorded moves and from direct CurrentScore changes,
 * including those made by the static pile and card events hooked in OnEnable. The draw pile's
 * numberOfCardsDrawn is shared state that draws, drags, cancels and moves out of the draw pile all
 * adjust. IsVictory is checked after each successful tap move and after each drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SolitaireRound : GameRound
{
    public override int StartingScore => 0;
    
    /// <summary>
    /// Tap action: sends the card to the first foundation that accepts it, in pile order, and stops
    /// after the first match whether or not the move succeeds. Only the top card of its pile goes.
    /// </summary>
    public override void ProcessCardAction(Card card)
    {
        // Only the pile's top card responds to a tap; a card with others stacked on it does
        // nothing.
        if (currentMap.GetPile(card.pileType).GetTopCard() != card.gameObject)
            return;
        var origin = card.pileType;
        // Reads the card just beneath the tapped one: with 5 cards in the pile the top sits at
        // position 4 and this reads position 3. The null check below treats a missing card as not
        // face down.
        var cardUnderneath = currentMap.GetPile(card.pileType)
            .GetCardAtPosition(currentMap.GetPile(card.pileType).GetCurrentNumberOfCards() - 2);
        // Captured before any move, because taking the top card off a tableau can turn this card
        // face up (see SolitaireTableau.OnCardRemoved), and the reveal bonus depends on its
        // earlier state.
        var cardUnderneathIsFlipped = cardUnderneath != null && !cardUnderneath.isFaceUp;
        
        // Piles are scanned in Piles order, and only those with a SolitaireFoundation component
        // are tried.
        for (int i = 0; i < currentMap.Piles.Length; i++)
        {
            if (currentMap.Piles[i].GetComponent<SolitaireFoundation>())
            {
                // A foundation with a Card on top takes the next rank of the same suit, e.g. a
                // rank-4 card onto that suit's rank 3.
                if (currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard()
                    && currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard().GetComponent<Card>())
                {
                    if (currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard().GetComponent<Card>().HasSameSuit(card) && card.rank == currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard().GetComponent<Card>().rank + 1)
                    {
                        var success =
                            currentMap.MoveCardToPile(card,
                                new PileProperties(Card.PileType.foundation, currentMap.Piles[i].GetComponent<SolitaireFoundation>().index), CONSTANTS.SOLITAIRE_SNAP_TIME);
                        // Scoring and recording happen only when the map accepted the move.
                        if (success)
                        {
                            AssignCards(card, origin, new PileProperties(Card.PileType.foundation, currentMap.Piles[i].GetComponent<SolitaireFoundation>().index), i, cardUnderneathIsFlipped);   
                        }
                        
                        return;
                    }
                }
                else
                {
                    // An empty foundation, or one whose top object carries no Card, takes only a
                    // rank-0 card; the first such foundation in pile order gets it.
                    if (card.rank == 0)
                    {
                        var success = currentMap.MoveCardToPile(card,
                            new PileProperties(Card.PileType.foundation, currentMap.Piles[i].GetComponent<SolitaireFoundation>().index), CONSTANTS.SOLITAIRE_SNAP_TIME);
                        
                        if (success)
                        {
                            AssignCards(card, origin, new PileProperties(Card.PileType.foundation, currentMap.Piles[i].GetComponent<SolitaireFoundation>().index), i, cardUnderneathIsFlipped);   
                        }
                        
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scores and records a tap move that MoveCardToPile has already made. index is the
    /// foundation's position in currentMap.Piles and is used to read its foundation index again. A
    /// tableau move is recorded only when it reaches a foundation; it then carries the foundation
    /// score plus the reveal bonus when the card underneath was face down.
    /// </summary>
    private void AssignCards(Card card, PileProperties fromPile, PileProperties toPile, int index, bool isCardFlipped)
    {
        // Cards resting on a foundation have the extended collider off, as in ProcessDrop's
        // foundation branch.
        card.ToggleExtendedCollider(false);
        if (fromPile.type == Card.PileType.tableau)
        {
            var tableauScore = (toPile.type == Card.PileType.foundation ? CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE + (isCardFlipped ? CONSTANTS.SOLITAIRE_REVEAL_SCORE : 0) : 0);
            if (toPile.type == Card.PileType.foundation)
            {
                RecordTableauMove(fromPile, new PileProperties(Card.PileType.foundation, currentMap.Piles[index].GetComponent<SolitaireFoundation>().index), 1, isCardFlipped, tableauScore);
            }
        }
        else if (fromPile.type == Card.PileType.draw)
        {
            // A draw-pile card scores the foundation or tableau value by destination, and 0 for
            // any other destination.
            var drawScore = 0;
            if (toPile.type == Card.PileType.foundation)
            {
                drawScore = CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE;
            } else if (toPile.type == Card.PileType.tableau)
            {
                drawScore = CONSTANTS.SOLITAIRE_TO_TABLEAU_SCORE;
            }
            
            // Read before the decrement below, so the record keeps the draw pile's count from
            // before this card left: with 3 shown, the record stores 3 while the pile drops to 2.
            // The guard keeps the count from going below 0.
            var visibleCards = currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn;
            if (currentMap.GetPile(fromPile).GetComponent<DrawPile>().numberOfCardsDrawn > 0)
            {
                currentMap.GetPile(fromPile).GetComponent<DrawPile>().numberOfCardsDrawn--;
            }
            
            RecordDrawPileMove(fromPile, toPile, 1, visibleCards, drawScore);
        } else if (fromPile.type == Card.PileType.foundation)
        {
            // A card moved from one foundation to another scores nothing.
            RecordMove(fromPile, new PileProperties(Card.PileType.foundation, currentMap.Piles[index].GetComponent<SolitaireFoundation>().index), 1, 0);
        }
        
        // FinishGame acts only on a win, so this check can run after every move.
        FinishGame(IsVictory());
    }

    /// <summary>
    /// Applies the same foundation test as ProcessCardAction but moves nothing. It returns true if
    /// any foundation takes the card by the same-suit next-rank rule, or is empty and the card has
    /// rank 0. It does not check that the card is on top of its pile; Hint passes it only top
    /// cards.
    /// </summary>
    public bool WillAcceptCard(Card card)
    {
        for (int i = 0; i < currentMap.Piles.Length; i++)
        {
            if (currentMap.Piles[i].GetComponent<SolitaireFoundation>())
            {
                if (currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard()
                    && currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard().GetComponent<Card>())
                {
                    if (currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard().GetComponent<Card>().HasSameSuit(card) && card.rank == currentMap.Piles[i].GetComponent<SolitaireFoundation>().GetTopCard().GetComponent<Card>().rank + 1)
                    {
                        return true;
                    }
                }
                else
                {
                    if (card.rank == 0)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A null top card means the stock is empty. In that case the call recycles: every draw-pile
    /// card is turned face down and sent back to the stock. Otherwise up to DrawNumber cards move
    /// from the stock to the draw pile.
    /// </summary>
    public override void DrawCardsFromStock()
    {
        if (currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetTopCard() == null)
        {
            // the pile the cards will be dragged back into is then the draw pile
            // we'll call this a "recycle"
            if (currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetTopCard())
            {
                // Asks GetTopCards for the draw pile's full count, which takes all of its cards at
                // once.
                var cards = currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetTopCards(currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetCurrentNumberOfCards());

                for (int i = 0; i < cards.Length; i++)
                {
                    // Face-down is set before the move; the stock's CanAcceptCard accepts only
                    // face-down cards.
                    cards[i].GetComponent<Card>().isFaceUp = false;
                    
                    if (currentMap.MoveCardToPile(cards[i].GetComponent<Card>(),
                            new PileProperties(Card.PileType.stock, 0), CONSTANTS.SOLITAIRE_TO_STOCK_TIME))
                    {
                        // Recycled cards block no raycasts, like the cards dealt to the stock in
                        // FormTheBoard.
                        cards[i].GetComponent<CanvasGroup>().blocksRaycasts = false;   
                    }
                }

                var points = 0;
                // The recycle penalty applies only in draw-1 mode and only when the stock now
                // holds cards. With a score of 70, points becomes 70 and the score drops to 0.
                // With 250, points is 100 and SOLITAIRE_RECYCLE_DECK_SCORE is added.
                if (currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetTopCard() != null && SettingsManager.Instance.CurrentSettings.DrawNumber == 1)
                {
                    if (CurrentScore <= 100)
                    {
                        points = CurrentScore;
                        CurrentScore = 0;
                    }
                    else
                    {
                        points = 100;
                        CurrentScore += CONSTANTS.SOLITAIRE_RECYCLE_DECK_SCORE;
                    }
                }

                var previousPile = new PileProperties(Card.PileType.draw, 0);
                var nextPile = new PileProperties(Card.PileType.stock, 0);
                // The recorded penalty is minus the points actually taken: 100, or less when the score
                // was clamped.
                var scorePenalty = SettingsManager.Instance.CurrentSettings.DrawNumber == 1 ? -points : 0;
                // numberOfCardsDrawn is not changed by the recycle, so this still holds the count
                // that was shown before it.
                var previousCardVisible = currentMap.GetPile(previousPile).GetComponent<DrawPile>().numberOfCardsDrawn;
                
                RecordDrawPileMove(previousPile, nextPile, cards.Length, previousCardVisible, scorePenalty);
            }
        }
        else
        {
            // When the stock is a SolitaireStock, GetTopCards caps the request at the stock's
            // size. With 2 cards left in draw-3 mode, cards.Length is 2 and numberOfCardsDrawn is
            // set to 2.
            var cards = currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetTopCards(SettingsManager.Instance.CurrentSettings.DrawNumber);
            currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn = cards.Length;
            
            // Cards already on the draw pile are all set face up before the new ones arrive.
            for (int i = 0; i < currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetCurrentNumberOfCards(); i++)
            {
                currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).transform.GetChild(i).GetComponent<Card>().isFaceUp = true;
            }

            for (int i = 0; i < cards.Length; i++)
            {
                // flip it before it moves, so the player knows what it is
                cards[i].GetComponent<Card>().FlipCard();
                // Drawn cards travel over 0.5 seconds, and each then has its extended collider
                // turned off.
                currentMap.MoveCardToPile(cards[i].GetComponent<Card>(),
                    new PileProperties(Card.PileType.draw, 0), 0.5f);
                cards[i].GetComponent<Card>().ToggleExtendedCollider(false);
            }
            
            RecordStockMove(cards.Length);
        }

        // Only the top card, first in GetAllCards, takes input; all other drawn cards block no
        // raycasts.
        var drawnCards = currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetAllCards();
        
        if (drawnCards != null)
        {
            for (int i = 0; i < drawnCards.Length; i++)
            {
                drawnCards[i].GetComponent<CanvasGroup>().blocksRaycasts = i == 0;
            }
        }
    }

    /// <summary>
    /// Dropping on a card targets the pile that card sits in and passes 0f. Dropping on a pile
    /// passes 0.1f.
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
    /// Checks and scores a drag-drop. cardCount counts the dropped card and every Card below it in
    /// the hierarchy, which is how a dragged tableau run is counted: dragging a 9 that carries an 8
    /// and a 7 gives 3. Tableau drops are not rule-checked here and go by MoveCardToPile's result.
    /// Foundation drops are checked here for suit, rank and a single card.
    /// </summary>
    private void ProcessDrop(Card dropped, PileProperties toPile, float tweenTime = 0.1f)
    {
        var fromPile = dropped.pileType;
        var cardCount = dropped.GetComponentsInChildren<Card>().Length;
        
        if (toPile.type == Card.PileType.tableau)
        {
            if (dropped.pileType.type == Card.PileType.tableau)
            {
                // Read before the move, since SolitaireTableau.OnCardRemoved may turn the origin's
                // top card face up once the move takes a card from that pile.
                var cardIsBeingFlipped = currentMap.GetPile(fromPile).GetTopCard() != null && !currentMap.GetPile(fromPile).GetTopCard().GetComponent<Card>().isFaceUp;
                var success = currentMap.MoveCardToPile(dropped, toPile, 0f);
                
                if (success)
                {
                    RecordTableauMove(fromPile, toPile, cardCount, cardIsBeingFlipped, cardIsBeingFlipped ? CONSTANTS.SOLITAIRE_REVEAL_SCORE : 0);
                }
            } else if (dropped.pileType.type == Card.PileType.draw)
            {
                var scoreAccumulated = CONSTANTS.SOLITAIRE_TO_TABLEAU_SCORE;

                var success = currentMap.MoveCardToPile(dropped, toPile, 0f);
                
                if (success)
                {
                    // Score is added only when the move succeeds.
                    CurrentScore += CONSTANTS.SOLITAIRE_TO_TABLEAU_SCORE;
                    var visibleCards = currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn;
                    // OnCardIsDragged lowers numberOfCardsDrawn when a draw card is picked up, so
                    // this reads the count after that change.
                    RecordDrawPileMove(fromPile, toPile, 1, visibleCards, scoreAccumulated);
                }
            }
            else if (dropped.pileType.type == Card.PileType.foundation)
            {   
                var success = currentMap.MoveCardToPile(dropped, toPile, 0f);
                if (success)
                {
                    // Recorded as the points the deduction below takes: 15, or less, as it never
                    // lets the score go below 0.
                    RecordMove(fromPile, toPile, dropped.transform.GetComponentsInChildren<Card>().Length, -System.Math.Min(15, CurrentScore));
                    
                    if (toPile.type == Card.PileType.tableau && fromPile.type == Card.PileType.foundation)
                    {
                        CurrentScore += CONSTANTS.SOLITAIRE_FROM_FOUNDATION_SCORE;

                        // With a score of 8, the record above stores -8 (Min(15, 8)), and after
                        // the deduction the score is floored at 0.
                        if (CurrentScore < 0)
                        {
                            CurrentScore = 0;
                        }
                    }
                }
            }
            
            // A drop aimed at a tableau turns the extended collider on whatever the outcome;
            // foundation drops turn it off below.
            dropped.ToggleExtendedCollider(true);
        }
        else if (toPile.type == Card.PileType.foundation)
        {
            // Positions are counted in the origin pile, where count - 1 is its last card. If that
            // card is the dropped one itself, the card at count - 2 is used instead. For example,
            // with 6 cards and the dropped one at position 5, position 4 is tested for the reveal
            // bonus.
            var pileTopCard = currentMap.GetPile(toPile).GetTopCard();
            var lastCardBeforeDrop = currentMap.GetPile(dropped.pileType)
                .GetCardAtPosition(currentMap.GetPile(dropped.pileType).GetCurrentNumberOfCards() - 1);
            
            if (lastCardBeforeDrop == dropped)
            {
                lastCardBeforeDrop = currentMap.GetPile(dropped.pileType)
                    .GetCardAtPosition(currentMap.GetPile(dropped.pileType).GetCurrentNumberOfCards() - 2);
            }
            
            var cardUnderneathIsFlipped = lastCardBeforeDrop != null && !lastCardBeforeDrop.isFaceUp;
            // A non-empty foundation takes only a card of the same suit and the next rank. A
            // different suit falls through with no move, because the else-if below handles only an
            // empty foundation.
            if (pileTopCard != null && dropped.HasSameSuit(pileTopCard.GetComponent<Card>()))
            {
                // A foundation takes one card at a time.
                if (cardCount == 1 && dropped.rank == pileTopCard.GetComponent<Card>().rank + 1)
                {
                    // The move targets the top card's pileType, which is the foundation itself.
                    var success = currentMap.MoveCardToPile(dropped, pileTopCard.GetComponent<Card>().pileType, 0f);
                    
                    if (success)
                    {
                        if (fromPile.type == Card.PileType.tableau)
                        {
                            var scoreValue = CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE + (cardUnderneathIsFlipped ? CONSTANTS.SOLITAIRE_REVEAL_SCORE : 0);
                            RecordTableauMove(fromPile, toPile, 1, cardUnderneathIsFlipped, scoreValue);
                        }
                        else
                        {
                            // A move from the draw pile is recorded at the 10 it scores, with no
                            // reveal bonus; one from another foundation scores nothing.
                            RecordMove(fromPile, toPile, 1, fromPile.type == Card.PileType.draw ? CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE : 0);
                        }
                    }
                }
            }
            else if (pileTopCard == null)
            {
                // An empty foundation takes only a rank-0 card, scored and recorded the same way
                // as in the branch above.
                if (dropped.rank == 0)
                {
                    var success = currentMap.MoveCardToPile(dropped, toPile, 0f);
                    
                    if (success)
                    {
                        if (fromPile.type == Card.PileType.tableau)
                        {
                            var scoreValue = CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE + (cardUnderneathIsFlipped ? CONSTANTS.SOLITAIRE_REVEAL_SCORE : 0);
                            RecordTableauMove(fromPile, toPile, 1, cardUnderneathIsFlipped, scoreValue);
                        }
                        else
                        {
                            RecordMove(fromPile, toPile, 1, fromPile.type == Card.PileType.draw ? CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE : 0);
                        }
                    }
                }
            }
            
            dropped.ToggleExtendedCollider(false);
        }
        
        // Runs after every drop, including drops that moved nothing.
        FinishGame(IsVictory());
    }

    /// <summary>
    /// Hands the board to another map. Every card in the current map's stock, draw, tableau and
    /// foundation piles is snapped instantly into the same pile on the new map. This happens before
    /// currentMap is swapped, since all the reads come from the old map. Switching to the map
    /// already in use does nothing.
    /// </summary>
    public override void OnSwitchToMap(Map map)
    {
        if (map == currentMap)
        {
            return;
        }
        map.GetPile(new PileProperties(Card.PileType.stock, 0))
            .SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).GetAllCards(), true);
        map.GetPile(new PileProperties(Card.PileType.draw, 0))
            .SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetAllCards(), true);

        for (int i = 0; i < CONSTANTS.SOLITAIRE_TABLEAU_PILES_AMOUNT; i++)
        {
            map.GetPile(new PileProperties(Card.PileType.tableau, i))
                .SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).GetAllCards(), true);
        }

        for (int i = 0; i < CONSTANTS.SOLITAIRE_FOUNDATION_PILES_AMOUNT; i++)
        {
            map.GetPile(new PileProperties(Card.PileType.foundation, i))
                .SnapCardsInstant(currentMap.GetPile(new PileProperties(Card.PileType.foundation, i)).GetAllCards(), true);
        }

        currentMap = map;
        // The new map is then laid out for the screen orientation and the compact-landscape
        // setting.
        currentMap.UpdateLayout(Screen.orientation, SettingsManager.Instance.CurrentSettings.LandscapeCompact);
    }

    public int SaveDrawNumber()
    {
        // Gives callers the draw pile's numberOfCardsDrawn.
        return currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // These static event subscriptions are removed in OnDisable; otherwise the static events
        // would keep calling a disabled round.
        Map.OnCardMovedToPile += OnCardMoved;
        Map.OnCardRemovedFromPile += OnCardRemoved;
        Card.OnCardIsDragged += OnCardIsDragged;
        Card.OnCardCanceled += OnCardCancelled;
        SolitaireTableau.RevealedCard += OnFlippedCard;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Map.OnCardMovedToPile -= OnCardMoved;
        Map.OnCardRemovedFromPile -= OnCardRemoved;
        Card.OnCardIsDragged -= OnCardIsDragged;
        Card.OnCardCanceled -= OnCardCancelled;
        SolitaireTableau.RevealedCard -= OnFlippedCard;
    }

    // layout the board, ready to receive player touches
    protected override void FormTheBoard()
    {
        // Deals by deck index. The first SOLITAIRE_STOCK_PILE_SIZE cards go to the stock face down
        // and ignore raycasts. Tableau i then takes the next i + 1 cards: tableau 2 gets 3 cards,
        // the first two face down and only the last face up and taking input.
        var stockGroup = new GameObject[CONSTANTS.SOLITAIRE_STOCK_PILE_SIZE];
        var index = 0;
        
        for (int i = 0; i < stockGroup.Length; i++)
        {
            stockGroup[i] = currentDeck.GetCardForDeckIndex(index);
            currentDeck.GetCardForDeckIndex(index).GetComponent<Card>().pileType = new PileProperties(Card.PileType.stock, 0);
            currentDeck.GetCardForDeckIndex(index).GetComponent<Card>().isFaceUp = false;
            currentDeck.GetCardForDeckIndex(index).GetComponent<CanvasGroup>().blocksRaycasts = false;
            index++;
        }
        currentMap.GetPile(new PileProperties(Card.PileType.stock, 0)).SnapCardsAnimated(stockGroup);

        var numberOfCardsInTableau = 1;
        for (int i = 0; i < CONSTANTS.SOLITAIRE_TABLEAU_PILES_AMOUNT; i++)
        {
            var tableauGroup = new GameObject[numberOfCardsInTableau];
            for (int j = 0; j < numberOfCardsInTableau; j++)
            {
                tableauGroup[j] = currentDeck.GetCardForDeckIndex(index);
                currentDeck.GetCardForDeckIndex(index).GetComponent<Card>().pileType = new PileProperties(Card.PileType.tableau, i);
                currentDeck.GetCardForDeckIndex(index).GetComponent<Card>().isFaceUp = j == numberOfCardsInTableau - 1;
                currentDeck.GetCardForDeckIndex(index).GetComponent<CanvasGroup>().blocksRaycasts = j == numberOfCardsInTableau - 1;
                index++;
            }

            currentMap.GetPile(new PileProperties(Card.PileType.tableau, i)).SnapCardsAnimated(tableauGroup);
            numberOfCardsInTableau++;
        }

        // No card is dealt to the draw pile; its offsets are recalculated for that state.
        currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).RecalculateOffsets();

        // Set only after every card has been assigned to a pile.
        BoardIsReady = true;
    }

    // the game is won when the foundation piles contain 13 cards
    public override bool IsVictory()
    {
        // Counts piles with a Foundation component that hold exactly 13 cards; the round is won
        // when that count equals SOLITAIRE_FOUNDATION_PILES_AMOUNT.
        int numberOfFullPiles = 0;
        for (int i = 0; i < currentMap.Piles.Length; i++)
        {
            if (currentMap.Piles[i].GetComponent<Foundation>() && currentMap.Piles[i].GetComponent<Foundation>().GetCurrentNumberOfCards() == 13)
            {
                numberOfFullPiles++;
            }
        }

        return numberOfFullPiles == CONSTANTS.SOLITAIRE_FOUNDATION_PILES_AMOUNT;
    }

    protected override void FinishGame(bool isVictory)
    {
        // A false result does nothing, so callers can check after every move. A win sets
        // DidWinRound and reports to GameManager.
        if (isVictory)
        {
            DidWinRound = isVictory;
            print("Game over!");
            GameManager.Instance.OnRoundFinished(isVictory);
        }
    }

    protected override void OnCardMovedToPile(PileProperties type)
    {
        
    }

    /// <summary>
    /// Builds a SolitaireDrawPileMove, hands it to StateRecorder and adds one to GameManager's move
    /// count. previousVisibleCards is stored as cardsVisibleBeforeMove.
    /// </summary>
    protected void RecordDrawPileMove(PileProperties fromPile, PileProperties toPile, int amount, int previousVisibleCards = 0, int scoreValue = 0)
    {
        var move = new SolitaireDrawPileMove
        {
            fromPile = fromPile,
            toPile = toPile,
            amount = amount,
            scoreValue = scoreValue,
            cardsVisibleBeforeMove = previousVisibleCards
        };
        
        StateRecorder.Instance.RecordState(move);
        GameManager.Instance.moves++;
    }

    /// <summary>
    /// Records a stock-to-draw move of amount cards in the same way; stock and draw are always pile
    /// 0.
    /// </summary>
    protected void RecordStockMove(int amount)
    {
        var stockMove = new SolitaireStockPileMove
        {
            fromPile = new PileProperties(Card.PileType.stock, 0),
            toPile = new PileProperties(Card.PileType.draw, 0),
            amount = amount,
        };
        
        StateRecorder.Instance.RecordState(stockMove);
        GameManager.Instance.moves++;
    }

    /// <summary>
    /// Each pass looks at every tableau and draw pile whose top card takes raycasts. Any such card
    /// that WillAcceptCard allows is played at once through ProcessCardAction. If a pass played
    /// anything, another pass runs after SOLITAIRE_HINT_INTERVAL seconds, so the chain stops at the
    /// first pass that finds no move.
    /// </summary>
    public override void Hint()
    {
        // evaluate draw pile and tableau at the same time
        var hintGiven = false;
        for (int i = 0; i < currentMap.Piles.Length; i++)
        {
            if (currentMap.Piles[i].GetComponent<SolitaireTableau>() && currentMap.Piles[i].GetComponent<SolitaireTableau>().GetTopCard() && currentMap.Piles[i].GetComponent<SolitaireTableau>().GetTopCard().GetComponent<CanvasGroup>().blocksRaycasts)
            {
                if (WillAcceptCard(currentMap.Piles[i].GetComponent<SolitaireTableau>().GetTopCard().GetComponent<Card>()))
                {
                    ProcessCardAction(currentMap.Piles[i].GetComponent<SolitaireTableau>().GetTopCard().GetComponent<Card>());
                    hintGiven = true;
                }
            }

            if (currentMap.Piles[i].GetComponent<DrawPile>() && currentMap.Piles[i].GetComponent<DrawPile>().GetTopCard() && currentMap.Piles[i].GetComponent<DrawPile>().GetTopCard().GetComponent<CanvasGroup>().blocksRaycasts)
            {
                if (WillAcceptCard(currentMap.Piles[i].GetComponent<DrawPile>().GetTopCard().GetComponent<Card>()))
                {
                    ProcessCardAction(currentMap.Piles[i].GetComponent<DrawPile>().GetTopCard().GetComponent<Card>());
                    hintGiven = true;
                }
            }
        }

        if (hintGiven)
        {
            StartCoroutine(HintAfterDelay());
        }
    }

    private IEnumerator HintAfterDelay()
    {
        yield return new WaitForSeconds(CONSTANTS.SOLITAIRE_HINT_INTERVAL);
        Hint();
    }

    #region cover events

    /// <summary>
    /// Holds the score as it was before the last foundation bonus added in OnCardMoved.
    /// </summary>
    private int tempScore;
    
    /// <summary>
    /// Every card arriving on a foundation from another pile type adds 10 here, separately from the
    /// recorded move values; a card that an undo puts back is not scored.
    /// </summary>
    public virtual void OnCardMoved(PileProperties origin, PileProperties destination)
    {
        if (destination.type == Card.PileType.foundation)
        {
            if (origin.type != Card.PileType.foundation && !StateRecorder.Instance.IsRestoring)
            {
                tempScore = CurrentScore;
                CurrentScore += CONSTANTS.SOLITAIRE_TO_FOUNDATION_SCORE;
            }
        }
    }

    public virtual void OnCardRemoved(PileProperties props)
    {
        
    }
    
    #endregion

    /// <summary>
    /// When a draw-pile card is picked up, numberOfCardsDrawn drops by one but never below 1. In
    /// draw-3 mode with 3 shown, a drag leaves 2 and a cancel restores 3.
    /// </summary>
    private void OnCardIsDragged(Card card)
    {
        if (card.pileType.type == Card.PileType.draw)
        {
            currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn--;
            if (currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn < 1)
            {
                currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn = 1;
            }
        }
    }

    /// <summary>
    /// Raises the count by one and never leaves it below DrawNumber.
    /// </summary>
    private void OnCardCancelled(Card card)
    {
        if (card.pileType.type == Card.PileType.draw)
        {
            currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn++;
            if (currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn < SettingsManager.Instance.CurrentSettings.DrawNumber)
            {
                currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().numberOfCardsDrawn = SettingsManager.Instance.CurrentSettings.DrawNumber;
            }
        }
    }

    /// <summary>
    /// Each reveal reported through SolitaireTableau.RevealedCard adds SOLITAIRE_REVEAL_SCORE
    /// straight to the score.
    /// </summary>
    private void OnFlippedCard(Card card)
    {
        CurrentScore += CONSTANTS.SOLITAIRE_REVEAL_SCORE;
    }

    protected override void FormBoardFromSave(List<SavedCard> cards)
    {
        // After the base class rebuilds the piles from the save, the layout is refreshed for the
        // screen and the draw pile's offsets are recalculated.
        base.FormBoardFromSave(cards);
        OnUpdateLayout(Screen.orientation, SettingsManager.Instance.CurrentSettings.LandscapeCompact);
        currentMap.GetPile(new PileProperties(Card.PileType.draw, 0)).GetComponent<DrawPile>().RecalculateOffsets();
    }
}
