/*
 * Cross-fades between the chapter screen and the song picker by running a fade-in coroutine and a
 * fade-out coroutine side by side on their CanvasGroups. The static InputLock is set when a
 * transition starts and is cleared only by the coroutine that fades the incoming screen in. Other
 * code can therefore read it as "transition in progress". Going back from the song list also moves
 * the flower object under the chapter foreground and may open a one-time purchase prompt.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class CanvasGroupManager : MonoBehaviour {
	public GameObject chapter;
	public GameObject songPicker;
	public Transform mForeground;
    public Transform chapterForeground;
    public Flower flower;
    
	public static bool InputLock = false;
    public static bool playing = false;

    public Animator mIAPPromptDialog;

	public void openSongPicker() {
        InputLock = true;
        // The picker must be active before its fade-in coroutine starts. Both groups stop taking
        // input until the fade finishes.
        this.songPicker.gameObject.SetActive(true);
        this.songPicker.GetComponent<CanvasGroup>().interactable = false;        
        chapter.GetComponent<CanvasGroup>().interactable = false;
        this.songPicker.GetComponent<CanvasGroup>().blocksRaycasts = false;
        chapter.GetComponent<CanvasGroup>().blocksRaycasts = false;
        
		StartCoroutine(FadeInSongPicker());
        StartCoroutine(FadeOutChapter());
    }

    public IEnumerator FadeInSongPicker() {
        CanvasGroup group = this.songPicker.gameObject.GetComponent<CanvasGroup>();
        // Alpha rises by 1.5 per second, so a full fade takes about 0.67 seconds. The yield comes
        // first so each step uses that frame's deltaTime, and the assignment after the loop clamps
        // any overshoot to exactly 1.
        while (group.alpha < 1) {
            yield return null;
            group.alpha += 1.5f * Time.deltaTime;
        }
        group.alpha = 1f;
        group.blocksRaycasts = true;
        this.songPicker.GetComponent<CanvasGroup>().interactable = true;
        // Later siblings draw on top, so the picker is raised first and the foreground is raised
        // after it so it stays above.
        this.songPicker.transform.SetAsLastSibling();
        this.mForeground.transform.SetAsLastSibling();
        InputLock = false;
    }

    public void closeSongPicker() {
        InputLock = true;
        this.songPicker.GetComponent<CanvasGroup>().interactable = false;
        chapter.GetComponent<CanvasGroup>().interactable = false;
        this.songPicker.GetComponent<CanvasGroup>().blocksRaycasts = false;
        chapter.GetComponent<CanvasGroup>().blocksRaycasts = false;
        StartCoroutine(FadeInChapter());
        StartCoroutine(FadeOutSongPicker());
    }

    private void setParentChapter()
    {
        this.flower.gameObject.transform.SetParent(chapterForeground, false);
    }

    public void songListBackClick()
    {
        flower.switchStateChapter();
        // Each delay counts from this click: the flower is reparented 0.3 seconds after
        // switchStateChapter, and the prompt check runs after 0.8 seconds.
        Invoke("setParentChapter", 0.3f);
        Invoke("checkShowIAPPrompt", 0.8f);

    }

    public IEnumerator FadeOutSongPicker() {
        CanvasGroup group = this.songPicker.gameObject.GetComponent<CanvasGroup>();
        while (group.alpha > 0) {
            yield return null;
            group.alpha -= 1.5f * Time.deltaTime;
        }
        group.alpha = 0f;                
        // openSongPicker reactivates the picker before its next fade-in.
        this.songPicker.gameObject.SetActive(false);
    }

    public IEnumerator FadeOutChapter() {
        CanvasGroup group = this.chapter.gameObject.GetComponent<CanvasGroup>();
        while (group.alpha > 0) {
            yield return null;
            group.alpha -= 1.5f * Time.deltaTime;
        }
        group.alpha = 0f;        
    }

    public IEnumerator FadeInChapter() {
        CanvasGroup group = this.chapter.gameObject.GetComponent<CanvasGroup>();
        while (group.alpha < 1) {
            yield return null;
            group.alpha += 1.5f * Time.deltaTime;
        }
        group.alpha = 1f;
        group.blocksRaycasts = true;
        group.interactable = true;
        InputLock = false;
    }

    private void checkShowIAPPrompt()
    {
        // 0 means the prompt has not been shown yet. The flag is set to 1 before the dialog opens,
        // so the prompt appears at most once for the stored preferences.
        int shouldShowIAPPromp =  PlayerPrefs.GetInt("whetherShowIAP", 0);

        if (shouldShowIAPPromp == 0 && !RechargeGiftHelper.getInstance().isGetFirstRecharge())
        {
            bool isFirstChapterUnlocked = DataServiceSongs.getInstance().CheckSongsInChapterOneUnlocked();

            if (isFirstChapterUnlocked)
            {
                PlayerPrefs.SetInt("whetherShowIAP", 1);
                // ScreenManager is expected on this same GameObject.
                ScreenManager screenManager = this.gameObject.GetComponent<ScreenManager>();
                screenManager.OpenDialog(mIAPPromptDialog);
            }
        }
    }
}
