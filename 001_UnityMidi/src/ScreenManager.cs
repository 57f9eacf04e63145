using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Picker;
using UnityMidi;
using SmartLocalization;
using UnityEngine.EventSystems; 

/// <summary>
/// Keeps one open panel and at most one open dialog, drives the Open and Closed animator states,
/// and handles toasts, the busy indicator and the back key.
/// </summary>
public class ScreenManager : MonoBehaviour {

	public Animator initiallyOpen;
	public Transform mForeground;

	public Animator mToast;
	public Text mToastMessage;

	public Transform mProgressBarParent;
	public GameObject mProgressBarPrefb;
	private GameObject mProgressBar;
	private Coroutine mDismissToast;

	private Animator m_Open;
	private Animator m_Open_Dialog;

	private int m_OpenParameterId;
	
	private GameObject m_PreviouslySelected;
	
	const string k_OpenTransitionName = "Open";
	const string k_ClosedStateName = "Closed";
    public GameObject SongPicker;
    public MainMenuController mainMenuController;
    private bool exitGame = false;

	// Call this from somewhere, e.g. a MenuManager.
	public void OnEnable()
	{
		// The hash is reset on each enable, and the configured initial panel is counted as already
		// open.
		m_OpenParameterId = Animator.StringToHash (k_OpenTransitionName);
		
		m_Open = initiallyOpen;
		m_Open_Dialog = null;
	}


	public void OpenPanel (Animator anim)
	{
		// Reopening the panel that is already open does nothing, so its animation is not
		// restarted.
		if (m_Open == anim)
			return;
		
		
		// Activate the new Screen hierarchy so we can animate it.
		anim.gameObject.SetActive(true);
		// Save the currently selected button that was used to open this dialog/screen.
		GameObject newPreviouslySelected = null;
		if (EventSystem.current != null)
			newPreviouslySelected = EventSystem.current.currentSelectedGameObject;
		// Move the Screen to front.
		anim.transform.SetAsLastSibling();
		// The foreground is moved last after the panel so that it still draws above the new panel.
		mForeground.SetAsLastSibling ();
		
		// The previous selection is captured before CloseCurrent runs, because CloseCurrent
		// reselects the old button.
		CloseCurrent();
		
		m_PreviouslySelected = newPreviouslySelected;
		
		// Set new Screen then...
		m_Open = anim;
		// ...set the animator Open parameter to true...
		m_Open.SetBool(m_OpenParameterId, true);
		
		// ...and finally we set the selected object to be the first button in the Screen.
		GameObject go = FindFirstEnabledSelectable(anim.gameObject);
		SetSelected(go);
	}


	static GameObject FindFirstEnabledSelectable (GameObject gameObject)
	{
		GameObject go = null;
		// This includes inactive children; IsActive then filters them, so the result is null when
		// nothing is selectable.
		var selectables = gameObject.GetComponentsInChildren<Selectable> (true);
		foreach (var selectable in selectables) {
			if (selectable.IsActive () && selectable.IsInteractable ()) {
				go = selectable.gameObject;
				break;
			}
		}
		return go;
	}
	
	public void CloseCurrent()
	{

		if (m_Open == null)
			return;
		
		// Start the close transition.
		m_Open.SetBool(m_OpenParameterId, false);
		
		// Reselect the previously selected button for this Screen.
		if (m_PreviouslySelected != null)
			SetSelected(m_PreviouslySelected);
		
		// Start coroutine to disable the hierarchy when closing animation finishes.
		StartCoroutine(DisablePanelDeleyed(m_Open));

		
		// No screen open.
		m_Open = null;
	}

	public void stopCurrent()
	{
		if (m_Open == null)
			return;
		
		// This sets the parameter by name, not by the cached hash, and disables the panel after a
		// fixed 0.5 s rather than waiting for the Closed state.
		m_Open.SetBool(k_OpenTransitionName, false);
		Invoke("disableGameObject", 0.5f);
	}

	private void disableGameObject()
	{
		// Uses m_Open as it is after 0.5 s; a panel opened or closed in the meantime is left to
		// OpenPanel and CloseCurrent.
		if (m_Open == null || m_Open.GetBool(k_OpenTransitionName))
			return;
		m_Open.gameObject.SetActive(false);
		m_Open = null;
	}
	
	/// <summary>
	/// Polls each frame until the Closed state is reached, and gives up without disabling if the
	/// panel is reopened meanwhile.
	/// </summary>
	IEnumerator DisablePanelDeleyed(Animator anim)
	{
		bool closedStateReached = false;
		bool wantToClose = true;
		while (!closedStateReached && wantToClose)
		{
			if (!anim.IsInTransition(0))
				closedStateReached = anim.GetCurrentAnimatorStateInfo(0).IsName(k_ClosedStateName);
			
			// When Open is set true again, the wait loop stops and the panel stays active.
			wantToClose = !anim.GetBool(m_OpenParameterId);
			
			yield return new WaitForEndOfFrame();
		}
		if (wantToClose)
			anim.gameObject.SetActive(false);
	}
	
