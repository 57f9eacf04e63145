/*
 * Drives the main menu scene. Awake sets the frame rate, language and music volume. The screen
 * methods swap the chapter, song picker, settings and login screens by toggling their GameObjects.
 * LaunchPlayingScene hides and disables the menu canvas, makes the main camera orthographic and
 * overlays a particle canvas. SwitchFromPlayingToMainMenu and SwitchFromPlayingToMidi undo this
 * and make the menu scene active again. Both read mainCamera, which is assigned only in
 * LaunchPlayingScene, so they expect a launch to have happened first. After play, gold is reloaded
 * when the static GoldCoinByStar.mNeedReloadGoldData flag is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using SmartLocalization;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour, GoldOperationCallBack {

	public GameObject ChapterScreen;
    public GameObject SongPickerScreen;
    public GameObject SettingScreen;
    public GameObject LoginScreen;
	public GameObject Canvas;
	private CanvasGroup group;
    public GameObject midiPlayer;

	public ScreenManager mScreenManager;

	public Animator mStartDialog;
	public Image m_blackScreenCover;
	public Button playBtn;
	public GameObject particleCanvas;

	private Camera mainCamera;

	public static bool mVideoLaunchFromMidi = false;
	 

	private void Awake()
	{
        
		Application.targetFrameRate = 60; 
		initLanguage ();
        
        // The "music" preference defaults to 1; a stored 0 mutes the audio by setting its volume
        // to 0 rather than stopping it.
        int musicInt = PlayerPrefs.GetInt("music", 1);
        
        if (musicInt == 0)
        {
			changeMusicVolume(0);
        }
        
	}


	public void initLanguage()
	{
		// Falls back to "en" when no language has been saved.
		string curL = PlayerPrefs.GetString ("LocalizationKey", "en");
		LanguageManager.Instance.ChangeLanguage (curL);
	}

	// Use this for initialization
	void Start () {

		group = Canvas.GetComponent<CanvasGroup>();

		// When the menu comes up after the additive LoadingScreen, stops its dot animation and
		// unloads that scene.
		if (SceneManager.GetSceneByName ("LoadingScreen").isLoaded) {
			LoadingDots.updatingDot = false;
			SceneManager.UnloadSceneAsync ("LoadingScreen");
		}
	}

	
	public void LaunchPlayingScene()
	{
		// These static flags tell other components that play has started and which scene is
		// loading.
		CanvasGroupManager.playing = true;
		LoadingDots.sceneName = "Playing";
		mainCamera = Camera.main;
		mainCamera.orthographic = true;
		mainCamera.orthographicSize = 500;
		if (group != null) {
			group.interactable = false;
			group.blocksRaycasts = false;
		}

        
        // With "readFromMidi" at its default of 0 the midi player is turned off; otherwise the
        // menu music is stopped instead.
        int midiPlayerInt = PlayerPrefs.GetInt("readFromMidi", 0);

        if (midiPlayerInt == 0)
        {
            midiPlayer.SetActive(false);
        }
        else
        {
            pauseMusic();
        }

		m_blackScreenCover.gameObject.SetActive (true);

		if (group != null) {
			group.alpha = 0;
		}
		
		// The copied particle canvas renders through the main camera in ScreenSpaceCamera mode and
		// is moved to the last sibling position, so it draws after its siblings.
		GameObject reference = Instantiate(particleCanvas);
		Canvas canvas = reference.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = mainCamera;
		reference.transform.SetAsLastSibling();
		
	}

	public void ShowStartDialog()
	{
		mScreenManager.OpenDialog (mStartDialog);
	}
	
	public void SwitchToSongPickerScreen(int chapterIndex){
		Debug.Log ("SwitchToSongPickerScreen");
		ChapterScreen.SetActive (false);
		SongPickerScreen.SetActive (true);
	}

	public void SwitchToLoginScreen()
	{
		Debug.Log ("SwitchToLoginScreen");
		ChapterScreen.SetActive (false);
		LoginScreen.SetActive (true);
	}

	public void SwitchFromLoginToChapter()
	{
		Debug.Log ("SwitchFromLoginToChapter");
		ChapterScreen.SetActive (true);
		LoginScreen.SetActive(false);
	}

	public void SwitchFromSongPickerToChapter(){
		Debug.Log ("SwitchFromSongPickerToChapter");
		SongPickerScreen.SetActive (false);
		ChapterScreen.SetActive (true);
	}

	public void SwitchToSettingsScreen()
	{
		Debug.Log ("SwitchToSettingsScreen");
		ChapterScreen.SetActive (false);
		SettingScreen.SetActive (true);
	}

	public void SwitchFromSettingsToChapter(){
		Debug.Log ("SwitchFromSettingsToChapter");
		SettingScreen.SetActive (false);
		ChapterScreen.SetActive (true);
	}

	public void pauseMusic()
	{	
			AudioSource song = Canvas.GetComponent<AudioSource>();
			song.Stop();
	}

	public void playMusic()
	{
		AudioSource song = Canvas.GetComponent<AudioSource>();
		if(!song.isPlaying){
			song.Play();
		}
	}



	/// <summary>
	/// AudioSource.volume spans 0 to 1, so an int gives only silent (0) or full (1 and above).
	/// </summary>
	public void changeMusicVolume(int num)
	{
		AudioSource song = Canvas.GetComponent<AudioSource>();
		song.volume = num;
	}

    

	/// <summary>
	/// The midi player restarts only when the canvas has a CanvasGroup. The gold flag is cleared
	/// before the request, so each flag set leads to one fetch.
	/// </summary>
	public void SwitchFromPlayingToMainMenu()
	{
		CanvasGroupManager.playing = false;
		Application.targetFrameRate = 60;
		Scene scene = SceneManager.GetSceneByName("NoraMainMenu");
		SceneManager.SetActiveScene(scene);
		CanvasGroup group = Canvas.GetComponent<CanvasGroup>();
        
		if (group != null) {
			group.alpha = 1;
			group.interactable = true;
			group.blocksRaycasts = true;


            midiPlayer.SetActive(true);
            midiPlayer.GetComponent<UnityMidi.IndependentMidiPlayer>().StartPlayMidiFile();
		}


		mainCamera.orthographic = false;

		if (GoldCoinByStar.mNeedReloadGoldData) {
			GoldCoinByStar.mNeedReloadGoldData = false;
			requestGold ();
		}
	}

	protected void requestGold()
	{
		Player playerInfo = DataServicePlayer.getInstance ().GetPlayer();
		if (playerInfo != null) {
			GoldHelper goldHelper = GoldHelper.getInstance ();
			goldHelper.GetGoldNumFromServer (this, playerInfo.uid, this);
		}
	}
		
	/// <summary>
	/// A gold value of -1 is not stored, but the display is still flagged for refresh.
	/// </summary>
	public void goldResponseData(int status, int goldNum)
	{
		if (status == NetworkInterfaceManager.SUCCESS) {
			Debug.Log ("gold is : " + goldNum);
			if (goldNum != -1) {
				DataServicePlayer.getInstance ().UpdateGold (goldNum);
			}
			PlayerInfoController.sRefreshDisplay = true;
		}
	}

	public void showToast(string msg)
	{
	}

    public void reloadMidiPlayer()
    {
        // Reloads instruments only while the midi player is active in the hierarchy.
        if (midiPlayer.activeInHierarchy)
        {
            midiPlayer.GetComponent<UnityMidi.IndependentMidiPlayer>().instrumentReloadMidPlayer();
        }
    }
    
    /// <summary>
    /// Unlike SwitchFromPlayingToMainMenu, this resumes the menu music and leaves the midi player
    /// and gold alone.
    /// </summary>
    public void SwitchFromPlayingToMidi()
    {
        CanvasGroupManager.playing = false;
        Application.targetFrameRate = 60;
        Scene scene = SceneManager.GetSceneByName("NoraMainMenu");
        SceneManager.SetActiveScene(scene);
        CanvasGroup group = Canvas.GetComponent<CanvasGroup>();
        
		if (group != null) {
			group.alpha = 1;
			group.interactable = true;
			group.blocksRaycasts = true;
		}
        
        playMusic();
		mainCamera.orthographic = false;
    }

	private bool showVideoAd()
	{
		// Sets mVideoLaunchFromMidi before showing the ad. It returns false, with no other effect,
		// when no ad is loaded yet.
		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
		
		if (rewardBasedVideo.IsLoaded ()) {
			mVideoLaunchFromMidi = true;
			rewardBasedVideo.Show ();
			return true; 
		}

		
		Debug.Log ("admob ads no ad filled now!");
		return false;
	}

	public void ExitGame()
	{
		// The piano player is released first because killing the process ends it at once, without
		// Unity's normal shutdown.
		midiPlayer.GetComponent<UnityMidi.IndependentMidiPlayer> ().releasePianoPlayer ();
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}

	/// <summary>
	/// Fades the cover in, loads LoadingScreen additively and polls each frame until progress
	/// reaches 0.99. It then clears the cover at once and hides the menu canvas.
	/// </summary>
	private IEnumerator launchPlayingScene()
	{
		Application.targetFrameRate = 60; 
		FadeAnimation anim = m_blackScreenCover.GetComponent<FadeAnimation>();
		yield return StartCoroutine (anim.FadeIn ());
		AsyncOperation op = SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Additive);
		
		while (op.progress < 0.99f) {
			yield return new WaitForEndOfFrame();
		}
		anim.FadeOutImmediately ();
		if (group != null) {
			group.alpha = 0;
		}
	}

	public void ShowToast(string msg)
	{
		mScreenManager.ShowToast (msg);
	}

}
