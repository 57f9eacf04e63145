/*
 * Tests the chapter song list. It is built from the song database and marks locked songs, shows
 * difficulty stars, previews the selected song, opens the start dialog, refreshes on flags and
 * follows the unlock paths through the server. The constructor creates the song database before
 * each test, and Sql edits its rows directly. Build wires a SongListPicker with its scroll, item
 * prefab, stars, dialogs and screen manager, then activates the root and waits half a second so
 * the list is laid out and the first song selected. Small helpers read back each item's name, lock
 * and star rows.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Picker;
using SoundPlugin;
using SQLite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class SongListTests : GameTest
    {
        const string Ode = "Ode to Joy - Beethoven", Twinkle = "Twinkle Twinkle Little Star - Traditional", Canon = "Canon in D - Pachelbel";
        SongListPicker picker;
        Transform content, bars;
        UnlockDialogController dialog;

        public SongListTests()
        {
            var launch = new GameObject("Launch");
            // Inactive, so only initSongDB runs and not the component's own start-up.
            launch.SetActive(false);
            launch.AddComponent<LauchManager>().initSongDB();
        }

        static void Sql(string sql, params object[] args)
        {
            // Opens the song database file, so rows changed here are what the data service then
            // reads.
            using var db = new SQLiteConnection(Path.Combine(Application.temporaryCachePath, "SongsTable.db"));
            db.Execute(sql, args);
        }

        GameObject[] Row() => new[] { Child("Star"), Child("Star"), Child("Star") };

        /// <summary>
        /// Writes a non-public instance field by reflection.
        /// </summary>
        static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        void Build()
        {
            var main = Add<MainMenuController>("MainMenu");
            main.Canvas = Add<AudioSource>("Canvas").gameObject;
            Screens();
            bars = screen.mProgressBarParent;
            var groups = screen.gameObject.AddComponent<CanvasGroupManager>();
            groups.chapter = Add<CanvasGroup>("Chapter").gameObject;
            var songPicker = groups.songPicker = Add<CanvasGroup>("SongPicker").gameObject;
            picker = Add<SongListPicker>("Picker", songPicker);
            picker.mMainMenuController = main;
            picker.mMidiPlayer = Add<IndependentMidiPlayer>("MidiPlayer");
            picker.mMidiPlayer.mScreenManager = picker.mScreenManager = screen;
            picker.printText = Add<Text>("Print");
            picker.mStartMenu = Add<Animator>("StartDialog");
            picker.mIAPPanel = Add<Animator>("IAP");
            var stars = picker.stars = Add<SettleStars>("Stars");
            stars.easyStars = Row();
            stars.normalStars = Row();
            stars.hardStars = Row();
            var scroll = Add<PickerScrollRect>("Scroll", songPicker);
            content = scroll.content = Add<RectTransform>("Content", scroll.gameObject);
            picker.layoutGroup = content.gameObject.AddComponent<PickerLayoutGroup>();
            Set(picker, "pickerScroll", scroll);
            var item = Add<RectTransform>("Item", prefabs).gameObject;
            item.AddComponent<PickerItem>();
            var view = item.AddComponent<SongListItemView>();
            view.mSongName = Add<Text>("Name", item);
            view.mScore = Add<Text>("Author", item);
            view.mSongNameObj = view.mSongName.gameObject.AddComponent<RectTransform>();
            view.mSongInfosObj = Add<RectTransform>("Infos", item);
            view.lockImage = Add<Image>("Lock", item);
            Set(picker, "viewPrefab", item);
            var d = (picker.mUnlockDialog = Add<Animator>("UnlockDialog")).gameObject;
            dialog = picker.mUnlockDialogController = d.AddComponent<UnlockDialogController>();
            dialog.mSongListPicker = picker;
            dialog.mBuyButton = Add<Button>("Buy", d);
            // One Text serves all four labels, so only the last text written to it can be checked.
            dialog.mBuyButtonText = dialog.mBackButtonText = dialog.mOwnedPreText = dialog.mPricePreText = Add<Text>("Labels", d);
            dialog.goldNumText = Add<Text>("Gold", d);
            dialog.priceText = Add<Text>("Price", d);
            root.SetActive(true);
            Seconds(0.5f);
        }

        SongListItemView Item(int i) => content.GetChild(i).GetComponent<SongListItemView>();
        bool Locked(int i) => Item(i).lockImage.gameObject.activeSelf;
        static bool Unlocked(string song) => DataServiceSongs.getInstance().GetSongByName(song).Unlock;
        /// <summary>
        /// Counts the active stars in the easy, normal and hard rows, in that order.
        /// </summary>
        int[] Stars => new[] { picker.stars.easyStars, picker.stars.normalStars, picker.stars.hardStars }.Select(r => r.Count(s => s.activeSelf)).ToArray();

        void Click(int i)
        {
            // Scrolls first so the clicked item is the selected one when its onClick fires.
            picker.ScrollToItem(i);
            Item(i).GetComponent<PickerItem>().onClick.Invoke(Item(i).gameObject);
        }

        [Fact]
        public void ChapterListZoomsPreviewsOnceOpensStartDialogAndRefreshes()
        {
            // Ode's stars are set before the list loads, so the first item shows 2, 1 and 3.
            Sql("update Song set StarEasy = 2, StarNormal = 1, StarHard = 3 where TargetSong = ?", Ode);
            Build();
            // Names are shown without the composer part of TargetSong.
            Assert.Equal(new[] { "Ode to Joy", "Twinkle Twinkle Little Star", "Canon in D" }, Enumerable.Range(0, content.childCount).Select(i => Item(i).mSongName.text));
            Assert.Equal("Johann Pachelbel", Item(2).mScore.text);
            Assert.True(!Locked(0) && !Locked(1) && Locked(2));
            Assert.Equal(new[] { 2, 1, 3 }, Stars);
            Assert.Equal((Ode, Ode), (PlayerPrefs.GetString("previewSong"), PlayerPrefs.GetString("targetSong")));

            // Moving through item 1 on to 2 leaves preview and target on Canon, and only the
            // selected item shows its info.
            picker.ScrollToItem(1);
            Frames(1);
            picker.ScrollToItem(2);
            Assert.Equal((Canon, Canon), (PlayerPrefs.GetString("previewSong"), PlayerPrefs.GetString("targetSong")));
            Assert.True(Item(2).mSongInfosObj.gameObject.activeSelf && !Item(1).mSongInfosObj.gameObject.activeSelf);
            Seconds(0.55f);
            // The preview plays after a short delay; the notes it starts are checked by key.
            Assert.Equal(new[] { 78, 50 }, SoundPlayer.PlayedNotes.Select(n => n.key));

            // Clicking a song sets readFromMidi to 0 and opens the start dialog.
            Click(1);
            Assert.Equal(0, PlayerPrefs.GetInt("readFromMidi", 1));
            Assert.True(Open(picker.mStartMenu));

            Sql("update Song set StarNormal = 2 where TargetSong = ?", Twinkle);
            // SongPickRefresh rereads stars on the next frame: Twinkle, still selected, now shows
            // 0, 2, 0.
            SongListPicker.SongPickRefresh = true;
            Frames(1);
            Assert.Equal(new[] { 0, 2, 0 }, Stars);

            PlayerPrefs.SetInt("chapterNum", 1);
            PlayerPrefs.SetString("LocalizationKey", "zh-CN");
            // refreshAll rebuilds the list for the stored chapter and language. Chapter 1 holds
            // one song, shown by its zh-CN name, and that song becomes the preview.
            SongListPicker.refreshAll = true;
            Frames(1);
            Assert.Equal("G大调小步舞曲", Item(0).mSongName.text);
            Assert.Equal((1, "Minuet in G - Petzold"), (content.childCount, PlayerPrefs.GetString("previewSong")));
        }

        [Fact]
        public void TheImagePickersOwnScrollLeavesTheSongListAndItsSelectionLaterMovesIt()
        {
            Build();
            var images = Add<SongImagePicker>("Images");
            var scroll = Add<PickerScrollRect>("ImageScroll");
            scroll.content = Add<RectTransform>("ImageContent", scroll.gameObject);
            var icon = Add<RectTransform>("Icon", prefabs).gameObject;
            Add<Image>("Image", icon);
            icon.AddComponent<PickerItem>();
            icon.AddComponent<SongImageItem>();
            Set(images, "pickerScroll", scroll);
            Set(images, "layoutGroup", scroll.content.gameObject.AddComponent<PickerLayoutGroup>());
            Set(images, "itemObject", icon);
            Set(images, "flagIcons", new Sprite[2]);
            images.mSongListPicker = picker;
            Frames(1);
            // Scrolling the image picker alone leaves the song list's target unchanged.
            images.ScrollToItem(1);
            Assert.Equal(Ode, PlayerPrefs.GetString("targetSong"));
            Seconds(1.1f);
            // Selecting an icon through the scroll's onSelectItem moves the target to that song.
            scroll.onSelectItem.Invoke(scroll.content.GetChild(1).gameObject);
            Assert.Equal(Twinkle, PlayerPrefs.GetString("targetSong"));
        }

        [Fact]
        public void BuyingALockedSongWithEnoughGoldUnlocksItAndStoresTheGold()
        {
            StartServer();
            Guest();
            Build();
            // A click on locked Canon shows one progress bar while the server is asked; once the
            // unlock dialog opens, the bar is gone a frame later.
            Click(2);
            Assert.Equal(1, bars.childCount);
            Until(() => Open(picker.mUnlockDialog));
            Frames(1);
            Assert.Equal(0, bars.childCount);
            // The guest's 1000 gold and the 300 price are shown with the unlock label, since the
            // gold covers the price.
            Assert.Equal(("1000", "300", Text("unlock")), (dialog.goldNumText.text, dialog.priceText.text, dialog.mBuyButtonText.text));

            Expect("buySuccess", dialog.mBuyButton.onClick.Invoke);
            Frames(1);
            Assert.True(Unlocked(Canon) && !Locked(2) && !picker.mUnlockDialog.GetBool("Open"));
            // 1000 − 300 leaves 700 stored as the player's coins, and the player info is flagged
            // to redraw.
            Assert.Equal(700, DataServicePlayer.getInstance().GetPlayer().coinsCount);
            Assert.True(PlayerInfoController.sRefreshDisplay);
        }

        [Fact]
        public void UnlockAnswersUnlockInPlaceToastOrLeadToThePurchasePage()
        {
            StartServer();
            // Lost becomes item 3 of chapter 0, and its unlock answers songNotExist; Ode and
            // Twinkle are marked locked locally.
            DataServiceSongs.getInstance().InsertSong(new Song { TargetSong = "Lost", SongName = "Lost", Chapter = 0 });
            Sql("update Song set Unlock = 0 where TargetSong in (?, ?)", Ode, Twinkle);
            Build();
            // Before a guest logs in, unlocking answers userNotLogin.
            Expect("userNotLogin", picker.unlockButtonClick);
            Guest();

            // Twinkle unlocks without opening the dialog: the server's answer updates the row and
            // the item's lock.
            Click(1);
            Until(() => !Locked(1));
            Assert.True(Unlocked(Twinkle) && !picker.mUnlockDialog.GetBool("Open"));

            picker.ScrollToItem(0);
            // For Ode the server answers song_aleady_unlock, and the local row is unlocked as
            // well.
            Expect("song_aleady_unlock", picker.unlockButtonClick);
            Assert.True(Unlocked(Ode) && !Locked(0));

            Expect("songNotExist", () => Click(3));

            // Draining the guest's 1000 gold on the server makes the Canon unlock answer
            // goldNotEnough and leaves Canon locked.
            Server("gold/donotcallthisConsumeGold?gold_num=1000&uid=" + DataServicePlayer.getInstance().GetPlayer().uid);
            picker.ScrollToItem(2);
            Expect("goldNotEnough", picker.unlockButtonClick);
            Assert.False(Unlocked(Canon));

            // A stale token makes the request end in networkError.
            DataServicePlayer.getInstance().GetPlayer().token = "stale";
            Expect("networkError", picker.unlockButtonClick);

            // With 100 local gold against the 300 price the dialog offers recharge. Its button
            // hides the dialog and the picker and opens the IAP panel.
            DataServicePlayer.getInstance().UpdateGold(100);
            Click(2);
            Until(() => Open(picker.mUnlockDialog));
            Assert.Equal(Text("recharge"), dialog.mBuyButtonText.text);
            dialog.mBuyButton.onClick.Invoke();
            Seconds(1);
            Assert.False(picker.mUnlockDialog.gameObject.activeSelf || picker.gameObject.activeInHierarchy);
            Assert.True(Open(picker.mIAPPanel));
        }
    }
}
