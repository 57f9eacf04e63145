/*
 * Fills the song wheel for the chapter stored in PlayerPrefs and drives selection, preview
 * playback and song unlocking. Initialization creates one SongListItemView per song, subscribes
 * OnSelectSongItem at once and OnZoomSongItem 0.1 s later, and scrolls to the first item after 0.4
 * s. Selection updates mCurrentIndex; zooming highlights the centred row, stores its song in
 * PlayerPrefs and restarts the MIDI preview 0.5 s later. Update polls two static flags: refreshAll
 * rebuilds the whole list and SongPickRefresh reloads the centred song's stars. Unlock requests go
 * through SongHelper and return in responseData, which updates the local database, the rows and
 * the player display.
 */
using UnityEngine;
using System.Collections.Generic;
using Picker;
using UnityMidi;
using UnityEngine.SceneManagement;
using SmartLocalization;
using UnityEngine.UI;

/// <summary>
/// song list picker.
/// </summary>
public class SongListPicker : MonoBehaviour, SongOperationCallBack {

    [SerializeField] private GameObject viewPrefab;
    [SerializeField] private PickerScrollRect pickerScroll;
    /// <summary>
    /// Set by other classes, e.g. PlayerInfoController.Logout; Update reads it once and clears it.
    /// </summary>
    [SerializeField] public static bool SongPickRefresh = false;
    
	public MainMenuController mMainMenuController;
    public IndependentMidiPlayer mMidiPlayer;
    public BgSlideImage mBgSlide;
    // start menu
	public Animator mStartMenu;
	public Animator chapterAnimator;

	public Text printText;
	public ScreenManager mScreenManager;
    // unlock dialog
    public Animator mUnlockDialog;
    public UnlockDialogController mUnlockDialogController;
    // iap
    public Animator mIAPPanel;
    public LayoutGroup layoutGroup;
	private List<SongListItemView> mSongListItem;

	/// <summary>
	/// Read by SongListItemView: a click on a row acts only when that row's PickerItem index equals
	/// this value.
	/// </summary>
	[HideInInspector]
	public int mCurrentIndex = 0;
	/// <summary>
	/// True after each enable, so the first zoom after the panel opens sets the stars without
	/// animation; OnZoomSongItem then clears it.
	/// </summary>
	private bool mHackRemoveStarRefrshAnima = true;

	private string dbName;
    public static bool refreshAll = false;
	private int chapterNum;

	public SettleStars stars;
    private LanguageManager languageManger;
	// Use this for initialization
	void Start () {
        languageManger = LanguageManager.Instance;
        mSongListItem = new List<SongListItemView>();
        Initialization();
	}

    void Update()
    {
        if (refreshAll) {
            refreshAll = false;
            // reset data
            removeListener();
            // Listeners are removed first because Initialization adds both of them again, and
            // AddListener would otherwise register them twice.
            removeSongListItemView();
            Initialization();
        }

        if (SongPickRefresh) {
            
            // Only the row at mCurrentIndex is reloaded from the database, so its Song carries the
            // latest star counts.
            foreach (SongListItemView s in mSongListItem) {
                if (s.GetComponent<PickerItem>().index == mCurrentIndex) {
                    DataServiceSongs helper = DataServiceSongs.getInstance();
                    Song song = helper.GetSongByName(s.mSong.TargetSong);
                    s.mSong = song;
                    stars.setUpWithoutAnimation(0, song.StarEasy);
                    stars.setUpWithoutAnimation(1, song.StarNormal);
                    stars.setUpWithoutAnimation(2, song.StarHard);
                }
            }
            SongPickRefresh = false;
        }
    }

    /// <summary>
    /// to call current song click from outside!
    /// </summary>
    public void currentSongListViewClick() {
        foreach (SongListItemView s in mSongListItem)
        {
            if (s.GetComponent<PickerItem>().index == mCurrentIndex)
            {
                s.OnSongItemViewClicked(null);
            }
        }
    }

