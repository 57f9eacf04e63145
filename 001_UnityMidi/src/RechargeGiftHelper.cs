/*
 * Reads and sets the player's first-recharge flag through the player data service; marking it also
 * reports the change through the network interface manager. One lazily created static instance
 * serves all callers.
 */
using UnityEngine;

public class RechargeGiftHelper
{
	public const string PRODUCT_FIRST_CHARGE = "first_charge";
	
	private static RechargeGiftHelper mInstance;

	
	public RechargeGiftHelper ()
	{
	}

	public static RechargeGiftHelper getInstance()
	{
		if(mInstance == null)
		{
			mInstance = new RechargeGiftHelper();
		}
		return mInstance;
	}
	
	public bool isGetFirstRecharge()
	{
		return DataServicePlayer.getInstance().GetPlayer().firstCharge;
	}
	
	public void SetFirstRecharged(MonoBehaviour context, BuyOperationCallBack callback)
	{
		// The local flag is set before the network request is made, and nothing here reverts it.
		DataServicePlayer.getInstance().UpdateFirstChargeStatus(true);

		NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
		networkInterface.SetFirstRecharged(context, callback);	
	}
}
