/*
 * Shows one setting's current option and name in two Text fields. It refreshes when enabled and
 * whenever SettingsManager reports a change to that short code.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour {

    public string SettingName;
    public Text Option;
    public Text Name;

    void OnEnable(){
        UpdateSetting();
        SettingsManager.SettingWasChanged += SettingChanged;
    }

    void OnDisable(){
        SettingsManager.SettingWasChanged -= SettingChanged;
    }

    void SettingChanged(string name){
        if (name == SettingName) {
            UpdateSetting();
        }
    }

    public void UpdateSetting(){
        Setting correspondingSetting = SettingsManager.Instance.GetSettingForShortCode(SettingName);
		// An unknown short code leaves both texts as they were.
		if (correspondingSetting == null) {
			return;
		}
        Option.text = correspondingSetting.Options[correspondingSetting.CurrentValueIndex] + "    ";
        Name.text = "\t" + correspondingSetting.Name;
    }
}
