/*
 * Serves as the base behaviour for login screens. It sends username register and login, guest
 * register and SNS account login requests through NetworkInterfaceManager, passing itself as both
 * context and callback. Each request shows the progress bar first, and the response handlers
 * either close the login dialog or dismiss the bar. After login, gold and unlocked-song requests
 * can follow. The song response is parsed as JSON and written into DataServiceSongs, and static
 * refresh flags are set for other screens to pick up. The Test methods fire single server calls
 * directly.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;


public class LoginController : MonoBehaviour , SNSLoginCallBack ,LoginResponseCallBack, GoldOperationCallBack, SongOperationCallBack {

	public ScreenManager mScreenManager;
	public Animator mLoginDialogAnima;


	protected void showLoginDialog()
	{
		mScreenManager.OpenDialog(mLoginDialogAnima);
	}
		
	protected void UserNameRegister(string userName, string password, int gender)
	{
		mScreenManager.ShowProgressBar();
		NetworkInterfaceManager.getInstance ().UserNameRegister (this, userName, password, gender, this);
	}

	protected void UserNameLogin(string userName, string password)
	{
		mScreenManager.ShowProgressBar();
		NetworkInterfaceManager.getInstance ().UserNameLogin (this, userName, password, this);
	} 

	protected void RegistOrLoginSNSAccount(SNSUserData userData)
	{
		mScreenManager.ShowProgressBar();
		NetworkInterfaceManager.getInstance ().SNSAccountLogin (this, userData, this);
	}

	protected void GuestRegister()
	{
		mScreenManager.ShowProgressBar();
		NetworkInterfaceManager.getInstance ().GuestRegister (this, this);
	}

	/// <summary>
	/// Dismisses the progress bar shown by whoever started the Facebook flow, then reopens the
	/// login dialog so another method can be chosen.
	/// </summary>
	public void onSNSLoginFailed(){
		mScreenManager.DismissProgressBar ();
		Debug.Log ("LoginController Login Failed");
		LanguageManager languageManger = LanguageManager.Instance;
		mScreenManager.ShowToast(languageManger.GetTextValue("loginFailed"));
		showLoginDialog ();
	}

	/// <summary>
	/// The progress bar stays up here because the flow goes straight into the server SNS login,
	/// whose responseData handles it.
	/// </summary>
	public void onSNSLoginSuccess(SNSUserData userData){
		Debug.Log ("LoginController Login Success: "+userData.ToString());
		RegistOrLoginSNSAccount (userData);
	}

	/// <summary>
	/// Only non-success statuses dismiss the progress bar here. It is virtual so subclasses call it
	/// first and then add per-status handling.
	/// </summary>
	public virtual void responseData(int status, Player playerObj)
	{
		if (status == NetworkInterfaceManager.SUCCESS) {
			mScreenManager.CloseDialog (mLoginDialogAnima);
			// Flags the achievement list for a rebuild now that a player is signed in.
			AchievementScrollList.achieveRefresh = true;
		} else {
			mScreenManager.DismissProgressBar ();
		}
	}

	/// <summary>
	/// A null player sends no request.
	/// </summary>
	protected void requestGold(Player playerInfo)
	{
		if (playerInfo != null) {
			GoldHelper goldHelper = GoldHelper.getInstance ();
			goldHelper.GetGoldNumFromServer (this, playerInfo.uid, this);
		}
	}

	private void spendGold(Player playerInfo, int spendGold)
	{
		if (playerInfo != null) {
			GoldHelper goldHelper = GoldHelper.getInstance ();
			goldHelper.SpendGoldNumFromServer(this, playerInfo.uid, spendGold, this);
		}
	}

	/// <summary>
	/// Only a success updates the stored gold and flags the player display for refresh; failure
	/// statuses are ignored silently.
	/// </summary>
	public void goldResponseData(int status, int goldNum)
	{
		if (status == NetworkInterfaceManager.SUCCESS) {
			Debug.Log ("gold is : " + goldNum);
			DataServicePlayer.getInstance ().UpdateGold (goldNum);
			PlayerInfoController.sRefreshDisplay = true;
		}
	}

	protected void requestUnlockSongs(Player playerInfo)
	{
		if (playerInfo != null) {
			mScreenManager.ShowProgressBar();
			SongHelper songHelper = SongHelper.getInstance ();
			songHelper.GetUnlockSongs (mScreenManager, playerInfo.uid, this);
		}
	}

	/// <summary>
	/// The body is expected to be a JSON object whose "songs_list" is an array of objects with a
	/// "song_name" field. A decode failure shows a serverError toast and changes nothing.
	/// </summary>
	private void updateSongDB(string body)
	{
		bool decodeSuccess = false;
		Hashtable songListObject = (Hashtable)JSON.JsonDecode(body, ref decodeSuccess);
		if (!decodeSuccess) {
			LanguageManager languageManger = LanguageManager.Instance;
			mScreenManager.ShowToast (languageManger.GetTextValue ("serverError"));
			return;
		}
		Debug.Log("song list is : "+songListObject["songs_list"]);
		object songList = songListObject ["songs_list"];
		// A missing key, or a value whose text is "null", means there are no unlocked songs, and
		// SongListPicker is not flagged.
		if (songList == null || songList.ToString()=="null") {
			return;
		}
		ArrayList songItemArray = (ArrayList)songListObject ["songs_list"];
		// Unlocks each listed song by name in the local song data, then flags every song list for
		// refresh.
		foreach (var item in songItemArray) {
			Debug.Log("unlock song: "+(string)((Hashtable)item)["song_name"]);
			DataServiceSongs.getInstance().UnlockSong((string)((Hashtable)item)["song_name"]);
		}
		SongListPicker.refreshAll = true;
	}

	/// <summary>
	/// Handles song-operation responses. On success, a null songOrList skips the database update
	/// but still dismisses the progress bar. Every other status shows the serverError toast.
	/// </summary>
	public void responseData(int status, int goldNum, int price, string songOrList)
	{
		switch (status) {
		case NetworkInterfaceManager.SUCCESS:
			Debug.Log("------------------------------------");
			Debug.Log("song or songList: "+songOrList);
			Debug.Log("last Gold : "+goldNum);
			Debug.Log("song price : "+price);
			Debug.Log("------------------------------------");
			if (songOrList != null) {
					updateSongDB (songOrList);
			}
			mScreenManager.DismissProgressBar ();
			break;
		case NetworkInterfaceManager.SERVER_ERROR:
		case NetworkInterfaceManager.FAILED:
		default:
			mScreenManager.DismissProgressBar ();
			LanguageManager languageManger = LanguageManager.Instance;
			mScreenManager.ShowToast(languageManger.GetTextValue("serverError"));
			break;
		}
	}

	public void showToast(string msg)
	{
		mScreenManager.ShowToast (msg);
	}

	/// <summary>
	/// These test hooks each send one request with this controller as context. The last two pass
	/// the ProductsHelper instance as the callback instead.
	/// </summary>
	public void TestUnlockSong()
	{
		SongHelper.getInstance().UnlockSong (this,"Canon in D - Pachelbel", this);
	}

	public void TestGetSongPrice()
	{
		SongHelper.getInstance().GetSongPrice (this,"Canon in D - Pachelbel", this);
	}

	public void TestAchievementBonus()
	{
		GetBonusHelper.GetAchievementBonus (this,"achievement_30", this);
	}

	public void TestUnlockMidiByGold()
	{

		ProductsHelper.getInstance ().UnlockMIDI (this, ProductsHelper.getInstance());
	}

	public void TestSetFirstCharge()
	{
		RechargeGiftHelper.getInstance ().SetFirstRecharged (this, ProductsHelper.getInstance());
	}

}
