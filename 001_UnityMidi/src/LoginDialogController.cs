/*
 * Adds the login dialog UI on top of LoginController. It switches between the menu, login and
 * register panels, fills labels with localized text each time it is enabled, and validates input
 * before calling the base request methods. Server responses are handled by calling the base
 * handler and then showing status-specific toasts. The Facebook helper is created and the SDK
 * initialized in Awake, before Start wires the buttons. The skip-login choice is kept in
 * PlayerPrefs under "LoginSkiped".
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LoginDialogController : LoginController {

	public Animator mLoginDialog;
	public RectTransform mMenuPanel;
	public RectTransform mLoginPanel;
	public RectTransform mRegisterPanel;
	public Button mFacebookLoginBtn;
	public Button mLoginPanelBtn;
	public Button mRegistPanelBtn;
	public Toggle mSkipToggle;
	public Text userNameText;
	public Text passwordText;
	public Button mGuestLoginBtn;
	/**
	 * UI for register
	 * */
	public InputField RegsterNameInput;
	public InputField RegisterPasswordInput;
	public Toggle MaleToggle;
	public Button mRegisterBtn;
	public Text maleText;
	public Text femaleText;
	/**
	 * UI for login
	 * */
	public InputField LoginNameInput;
	public InputField LoginPasswordInput;
	public Button mLoginBtn;
	public Text enterNameText;
	public Text enterPWText;
	public Text lenterNameText;
	public Text lenterPWText;
	public Text rUserNameText;
	public Text rPasswordText;

	/// <summary>
	/// Set in OnEnable, which Unity runs before the dialog can receive clicks, so the click and
	/// response handlers can use it.
	/// </summary>
	LanguageManager languageManger;

	private FacebookLoginHelper mFacebookHelper;


	/// <summary>
	/// Awake runs before Start, so the helper exists before the Facebook button listener is added.
	/// SDK initialization may finish later.
	/// </summary>
	private void Awake()
	{
		mFacebookHelper = new FacebookLoginHelper ();
		mFacebookHelper.CallFBInit ();
	}


	// Use this for initialization
	void Start () {
		mFacebookLoginBtn.onClick.AddListener (OnFacebookBtnClick);

		mLoginPanelBtn.onClick.AddListener (ShowLoginPanel);
		mRegistPanelBtn.onClick.AddListener (ShowRegisterPanel);

		// Shows the stored preference; OnSkipStatusChange writes it back.
		mSkipToggle.isOn = IsSkipedLogin();

		mGuestLoginBtn.onClick.AddListener (OnGuestBtnClick);
	}

	public void OnGuestBtnClick(){
		GuestRegister();
	}

	public void OnFacebookBtnClick()
	{
		// This progress bar is later cleared by onSNSLoginFailed or by the server login response.
		mScreenManager.ShowProgressBar ();
		mFacebookHelper.CallFBLogin (this);
	}
	 
	/// <summary>
	/// Runs on every activation, so the labels follow the current language after a language change.
	/// The login and register panels share several text keys.
	/// </summary>
	void OnEnable(){
		languageManger = LanguageManager.Instance; 
		mLoginPanelBtn.GetComponentInChildren<Text> ().text =  languageManger.GetTextValue ("login");
		mRegistPanelBtn.GetComponentInChildren<Text> ().text = languageManger.GetTextValue ("register");
		mGuestLoginBtn.GetComponentInChildren<Text> ().text = languageManger.GetTextValue ("guest");

		userNameText.text = languageManger.GetTextValue ("Username");
		passwordText.text = languageManger.GetTextValue ("password");

		rUserNameText.text = languageManger.GetTextValue ("Username");
		rPasswordText.text = languageManger.GetTextValue ("password");
		mLoginBtn.GetComponentInChildren<Text> ().text = languageManger.GetTextValue ("login");
		mRegisterBtn.GetComponentInChildren<Text> ().text = languageManger.GetTextValue ("register");

		maleText.text = languageManger.GetTextValue ("male");
		femaleText.text = languageManger.GetTextValue ("female");
		enterNameText.text = languageManger.GetTextValue ("enterName");
		enterPWText.text = languageManger.GetTextValue ("enterPassWord");
		lenterNameText.text = languageManger.GetTextValue ("enterName");
		lenterPWText.text = languageManger.GetTextValue ("enterPassWord");
	}


	/// <summary>
	/// After each Show method, exactly one of the three panels is active.
	/// </summary>
	public void ShowLoginPanel()
	{
		mLoginPanel.gameObject.SetActive(true);
		mMenuPanel.gameObject.SetActive(false);
		mRegisterPanel.gameObject.SetActive(false);
	}

	public void ShowRegisterPanel()
	{
		mRegisterPanel.gameObject.SetActive(true);
		mMenuPanel.gameObject.SetActive(false);
		mLoginPanel.gameObject.SetActive(false);
	}

	public void ShowMenuPanel()
	{
		mLoginPanel.gameObject.SetActive(false);
		mMenuPanel.gameObject.SetActive(true);
		mRegisterPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Static so other screens can check it without an instance. A stored 1 means skipped, and the
	/// default 0 means not skipped.
	/// </summary>
	public static  bool IsSkipedLogin()
	{
		return PlayerPrefs.GetInt ("LoginSkiped", 0) == 1;
	}

	public void OnSkipStatusChange(bool value)
	{
		// Reads the toggle itself rather than the value argument; when the toggle's own change
		// event calls this, the two are equal.
		if (mSkipToggle.isOn) {
			PlayerPrefs.SetInt ("LoginSkiped", 1);
		} else {
			PlayerPrefs.SetInt ("LoginSkiped", 0);
		}
	}

	/// <summary>
	/// The username must be 3 to 30 characters and the password 6 to 30. For example, "ab" gets
	/// usernameShort and a 31-character name gets usernameLong. The first failing check shows its
	/// toast and returns without sending a request.
	/// </summary>
	public void OnRegisterBtnClick()
	{
		string userName = RegsterNameInput.text;
		Debug.Log ("start reg username: "+userName);
		if (userName == null || userName.Length < 3) {
			mScreenManager.ShowToast (languageManger.GetTextValue ("usernameShort"));
			return;
		}
		if (userName.Length > 30) {
			mScreenManager.ShowToast (languageManger.GetTextValue ("usernameLong"));
			return;
		}

		string password = RegisterPasswordInput.text;
		Debug.Log ("start reg password: ***");
		if (password == null || password.Length < 6) {
			mScreenManager.ShowToast (languageManger.GetTextValue ("passwordShort"));
			return;
		}
		// Gender is 1 when the male toggle is on, otherwise 0.
		int gender = 0; 
		if (MaleToggle.isOn) {
			gender = 1;
		}
		if (password.Length > 30) {
			mScreenManager.ShowToast (languageManger.GetTextValue ("passwordLong"));
			return;
		}
		Debug.Log ("start reg gender: "+gender);
		UserNameRegister (userName, password, gender);
	}

	/// <summary>
	/// Login checks only the minimum lengths, 3 for the username and 6 for the password; no upper
	/// bound is enforced here.
	/// </summary>
	public void OnLoginBtnClick()
	{
		string userName = LoginNameInput.text;
		Debug.Log ("start login username: "+userName);
		if (userName == null || userName.Length < 3) {
			mScreenManager.ShowToast (languageManger.GetTextValue ("usernameShort"));
			return;
		}

		string password = LoginPasswordInput.text;
		Debug.Log ("start login password: ***");
		if (password == null || password.Length < 6) {
			mScreenManager.ShowToast (languageManger.GetTextValue ("passwordShort"));
			return;
		}
		Debug.Log ("start login 2");
		UserNameLogin (userName, password);
	}
 

	/// <summary>
	/// The base handler runs first and closes the dialog on success or dismisses the progress bar
	/// otherwise. On success the player is stored, the player info and Facebook button are flagged
	/// for refresh, and unlocked songs are requested. FAILED and any unlisted status show
	/// networkError.
	/// </summary>
	public override void responseData(int status, Player playerObj)
	{
		base.responseData (status, playerObj);
		switch (status) {
		case NetworkInterfaceManager.SUCCESS:
			Player player = playerObj;
			DataServicePlayer.getInstance().UpdatePlayer(player);
			Debug.Log("------------------------------------");
			Debug.Log(player.ToString());
			Debug.Log("------------------------------------");
			mScreenManager.ShowToast(languageManger.GetTextValue("loginSuccess"));
			PlayerInfoController.sRefreshDisplay = true;
			FacebookBtn.refreshFb = true;
			requestUnlockSongs(player);
			break;
		case NetworkInterfaceManager.USERNAME_IS_EXIST:
			mScreenManager.ShowToast (languageManger.GetTextValue ("userNameExist"));
			break;
		case NetworkInterfaceManager.USERNAME_IS_NOT_EXIST:
			mScreenManager.ShowToast (languageManger.GetTextValue("userNotExist"));
			break;
		case NetworkInterfaceManager.PASSWORD_ERROR:
			mScreenManager.ShowToast (languageManger.GetTextValue ("passwordError"));
			break;
		case NetworkInterfaceManager.FAILED:
		default:
			mScreenManager.ShowToast(languageManger.GetTextValue("networkError"));
			break;
		}
	
	}

}
