/*
 * Keeps one game's state in PlayerPrefs. Save writes each field under its own fixed key and stores
 * the card list as JSON. Load reads back only the keys that exist and leaves every other field at
 * its current value.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class SavedGame : SaveableObject
{
    public List<SavedCard> CardsInfo;
    public int DeckSeed;
    public int Score;
    public float Time;
    public int Moves;
    public int DrawNum;

    public override void Save()
    {
        // A null CardsInfo is written as the JSON text null and loads back as a null list.
        PlayerPrefs.SetString("CardsInfo", JsonConvert.SerializeObject(CardsInfo));
        // The keys are fixed names, so saving a second SavedGame overwrites the first one.
        PlayerPrefs.SetInt("DeckSeed", DeckSeed);
        PlayerPrefs.SetInt("Score", Score);
        PlayerPrefs.SetFloat("Time", Time);
        PlayerPrefs.SetInt("Moves", Moves);
        PlayerPrefs.SetInt("DrawNum", DrawNum);
    }

    public override void Load()
    {
        if (PlayerPrefs.HasKey("DeckSeed"))
        {
            DeckSeed = PlayerPrefs.GetInt("DeckSeed");
        }
        if (PlayerPrefs.HasKey("CardsInfo"))
        {
            CardsInfo = JsonConvert.DeserializeObject<List<SavedCard>>(PlayerPrefs.GetString("CardsInfo"));
        }
        if (PlayerPrefs.HasKey("Score"))
        {
            Score = PlayerPrefs.GetInt("Score");
        }
        if (PlayerPrefs.HasKey("Time"))
        {
            Time = PlayerPrefs.GetFloat("Time");
        }
        if (PlayerPrefs.HasKey("Moves"))
        {
            Moves = PlayerPrefs.GetInt("Moves");
        }
        if (PlayerPrefs.HasKey("DrawNum"))
        {
            DrawNum = PlayerPrefs.GetInt("DrawNum");
        }
    }
}
