/*
 * Checks three things about gold. Requests for uid 0 get no answer except a recharge, which
 * answers once with a failure. Spending through the server and consumption done directly on the
 * server both reach the stored player row and the golden label. The reload flag is cleared once
 * the menu comes back from playing.
 */
using System.Threading;
using UnityEngine;
using Xunit;

namespace UnityMidi.Tests
{
    public class GoldTests : AccountTest
    {
        /// <summary>
        /// Counts callbacks only; the status and amount are ignored.
        /// </summary>
        class Answers : GoldOperationCallBack
        {
            public int count;
            public void goldResponseData(int status, int goldNum) => count++;
        }

        [Fact]
        public void ServerGoldIsStoredAndShownAndNothingIsAskedForUidZero()
        {
            StartServer();
            // Registers guest uid 1 on the server; its 1000 gold is what the spends below count
            // down from.
            Server("regist?type=imei");
            Wire(Screens());
            Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            var menu = Add<MainMenuController>("MainMenu");
            menu.Canvas = Child("Canvas");
            menu.midiPlayer = Child("MidiPlayer");
            menu.particleCanvas = Prefab("ParticleCanvas");
            menu.particleCanvas.AddComponent<Canvas>();
            Wire(menu);
            var android = Wire<AndroidLoginController>("AndroidLogin");
            var info = Wire<PlayerInfoController>("PlayerInfo");
            root.SetActive(true);
            Frames(1);

            var answers = new Answers();
            GoldHelper gold = GoldHelper.getInstance();
            gold.GetGoldNumFromServer(menu, 0, answers);
            gold.SpendGoldNumFromServer(menu, 0, 10, answers);
            gold.RechargeGold(menu, 0, "{}", "GooglePlay", "t1", "gold_1", answers);
            android.CheckGooglePlusLogin();
            // Twenty frames with 10 ms sleeps give any HTTP answer about 0.2 s of real time to
            // arrive before the count is checked.
            for (int i = 0; i < 20; i++) { Frames(1); Thread.Sleep(10); }
            Assert.Equal(1, answers.count); // only the recharge answers, as a failure
            Assert.True(android.mLoginDialogAnima.GetBool("Open"));

            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 1, userName = "guest1" });
            // Spending 200 of 1000 must leave 800 both in the stored row and on the label.
            gold.SpendGoldNumFromServer(menu, 1, 200, menu);
            Until(() => Stored().coinsCount == 800);
            Frames(1);
            Assert.Equal("800", info.mPlayerGolden.text);

            // Takes 100 on the server only, so the stored count can reach 700 only if the menu
            // reloads gold from the server.
            Server("gold/donotcallthisConsumeGold?uid=1&gold_num=100");
            menu.LaunchPlayingScene();
            // The flag set before the return is what asks the menu to reload gold. It is expected
            // back at false afterwards.
            GoldCoinByStar.mNeedReloadGoldData = true;
            menu.SwitchFromPlayingToMainMenu();
            Until(() => Stored().coinsCount == 700);
            Assert.False(GoldCoinByStar.mNeedReloadGoldData);

            Server("gold/donotcallthisConsumeGold?uid=1&gold_num=100");
            // The login check also reloads gold, taking the count from 700 to 600 after another
            // server-side consumption of 100.
            android.CheckGooglePlusLogin();
            Until(() => Stored().coinsCount == 600);
            Frames(1);
            Assert.Equal("600", info.mPlayerGolden.text);

            Assert.Equal("aGk=", GoldHelper.Base64Encode("hi"));
            Assert.Equal("hi", GoldHelper.Base64Decode("aGk="));
        }
    }
}