    public void removeSongListItemView() {
        while (pickerScroll.content.childCount > 0)
        {
            GameObject child = pickerScroll.content.GetChild(0).gameObject;
            // Destroy only takes effect at the end of the frame, so each child is moved out of
            // content first; this lets childCount drop and the loop end.
            child.transform.SetParent(printText.transform);
            Destroy(child);
        }
        mSongListItem.Clear();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Initialization() {
        // A missing key reads as chapter 0.
        chapterNum = PlayerPrefs.GetInt("chapterNum", 0);

        DataServiceSongs helper = DataServiceSongs.getInstance();
        List<Song> songs = helper.GetSongsByChapter(chapterNum);
        RectTransform content = pickerScroll.content;
        int index = 0;

        // The language defaults to en; Setup shows the Chinese name only for zh-CN.
        string language = PlayerPrefs.GetString("LocalizationKey", "en");
        foreach(Song item in songs) {
            GameObject go = Util.Instantiate(this.viewPrefab, content);
            SongListItemView view = go.GetComponent<SongListItemView>();
            // Setup treats index 0 as the starting centre: it zooms that row in and stores its
            // song in PlayerPrefs.
            view.Setup(index, item, mMidiPlayer, this, language);
            view.GetComponent<PickerItem>().index = index;
            mSongListItem.Add(view);
            index++;
        }

        pickerScroll.content.sizeDelta = new Vector2(0, 0);
        pickerScroll.content.position = new Vector3(pickerScroll.content.rect.position.x, 0, 0);

        addListener();

        // ScrollToItem(0) moves the list only when mCurrentIndex is not already 0.
        Invoke("scrollToFirst", 0.4f);
    }

    /// <summary>
    // scroll to first
    /// </summary>
    private void scrollToFirst() {
        ScrollToItem(0);
    }

    public void PreviewMidi()
	{
		mMidiPlayer.StartPlayMidiFile();
	}
	
	public void StopPreviewMidi()
	{
		mMidiPlayer.Stop();
	}
	
	public void OnZoomSongItem(GameObject obj)
	{
        // song preview
		foreach (SongListItemView view in mSongListItem)
		{
			view.ZoomOut();
		}

		SongListItemView current = obj.GetComponent<SongListItemView>();
		// Every row is zoomed out above, then the chosen one is zoomed in, with animated stars
		// except on the first zoom after enable.
		current.ZoomIn(!mHackRemoveStarRefrshAnima);
		mHackRemoveStarRefrshAnima = false;

        PlayerPrefs.SetString("previewSong", current.GetSongName());
        PlayerPrefs.SetString("targetSong", current.GetSongName());
        
        // play preview midi
        CancelInvoke("startPlayMidiFileInOneSecond");
        // CancelInvoke before Invoke keeps a single pending preview, so during quick scrolling
        // playback starts only 0.5 s after the last zoom.
        Invoke("startPlayMidiFileInOneSecond", 0.5f);
	}

    private void startPlayMidiFileInOneSecond()
    {
        mMidiPlayer.Stop();
        mMidiPlayer.StartPlayMidiFile();
    }

	public void OnSelectSongItem(GameObject obj)
	{
		// A null selection resets to the first row.
		if (obj == null)
		{
			mCurrentIndex = 0;
		}
		else
		{
			mCurrentIndex = obj.GetComponent<PickerItem>().index;
		}
	}

    // do nothing
    public void UpdateSongImage(int index) {
    }

    public void ScrollToItem(int index)
    {//auto scroll do not need callback
        index = Mathf.Clamp(index, 0, layoutGroup.transform.childCount - 1);

        // Nothing to do when this row is already centred; this also keeps scrollToFirst from
        // scrolling a list that is already at row 0.
        if (index == mCurrentIndex)
        {
            return;
        }

        // An empty list clamps to -1, which has no child to select.
        if (index < 0 || index >= layoutGroup.transform.childCount) {
            return;
        }

        Transform itemToSelect = layoutGroup.transform.GetChild(index);
        if (itemToSelect != null)
        {
            PickerItem item = itemToSelect.GetComponent<PickerItem>();

            pickerScroll.ScrollTo(item, true);
        }

        mCurrentIndex = index;
    }

    void addListener() {
        pickerScroll.onSelectItem.AddListener(OnSelectSongItem);
        // OnZoomSongItem joins 0.1 s after OnSelectSongItem, so selections in that window only
        // update mCurrentIndex.
        Invoke("delayInit", 0.1f);
    }

    void removeListener() {
        // Removes both listeners added by addListener and delayInit, along with any other runtime
        // ones on this event.
        pickerScroll.onSelectItem.RemoveAllListeners();
    }

    void delayInit() {
        pickerScroll.onSelectItem.AddListener(OnZoomSongItem);
    }

	/// <summary>
	/// Leaving the panel stops the preview and resumes the menu music that OnEnable paused.
	/// </summary>
	void OnDisable() {
        // stop listening midi file preview
		mMidiPlayer.Stop();
        mMainMenuController.playMusic();
	}

	void OnEnable() {
		mHackRemoveStarRefrshAnima = true;
        mMainMenuController.pauseMusic();
	}

	//click event
	public void ShowStartDialog()
	{
        // indicate play from scratch
        PlayerPrefs.SetInt ("readFromMidi", 0);
		mScreenManager.OpenDialog (mStartMenu);
	}

	public void ShowUnlockDialog()
	{
		mScreenManager.OpenDialog (mUnlockDialog);
	}

    public void gotoGoldIAPPage()
    {
        // Closing the unlock dialog first clears ScreenManager's open dialog, so Escape then acts
        // on the IAP panel instead of the dialog.
        mScreenManager.CloseDialog(mUnlockDialog);
        mScreenManager.GetComponent<CanvasGroupManager>().closeSongPicker();
        mScreenManager.OpenPanel(mIAPPanel);
    }

    public void unlockButtonClick() {
        // Looks the song up by mCurrentIndex, which matches the list position because
        // Initialization gives each view its creation index.
        string song = mSongListItem [mCurrentIndex].mSong.TargetSong;

        DataServicePlayer dataHelper = DataServicePlayer.getInstance();
        Player user = dataHelper.GetPlayer();

        // Only a logged-in player sends the unlock request with its token; the progress bar stays
        // up until responseData dismisses it.
        if (DataServicePlayer.IsPlayerLogin(user)) {
            mScreenManager.ShowProgressBar();
            // remember target song
            SongHelper.getInstance().UnlockSong(this, user.token, song, this);
        }else{
            mScreenManager.ShowToast(languageManger.GetTextValue("userNotLogin"));
        }
    }

    private void updateDisplayAndDB(int goldNum, string targetSong) {
        // update song unlock status in local db
        DataServiceSongs dataHelper = DataServiceSongs.getInstance();
        dataHelper.UnlockSong(targetSong);

        // update unlock in current ui
        foreach (SongListItemView s in mSongListItem)
        {
            // Every row with this target song is unlocked, not just the centred one.
            if (s.mSong.TargetSong == targetSong)
            {
                s.mSong.Unlock = true;
                s.lockImage.gameObject.SetActive(false);
            }
        }

        // update gold value in local db
        if (goldNum != -1) {
            // Runs only when goldNum is not -1; a value of -1 leaves the stored gold as it was.
            DataServicePlayer.getInstance().UpdateGold(goldNum);
        }

        // update gold value in ui
        PlayerInfoController.sRefreshDisplay = true;
    }

    public void responseData(int status, int goldNum, int songPrice, string songOrList)
    {
        // Every reply closes the progress bar and the unlock dialog before its status is handled.
        mScreenManager.DismissProgressBar();
        mScreenManager.CloseDialog(mUnlockDialog);

        switch(status){
            // buy
            case NetworkInterfaceManager.SUCCESS:
                // On success, songOrList is used as the bought song's name and is unlocked locally
                // and in the rows.
                updateDisplayAndDB(goldNum, songOrList);
                mScreenManager.ShowToast(languageManger.GetTextValue("buySuccess"));
                break;
            // not exit song in server
            case NetworkInterfaceManager.SONG_NOT_EXIST:
                mScreenManager.ShowToast(languageManger.GetTextValue("songNotExist"));
                break;
            case NetworkInterfaceManager.SERVER_ERROR:
                mScreenManager.ShowToast(languageManger.GetTextValue("serverError"));
                break;
            // gold not enough
            case NetworkInterfaceManager.GOLD_NOT_ENOUGH:
                mScreenManager.ShowToast(languageManger.GetTextValue("goldNotEnough"));
                break;
            // song already unlocked
            case NetworkInterfaceManager.SONG_ALREADY_UNLOCKED:
                updateDisplayAndDB(goldNum, songOrList);
                mScreenManager.ShowToast(languageManger.GetTextValue("song_aleady_unlock"));
                break;
            default:
                mScreenManager.ShowToast(languageManger.GetTextValue("networkError"));
                break;
        }
    }


    /// <summary>
    // get gold and price from request
    /// </summary>
    public void initGoldText(int goldNum, int price) {
        // Forwards to the unlock dialog; SongListItemView calls this after opening that dialog on
        // a SUCCESS price reply.
        mUnlockDialogController.UpdatePriceAndGold(goldNum, price);
    }
}
