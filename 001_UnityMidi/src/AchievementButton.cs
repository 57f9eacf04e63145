/*
 * Shows one achievement entry: Setup fills in its texts and icon and, for completed achievements
 * only, wires the click handler and swaps in the completed sprites. When the achievement icon is
 * not yet available, UpdateImage polls for it once a second, up to three times. A click opens a
 * dialog on the shared panel and saves the achievement id in PlayerPrefs. The handler is then
 * detached and re-attached two seconds later, so rapid repeat clicks do not stack dialogs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class AchievementButton : MonoBehaviour {

	public Button componentButton;
	public Text titleText;
	public Text descriptionText;
	public Image headImage;
	public Image paiImage;
	public Image backgroundImage;
	public Sprite paiSprite;
	public Sprite backgroundSprite;
    private IAchievementDescription mAchievementDes;
    private int mRetryImageTime = 3;
    public GameObject dialog;
	private bool complete;
	private Transform panelTransform;

	/// <summary>
	/// Invoke looks up addListener by name, so renaming that method silently breaks re-enabling the
	/// button.
	/// </summary>
	public void HandleClick(){
		GameObject ach = GameObject.Instantiate (dialog);
		ach.transform.SetParent (panelTransform, false);
        string tempStringId = mAchievementDes.id;
        PlayerPrefs.SetString ("achievementDialogStringID" ,tempStringId);
		componentButton.onClick.RemoveListener (HandleClick);
		Invoke ("addListener",2f);
	}

	public void Setup(IAchievementDescription currentItem , AchievementScrollList currentmanager, bool completed , Transform transform){
        mAchievementDes = currentItem;
		panelTransform = transform;
		titleText.text = currentItem.title;
		complete = completed;
		descriptionText.text = currentItem.achievedDescription;

		if (currentItem.image != null) {
			Rect rect = new Rect (0.0f, 0.0f, currentItem.image.width, currentItem.image.width);
			headImage.sprite = Sprite.Create (currentItem.image , rect, new Vector2(0.5f, 0.5f));
		}else{
			Debug.Log ("image is null");
            mRetryImageTime = 3;
            // Cancels any earlier polling before restarting it, so a repeated Setup does not run
            // two retry chains.
            CancelInvoke("UpdateImage");
			Invoke ("UpdateImage", 1f);
        } 

		if (complete) {
			addListener ();
			backgroundImage.sprite = backgroundSprite;
			paiImage.sprite = paiSprite;
		}
	}

    private void addListener(){
        componentButton.onClick.AddListener(HandleClick);
    }

    /// <summary>
    /// With the counter at 3, the calls leave it at 2, 1 and then 0, so there are at most three
    /// attempts one second apart. If the object is inactive, polling stops for good.
    /// </summary>
    void UpdateImage(){
        if (!gameObject.activeInHierarchy) return;
        if (mAchievementDes != null){
            --mRetryImageTime;
            if (mAchievementDes.image != null){
                Rect rect = new Rect (0.0f, 0.0f, mAchievementDes.image.width, mAchievementDes.image.width);
                headImage.sprite = Sprite.Create (mAchievementDes.image , rect, new Vector2(0.5f, 0.5f));
            }else if (mRetryImageTime > 0){
                Invoke ("UpdateImage", 1f);
            }
        }
    }
}
