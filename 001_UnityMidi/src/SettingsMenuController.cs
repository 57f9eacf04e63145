/*
 * Localizes the settings labels and shows the saved music and sound-effect settings on paired
 * on/off toggles. New settings are saved to PlayerPrefs under "music" and "soundEffect".
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SettingsMenuController : MonoBehaviour {
    public Toggle musicOnBtn;
    public Toggle musicOffBtn;
    public Toggle soundONBtn;
    public Toggle soundOffBtn;
    public Text languageText;
    public Text soundEffectText;
    public Text musicText;
    public MainMenuController mMainMenuController;
    // Use this for initialization
    void Start () {
        languageText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("language");
        soundEffectText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("soundEffect");
        musicText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("backgroundMusic");

        // Both settings default to 1 when unset, and any value other than 0 shows as on.
        int musicVolume = PlayerPrefs.GetInt("music", 1);

        switch (musicVolume)
        {
            case 0: musicOnBtn.isOn = false; musicOffBtn.isOn = true; break;
            case 1: musicOnBtn.isOn = true; musicOffBtn.isOn = false; break;
            default: musicOnBtn.isOn = true; musicOffBtn.isOn = false; break;
        }

        int soundEffect = PlayerPrefs.GetInt("soundEffect", 1);

        switch (soundEffect)
        {
            case 0: soundONBtn.isOn = false; soundOffBtn.isOn = true; break;
            case 1: soundONBtn.isOn = true; soundOffBtn.isOn = false; break;
            default: soundONBtn.isOn = true; soundOffBtn.isOn = false; break;
        }
    }

    public void changeMusicVolume(int num)
    {
        // Music is applied at once through MainMenuController, before the value is saved.
        mMainMenuController.changeMusicVolume(num);
        PlayerPrefs.SetInt("music", num);
    }

    public void changeSoundEffectVolume(int num)
    {
        PlayerPrefs.SetInt("soundEffect", num);
        // Sound effects are not applied here. The saved value is left for AudioManager, which is
        // signalled through its static refresh flag.
        AudioManager.refresh = true;
    }
}
