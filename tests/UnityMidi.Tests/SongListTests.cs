using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using Picker;
using SmartLocalization;
using SoundPlugin;
using SQLite;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityMidi;
using Xunit;

namespace UnityMidi.Tests
{
    public class SongListTests : GameTest
    {
        const string Ode = "Ode to Joy - Beethoven", Twinkle = "Twinkle Twinkle Little Star - Traditional", Canon = "Canon in D - Pachelbel";
        SongListPicker picker;
        ScreenManager screen;
        Transform content, bars;
        UnlockDialogController dialog;
        PlayerInfoController info;

        public SongListTests()
        {
            var launch = new GameObject("Launch");
            launch.SetActive(false);
            launch.AddComponent<LauchManager>().initSongDB();
            SoundPlayer.PlayedNotes.Clear();
        }

        static void Sql(string sql, params object[] args)
        {
            using var db = new SQLiteConnection(Path.Combine(Application.temporaryCachePath, "SongsTable.db"));
            db.Execute(sql, args);
        }

        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        GameObject[] Row(string name) => Enumerable.Range(0, 3).Select(i => Child(name + i, picker.stars.gameObject)).ToArray();

        void Build()
        {
            Add<EventSystem>("EventSystem");
            var main = Add<MainMenuController>("MainMenu");
            main.Canvas = Add<AudioSource>("Canvas").gameObject;
            screen = Add<ScreenManager>("Screen");
            screen.mForeground = Child("Foreground").transform;
            screen.mToast = Add<Animator>("Toast");
            screen.mToastMessage = Add<Text>("ToastText");
            bars = screen.mProgressBarParent = Child("Bars").transform;
            var prefabs = Child("Prefabs");
            prefabs.SetActive(false);
            screen.mProgressBarPrefb = Child("Bar", prefabs);
            var groups = screen.gameObject.AddComponent<CanvasGroupManager>();
            groups.chapter = Add<CanvasGroup>("Chapter").gameObject;
            groups.songPicker = Add<CanvasGroup>("SongPicker").gameObject;
            var midi = Add<IndependentMidiPlayer>("MidiPlayer");
            midi.mScreenManager = screen;
            picker = Add<SongListPicker>("Picker", groups.songPicker);
            picker.mMainMenuController = main;
            picker.mMidiPlayer = midi;
            picker.mScreenManager = screen;
            picker.printText = Add<Text>("Print");
            picker.mStartMenu = Add<Animator>("StartDialog");
            picker.mIAPPanel = Add<Animator>("IAP");
            picker.stars = Add<SettleStars>("Stars");
            picker.stars.easyStars = Row("E");
            picker.stars.normalStars = Row("N");
            picker.stars.hardStars = Row("H");
            var scroll = Add<PickerScrollRect>("Scroll", groups.songPicker);
            content = scroll.content = Add<RectTransform>("Content", scroll.gameObject);
            picker.layoutGroup = content.gameObject.AddComponent<PickerLayoutGroup>();
            Set(picker, "pickerScroll", scroll);
            var item = Add<RectTransform>("Item", prefabs).gameObject;
            var view = item.AddComponent<SongListItemView>();
            item.AddComponent<PickerItem>();
            view.mSongName = Add<Text>("Name", item);
            view.mScore = Add<Text>("Author", item);
            view.mSongNameObj = view.mSongName.gameObject.AddComponent<RectTransform>();
            view.mSongInfosObj = Add<RectTransform>("Infos", item);
            view.lockImage = Add<Image>("Lock", item);
            Set(picker, "viewPrefab", item);
            picker.mUnlockDialog = Add<Animator>("UnlockDialog");
            picker.mUnlockDialog.gameObject.SetActive(false);
            dialog = picker.mUnlockDialogController = picker.mUnlockDialog.gameObject.AddComponent<UnlockDialogController>();
            dialog.mSongListPicker = picker;
            dialog.mBuyButton = Add<Button>("Buy", dialog.gameObject);
            dialog.mBuyButtonText = Add<Text>("BuyText", dialog.gameObject);
            dialog.mBackButtonText = dialog.mOwnedPreText = dialog.mPricePreText = Add<Text>("Labels", dialog.gameObject);
            dialog.goldNumText = Add<Text>("Gold", dialog.gameObject);
            dialog.priceText = Add<Text>("Price", dialog.gameObject);
            info = Add<PlayerInfoController>("PlayerInfo");
            info.mPlayerName = info.mPlayerLevel = Add<Text>("NameLevel");
            info.mPlayerGolden = Add<Text>("Coins");
            info.mHeadPortrait = info.mProgress = Add<Image>("Head");
            root.SetActive(true);
            Seconds(0.5f);
        }

