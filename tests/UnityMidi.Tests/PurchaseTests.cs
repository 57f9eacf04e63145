using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace UnityMidi.Tests
{
    /// <summary>Scenes with a ScreenManager and a player account on the server stand-in.</summary>
    public abstract class PlayerSceneTest : GameTest, LoginResponseCallBack
    {
        protected ScreenManager screen;

        protected static Player Me => DataServicePlayer.getInstance().GetPlayer();
        protected static string Text(string key) => LanguageManager.Instance.GetTextValue(key);

        protected GameObject Prefab(string name)
        {
            var holder = Child("Prefabs");
            holder.SetActive(false);
            return Child(name, holder);
        }

        protected ScreenManager Screen()
        {
            Add<EventSystem>("EventSystem");
            screen = Add<ScreenManager>("ScreenManager");
            screen.mToast = Add<Animator>("Toast");
            screen.mToastMessage = Add<UnityEngine.UI.Text>("ToastText", screen.mToast.gameObject);
            screen.mProgressBarParent = Child("Bars").transform;
            screen.mProgressBarPrefb = Prefab("Bar");
            return screen;
        }

        // A guest account, kept as LoginDialogController keeps it.
        protected void Guest(MonoBehaviour context)
        {
            StartServer();
            NetworkInterfaceManager.getInstance().GuestRegister(context, this);
            Until(() => Me.uid != 0);
        }

        public virtual void responseData(int status, Player player) => DataServicePlayer.getInstance().UpdatePlayer(player);
    }

    public class PurchaseTests : PlayerSceneTest
    {
        const string Receipt = """{"Store":"GooglePlay","Payload":"{\"json\":\"order-1\",\"signature\":\"c2ln\"}"}""";
        IAPController iap;

        IAPController BuildShop(GameObject page = null)
        {
            Screen();
            iap = Add<IAPController>("IAP", page);
            iap.mScreenManager = screen;
            iap.mVerifyBtn = Add<Button>("Verify");
            iap.mVerifyBtn.gameObject.SetActive(false);
            iap.mBonusAnimator = Add<Animator>("Bonus");
            iap.mBonusAnimator.gameObject.SetActive(false);
            root.SetActive(true);
            return iap;
        }

        [Fact]
        public void PaidPurchaseIsSentAndRefusedAndOneWithoutReceiptFails()
        {
            BuildShop();
            Guest(iap);
            Seconds(0.6f);
            Assert.True(iap.mBonusAnimator.GetBool("Open"));

            screen.ShowProgressBar();
            iap.OnPurchaseComplete(new Product("gold_1"));
            Frames(1);
            Assert.Equal("Unknown", screen.mToastMessage.text);
            Assert.Equal(0, screen.mProgressBarParent.childCount);

            iap.mVerifyBtn.gameObject.SetActive(true);
            iap.OnPurchaseComplete(new Product("gold_1", Receipt, "GPA.1"));
            Assert.Equal(Receipt, PlayerPrefs.GetString("receipt"));
            Assert.Equal("GPA.1", PlayerPrefs.GetString("transactionID"));
            Assert.Equal("gold_1", PlayerPrefs.GetString("productId"));
            Until(() => screen.mToastMessage.text == Text("invalidateReceipt"));
            Assert.False(iap.mVerifyBtn.gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("ShowVerify", 9));
            Assert.Equal(GameServer.NEW_ACCOUNT_GOLD, Me.coinsCount);
            Assert.False(Me.firstCharge);
        }

        [Fact]
        public void FailedCheckKeepsVerifyButtonThroughStartAndManualVerifyResends()
        {
            DataServicePlayer.getInstance().UpdatePlayer(new Player { uid = 7, token = "t" });
            BuildShop();
            iap.OnPurchaseComplete(new Product("gold_1", Receipt, "GPA.1"));
            Until(() => iap.mVerifyBtn.gameObject.activeSelf);
            Assert.Equal(Text("verifyFailed"), screen.mToastMessage.text);
            Assert.Equal(1, PlayerPrefs.GetInt("ShowVerify", 0));

            var again = Add<IAPController>("IAP2");
            again.mScreenManager = screen;
            again.mBonusAnimator = iap.mBonusAnimator;
            again.mVerifyBtn = Add<Button>("Verify2");
            again.mVerifyBtn.gameObject.SetActive(false);
            Frames(1);
            Assert.True(again.mVerifyBtn.gameObject.activeSelf);

            StartServer();
            iap.ManualVerify();
            Until(() => !iap.mVerifyBtn.gameObject.activeSelf);
            Assert.Equal(Text("invalidateReceipt"), screen.mToastMessage.text);
            Assert.Equal(0, PlayerPrefs.GetInt("ShowVerify", 9));
        }

        [Fact]
        public void TopUpDialogShowsItsArtAndMakesTheShopSkipTheBonusDialogOnce()
        {
            var page = Child("Shop");
            page.SetActive(false);
            var top = Add<TopUpDialogController>("TopUp");
            top.mTitleImage = Add<Image>("Title", top.gameObject);
            top.mIntroText = Add<UnityEngine.UI.Text>("Intro", top.gameObject);
            top.mInstruText = Add<UnityEngine.UI.Text>("Instru", top.gameObject);
            top.mThemeText = Add<UnityEngine.UI.Text>("Theme", top.gameObject);
            top.gameObject.SetActive(false);
            BuildShop(page);

            PlayerPrefs.SetString("LocalizationKey", "zh-CN");
            top.gameObject.SetActive(true);
            Assert.Equal("bonus_cn", top.mTitleImage.sprite.name);
            Assert.Equal(Text("top_up_intro"), top.mIntroText.text);
            Assert.Equal(Text("electronicOrgan"), top.mInstruText.text);
            Assert.Equal(Text("skin_forest"), top.mThemeText.text);
            PlayerPrefs.SetString("LocalizationKey", "ja-JP");
            top.gameObject.SetActive(false);
            top.gameObject.SetActive(true);
            Assert.Equal("bonus_en", top.mTitleImage.sprite.name);

            bool BonusOpensOnEnable()
            {
                iap.mBonusAnimator.SetBool("Open", false);
                page.SetActive(false);
                page.SetActive(true);
                Seconds(0.6f);
                return iap.mBonusAnimator.GetBool("Open");
            }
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
            list.rightButtonClick();
            Seconds(0.25f);
            Assert.InRange(list.horizontalNormalizedPosition, 0.1f, 0.4f);
            Seconds(0.3f);
            Assert.Equal(0.5f, list.horizontalNormalizedPosition);
            foreach (var (right, expected) in new[] { (true, 1f), (true, 1f), (false, 0.5f), (false, 0f), (false, 0f) })
            {
                if (right) list.rightButtonClick(); else list.leftButtonClick();
                Seconds(0.6f);
                Assert.Equal(expected, list.horizontalNormalizedPosition);
            }
            Assert.Equal(0, list.index);
            Assert.Equal(0f, list.horizontalNormalizedPosition);
        }
    }
}
