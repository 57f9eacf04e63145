using UnityEngine;

public class GoldCoinByAchieve : MonoBehaviour, GoldOperationCallBack {
	
	public void GetAchieveBonus(string achievementId){
		GetBonusHelper.GetAchievementBonus(this,achievementId,this);
	}
	/// <summary>
	/// On SUCCESS, goldNum goes to the player data and the display is flagged to refresh;
	/// NETWORK_ERROR shows the localized network error.
	/// </summary>
	public void goldResponseData(int status , int goldNum){
		if(status == NetworkInterfaceManager.SUCCESS){
			DataServicePlayer.getInstance().UpdateGold(goldNum);
			PlayerInfoController.sRefreshDisplay = true;
		}else if(status == NetworkInterfaceManager.NETWORK_ERROR){
			showToast (SmartLocalization.LanguageManager.Instance.GetTextValue ("networkError"));
		}else{
			Debug.Log ("Get Achievement Bonus Failed");
		}
	}
	public void showToast(string msg){
		Debug.Log ("show toast not implement: "+msg);
	}
}
