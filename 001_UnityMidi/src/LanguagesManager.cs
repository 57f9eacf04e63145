/*
 * Holds the language choice for the settings screen: a fixed list of display names and
 * SmartLocalization codes, a current index stepped with wrap-around, and the chosen code saved in
 * PlayerPrefs under "LocalizationKey". Start restores the saved code, switches LanguageManager to
 * it and fills the settings labels. Each step through the list saves the new code, switches
 * language, refills the same labels and asks ChapterController to switch as well.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.UI;

/// <summary>
/// One selectable language: the name shown to the player and the code passed to
/// LanguageManager.ChangeLanguage.
/// </summary>
public class LocalizationItem
{
    public string name;
    public string abbreviationName;
}

public class LanguagesManager : MonoBehaviour {
    public Text languageName;
    public Text languageText;
    public Text soundEffectText;
    public Text musicText;
    public Text logoutText;
    public Text leaderBoardText;
    public Image leaderBoardImage;
    public Text bindSNSText;
    public Text achievementText;
    public Text genderText;

    public ChapterController chapterController;
    List<LocalizationItem> localizationItems;
    /// <summary>
    /// Index into localizationItems of the language on display. It stays between 0 and Count - 1.
    /// </summary>
    private int currentNum;

    // Use this for initialization
    void Start () {
        // The order of this list fixes each language's index, and the if-chain below must give the
        // same index for each code. For example, "ja-JP" is the fifth entry and also maps to
        // currentNum 4.
        localizationItems = new List<LocalizationItem>();

        LocalizationItem item = new LocalizationItem();
        item.name = "English";
        item.abbreviationName = "en";
        localizationItems.Add(item);

        LocalizationItem item2 = new LocalizationItem();
        item2.name = "Français";
        item2.abbreviationName = "fr-FR";
        localizationItems.Add(item2);

        LocalizationItem item3 = new LocalizationItem();
        item3.name = "Deutsche";
        item3.abbreviationName = "de-DE";
        localizationItems.Add(item3);

        LocalizationItem item4 = new LocalizationItem();
        item4.name = "Indonesia";
        item4.abbreviationName = "id-ID";
        localizationItems.Add(item4);

        LocalizationItem item5 = new LocalizationItem();
        item5.name = "日本語";
        item5.abbreviationName = "ja-JP";
        localizationItems.Add(item5);

        LocalizationItem item6 = new LocalizationItem();
        item6.name = "한국의";
        item6.abbreviationName = "ko-KR";
        localizationItems.Add(item6);

        LocalizationItem item8 = new LocalizationItem();
        item8.name = "Português";
        item8.abbreviationName = "pt-PT";
        localizationItems.Add(item8);

        LocalizationItem item9 = new LocalizationItem();
        item9.name = "Pусский";
        item9.abbreviationName = "ru-RU";
        localizationItems.Add(item9);

        LocalizationItem item10 = new LocalizationItem();
        item10.name = "El español";
        item10.abbreviationName = "es";
        localizationItems.Add(item10);

        LocalizationItem item11 = new LocalizationItem();
        item11.name = "简体中文";
        item11.abbreviationName = "zh-CN";
        localizationItems.Add(item11);

        LocalizationItem item12 = new LocalizationItem();
        item12.name = "繁體中文";
        item12.abbreviationName = "zh-TW";
        localizationItems.Add(item12);


        // A missing key reads as "en", which maps to index 0.
        string str = PlayerPrefs.GetString("LocalizationKey", "en");
        if (str == "en")
        {
            currentNum = 0;
        }
        else if (str == "fr-FR")
        {
            currentNum = 1;
        }
        else if (str == "de-DE")
        {
            currentNum = 2;
        }
        else if (str == "id-ID")
        {
            currentNum = 3;
        }
        else if (str == "ja-JP")
        {
            currentNum = 4;
        }
        else if (str == "ko-KR")
        {
            currentNum = 5;
        }
        else if (str == "pt-PT")
        {
            currentNum = 6;
        }
        else if (str == "ru-RU")
        {
            currentNum = 7;
        }
        else if (str == "es")
        {
            currentNum = 8;
        }

        else if (str == "zh-CN")
        {
            currentNum = 9;
        }

        else if (str == "zh-TW")
        {
            currentNum = 10;
        }
        else
        {
            // An unrecognized code shows the first entry's name, while ChangeLanguage below still
            // receives the code exactly as stored.
            currentNum = 0;
        }

        LanguageManager.Instance.ChangeLanguage(str);
        LanguageManager lManager = LanguageManager.Instance;

        languageName.text = localizationItems[currentNum].name;
        languageText.text = lManager.GetTextValue("language");
        soundEffectText.text = lManager.GetTextValue("soundEffect");
        musicText.text = lManager.GetTextValue("backgroundMusic");
        genderText.text = lManager.GetTextValue("gender");
        bindSNSText.text = lManager.GetTextValue("bindfacebook");
        logoutText.text = lManager.GetTextValue("logout");
        leaderBoardText.text = LanguageManager.Instance.GetTextValue("billboardEntryAndroid");
        achievementText.text = LanguageManager.Instance.GetTextValue("GCAchievementText");
        // Resources.Load finds the sprite by name in a Resources folder and returns null if no
        // such asset exists.
        leaderBoardImage.sprite = Resources.Load<Sprite>("googleplay");
    }

    public void scrollToPre()
    {
        // Stepping back from 0 wraps to the last entry, which is index 10 with the current eleven
        // items.
        currentNum--;
        if(currentNum <0 )
        {
            currentNum = localizationItems.Count - 1;
        }
        scrollTo();
    }

    public void scrollToNext()
    {
        // Stepping past the last entry wraps to 0.
        currentNum++;
        if (currentNum > localizationItems.Count - 1)
        {
            currentNum = 0;
        }
        scrollTo();
    }

    /// <summary>
    /// The code is saved before ChangeLanguage so that the choice survives a restart and Start
    /// reads it back. The labels are re-read after the switch so they appear in the new language.
    /// </summary>
    public void scrollTo()
    {
        languageName.text = localizationItems[currentNum].name;
        string str = localizationItems[currentNum].abbreviationName;

        PlayerPrefs.SetString("LocalizationKey", str);
        LanguageManager.Instance.ChangeLanguage(str);

        LanguageManager lManager = LanguageManager.Instance;
        languageText.text = lManager.GetTextValue("language");
       
        soundEffectText.text = lManager.GetTextValue("soundEffect");
        musicText.text = lManager.GetTextValue("backgroundMusic");
        leaderBoardText.text = lManager.GetTextValue("billboardEntryAndroid");
        achievementText.text = lManager.GetTextValue("GCAchievementText");
        bindSNSText.text = lManager.GetTextValue("bindfacebook");
        logoutText.text = lManager.GetTextValue("logout");
        genderText.text = lManager.GetTextValue("gender");
        // ChapterController is called after the language has changed, so any localized text it
        // reads comes from the new language.
        chapterController.switchLanguage();

        str = PlayerPrefs.GetString("LocalizationKey", "en");
    }
}
