using UnityEngine;

/// <summary>
/// Class to save game statistics
/// </summary>
public class GameStatistics : SaveableObject
{
    public int RoundsWon;
    public int RoundsPlayed;
    public int RoundsWonInARow;
    public int RoundTypesWinInARow;
    public int RoundsWonWithoutUndo;
    public int RoundsWonWithoutHint;
    public bool DidWinLastRound;
    /// <summary>
    /// Overrides the saveable object interface to save to user defaults
    /// </summary>
    public override void Save()
    {
        PlayerPrefs.SetInt("RoundsWon", RoundsWon);
        PlayerPrefs.SetInt("RoundsPlayed", RoundsPlayed);
        PlayerPrefs.SetInt("RoundsWonInARow", RoundsWonInARow);
        PlayerPrefs.SetInt("RoundTypesWinInARow", RoundTypesWinInARow);
        PlayerPrefs.SetInt("RoundsWonWithoutUndo", RoundsWonWithoutUndo);
        PlayerPrefs.SetInt("RoundsWonWithoutHint", RoundsWonWithoutHint);
        // The bool is saved as 1 or 0, because PlayerPrefs can only store ints.
        PlayerPrefs.SetInt("DidWinLastRound", DidWinLastRound ? 1 : 0);
        PlayerPrefs.Save();
        
    }
    /// <summary>
    /// Overrides the saveable object interface to load from user defaults
    /// </summary>
    public override void Load()
    {
        // Any key that is missing loads as 0, so a first launch starts with empty statistics.
        RoundsWon = PlayerPrefs.GetInt("RoundsWon", 0);
        RoundsPlayed = PlayerPrefs.GetInt("RoundsPlayed", 0);
        RoundsWonInARow = PlayerPrefs.GetInt("RoundsWonInARow", 0);
        RoundTypesWinInARow = PlayerPrefs.GetInt("RoundTypesWinInARow", 0);
        RoundsWonWithoutUndo = PlayerPrefs.GetInt("RoundsWonWithoutUndo", 0);
        RoundsWonWithoutHint = PlayerPrefs.GetInt("RoundsWonWithoutHint", 0);
        // Only a stored value of 1 counts as true.
        DidWinLastRound = PlayerPrefs.GetInt("DidWinLastRound", 0) == 1;
    }
}
