/*
 * Links a Facebook account to the current player. The bind button starts the Facebook login, and a
 * successful profile is sent to UserAccountBind with its id and name. The response is then handled
 * with toasts and, on success, an update to the stored player.
 */
using UnityEngine;
using SmartLocalization;

public class LoginSNSBindController : MonoBehaviour,LoginResponseCallBack,SNSLoginCallBack {

	public ScreenManager mScreenManager;
	private FacebookLoginHelper mFacebookHelper;
	LanguageManager languageManger;

	// Use this for initialization
	void Start () {
		languageManger = LanguageManager.Instance; 
		mFacebookHelper = new FacebookLoginHelper ();
		mFacebookHelper.CallFBInit ();

	}

	/// <summary>
	/// The progress bar stays up until onSNSLoginFailed or responseData clears it.
	/// </summary>
	public void ClickBindBtn()
	{
		mScreenManager.ShowProgressBar ();
		mFacebookHelper.CallFBLogin (this);
	}

	/// <summary>
	/// Any Facebook login or profile failure is shown as serverError.
	/// </summary>
	public void onSNSLoginFailed(){
		mScreenManager.DismissProgressBar ();
		mScreenManager.ShowToast (languageManger.GetTextValue ("serverError"));
	}

	public void onSNSLoginSuccess(SNSUserData snsUserData){
		bindSNSAccount (snsUserData);
	}

	protected void bindSNSAccount(SNSUserData snsUserData)
	{
		mScreenManager.ShowProgressBar();
		int pid = DataServicePlayer.getInstance().GetPlayer().uid;
		// The userId already carries the prefix added by FacebookLoginHelper.
		NetworkInterfaceManager.getInstance().UserAccountBind (this,snsUserData.userId, snsUserData.userName, this);
	}


	/// <summary>
	/// The progress bar is dismissed first, for every status. ACCOUNT_IN_USING means the Facebook
	/// account is already bound, shown as accountRegisted.
	/// </summary>
	public void responseData(int status, Player playerObj)
	{
		mScreenManager.DismissProgressBar ();
		switch (status) {
		case NetworkInterfaceManager.SUCCESS:
			Player player = playerObj;
			DataServicePlayer.getInstance().UpdatePlayer(player);
			Debug.Log("------------------------------------");
			Debug.Log(player.ToString());
			Debug.Log("------------------------------------");
			mScreenManager.ShowToast(languageManger.GetTextValue("bindSuccess"));
			PlayerInfoController.sRefreshDisplay = true;
			FacebookBtn.refreshFb = true;
			break;
		case NetworkInterfaceManager.ACCOUNT_IN_USING:
			mScreenManager.ShowToast (languageManger.GetTextValue ("accountRegisted"));
			break;
		case NetworkInterfaceManager.SERVER_ERROR:
			mScreenManager.ShowToast (languageManger.GetTextValue ("serverError"));
			break;
		case NetworkInterfaceManager.FAILED:
		default:
			mScreenManager.ShowToast (languageManger.GetTextValue("networkError"));
			break;
		}
	}
		

}
