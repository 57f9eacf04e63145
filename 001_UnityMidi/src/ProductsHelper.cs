using UnityEngine;

/// <summary>
/// Buys the MIDI-file function with gold on the server and stores the result.
/// </summary>
public class ProductsHelper : BuyOperationCallBack
{
	public const string PRODUCT_MIDI = "midi_func";

	private static ProductsHelper mInstance;

	public static ProductsHelper getInstance()
	{
		if (mInstance == null)
		{
			mInstance = new ProductsHelper();
		}
		return mInstance;
	}

	public void UnlockMIDI(MonoBehaviour context, BuyOperationCallBack callback)
	{
		Player player = DataServicePlayer.getInstance().GetPlayer();
		NetworkInterfaceManager.getInstance().UnlockMIDI(context, player.uid, callback);
	}

	public void buyResponseData(int status, string productName, int leftGold, bool result)
	{
		Debug.Log("buy " + productName + " status: " + status + " result: " + result + " gold: " + leftGold);
		if (status == NetworkInterfaceManager.SUCCESS && productName == PRODUCT_MIDI && result)
		{
			DataServicePlayer dataHelper = DataServicePlayer.getInstance();
			dataHelper.UpdateUnlockMIDI(true);
			// UpdateGold leaves the coins as they are for -1.
			dataHelper.UpdateGold(leftGold);
			PlayerInfoController.sRefreshDisplay = true;
		}
	}
}
