/*
 * Builds the settings language selector next to a song list picker and steps through the languages
 * forwards and backwards. After each step it checks the stored LocalizationKey, the language name
 * and word, seven relabelled settings texts, and the first of three song items. An unknown stored
 * key is also tried.
 */
using System.Linq;
using Picker;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class LanguageTests : SettingsScene
    {
        LanguagesManager languages;
        RectTransform songs;

        /// <summary>
        /// The key is stored before the song database is initialised and the root is activated, so
        /// the first frame starts in that language.
        /// </summary>
        void BuildLanguages(string stored)
        {
            PlayerPrefs.SetString("LocalizationKey", stored);
            new LauchManager().initSongDB();
            languages = Wire<LanguagesManager>("Languages");
            languages.chapterController = Add<ChapterController>("Chapter");
            var list = Wire<SongListPicker>("SongList");
            list.mMainMenuController = Menu();
            list.stars = Add<SettleStars>("Stars");
            var scroll = Add<PickerScrollRect>("Scroll");
            songs = scroll.content = Add<RectTransform>("Content", scroll.gameObject);
            list.layoutGroup = songs.gameObject.AddComponent<PickerLayoutGroup>();
            var item = Wire(Prefab("Item").AddComponent<SongListItemView>());
            item.gameObject.AddComponent<RectTransform>();
            item.gameObject.AddComponent<PickerItem>();
            // viewPrefab and pickerScroll are non-public, so they are set by reflection. The item
            // template lives under the inactive Prefabs holder.
            var hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(SongListPicker).GetField("viewPrefab", hidden).SetValue(list, item.gameObject);
            typeof(SongListPicker).GetField("pickerScroll", hidden).SetValue(list, scroll);
            root.SetActive(true);
            Frames(1);
        }

        void Shows(string name, string key, string word, string firstSong)
        {
            Frames(1);
            Assert.Equal(name, languages.languageName.text);
            Assert.Equal(key, PlayerPrefs.GetString("LocalizationKey", ""));
            Assert.Equal(word, languages.languageText.text);
            var lm = LanguageManager.Instance;
            var keys = new[] { "soundEffect", "backgroundMusic", "logout", "billboardEntryAndroid", "bindfacebook", "GCAchievementText", "gender" };
            var labels = new[] { languages.soundEffectText, languages.musicText, languages.logoutText, languages.leaderBoardText, languages.bindSNSText, languages.achievementText, languages.genderText };
            // Each label must equal the current language's text for its key, in the same order as
            // keys.
            Assert.Equal(keys.Select(lm.GetTextValue), labels.Select(t => t.text));
            Assert.Equal(3, songs.childCount);
            Assert.Equal(firstSong, songs.GetChild(0).GetComponent<SongListItemView>().mSongName.text);
        }

        [Fact]
        public void StepsThroughLanguagesWrappingAndRelabelsSettingsAndSongs()
        {
            BuildLanguages("ja-JP");
            Shows("日本語", "ja-JP", "言語", "Ode to Joy");
            // From ja-JP, five steps forward reach zh-CN, and two more wrap round to en. One step
            // back from en gives zh-TW, so zh-TW sits just before en in the cycle. Only zh-CN
            // translates the first song's name.
            for (int i = 0; i < 5; i++) languages.scrollToNext();
            Shows("简体中文", "zh-CN", "语言", "欢乐颂");
            languages.scrollToNext();
            languages.scrollToNext();
            Shows("English", "en", "Language", "Ode to Joy");
            languages.scrollToPre();
            Shows("繁體中文", "zh-TW", "語言", "Ode to Joy");
        }

        [Fact]
        public void AnUnknownStoredLanguageShowsEnglish()
        {
            // An unrecognised key stays in PlayerPrefs unchanged, while the shown texts fall back
            // to English.
            BuildLanguages("xx-XX");
            Shows("English", "xx-XX", "Language", "Ode to Joy");
        }
    }
}