	private void SetSelected(GameObject go)
	{
		//Select the GameObject.
		if (EventSystem.current != null) {
			EventSystem.current.SetSelectedGameObject (go);

			//If we are using the keyboard right now, that's the end of it.  We don't want to nav away
			//from whatever we're selecting with the mouse leaving behind a trail of select state.
			var standaloneInputModule = EventSystem.current.currentInputModule as StandaloneInputModule;
			// With the standalone module the selection stays; otherwise it is cleared again right
			// away.
			if (standaloneInputModule != null)
				return;
			
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public void OpenDialog (Animator anim)
	{
		// Only one dialog is tracked; opening a second replaces the reference that the back key
		// closes.
		m_Open_Dialog = anim;
		anim.gameObject.SetActive(true);
		// This reads EventSystem.current without a null check, unlike OpenPanel.
		var newPreviouslySelected = EventSystem.current.currentSelectedGameObject;
		anim.transform.SetAsLastSibling();
		m_PreviouslySelected = newPreviouslySelected;
		anim.SetBool(m_OpenParameterId, true);
		
		// ...and finally we set the selected object to be the first button in the Screen.
		GameObject go = FindFirstEnabledSelectable(anim.gameObject);
		SetSelected(go);
	}
	
	
	public void CloseDialog(Animator anim)
	{
		m_Open_Dialog = null;

		// Start the close transition.
		anim.SetBool(m_OpenParameterId, false);
		
		// Reselect the previously selected button for this Screen.
		SetSelected(m_PreviouslySelected);
		
		// Start coroutine to disable the hierarchy when closing animation finishes.
		StartCoroutine(DisablePanelDeleyed(anim));
	}

	void showToast(Animator anim)
	{
		anim.gameObject.SetActive(true);
		anim.transform.SetAsLastSibling();
		anim.SetBool("Show", true);
		
		// A toast shown again restarts its 3 s, so the earlier wait does not hide it early.
		if (mDismissToast != null)
			StopCoroutine(mDismissToast);
		mDismissToast = StartCoroutine(DismissToast(anim));
	}

	IEnumerator DismissToast(Animator anim)
	{
		// The toast stays visible for 3 s before its hide animation starts.
		yield return new WaitForSeconds (3f);
		anim.SetBool("Show", false);
		bool closedStateReached = false;
		bool wantToClose = true;
		while (!closedStateReached && wantToClose)
		{
			if (!anim.IsInTransition(0))
				closedStateReached = anim.GetCurrentAnimatorStateInfo(0).IsName(k_ClosedStateName);
			
			// Waits until the animator is initialized before reading its Show flag.
			yield return new WaitUntil(() => anim.isInitialized);
			wantToClose = !anim.GetBool("Show");
			
			yield return new WaitForEndOfFrame();
		}
		// An extra 0.3 s delay is added after the Closed state before the object is deactivated.
		yield return new WaitForSeconds (0.3f);
		if (wantToClose)
			anim.gameObject.SetActive(false);
	}

	public void ShowToast(string msg) {
		mToastMessage.text = msg;
		showToast (mToast);
	}

	public void ShowProgressBar() {
		// Only one busy indicator exists at a time; repeated calls do nothing until it is
		// dismissed.
		if (mProgressBar != null) {
			return;
		}

		mProgressBar = Util.Instantiate (mProgressBarPrefb, mProgressBarParent);
		mProgressBar.transform.localPosition = Vector3.zero;
	}
	
	public void DismissProgressBar() {
		if (mProgressBar != null) {
			Destroy(mProgressBar);
			mProgressBar = null;
		}
	}

	// 0 for skip, 1 for skip twice
	public void setIntroduce(int num) {
		PlayerPrefs.SetInt ("introduce", num);
	}


	void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)){
            // The back key is ignored while input is locked or a song is playing.
            if (CanvasGroupManager.InputLock || CanvasGroupManager.playing) {
                return;
            }

            if (m_Open_Dialog != null)
            {
				CloseDialog (m_Open_Dialog);
			} else {
                // close song pick
                CanvasGroup canvasGroup = SongPicker.GetComponent<CanvasGroup>();
                if (SongPicker.gameObject.activeSelf && canvasGroup.alpha != 0)
                {
                    CanvasGroupManager canvasGroupManager = GetComponent<CanvasGroupManager>();
                    canvasGroupManager.closeSongPicker();
                    canvasGroupManager.songListBackClick();
                }
                else if (m_Open != null && m_Open.gameObject.name == "Chapter")
                {
                    if (exitGame)
                    {
                        mainMenuController.ExitGame();
                    }
                    else
                    {
                        LanguageManager languageManger = LanguageManager.Instance;
                        ShowToast(languageManger.GetTextValue("exitGame"));
                        exitGame = true;
                        // Clears the armed exit after 3 s, which matches the toast's visible time.
                        Invoke("modifyValuesExitGame", 3);
                    }
                }
                else
                {
                    // switch panel
                    OpenPanel(initiallyOpen);
                }
			}
		}
	}

    private void modifyValuesExitGame()
    {
        exitGame = false;
    }
}
