/*
 * Covers the player info panel and its progress bar. The first test seeds the player, songs, an
 * achievement and a progress row. It then checks the shown name, level, bar position, portrait and
 * gold, the refresh flag, and everything logout resets, including the delayed login dialog. The
 * second test slides the bar from one fraction to another and samples its x each frame after a
 * short wait.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite;
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class PlayerInfoTests : SettingsScene
    {
        PlayerInfoController info;

        void BuildPlayerInfo()
        {
            info = Wire<PlayerInfoController>("PlayerInfo");
            info.screenManager = Screens();
            info.personalAnimator = Add<Animator>("Personal");
            info.androidLoginController = Add<AndroidLoginController>("Login");
            info.androidLoginController.mScreenManager = info.screenManager;
            info.androidLoginController.mLoginDialogAnima = info.loginAnimator = Add<Animator>("LoginDialog");
            root.SetActive(true);
            Frames(1);
        }

        void Shows(string name, string level, float x, string portrait, string coins)
        {
            Assert.Equal(name, info.mPlayerName.text);
            Assert.Equal(level, info.mPlayerLevel.text);
            // The bar's x is 132 × progress − 90, so progress 0.5 gives -24 and 0 gives -90.
            Assert.Equal(x, info.mProgress.transform.localPosition.x, 3);
            Assert.Equal(portrait, info.mHeadPortrait.sprite.name);
            Assert.Equal(coins, info.mPlayerGolden.text);
        }

        [Fact]
        public void ShowsThePlayerTheInfoButtonOpensPanelOrLoginAndLogoutResetsEverything()
        {
            var pd = DataServicePlayer.getInstance();
            // With no gender set the portrait is "woman"; UpdateGender(1) below switches it to
            // "man".
            pd.UpdatePlayer(new Player { uid = 7, userName = "Ann", level = 3, progress = 0.5f, coinsCount = 120 });
            new LauchManager().initSongDB();
            DataServiceSongs.getInstance().UnlockSong("Canon in D - Pachelbel");
            DataServiceIAchievement.getInstance().InsertIAchievemtn(new AchievementCompleted { achieveId = "a", completed = true });
            // The same database file is opened directly so rows can be inserted and then counted
            // after logout.
            var progress = new SQLiteConnection(Application.temporaryCachePath + "/ProgressTable.db");
            DataServiceProgress.getInstance();
            progress.Insert(new SongProgress { TargetSong = "Ode to Joy - Beethoven", Completeness = 1 });
            BuildPlayerInfo();
            Shows("Ann", "3", -24, "woman", "120");
            pd.UpdateGold(300);
            pd.UpdateGender(1);
            // The flag makes the panel reread the stored player on its next frame; without it the
            // new gold and gender would not show.
            PlayerInfoController.sRefreshDisplay = true;
            Frames(1);
            Shows("Ann", "3", -24, "man", "300");

            info.PlayerInfoButtonClick();
            Assert.True(Open(info.personalAnimator));

            info.Logout();
            Frames(1);
            // After logout the panel shows the placeholder name "Login", level 0 and an empty bar.
            Shows("Login", "0", -90, "woman", "0");
            Assert.False(DataServiceSongs.getInstance().GetSongByName("Canon in D - Pachelbel").Unlock);
            Assert.Equal(3, DataServiceSongs.getInstance().GetSongsByChapter(0).Count);
            Assert.Empty(DataServiceIAchievement.getInstance().GetAllAchievementI());
            Assert.Equal(0, progress.Table<SongProgress>().Count());
            Assert.True(SongListPicker.SongPickRefresh);
            // The login dialog is not open right after logout but is within half a second.
            Assert.False(Open(info.loginAnimator));
            Seconds(0.5f);
            Assert.True(Open(info.loginAnimator));
            info.screenManager.CloseDialog(info.loginAnimator);
            Frames(1);
            Assert.False(info.loginAnimator.gameObject.activeSelf);
            // Once logged out, the info button opens the login dialog instead of the personal
            // panel.
            info.PlayerInfoButtonClick();
            Assert.True(Open(info.loginAnimator));
            info.Logout();
            pd.UpdateGold(50);
            // Even after a second logout, a gold update still reaches the stored player.
            Assert.Equal(50, Stored().coinsCount);
        }

        [Fact]
        public void TheBarSlidesTenAFrameByTheGainOrThroughALevelUp()
        {
            var bar = Wire<Playerinfo>("Playerinfo");
            root.SetActive(true);
            var path = new List<double>();
            void Run(bool up, float from, float to)
            {
                path.Clear();
                // Places the bar at the starting fraction using the same 132 × f − 90 mapping.
                bar.progressImage.transform.localPosition = new Vector3(132 * from - 90, 2, 0);
                bar.setProgressPositionX(up, from, to);
                Seconds(0.55f);
                for (int i = 0; i < 60; i++, Frames(1)) path.Add(System.Math.Round(bar.progressImage.transform.localPosition.x, 1));
            }
            Run(false, 0.2f, 0.5f);
            // From 0.2 (x -63.6) toward 0.5 (x -24) the bar moves 10 per frame and stops at the
            // first step that reaches or passes the target, -23.6.
            Assert.Equal(new[] { -63.6, -53.6, -43.6, -33.6, -23.6 }, path.Distinct());
            Run(true, 0.4f, 0.25f);
            // Levelling up from 0.4 (x -37.2), the bar climbs by 10 up to 42.8, past the full bar
            // at 42. It then restarts from -90, showing -80, and stops at -50, the first step past
            // 0.25's x of -57.
            Assert.Equal(new[] { -37.2, -27.2, -17.2, -7.2, 2.8, 12.8, 22.8, 32.8, 42.8, -80, -70, -60, -50 }, path.Distinct());
        }
    }
}
