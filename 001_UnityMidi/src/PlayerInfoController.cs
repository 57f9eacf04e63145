/*
 * Shows the stored player's name, level, coins, portrait and progress marker, and handles the
 * player panel button and logout. The display is rebuilt once in Start and again on any frame
 * after another class sets the static refresh flag. Logout deletes the local player, song,
 * progress and achievement data, calls initSongDB, raises the refresh flags and checks Google Plus
 * login again half a second later.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerInfoController : MonoBehaviour {
	public Image mHeadPortrait;
	public Text mPlayerName;
	public Text mPlayerLevel;
	public Text mPlayerGolden;
	public Image mProgress;

	public Animator loginAnimator;
	public Animator personalAnimator;

	public ScreenManager screenManager;
	public AndroidLoginController androidLoginController;

	/// <summary>
	/// Set from other classes, e.g. SongListPicker after an unlock; Update clears it before
	/// redrawing, so one request causes one redraw.
	/// </summary>
	public static bool sRefreshDisplay = false;

	// Use this for initialization
	void Start () {
		UpdatePlayerInfoDisplay();
	}
	
	// Update is called once per frame
	void Update () {
		if(sRefreshDisplay) {
			sRefreshDisplay = false;
			UpdatePlayerInfoDisplay();
		}
	}

	public void UpdatePlayerInfoDisplay() {
		DataServicePlayer dataHelper = DataServicePlayer.getInstance();
		Player user = dataHelper.GetPlayer();
		
		// username
		if (DataServicePlayer.IsPlayerLogin(user)) {
			mPlayerName.text = user.userName;
		} else {
			mPlayerName.text = "Login";
		}
		
		// level
		mPlayerLevel.text = user.level.ToString();
		
		// progress
		float progress = user.progress;
		// from -90 to 42
		// 132f
		
		float x = 132f * progress  - 90f;
		// Maps progress 0..1 onto x from -90 to 42 (a width of 132); e.g. 0.5 gives 132 * 0.5 - 90
		// = -24.
		mProgress.transform.localPosition = new Vector3(x, 2f, 0);

		// head portrait
		if(user.gender == 1) {
			// Gender 1 picks this sprite; any other value falls to the else branch.
			mHeadPortrait.sprite = Resources.Load<Sprite>("man");	
		}else{
			mHeadPortrait.sprite = Resources.Load<Sprite>("woman");
		}
		
		// coins
		mPlayerGolden.text = user.coinsCount.ToString();
	}

	public void PlayerInfoButtonClick() {
		DataServicePlayer dataHelper = DataServicePlayer.getInstance();
		Player user = dataHelper.GetPlayer();
		
		if (!DataServicePlayer.IsPlayerLogin(user)) {
			androidLoginController.CheckGooglePlusLogin();
		} else {
			screenManager.OpenPanel(personalAnimator);
		}
	}

	public void Logout() {
		// delete user
		DataServicePlayer.getInstance().DeletePlayer();
		
		// reset song db
		DataServiceSongs.getInstance().deleteAllSong();
		DataServiceProgress.getInstance().deleteAllProgress();
		DataServiceIAchievement.getInstance().deleteAllCompleted();

		// refresh player info display
		sRefreshDisplay = true;

		// refresh facebook button display
		FacebookBtn.refreshFb = true;

		Invoke("checkLoginAgain", 0.5f);

		// update all if not login
		LauchManager launch = new LauchManager();
		launch.initSongDB();
		SongListPicker.SongPickRefresh = true;
	}

	private void checkLoginAgain() {
		androidLoginController.CheckGooglePlusLogin();
	}
}
