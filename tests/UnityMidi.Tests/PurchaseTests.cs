using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using UText = UnityEngine.UI.Text;

namespace UnityMidi.Tests
{
    // Scenes with a player on the server stand-in.
    public abstract class PlayerSceneTest : GameTest, LoginResponseCallBack
    {
        protected static Player Me => DataServicePlayer.getInstance().GetPlayer();

        // A guest account, kept as LoginDialogController keeps it.
        protected void Guest(MonoBehaviour context)
        {
            StartServer();
            NetworkInterfaceManager.getInstance().GuestRegister(context, this);
            // Registration answers asynchronously, so this waits until the stored player has an
            // imei.
            Until(() => !string.IsNullOrEmpty(Me.imei));
        }

        /// <summary>
        /// The registration answer arrives here and becomes the stored player.
        /// </summary>
        public virtual void responseData(int status, Player player) => DataServicePlayer.getInstance().UpdatePlayer(player);
    }

    public class PurchaseTests : PlayerSceneTest
    {
        /// <summary>
        /// Only compared back after being saved to PlayerPrefs.
        /// </summary>
        const string Receipt = """{"Store":"GooglePlay","Payload":"{\"json\":\"order-1\",\"signature\":\"c2ln\"}"}""";
        IAPController iap;

        void BuildShop(GameObject page = null)
        {
            Screens();
            iap = Add<IAPController>("IAP", page);
            iap.mScreenManager = screen;
            iap.mVerifyBtn = Add<Button>("Verify");
            iap.mVerifyBtn.gameObject.SetActive(false);
            iap.mBonusAnimator = Add<Animator>("Bonus");
            iap.mBonusAnimator.gameObject.SetActive(false);
            root.SetActive(true);
        }

        [Fact]
        public void PurchaseIsSentRefusedByTheServerAndNeverPaid()
        {
            BuildShop();
            Frames(1);
            // Verifying with nothing saved fails with verifyFailed and leaves no progress bar.
            iap.ManualVerify();
            Frames(1);
            Assert.Equal((0, Text("verifyFailed")), (screen.mProgressBarParent.childCount, screen.mToastMessage.text));
            iap.mVerifyBtn.gameObject.SetActive(false);
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 7 });
            iap.OnPurchaseComplete(new Product("gold_1", Receipt, "GPA.1"));
            // The receipt, transaction ID and product ID are all saved as soon as the purchase
            // completes, before the server answers.
            Assert.Equal(Receipt + "GPA.1gold_1", PlayerPrefs.GetString("receipt") + PlayerPrefs.GetString("transactionID") + PlayerPrefs.GetString("productId"));
            Until(() => iap.mVerifyBtn.gameObject.activeSelf);
            Assert.Equal(Text("verifyFailed"), screen.mToastMessage.text);
            // A failed verification shows the verify button and sets ShowVerify, so later
            // controllers show it too.
            Assert.Equal(1, PlayerPrefs.GetInt("ShowVerify", 0));

            // A second controller sharing the button reads ShowVerify when it starts and shows the
            // hidden button again.
            var again = Add<IAPController>("IAP2");
            (again.mScreenManager, again.mBonusAnimator, again.mVerifyBtn) = (screen, iap.mBonusAnimator, iap.mVerifyBtn);
            iap.mVerifyBtn.gameObject.SetActive(false);
            Frames(1);
            Assert.True(iap.mVerifyBtn.gameObject.activeSelf);

            Guest(iap);
            screen.ShowProgressBar();
            iap.OnPurchaseComplete(new Product("gold_1"));
            Frames(1);
            // A product with no receipt gives "Unknown", clears the bar and keeps the earlier
            // saved receipt.
            Assert.Equal("Unknown", screen.mToastMessage.text);
            Assert.Equal(0, screen.mProgressBarParent.childCount);
            Assert.Equal(Receipt, PlayerPrefs.GetString("receipt"));

            iap.ManualVerify();
            // Retrying the saved receipt now reaches the server, which rejects it. This hides the
            // button, clears ShowVerify and leaves new-account gold and firstCharge unchanged.
            Until(() => !iap.mVerifyBtn.gameObject.activeSelf);
            Assert.Equal(Text("invalidateReceipt"), screen.mToastMessage.text);
            Assert.Equal(0, PlayerPrefs.GetInt("ShowVerify", 9));
            Assert.Equal(GameServer.NEW_ACCOUNT_GOLD, Me.coinsCount);
            Assert.False(Me.firstCharge);
        }

        [Fact]
        public void TopUpDialogShowsItsArtAndMakesTheShopSkipTheBonusDialogOnce()
        {
            var page = Child("Shop");
            page.SetActive(false);
            var top = Add<TopUpDialogController>("TopUp");
            top.mTitleImage = Add<Image>("Title", top.gameObject);
            top.mIntroText = Add<UText>("Intro", top.gameObject);
            top.mInstruText = Add<UText>("Instru", top.gameObject);
            top.mThemeText = Add<UText>("Theme", top.gameObject);
            top.gameObject.SetActive(false);
            BuildShop(page);

            PlayerPrefs.SetString("LocalizationKey", "zh-CN");
            top.gameObject.SetActive(true);
            // zh-CN picks the "bonus_cn" art; ja-JP falls to "bonus_en".
            Assert.Equal("bonus_cn", top.mTitleImage.sprite.name);
            Assert.Equal(Text("top_up_intro") + Text("electronicOrgan") + Text("skin_forest"), top.mIntroText.text + top.mInstruText.text + top.mThemeText.text);
            PlayerPrefs.SetString("LocalizationKey", "ja-JP");
            top.gameObject.SetActive(false);
            top.gameObject.SetActive(true);
            Assert.Equal("bonus_en", top.mTitleImage.sprite.name);

            // Reopens the shop page and reports whether the bonus dialog opened between 0.4 and
            // 0.6 s later.
            bool BonusOpensOnEnable()
            {
                iap.mBonusAnimator.SetBool("Open", false);
                page.SetActive(false);
                page.SetActive(true);
                Seconds(0.4f);
                Assert.False(iap.mBonusAnimator.GetBool("Open"));
                Seconds(0.2f);
                return iap.mBonusAnimator.GetBool("Open");
            }
            // Launching from the top-up dialog skips the bonus once. After a first charge it is
            // skipped every time.
            top.SetLaunchFromIAPDialog();
            Assert.False(BonusOpensOnEnable());
            Assert.True(BonusOpensOnEnable());
            DataServicePlayer.getInstance().UpdateFirstChargeStatus(true);
            Assert.False(BonusOpensOnEnable());
        }

        [Fact]
        public void ShopScrollerPagesByHalvesAndStopsAtBothEnds()
        {
            var list = Add<IAPScrollerList>("Scroller");
            root.SetActive(true);
            // Each click moves half the width, clamped to the 0 to 1 range, so extra clicks at
            // either end change nothing.
            foreach (var (right, expected) in new[] { (true, 0.5f), (true, 1f), (true, 1f), (false, 0.5f), (false, 0f), (false, 0f) })
            {
                if (right) list.rightButtonClick(); else list.leftButtonClick();
                Seconds(0.6f);
                Assert.Equal(expected, list.horizontalNormalizedPosition);
            }
            Assert.Equal(0, list.index);
        }
    }
}
