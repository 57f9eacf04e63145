/*
 * Fills the song unlock dialog. Static labels are localized on enable, and UpdatePriceAndGold
 * shows the player's gold against the song price and points the buy button either at unlocking or
 * at the gold purchase page.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UnlockDialogController : MonoBehaviour
{
    public Button mBuyButton;
    public Text mBuyButtonText;
    public Text mBackButtonText;
    public Text mOwnedPreText;
    public Text mPricePreText;
    public Text goldNumText;
    public Text priceText;
    public SongListPicker mSongListPicker; 
    private LanguageManager mLanguageManger;

    void OnEnable()
    {
        mLanguageManger = LanguageManager.Instance;

        mBackButtonText.text = mLanguageManger.GetTextValue("back");
        mOwnedPreText.text = mLanguageManger.GetTextValue("current_golden");
        mPricePreText.text = mLanguageManger.GetTextValue("unlock_song_require");
    }

    public void UpdatePriceAndGold(int goldNum,int price)
    {
        mLanguageManger = LanguageManager.Instance;
        priceText.text = price.ToString();
        goldNumText.text = goldNum.ToString();

        // Equal gold and price allow the unlock: 100 against 100 takes the unlock branch, while 99
        // against 100 sends the button to the gold page. Removing listeners first stops repeated
        // calls from stacking runtime actions.
        if (goldNum < price)
        {
            mBuyButtonText.text = mLanguageManger.GetTextValue("recharge");
            Debug.Log("price: " +price + ", "+mLanguageManger.GetTextValue("recharge"));
            mBuyButton.onClick.RemoveAllListeners();
            mBuyButton.onClick.AddListener(mSongListPicker.gotoGoldIAPPage);
        }
        else
        {
            mBuyButtonText.text = mLanguageManger.GetTextValue("unlock");
            Debug.Log("price: " + price +", "+ mLanguageManger.GetTextValue("unlock"));
            mBuyButton.onClick.RemoveAllListeners();
            mBuyButton.onClick.AddListener(mSongListPicker.unlockButtonClick);
        }
    }
}
