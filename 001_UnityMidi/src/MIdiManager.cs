/*
 * Runs a small MIDI file browser in which the content panel lists the current folder's .mid files
 * as MidiButtons, followed by its subfolders as FileButtons. On Android, browsing starts at the SD
 * card path and can move into subfolders and back up to that root. On iPhone, only the .mid files
 * in persistentDataPath are listed, and other platforms list nothing. Picking a file stores its
 * name and path in PlayerPrefs and opens the start dialog. Players below level 30 without
 * midiUnlock first get an unlock dialog placed over the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class MIdiManager : MonoBehaviour {
	public GameObject midiButton;
	public GameObject fileButton;
	public Transform mContentPanel; 
    public Image upperImage;
	public SimpleObjectPool buttonObjectPool; 
	public MainMenuController mMainMenuController;	
	public GameObject elements;
	public Text printText;
	/// <summary>
	/// Folder names for the current listing. They are filled before addButton turns them into
	/// buttons, and removeButton empties the list.
	/// </summary>
	public List<FileNameitem> itemList;
    
    public Animator chapterAnimator;
    public GameObject dialog;
    public GameObject Midi;
    public ScreenManager mScreenManager;

    public GameObject upperButton;
    
	/// <summary>
	/// root is the Android starting folder and subPath the folder on display. Both stay empty on
	/// other platforms.
	/// </summary>
	private string root = string.Empty;
	private string subPath = string.Empty;

	private const int MIDI_UNLOCK_LEVEL = 30;

	void OnEnable () {
        // OnEnable runs each time the screen opens, so clearing first keeps buttons from a
        // previous visit from piling up.
        removeButton();
		if (Application.platform == RuntimePlatform.Android) {

			string androidPath = AndroidJavaUti.CurrentSDCardPath;
			
			root = androidPath;
			subPath = androidPath;

			initMidScroll(androidPath);
			initFileScroll(androidPath);
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			string applePath = Application.persistentDataPath;
			initMidScroll(applePath);

            Color c = upperImage.color;
            c.a = 0;
            upperImage.color = c;

        }

        string tips = SmartLocalization.LanguageManager.Instance.GetTextValue("midiReminderAndroid");

        mMainMenuController.ShowToast(tips);
    }

	void Start () {
		// Whether to show the paid Dialog
		Player currentUser = DataServicePlayer.getInstance().GetPlayer();

		if (currentUser == null) {
			return;
		}

		int level = currentUser.level;

		// For example, a level-12 player with midiUnlock false gets the dialog, while level 30 or
		// an unlocked flag skips it.
		if (level < MIDI_UNLOCK_LEVEL && currentUser.midiUnlock == false) {
			GameObject unlockDialog = UnityEngine.Object.Instantiate(dialog);

			unlockDialog.transform.SetParent(Midi.transform, false);
			
			UnlockMidi unlockMidiManager = unlockDialog.GetComponent<UnlockMidi>();

			unlockMidiManager.mScreenManager = this.mScreenManager;

		}
	}

	private void initFileScroll(string path) {

		DirectoryInfo currentDir = new DirectoryInfo (path);
		
		DirectoryInfo[] dirInfo = currentDir.GetDirectories();

		printText.text = path;

		foreach (DirectoryInfo dir in dirInfo) {
			FileNameitem item = new FileNameitem();

			item.itemName = dir.Name;

			itemList.Add(item);
		}

		this.addButton ();

	}

	private void initMidScroll(string path) {

		DirectoryInfo folder = new DirectoryInfo (path);

		FileInfo[] midiInfo = folder.GetFiles("*.mid");

		foreach (FileInfo file in midiInfo) {

			GameObject newButton = UnityEngine.Object.Instantiate(midiButton);

			newButton.transform.SetParent(mContentPanel, false);

			Button button = newButton.GetComponent<Button>();

			Text midiText = button.GetComponentInChildren<Text>();

			midiText.text = file.Name;
			
			newButton.GetComponent<MidiButton>().Setup (file.Name, this);
		}

	}


	private void addButton () {
		foreach (FileNameitem item in itemList) {
			GameObject newButton = UnityEngine.Object.Instantiate(fileButton);

			newButton.transform.SetParent(mContentPanel, false);

			FileButton button = newButton.GetComponent<FileButton>();

			button.Setup (item, this);

		}
	
	}

	public void fileButtonClick (FileNameitem item) {

		string combinedPath =  Path.Combine(subPath, item.itemName);
		subPath = combinedPath;

		DirectoryInfo info = new DirectoryInfo(subPath);

		DirectoryInfo[] folder = info.GetDirectories();

		// removeButton also empties itemList, so the new folder names can be added only after it
		// runs.
		removeButton();

		printText.text = subPath;

		foreach (DirectoryInfo dir in folder) {
			FileNameitem newItem = new FileNameitem ();

			newItem.itemName = dir.Name;

			itemList.Add (newItem);
		}

		this.initMidScroll (subPath);

		this.addButton ();
	}



	private void refreshList () {
		this.addButton ();	
	}

	public void midiButtonClick (Text text) {
		// The stored song name drops the extension, so "song.mid" becomes "song".
		string result = Path.GetFileNameWithoutExtension (text.text);
		PlayerPrefs.SetString ("targetSong", result);
		PlayerPrefs.SetInt ("readFromMidi", 1);

		if (Application.platform == RuntimePlatform.Android) {
			// At the root an empty androidPath is stored, and below it the file's full path is
			// stored. androidSubPath holds the current folder in both cases.
			if (subPath == root) {
				PlayerPrefs.SetString("androidPath", string.Empty);
			}
			else {
				string combinedPath =  Path.Combine(subPath, text.text);
				
				printText.text = combinedPath;
				
				PlayerPrefs.SetString("androidPath", combinedPath);
			}
			
			PlayerPrefs.SetString("androidSubPath", subPath);
		}

		mMainMenuController.ShowStartDialog ();
	}

	public void removeButton () {
		while (mContentPanel.childCount > 0) {
			GameObject toRemove = mContentPanel.GetChild(0).gameObject;
			
			// Destroy takes effect only at the end of the frame, so moving the child out first is
			// what lowers childCount and lets this loop finish.
			toRemove.transform.SetParent(printText.transform);
			Destroy(toRemove);
		}
		
		itemList.Clear ();
	}

	public void upperButtonClick () {

		if (subPath == root) {
			return;
		}

		// Goes up one level by cutting the last '/' segment, so "/sdcard/Music/Midi" becomes
		// "/sdcard/Music". At root the method returns before this.
		List<string> pathList = new List<string>(subPath.Split ('/'));

		string remove = "/" + pathList [pathList.Count - 1];

		if (subPath.EndsWith (remove, StringComparison.Ordinal)) {
			subPath = subPath.Substring (0, subPath.Length - remove.Length);
		}

		if (subPath == root) {
			this.initMidScroll (subPath);
		}

		DirectoryInfo info = new DirectoryInfo(subPath);

		DirectoryInfo[] folder = info.GetDirectories();

		removeButton();

		printText.text = subPath;

		foreach (DirectoryInfo dir in folder) {
			FileNameitem newItem = new FileNameitem ();
			
			newItem.itemName = dir.Name;
			
			itemList.Add (newItem);
		}

		this.initMidScroll (subPath);

		this.addButton ();

	}

}