        SongListItemView Item(int i) => content.GetChild(i).GetComponent<SongListItemView>();
        static bool Open(Animator a) => a.GetCurrentAnimatorStateInfo(0).IsName("Open");
        static string T(string key) => LanguageManager.Instance.GetTextValue(key);
        int[] Shown => new[] { picker.stars.easyStars, picker.stars.normalStars, picker.stars.hardStars }.Select(r => r.Count(s => s.activeSelf)).ToArray();

        void Click(int i)
        {
            picker.ScrollToItem(i);
            Item(i).GetComponent<PickerItem>().onClick.Invoke(Item(i).gameObject);
        }

        string Toast(System.Action action)
        {
            screen.mToastMessage.text = "";
            action();
            Until(() => screen.mToastMessage.text != "");
            return screen.mToastMessage.text;
        }

        static (int uid, string token) Register()
        {
            using var http = new HttpClient();
            var json = JsonDocument.Parse(http.GetStringAsync("http://127.0.0.1:3001/regist?type=imei").Result).RootElement;
            return (json.GetProperty("uid").GetInt32(), json.GetProperty("token").GetString());
        }

        static void Login(int localGold)
        {
            var (uid, token) = Register();
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = uid, token = token, coinsCount = localGold });
        }

        [Fact]
        public void ChapterListZoomsPreviewsOnceOpensStartDialogAndRefreshes()
        {
            Sql("update Song set StarEasy = 2, StarNormal = 1, StarHard = 3 where TargetSong = ?", Ode);
            Build();
            Assert.Equal(3, content.childCount);
            Assert.Equal(new[] { "Ode to Joy", "Twinkle Twinkle Little Star", "Canon in D" }, Enumerable.Range(0, 3).Select(i => Item(i).mSongName.text));
            Assert.Equal("Johann Pachelbel", Item(2).mScore.text);
            Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => Item(i).lockImage.gameObject.activeSelf));
            Assert.Equal(54, Item(0).mSongName.fontSize);
            Assert.True(Item(0).mSongInfosObj.gameObject.activeSelf);
            Assert.Equal(new[] { 2, 1, 3 }, Shown);
            Assert.Equal(Ode, PlayerPrefs.GetString("previewSong"));
            Assert.Equal(Ode, PlayerPrefs.GetString("targetSong"));

            picker.ScrollToItem(1);
            Frames(1);
            picker.ScrollToItem(2);
            Assert.Equal(Canon, PlayerPrefs.GetString("targetSong"));
            Assert.Equal(Canon, PlayerPrefs.GetString("previewSong"));
            Assert.True(Item(2).mSongInfosObj.gameObject.activeSelf);
            Assert.False(Item(0).mSongInfosObj.gameObject.activeSelf || Item(1).mSongInfosObj.gameObject.activeSelf);
            Assert.Equal(40, Item(1).mSongName.fontSize);
            Seconds(0.45f);
            Assert.Empty(SoundPlayer.PlayedNotes);
            Seconds(0.1f);
            Assert.Equal(new[] { 78, 50 }, SoundPlayer.PlayedNotes.Select(n => n.key));

            Click(1);
            Assert.Equal(0, PlayerPrefs.GetInt("readFromMidi", 1));
            Assert.True(Open(picker.mStartMenu));

            Sql("update Song set StarNormal = 2 where TargetSong = ?", Twinkle);
            SongListPicker.SongPickRefresh = true;
            Frames(1);
            Assert.Equal(new[] { 0, 2, 0 }, Shown);

            PlayerPrefs.SetInt("chapterNum", 1);
            PlayerPrefs.SetString("LocalizationKey", "zh-CN");
            SongListPicker.refreshAll = true;
            Frames(1);
            Assert.Equal(1, content.childCount);
            Assert.Equal("G大调小步舞曲", Item(0).mSongName.text);
            Assert.Equal("Minuet in G - Petzold", PlayerPrefs.GetString("previewSong"));
        }

        [Fact]
        public void BuyingALockedSongWithEnoughGoldUnlocksItAndStoresTheGold()
        {
            StartServer();
            Login(1000);
            Build();
            Click(2);
            Assert.Equal(1, bars.childCount);
            Until(() => Open(picker.mUnlockDialog));
            Frames(1);
            Assert.Equal(0, bars.childCount);
            Assert.Equal(("1000", "300", T("unlock")), (dialog.goldNumText.text, dialog.priceText.text, dialog.mBuyButtonText.text));

            Assert.Equal(T("buySuccess"), Toast(dialog.mBuyButton.onClick.Invoke));
            Frames(1);
            Assert.True(DataServiceSongs.getInstance().GetSongByName(Canon).Unlock);
            Assert.False(Item(2).lockImage.gameObject.activeSelf);
            Assert.Equal(700, DataServicePlayer.getInstance().GetPlayer().coinsCount);
            Assert.Equal("700", info.mPlayerGolden.text);
            Assert.False(Open(picker.mUnlockDialog));
        }

        [Fact]
        public void TooLittleGoldLeadsFromTheUnlockDialogToThePurchasePage()
        {
            StartServer();
            Login(100);
            Build();
            Click(2);
            Until(() => Open(picker.mUnlockDialog));
            Assert.Equal(T("recharge"), dialog.mBuyButtonText.text);
            dialog.mBuyButton.onClick.Invoke();
            Seconds(1);
            Assert.False(picker.mUnlockDialog.gameObject.activeSelf);
            Assert.False(picker.gameObject.activeInHierarchy);
            Assert.True(Open(picker.mIAPPanel));
        }

        [Fact]
        public void UnlockAnswersUnlockInPlaceOrToast()
        {
            StartServer();
            DataServiceSongs.getInstance().InsertSong(new Song { TargetSong = "Lost", SongName = "Lost", Chapter = 0 });
            Sql("update Song set Unlock = 0 where TargetSong in (?, ?)", Ode, Twinkle);
            Build();
            Assert.Equal(T("userNotLogin"), Toast(picker.unlockButtonClick));
            Login(1000);

            Click(1);
            Until(() => !Item(1).lockImage.gameObject.activeSelf);
            Assert.True(DataServiceSongs.getInstance().GetSongByName(Twinkle).Unlock);
            Assert.False(picker.mUnlockDialog.gameObject.activeSelf);

            picker.ScrollToItem(0);
            Assert.Equal(T("song_aleady_unlock"), Toast(picker.unlockButtonClick));
            Assert.True(DataServiceSongs.getInstance().GetSongByName(Ode).Unlock);
            Assert.False(Item(0).lockImage.gameObject.activeSelf);

            Assert.Equal(T("songNotExist"), Toast(() => Click(3)));

            using (var http = new HttpClient())
                http.GetStringAsync("http://127.0.0.1:3001/gold/donotcallthisConsumeGold?uid=" + DataServicePlayer.getInstance().GetPlayer().uid + "&gold_num=1000").Wait();
            picker.ScrollToItem(2);
            Assert.Equal(T("goldNotEnough"), Toast(picker.unlockButtonClick));
            Assert.False(DataServiceSongs.getInstance().GetSongByName(Canon).Unlock);

            DataServicePlayer.getInstance().GetPlayer().token = "stale";
            Assert.Equal(T("networkError"), Toast(picker.unlockButtonClick));
        }
    }
}
