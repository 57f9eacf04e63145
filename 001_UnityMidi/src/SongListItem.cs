using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Picker;
using SmartLocalization;

/// <summary>
/// Serializable song data for the inspector.
/// </summary>
[System.Serializable]
public class SongListItem
{
    // song names
	public string SongName;
    // song icon
	public Sprite IconSprite;
    public bool Unlock;
    public string TargetSong;
    public string Author;
    public string ChineseName;
}

/// <summary>
/// song list item.
/// </summary>
public class SongListItemView : MonoBehaviour, SongOperationCallBack
{
	public Text mSongName;
	public Text mScore;
	public Image lineImage;
	public RectTransform mSongNameObj;
	public RectTransform mSongInfosObj;
	public Image lockImage;

    public Song mSong;  // main reason to have song instead of songlistitem, the star

	private SongListPicker mSongListPicker;

	//The colour to display when the item is not in the centre.
	public static Color ZoomOutTextColor = new Color(0.2f, 0.2f, 0.2f, 1);

	/// <summary>
	/// init and setup just one item
	/// </summary>
    public void Setup(int i, Song item, UnityMidi.IndependentMidiPlayer midiPlayer, SongListPicker songPicker, string language)
	{
		mSongListPicker = songPicker;
        mSong = item;
        mSongName.text = item.SongName;
        // The Chinese name replaces the title only for the exact "zh-CN" key.
        if (language == "zh-CN")
        {
            mSongName.text = item.ChineseName;
        }
        // The lock icon is only hidden here, never shown, so this relies on the prefab starting
        // locked.
        if (item.Unlock == true)
        {
            lockImage.gameObject.SetActive(false);
        }

        mScore.text = mSong.Author;

        if (i == 0)
        {
            ZoomIn(false);

            // The first row becomes both the preview song and the target song before any scrolling
            // happens.
            PlayerPrefs.SetString("previewSong", item.TargetSong);
            PlayerPrefs.SetString("targetSong", item.TargetSong);
        }
        else
        {
            ZoomOut();
        }
        // Each Setup call adds another click listener to the same PickerItem.
        gameObject.GetComponent<PickerItem>().onClick.AddListener(OnSongItemViewClicked);
    }

    /// <summary>
    /// picker item click.
    /// </summary>
    public void OnSongItemViewClicked(GameObject obj) {
        // Only a click on the centred row acts; clicks on other rows are left to the picker's
        // scrolling.
        if (mSongListPicker.mCurrentIndex == gameObject.GetComponent<PickerItem>().index) {
            if (mSong.Unlock == true) {
                mSongListPicker.ShowStartDialog();
            } else {
                // request price
                SongHelper.getInstance().GetSongPrice(this, mSong.TargetSong, this);
                // The busy indicator is shown after the request starts and dismissed in
                // responseData.
                mSongListPicker.mScreenManager.ShowProgressBar();
            }
        }
    }

    /// <summary>
    /// create callback
    /// </summary>
    /// <param name="status">Status.</param>
    /// <param name="goldNum">Gold number.</param>
    /// <param name="price">Price.</param>
    /// <param name="songOrList">Song or list.</param>
    public void responseData(int status, int goldNum, int price, string songOrList)
    {
        LanguageManager languageManger = LanguageManager.Instance;

        mSongListPicker.mScreenManager.DismissProgressBar();

        switch(status) {
        // SUCCESS means the song can be bought: show the unlock dialog with the gold and price.
        case NetworkInterfaceManager.SUCCESS:
            mSongListPicker.ShowUnlockDialog();
            mSongListPicker.initGoldText(goldNum, price);
            break;
        // SONG_ALREADY_UNLOCK_SUCCESS means the server already sees it unlocked; this is applied
        // only if the reply names this row's song.
        case NetworkInterfaceManager.SONG_ALREADY_UNLOCK_SUCCESS:
            // song aleady unlock
            if (mSong.TargetSong == songOrList) {
                mSong.Unlock = true;
                lockImage.gameObject.SetActive(false);

                DataServiceSongs dataHelper = DataServiceSongs.getInstance();
                dataHelper.UnlockSong(mSong.TargetSong);
            }
            break;
        case NetworkInterfaceManager.SONG_NOT_EXIST:
            mSongListPicker.mScreenManager.ShowToast(languageManger.GetTextValue("songNotExist"));
            break;
        default:
            mSongListPicker.mScreenManager.ShowToast(languageManger.GetTextValue("serverError"));
            break;
        }
    }


    /// <summary>
    // just set the bigger and black song label
    /// </summary>
	public void ZoomIn(bool withAnimation = true)
	{
        // Names of 40 characters or more keep the small 40 font so that they fit.
        if (mSongName.text.Length >= 40)
        {
            mSongName.fontSize = 40;
        }
        else
        {
            mSongName.fontSize = 54;
        }


        
		mScore.color = Color.black;
		mSongName.color = Color.black;

		//For the highlighted content, we want it to appear on top of
		//the other items, as well as displaying the extra content.
		RectTransform parent = transform as RectTransform;
		parent.sizeDelta = new Vector2(parent.sizeDelta.x, 116);
		mSongNameObj.anchoredPosition = new Vector2(0f, 1);
		mSongNameObj.pivot = new Vector2(0, 0.55f);
		mSongNameObj.localPosition = new Vector2(0, 0);

		mSongInfosObj.gameObject.SetActive(true);
        if (withAnimation)
        {
            // The stars are shared by the whole picker, so only the centred row should set them.
            mSongListPicker.stars.setUp(0, mSong.StarEasy);
            mSongListPicker.stars.setUp(1, mSong.StarNormal);
            mSongListPicker.stars.setUp(2, mSong.StarHard);
        }
        else
        {
            mSongListPicker.stars.setUpWithoutAnimation(0, mSong.StarEasy);
            mSongListPicker.stars.setUpWithoutAnimation(1, mSong.StarNormal);
            mSongListPicker.stars.setUpWithoutAnimation(2, mSong.StarHard);
        }
	}

    /// <summary>
    // no star only song name
    /// </summary>
	public void ZoomOut()
	{
        mSongName.fontSize = 40;
		mScore.color = ZoomOutTextColor;
		mSongName.color = ZoomOutTextColor;

		RectTransform parent = transform as RectTransform;
		parent.sizeDelta = new Vector2(parent.sizeDelta.x, 116);
		mSongNameObj.anchoredPosition = new Vector2(0f, 1);
		mSongNameObj.pivot = new Vector2(0, 0.95f);
		mSongNameObj.localPosition = new Vector2(0, 0);

		mSongInfosObj.gameObject.SetActive(false);
	}

    public string GetSongName() {
        return mSong.TargetSong;
    }
}
