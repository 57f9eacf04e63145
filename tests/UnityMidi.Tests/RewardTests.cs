/*
 * Tests the gold paid after a song, on level-up and for watched videos. BuildSettle inserts the
 * song and wires a GoldCoinByStar with its progress bar and a GoldNumber prefab of three digit
 * images backed by ten sprites named 0 to 9. Digits waits for the coin popup, reads its visible
 * digits and checks it disappears. The test class is its own LevelUpCallBack and
 * RewardVideoCallback, recording each answer as a three-number array.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class RewardTests : PlayerSceneTest, LevelUpCallBack, RewardVideoCallback
    {
        const string Canon = "Canon in D - Pachelbel";
        GoldCoinByStar star;
        GoldNumber coin;
        /// <summary>
        /// Set to null before each request so Until can spot the next answer.
        /// </summary>
        int[] answer;

        public void goldResponseData(int status, int goldNum, int bonus) => answer = new[] { status, goldNum, bonus };
        public void rewardVideoResponseData(int status, int goldNum, int leftTimes) => answer = new[] { status, goldNum, leftTimes };

        void BuildSettle()
        {
            DataServiceSongs.getInstance().InsertSong(new Song { TargetSong = Canon });
            star = Add<GoldCoinByStar>("Settle");
            star.mProgressBarParent = Child("Bars").transform;
            star.mProgressBarPrefb = Prefab("Bar");
            star.canvas = Child("Canvas").transform;
            coin = Add<GoldNumber>("GoldOpen", Prefab("Holder"));
            coin.image0 = Add<Image>("Digit0", coin.gameObject);
            coin.image1 = Add<Image>("Digit1", coin.gameObject);
            coin.image2 = Add<Image>("Digit2", coin.gameObject);
            // Sprites are named by their digit so the shown number can be read back from sprite
            // names.
            for (int i = 0; i < 10; i++) coin.mSpritesList.Add(new Sprite { name = i.ToString() });
            star.goldOpen = coin.gameObject;
            root.SetActive(true);
        }

        string Digits(float after)
        {
            // The popup appears between after − 0.1 and after + 0.1 seconds and is gone 1.5
            // seconds later.
            Seconds(after - 0.1f);
            Assert.Equal(0, star.canvas.childCount);
            Seconds(0.2f);
            var shown = star.canvas.GetChild(0).GetComponent<GoldNumber>();
            string digits = "";
            foreach (var image in new[] { shown.image0, shown.image1, shown.image2 })
                if (image.gameObject.activeSelf) digits += image.sprite.name;
            Seconds(1.5f);
            Assert.Equal(0, star.canvas.childCount);
            return digits;
        }

        [Fact]
        public void SongBonusIsStoredShownAsCoinDigitsAndRetriedAfterANetworkError()
        {
            BuildSettle();
            // Without an account the request fails: the song is flagged NeedRetryEasy and the
            // progress bar stays up.
            star.GetSongBonus(Canon, 0, 3, false);
            Until(() => DataServiceSongs.getInstance().GetSongByName(Canon).NeedRetryEasy);
            Assert.Equal(1, star.mProgressBarParent.childCount);

            Guest(star);
            star.GetSongBonus(Canon, 0, 3, false);
            Until(() => Me.coinsCount == 1060);
            Frames(1);
            Assert.Equal(0, star.mProgressBarParent.childCount);
            Assert.True(SongListPicker.SongPickRefresh && PlayerInfoController.sRefreshDisplay);
            Assert.False(DataServiceSongs.getInstance().GetSongByName(Canon).NeedRetryEasy);
            // After a guest registers, the same request pays 60, taking gold from 1000 to 1060.
            // The flags are set, the retry mark is cleared, and the popup shows "60" after one
            // second.
            Assert.Equal("60", Digits(1f));

            // Five stars with the flag set pay 100 (1060 to 1160), and the popup comes later, at
            // 2.5 s.
            star.GetSongBonus(Canon, 0, 5, true);
            Until(() => Me.coinsCount == 1160);
            Assert.Equal("100", Digits(2.5f));
            // A single digit uses image0 and hides the higher digit images.
            coin.setNum(7);
            Assert.Equal("7", coin.image0.sprite.name);
            Assert.False(coin.image1.gameObject.activeSelf);
        }

        [Fact]
        public void LevelUpAndVideoRewardsBringServerGoldBonusAndVideoLimit()
        {
            BuildSettle();
            Guest(star);
            void Expect(System.Action ask, int status, int gold, int third)
            {
                answer = null;
                ask();
                Until(() => answer != null);
                Assert.Equal(new[] { status, gold, third }, answer);
            }
            // The level-up bonus is paid once: asking again for the same level answers with bonus
            // 0 and an unchanged 1100.
            Expect(() => GetBonusHelper.GetLevelUpBonus(star, 1, this), 200, 1100, 100);
            Expect(() => GetBonusHelper.GetLevelUpBonus(star, 1, this), 200, 1100, 0);
            // Each video pays 30 while the left count falls 2, 1, 0. For example, left = 2 gives
            // 1190 − 60 = 1130. A fourth request answers status 555 with gold still 1190.
            for (int left = 2; left >= 0; left--)
                Expect(() => GetBonusHelper.WatchVideoReward(star, this), 200, 1190 - 30 * left, left);
            Expect(() => GetBonusHelper.WatchVideoReward(star, this), 555, 1190, 0);
        }

        [Fact]
        public void LoginControllerTestHooksGoToTheServerAndBack()
        {
            Screens();
            var login = Add<LoginController>("Login");
            login.mScreenManager = screen;
            login.mLoginDialogAnima = Add<Animator>("LoginDialog");
            root.SetActive(true);
            StartServer();
            NetworkInterfaceManager.getInstance().UserNameRegister(login, "ann", "pw", 0, login);
            // The flag is set once registration has been handled.
            Until(() => AchievementScrollList.achieveRefresh);

            login.TestSetFirstCharge();
            Assert.True(Me.firstCharge);
            DataServicePlayer.getInstance().UpdateFirstChargeStatus(false);
            // Each hook clears the progress bar when its server round trip ends.
            foreach (var hook in new System.Action[] { login.TestGetSongPrice, login.TestUnlockSong })
            {
                screen.ShowProgressBar();
                hook();
                Until(() => screen.mProgressBarParent.childCount == 0);
            }
            login.TestAchievementBonus();
            Until(() => PlayerInfoController.sRefreshDisplay);
            // Final gold is new-account gold minus the song price plus the achievement bonus.
            Assert.Equal(GameServer.NEW_ACCOUNT_GOLD - GameServer.SONG_PRICE + GameServer.ACHIEVEMENT_BONUS, Me.coinsCount);
            NetworkInterfaceManager.getInstance().UserNameLogin(login, "ann", "pw", login);
            // Logging in again restores firstCharge from the server after it was cleared locally.
            Until(() => Me.firstCharge);
        }
    }
}
