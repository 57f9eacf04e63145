using UnityEngine;
using SmartLocalization;

/// <summary>
/// The MIDI unlock dialog, which MIdiManager makes and hands its ScreenManager. Its unlock button
/// buys the MIDI-file function with gold.
/// </summary>
public class UnlockMidi : MonoBehaviour, BuyOperationCallBack
{
	public ScreenManager mScreenManager;

	public void OnUnlockBtnClick()
	{
		mScreenManager.ShowProgressBar();
		ProductsHelper.getInstance().UnlockMIDI(this, this);
	}

	public void buyResponseData(int status, string productName, int leftGold, bool result)
	{
		mScreenManager.DismissProgressBar();
		ProductsHelper.getInstance().buyResponseData(status, productName, leftGold, result);

		LanguageManager languageManger = LanguageManager.Instance;
		switch (status) {
		case NetworkInterfaceManager.SUCCESS:
			mScreenManager.ShowToast(languageManger.GetTextValue("buySuccess"));
			Destroy(gameObject);
			break;
		case NetworkInterfaceManager.GOLD_NOT_ENOUGH:
			mScreenManager.ShowToast(languageManger.GetTextValue("goldNotEnough"));
			break;
		default:
			mScreenManager.ShowToast(languageManger.GetTextValue("networkError"));
			break;
		}
	}
}
