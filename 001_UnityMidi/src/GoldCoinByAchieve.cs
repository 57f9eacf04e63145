using UnityEngine;

public class GoldCoinByAchieve : MonoBehaviour, GoldOperationCallBack {
	
	public void GetAchieveBonus(string achievementId){
		GetBonusHelper.GetAchievementBonus(this,achievementId,this);
	}
	/// <summary>
	/// On 200, goldNum goes to the player data and the display is flagged to refresh; 505 shows the
	/// localized network error.
	/// </summary>
	public void goldResponseData(int status , int goldNum){
		if(status == 200){
			DataServicePlayer.getInstance().UpdateGold(goldNum);
			PlayerInfoController.sRefreshDisplay = true;
		}else if(status == 505){
			showToast (SmartLocalization.LanguageManager.Instance.GetTextValue ("networkError"));
		}else{
			Debug.Log ("Get Achievement Bonus Failed");
		}
	}
	public void showToast(string msg){
		Debug.Log ("show toast not implement: "+msg);
	}
}
