/*
 * Runs the solitaire settings menu and its card preview. When the menu opens it keeps the
 * draw_style setting's current index. On Done, a changed index opens NumberOfSuitsChangedPrompt
 * instead of closing the menu, and OnResetGameplaySettings writes the kept index back. The preview
 * is redrawn whenever deck_location or draw_style changes, and its art is refreshed whenever an
 * asset changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolitaireSettings : AnimatedMenu
{
    [SerializeField] private Image background;

    public GameObject cardView;
    public Card faceDownCard;
    public Card draw1Card;
    public Card draw3Card;
    public Card twoCard;
    public Card threeCard;
    public GameObject[] spacers;

    /// <summary>
    /// The draw_style index as it was when the menu opened; Done compares against it and the reset
    /// puts it back.
    /// </summary>
    private int currentDrawStyleIndex;
    
    [SerializeField] private AnimatedMenu NumberOfSuitsChangedPrompt;

    #region Event System

    private void OnEnable()
    {
        SettingsManager.SettingWasChanged += OnSettingChanged;
        AssetsManager.OnAssetChanged += UpdateAssets;
    }

    private void OnDisable()
    {
        SettingsManager.SettingWasChanged -= OnSettingChanged;
        AssetsManager.OnAssetChanged -= UpdateAssets;
    }

    #endregion

    protected override void OnAfterMenuEnabled()
    {
        // Settings are initialised before draw_style is read. If that setting is missing, the
        // stored index keeps its previous value.
        SettingsManager.Instance.InitSettings();

        if (SettingsManager.Instance.GetSettingForShortCode("draw_style") != null)
        {
            currentDrawStyleIndex = SettingsManager.Instance.GetSettingForShortCode("draw_style").CurrentValueIndex;   
        }
        
        UpdateCards();
        // UpdateAssets reads the current background from AssetsManager itself, so the arguments
        // here only fill its parameters.
        UpdateAssets(AssetType.None, string.Empty);
    }

    public void OnDoneButton()
    {
        // we're editing the draw style for this game!
        // in order to avoid having to handle complex save file transference, just reset the game.
        if (SettingsManager.Instance.GetSettingForShortCode("draw_style") != null)
        {
            if (currentDrawStyleIndex != SettingsManager.Instance.GetSettingForShortCode("draw_style").CurrentValueIndex)
            {
                NumberOfSuitsChangedPrompt.SetMenuActive(true);
            }
            else
            {
                SetMenuActive(false);
            }
        }
        else
        {
            SetMenuActive(false);
        }
    }
    
    public void OnResetGameplaySettings()
    {
        SettingsManager.Instance.SetSettingIndex("draw_style", currentDrawStyleIndex);
    }

    /// <summary>
    /// Shows the draw-1 or the draw-3 preview to match DrawNumber; any other value shows neither.
    /// In draw-3 mode, twoCard and threeCard are offset by 0.3 of draw3Card's width, so a width of
    /// 100 puts both at x = 30.
    /// </summary>
    private void UpdateCards()
    {
        faceDownCard.gameObject.SetActive(true);
        print(faceDownCard.GetComponent<RectTransform>());
        draw3Card.gameObject.SetActive(SettingsManager.Instance.CurrentSettings.DrawNumber == 3);
        draw1Card.gameObject.SetActive(SettingsManager.Instance.CurrentSettings.DrawNumber == 1);

        if (draw3Card.gameObject.activeInHierarchy)
        {
            twoCard.transform.localPosition = new Vector2(draw3Card.GetSize().x * 0.3f, 0);
            threeCard.transform.localPosition = new Vector2(draw3Card.GetSize().x * 0.3f, 0);   
        }

        // Sibling order drives the HorizontalLayoutGroup. With the deck on the right, the spacers
        // come first and the face-down card last, aligned left. Otherwise the face-down card leads
        // and the spacers trail, aligned right.
        if (SettingsManager.Instance.CurrentSettings.DeckIsRight)
        {
            spacers[0].transform.SetSiblingIndex(0);
            spacers[1].transform.SetSiblingIndex(1);
            draw1Card.transform.SetSiblingIndex(2);
            draw3Card.transform.SetSiblingIndex(3);
            faceDownCard.transform.SetSiblingIndex(4);
            cardView.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleLeft;
        }
        else
        {
            faceDownCard.transform.SetSiblingIndex(0);
            draw1Card.transform.SetSiblingIndex(1);
            draw3Card.transform.SetSiblingIndex(2);
            spacers[0].transform.SetSiblingIndex(3);
            spacers[1].transform.SetSiblingIndex(4);
            cardView.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleRight;
        }
    }

    #region On Setting Changed

    private void OnSettingChanged(string setting)
    {
        if (setting == "deck_location" || setting == "draw_style")
        {
            UpdateCards();
        }
    }

    /// <summary>
    /// Reloads the background sprite and resets each preview card, whatever type and name arrive.
    /// </summary>
    public void UpdateAssets(AssetType type, string name)
    {
        background.sprite = AssetsManager.Instance.GetTextureAsset(AssetType.Background,
            AssetsManager.Instance.Assets.CurrentBackground, 0);
        
        draw1Card.ResetCard();
        draw3Card.ResetCard();
        faceDownCard.ResetCard();
        threeCard.ResetCard();
        threeCard.ResetCard();
        twoCard.ResetCard();
    }

    #endregion
}
