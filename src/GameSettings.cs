/*
 * Keeps the player's display and rules options and stores them in PlayerPrefs, one key per field,
 * with each bool saved as 1 or 0. Creating an instance registers it with SaveManager. SaveManager
 * calls Load at once and calls Save later. Load only overwrites a field whose key exists, so the
 * defaults below stay in place on first run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSettings : SaveableObject {

    public bool AdsEnabled = true;
    public bool LandscapeCompact;
    public bool ScoringEnabled;
    public bool DeckIsRight;
    /// <summary>
    /// Set from the scene that is active when the object is built: 0.75 in the scene named "Spider"
    /// and 1.18 in any other. Field initialisers run before the base constructor, so Load can still
    /// replace this value.
    /// </summary>
    public float CardSize = SceneManager.GetActiveScene().name == "Spider" ? 0.75f : 1.18f;
    public float FontSize = 0.25f;
    public int NumberOfSuits = 4;
    public int DrawNumber = 1;

    public GameSettings(){
        // This body runs after the base constructor has already called Load, so AdsEnabled is true
        // when construction ends, whatever value was stored.
        AdsEnabled = true;
    }

    #region SaveAbleObject implementation
    //Write above vars to memory
    public override void Save(){
        PlayerPrefs.SetInt("AdsEnabled",AdsEnabled ? 1 : 0);
        PlayerPrefs.SetFloat("CardSize",CardSize);
        PlayerPrefs.SetFloat("FontSize",FontSize);
        PlayerPrefs.SetInt("LandscapeCompact",LandscapeCompact ? 1 : 0);
        PlayerPrefs.SetInt("NumberOfSuits",NumberOfSuits);
        PlayerPrefs.SetInt("DrawNumber",DrawNumber);
        PlayerPrefs.SetInt("DeckIsRight",DeckIsRight ? 1 : 0);
        PlayerPrefs.SetInt("ScoringEnabled",ScoringEnabled ? 1 : 0);
    }

    //Check for key, if key found assign, else create it
    public override void Load(){
        // A stored int other than 1 reads back as false.
        if (PlayerPrefs.HasKey("AdsEnabled")) {
            AdsEnabled = (PlayerPrefs.GetInt("AdsEnabled") == 1);
        }
        
        if (PlayerPrefs.HasKey("CardSize")) {
            CardSize = PlayerPrefs.GetFloat("CardSize");
        }
        
        if (PlayerPrefs.HasKey("FontSize")) {
            FontSize = PlayerPrefs.GetFloat("FontSize");
        }
        
        if (PlayerPrefs.HasKey("LandscapeCompact")) {
            LandscapeCompact = (PlayerPrefs.GetInt("LandscapeCompact") == 1);
        }
        
        if (PlayerPrefs.HasKey("NumberOfSuits")) {
            NumberOfSuits = PlayerPrefs.GetInt("NumberOfSuits");
        }
        
        if (PlayerPrefs.HasKey("DrawNumber")) {
            DrawNumber = PlayerPrefs.GetInt("DrawNumber");
        }
        
        if (PlayerPrefs.HasKey("DeckIsRight")) {
            DeckIsRight = (PlayerPrefs.GetInt("DeckIsRight") == 1);
        }
        
        if (PlayerPrefs.HasKey("ScoringEnabled")) {
            ScoringEnabled = (PlayerPrefs.GetInt("ScoringEnabled") == 1);
        }
    }
    #endregion
}
