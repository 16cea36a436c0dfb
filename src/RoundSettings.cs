/*
 * Bundles what a round is set up with; a null cardSaves means no saved board.
 */
using System.Collections.Generic;

public class RoundSettings 
{
    public Deck theDeck;
    public Map map;
    public List<SavedCard> cardSaves;
    public int numberOfSuits;
    public int startingScore;
    public int drawAmount;
}
