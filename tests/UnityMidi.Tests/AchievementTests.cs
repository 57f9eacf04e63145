using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    public class AchievementTests : PlayerSceneTest
    {
        /// <summary>
        /// Eight sprites named a0 to a7 let an assertion read which index the dialog picked from
        /// the sprite's name.
        /// </summary>
        AchievementDialog Dialog(GameObject parent = null)
        {
            var dialog = Add<AchievementDialog>("Dialog", parent);
            dialog.image = Add<Image>("Image", dialog.gameObject);
            for (int i = 0; i < 8; i++) dialog.spriteList.Add(new Sprite { name = "a" + i });
            return dialog;
        }

        /// <summary>
        /// Records the achievement as completed in the data service, which the list and bonus code
        /// read.
        /// </summary>
        static void Complete(string id) =>
            DataServiceIAchievement.getInstance().InsertIAchievemtn(new AchievementCompleted { achieveId = id, completed = true });

        [Fact]
        public void ListShowsDescriptionsCompletedOnesOpenTheDialogOnceAndRefreshRebuildsIt()
        {
            var list = Add<AchievementScrollList>("Achievements");
            list.mContentPanel = Child("Content").transform;
            list.achievementPanel = Child("Panel").transform;
            list.printText = Child("PrintText");
            var btn = Add<AchievementButton>("AchieveBtn", Prefab("Holder"));
            btn.componentButton = btn.gameObject.AddComponent<Button>();
            btn.titleText = Add<Text>("Title", btn.gameObject);
            btn.descriptionText = Add<Text>("Description", btn.gameObject);
            btn.headImage = Add<Image>("Head", btn.gameObject);
            btn.paiImage = Add<Image>("Pai", btn.gameObject);
            btn.backgroundImage = Add<Image>("Background", btn.gameObject);
            (btn.paiSprite, btn.backgroundSprite) = (new Sprite { name = "pai" }, new Sprite { name = "done" });
            // The dialog sits under the button's parent, so it is not one of the button's own
            // children.
            btn.dialog = Dialog(btn.transform.parent.gameObject).gameObject;
            list.AchieveBtn = btn.gameObject;
            // Marks one achievement done before the list is built; the assertions below show it on
            // the fourth button.
            Complete("CgkIluz0nJcMEAIQBA");
            root.SetActive(true);
            // The list fills only once the objects are active and a frame has run.
            Frames(1);

            AchievementButton Button(int i) => list.mContentPanel.GetChild(i).GetComponent<AchievementButton>();
            Assert.Equal(4, list.mContentPanel.childCount);
            Assert.Equal("First Notes|You finished your first song.", Button(0).titleText.text + "|" + Button(0).descriptionText.text);
            Assert.Null(Button(0).backgroundImage.sprite);
            Assert.Equal("done pai", Button(3).backgroundImage.sprite.name + " " + Button(3).paiImage.sprite.name);

            // A click on an uncompleted achievement opens nothing; two quick clicks on the
            // completed one open a single dialog and store its id in PlayerPrefs for the dialog to
            // read.
            Button(0).componentButton.onClick.Invoke();
            Assert.Equal(0, list.achievementPanel.childCount);
            Button(3).componentButton.onClick.Invoke();
            Button(3).componentButton.onClick.Invoke();
            Assert.Equal(1, list.achievementPanel.childCount);
            Assert.Equal("CgkIluz0nJcMEAIQBA", PlayerPrefs.GetString("achievementDialogStringID"));
            Frames(1);
            // After one frame the dialog has taken sprite a3, the fourth of its eight.
            Assert.Equal("a3", list.achievementPanel.GetChild(0).GetComponent<AchievementDialog>().image.sprite.name);
            // Once 2.1 seconds have passed, the same button opens a dialog again, so the panel
            // holds two.
            Seconds(2.1f);
            Button(3).componentButton.onClick.Invoke();
            Assert.Equal(2, list.achievementPanel.childCount);

            // The id completed here belongs to the first button: with achieveRefresh false,
            // re-enabling the list keeps four buttons but leaves the first without a background;
            // with it true, the rebuilt list shows the first as completed.
            Complete("CgkIluz0nJcMEAIQAQ");
            for (int refresh = 0; refresh < 2; refresh++)
            {
                AchievementScrollList.achieveRefresh = refresh == 1;
                list.gameObject.SetActive(false);
                list.gameObject.SetActive(true);
                Frames(1);
                Assert.Equal(4, list.mContentPanel.childCount);
                Assert.Equal(refresh == 1, Button(0).backgroundImage.sprite != null);
            }
        }

        [Fact]
        public void DialogFallsBackToFirstSpriteClosesLateAndClosedDestroysOnClick()
        {
            // An id that matches no achievement makes the dialog fall back to sprite a0.
            PlayerPrefs.SetString("achievementDialogStringID", "unknown");
            var dialog = Dialog();
            var anim = dialog.gameObject.AddComponent<Animator>();
            anim.SetBool("Open", true);
            dialog.closeBtn = Add<Button>("Close", dialog.gameObject);
            var closed = Add<AchievementClosed>("Closed");
            root.SetActive(true);
            Frames(1);
            Assert.Equal("a0", dialog.image.sprite.name);

            // Close is clicked 0.8 s in, and the Open flag drops at once; the closed object is
            // gone within the next 0.7 s, while the dialog outlives those 0.7 s and is gone 0.2 s
            // later.
            Seconds(0.8f);
            dialog.closeBtn.onClick.Invoke();
            closed.OnPointerClick(null);
            Assert.False(anim.GetBool("Open"));
            Seconds(0.7f);
            Assert.True(dialog != null && closed == null);
            Seconds(0.2f);
            Assert.True(dialog == null);
        }

        [Fact]
        public void AchievementBonusIsPaidOnceForTheConvertedId()
        {
            var gold = Add<GoldCoinByAchieve>("Gold");
            root.SetActive(true);
            Guest(gold);
            foreach (var id in new[] { "CgkIluz0nJcMEAIQAQ", "achievement_1" })
            {
                // Clearing the flag first makes Until wait for this call's refresh and not for the
                // previous one.
                PlayerInfoController.sRefreshDisplay = false;
                gold.GetAchieveBonus(id);
                Until(() => PlayerInfoController.sRefreshDisplay);
                // Both ids leave the coins at starting gold plus one bonus, so the second id pays
                // nothing more.
                Assert.Equal(GameServer.NEW_ACCOUNT_GOLD + GameServer.ACHIEVEMENT_BONUS, Me.coinsCount);
            }
        }
    }
}
