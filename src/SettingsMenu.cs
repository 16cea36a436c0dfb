/*
 * Runs the in-game settings screen, which shows a background and sample cards matching the current
 * assets and layout settings. On opening, it records the number-of-suits selection, subscribes to
 * asset, setting and card-size changes, refreshes the preview, announces itself through
 * OnIsMenuOpen and logs an analytics event. Closing reverses the subscriptions. If the suit count
 * changed while the menu was open, a prompt is shown instead of closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SA.Analytics.Google;

public class SettingsMenu : AnimatedMenu {

    [SerializeField]
    Image background;
    [SerializeField]
    GameObject[] cards;

    /// <summary>
    /// The number-of-suits index as it was when the menu opened, used to detect and undo a change.
    /// </summary>
    int currentNumberOfSuitsIndex;
    [SerializeField]
    AnimatedMenu NumberOfSuitsChangedPrompt;

    public static event Action<bool> OnIsMenuOpen;

	#region Unity Methods
    protected override  void OnAfterMenuEnabled()
    {
        base.OnAfterMenuEnabled();
		if (SettingsManager.Instance.GetSettingForShortCode(SettingsManager.NumberOfSuitsCode) != null) {
			currentNumberOfSuitsIndex = SettingsManager.Instance.GetSettingForShortCode (SettingsManager.NumberOfSuitsCode).CurrentValueIndex;
		}

        AssetsManager.OnAssetChanged += UpdateAssets;
		SettingsManager.SettingWasChanged += OnSettingChanged;
		GameManager.OnCardSizeChange += GameManager_OnCardSizeChange;
		// Forces an initial refresh; the type and name arguments are ignored by UpdateAssets.
		UpdateAssets (AssetType.None, string.Empty);

		if(OnIsMenuOpen!=null) {
			OnIsMenuOpen (true);
		}
		Manager.Client.SendEventHit ("SettingsInGame", "Tapped", string.Empty, -1, false);
	}

	protected override void OnAfterMenuDisabled() {
		base.OnAfterMenuDisabled ();
		AssetsManager.OnAssetChanged -= UpdateAssets;
		GameManager.OnCardSizeChange -= GameManager_OnCardSizeChange;
		SettingsManager.SettingWasChanged -= OnSettingChanged;

		if(OnIsMenuOpen != null) {
			OnIsMenuOpen(false);
		}
	}

	private void GameManager_OnCardSizeChange (Vector2 obj) {
		UpdateCards ();
	}
	#endregion
	#region button responses
	public void OnDoneButton () {
		if (SettingsManager.Instance.GetSettingForShortCode("number_suits") != null) {
			// A differing index means the player changed the suit count, so the prompt opens and
			// this menu stays active.
			if (currentNumberOfSuitsIndex != SettingsManager.Instance.GetSettingForShortCode ("number_suits").CurrentValueIndex) {
				NumberOfSuitsChangedPrompt.SetMenuActive (true);
			} else {
				SetMenuActive (false);
			}
		} else {
			SetMenuActive (false);
		}
	}

	public void OnResetGameplaySettings () {
		// Restores the suit count captured on opening, which raises SettingWasChanged and so
		// refreshes the cards.
		SettingsManager.Instance.SetSettingIndex(SettingsManager.NumberOfSuitsCode, currentNumberOfSuitsIndex);
	}
	#endregion
	#region AssetChangingStuff
	public void UpdateAssets(AssetType type, string name) {
        background.sprite = AssetsManager.Instance.GetTextureAsset (AssetType.Background, AssetsManager.Instance.Assets.CurrentBackground, 0);
        for (int i = 0; i < cards.Length; i++)
        {
            // Every card is reset, including inactive ones, before the visibility pass.
            cards[i].GetComponent<Card>().ResetCard();
        }
        UpdateCards();
    }

    private void UpdateCards()
    {
        // Shows NumberOfSuits + 2 preview cards. With 1 suit, cards 0 to 2 are active and the rest
        // are hidden.
        int numCardsToEnable = SettingsManager.Instance.CurrentSettings.NumberOfSuits + 2;

        for(int i = 0; i < cards.Length; i++)
        {
            cards[i].SetActive((i < numCardsToEnable));
            Card[] cardComps = cards[i].GetComponentsInChildren<Card>();
            if (cardComps.Length > 1)
            {
                for (int j = 1; j < cardComps.Length; j++)
                {
                    // Each stacked child card after the first is moved to y = -0.16 × its own
                    // height, keeping x and z. A card 1.5 units tall ends up at y = -0.24.
                    cardComps[j].transform.localPosition = new Vector3(cardComps[j].transform.localPosition.x, -0.16f * cardComps[j].GetSize().y, cardComps[j].transform.localPosition.z);
                }
            }
        }
    }

	void OnSettingChanged(string code) {
		// Only these settings alter the preview layout; asset changes arrive separately through
		// OnAssetChanged.
		switch(code) {
		case SettingsManager.NumberOfSuitsCode:
		case SettingsManager.FontSizeCode:
		case SettingsManager.CardSizeCode:
			UpdateCards ();
			break;
		default:
			break;
		}
	}
	#endregion
}
