/*
 * Turns store purchase results into gold credited by the server. A completed purchase with a
 * receipt is saved to PlayerPrefs and sent through GoldHelper.RechargeGold, with this controller
 * passed in as the callback object. goldResponseData then credits the gold. On a server error it
 * sets the ShowVerify flag and shows a verify button, whose ManualVerify resends the saved
 * receipt. The IAPLaunchFromPrompt flag decides whether the first-recharge bonus dialog pops up
 * when the page is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.Purchasing;

public class IAPController : MonoBehaviour,GoldOperationCallBack,BuyOperationCallBack
{
    public ScreenManager mScreenManager;
    public Button mVerifyBtn;
    public Animator chapterAnimator;
    public Animator mBonusAnimator;
    private LanguageManager languageManger;
    public Text price0;
    public Text price1;
    public Text price2;
    public Text price3;
    public Text price4;

    void Start()
    {
        languageManger = LanguageManager.Instance;
        // ShowVerify stays 1 after a verification that was not confirmed, so the retry button
        // comes back after a restart.
        if (PlayerPrefs.GetInt("ShowVerify", 0) == 1)
        {
            mVerifyBtn.gameObject.SetActive(true);
        }
    }

    public void showBonusDialog()
    {
        // Opens the bonus dialog only while the first recharge is not yet recorded.
        if(!RechargeGiftHelper.getInstance().isGetFirstRecharge())
        mScreenManager.OpenDialog(mBonusAnimator);
    }

    public void OnPurchaseComplete(Product product)
    {
        Debug.Log("purchase success: " + product.definition.id);
        int userId = DataServicePlayer.getInstance().GetPlayer().uid;
        string platform = "ANDROID_PLAY";
        // A product without a receipt goes through OnPurchaseFailed after the receipt toast. That
        // dismisses the progress bar and toasts the reason as well.
        if (!product.hasReceipt)
        {
            mScreenManager.ShowToast(languageManger.GetTextValue("invalidateReceipt"));
            OnPurchaseFailed(product, PurchaseFailureReason.Unknown);
            return;
        }
        Debug.Log("receipt: " + product.receipt);
        Debug.Log("trasaction id: " + product.transactionID);
        Debug.Log("product id: " + product.definition.id);
        // Saved before the server call so ManualVerify can resend the same data if verification
        // fails.
        saveReceipt(product);
        GoldHelper.getInstance().RechargeGold(this, userId, product.receipt, platform, product.transactionID,product.definition.id, this);
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // Dismisses the progress bar and toasts the enum name of the reason, for example "Unknown"
        // for a missing receipt.
        Debug.Log("purchase faild: " + product.definition.storeSpecificId);
        mScreenManager.DismissProgressBar();
        mScreenManager.ShowToast(reason.ToString());

    }

    private void saveReceipt(Product product)
    {
        // Only the latest purchase is kept; a second purchase overwrites all three keys.
        PlayerPrefs.SetString("receipt", product.receipt);
        PlayerPrefs.SetString("transactionID", product.transactionID);
        PlayerPrefs.SetString("productId", product.definition.id);
    }
    //Return the response from server
    public void goldResponseData(int status, int goldNum)
    {
        // Dismissed before branching, so every status clears it.
        mScreenManager.DismissProgressBar();
        // SUCCESS credits the gold and marks the first recharge. INVALIDATE_RECIPTE means the
        // receipt was rejected, so no retry is offered. SERVER_ERROR and every other code keep the
        // receipt for a manual retry.
        if (status == NetworkInterfaceManager.SUCCESS)
        {
            mScreenManager.ShowToast(languageManger.GetTextValue("buySuccess"));
            Debug.Log("gold is : " + goldNum);
            PlayerPrefs.SetInt("ShowVerify", 0);
            mVerifyBtn.gameObject.SetActive(false);
            DataServicePlayer.getInstance().UpdateGold(goldNum);
            //set first recharge state 
            RechargeGiftHelper.getInstance().SetFirstRecharged(this, this);
            PlayerInfoController.sRefreshDisplay = true;

        }
        else if (status == NetworkInterfaceManager.INVALIDATE_RECIPTE)
        {
            mScreenManager.ShowToast(languageManger.GetTextValue("invalidateReceipt"));
            PlayerPrefs.SetInt("ShowVerify", 0);
            mVerifyBtn.gameObject.SetActive(false);
        }
        else if (status == NetworkInterfaceManager.SERVER_ERROR)
        {
            mScreenManager.ShowToast(languageManger.GetTextValue("verifyFailed"));
            PlayerPrefs.SetInt("ShowVerify", 1);
            mVerifyBtn.gameObject.SetActive(true);
        }
        else
        {
            mScreenManager.ShowToast(languageManger.GetTextValue("verifyFailed"));
            PlayerPrefs.SetInt("ShowVerify", 1);
            mVerifyBtn.gameObject.SetActive(true);
        }
    }

    public void buyResponseData(int status,string productName, int leftGold, bool result)
    {
        // Only the reply for "first_charge" is handled, and only by logging; other product names
        // are ignored.
        if ("first_charge" == productName)
        {
            switch (status)
            {
                case NetworkInterfaceManager.SUCCESS:
                    Debug.Log("SET FIRST RECHARGE SUCCESS!");
                    break;
                case NetworkInterfaceManager.GOLD_NOT_ENOUGH:
                    Debug.Log("GOLD_NOT_ENOUGH");
                    break;
                default:
                    Debug.LogError("Set First Charge On Sever Failed");
                    break;
            }
        }
    }

    public void ManualVerify()
    {
        string platform = "ANDROID_PLAY";
        // The progress bar shown here is dismissed in goldResponseData. If nothing was saved,
        // GetString returns empty strings for all three values.
        mScreenManager.ShowProgressBar();
        int userId = DataServicePlayer.getInstance().GetPlayer().uid;
        string receipt = PlayerPrefs.GetString("receipt");
        string transactionID = PlayerPrefs.GetString("transactionID");
        string productId = PlayerPrefs.GetString("productId");
        GoldHelper.getInstance().RechargeGold(this, userId, receipt, platform, transactionID, productId, this);
    }

    public void PromptUserStart()
    {
        mScreenManager.ShowToast(languageManger.GetTextValue("startProcess"));
    }

    /// <summary>
    /// IAPLaunchFromPrompt is 1 when TopUpDialogController.SetLaunchFromIAPDialog ran before this
    /// page opened, so the bonus dialog the user just saw is not shown again. Resetting the flag
    /// here and in OnDisable limits the skip to one opening. The 0.5-second Invoke calls
    /// showBonusDialog by name.
    /// </summary>
    void OnEnable()
    {
        //set launch prompt flag
        if (PlayerPrefs.GetInt("IAPLaunchFromPrompt", 0) == 0)
            Invoke("showBonusDialog", 0.5f);
        PlayerPrefs.SetInt("IAPLaunchFromPrompt", 0);

    }

    void OnDisable()
    {
        PlayerPrefs.SetInt("IAPLaunchFromPrompt", 0);
    }

    public void showToast(string msg)
    {
        mScreenManager.ShowToast(msg);
    }

}
