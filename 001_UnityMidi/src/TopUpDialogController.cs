/*
 * Fills the top-up bonus dialog on every enable: the Chinese title sprite only for the zh-CN key,
 * the English one for any other key, and localized texts.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
public class TopUpDialogController : MonoBehaviour
{
    public Image mTitleImage;
    public Text mIntroText;
    public Text mInstruText;
    public Text mThemeText;

    void OnEnable()
    {
        string languageChoice = PlayerPrefs.GetString("LocalizationKey", "en");
        if (languageChoice == "zh-CN")
        {
            mTitleImage.sprite = Resources.Load<Sprite>("IAP/bonus_cn");
        }
        else
        {
            mTitleImage.sprite = Resources.Load<Sprite>("IAP/bonus_en");
        }

        //get texts
        LanguageManager languageManger = LanguageManager.Instance;
        mIntroText.text = languageManger.GetTextValue("top_up_intro");
        mInstruText.text = languageManger.GetTextValue("electronicOrgan");
        mThemeText.text = languageManger.GetTextValue("skin_forest");
    }

    /// <summary>
    /// Sets the flag that IAPController.OnEnable reads, so an IAP page opened from this dialog
    /// skips its bonus dialog once.
    /// </summary>
    public void SetLaunchFromIAPDialog()
    {
        PlayerPrefs.SetInt("IAPLaunchFromPrompt", 1);
    }
}
