/*
 * Builds the achievement list whenever the panel is enabled while empty or while the static
 * achieveRefresh flag is set. It clears old entries, then activates Google Play Games and
 * authenticates. Only on success does it load the achievement descriptions and instantiate one
 * AchievementButton per description. Completion state comes from DataServiceIAchievement, and an
 * unknown id counts as not completed. If Play Services are unavailable or authentication fails,
 * the list stays empty, so the next enable tries again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class AchievementScrollList : MonoBehaviour
{	
	private IAchievement[] currentAchieve;
    public GameObject AchieveBtn;
    public Transform mContentPanel;
	public Transform achievementPanel;
	public Animator chapterAnimator;
    public GameObject printText;

    /// <summary>
    /// Static so any code can ask for a rebuild on the next OnEnable.
    /// </summary>
    public static bool achieveRefresh;

    void Start()
    {
         // Start runs after the first OnEnable, so this clears any flag set before the object
         // first started.
         achieveRefresh = false;
    }

	private void initAchievements(){
		if (AndroidLoginController.IsPlayServicesAvailable ()) {
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
			GooglePlayGames.PlayGamesPlatform.InitializeInstance (config);
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
			GooglePlayGames.PlayGamesPlatform.Activate ();
			Social.localUser.Authenticate(ProcessAuthentication);
		}
    }

	void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
			LoadAchievements ();
		}
		else
			Debug.Log ("Failed to authenticate");
	}

	/// <summary>
	/// The lambda runs asynchronously when the platform responds, so entries appear after this
	/// method returns.
	/// </summary>
	public void LoadAchievements(){
		Social.LoadAchievementDescriptions(descriptions => {
			if (descriptions.Length > 0){
				DataServiceIAchievement services = DataServiceIAchievement.getInstance();

                foreach (IAchievementDescription element in descriptions)
                {
                    GameObject newHolder = GameObject.Instantiate(AchieveBtn);
                    newHolder.transform.SetParent(mContentPanel, false);

                    AchievementButton itemHolder = newHolder.GetComponent<AchievementButton>();
                    bool ifComplete = false;
                    if (services.GetAchievementById(element.id) != null) {
                        AchievementCompleted achievementCompleted = services.GetAchievementById(element.id);
                        ifComplete = achievementCompleted.completed;
                    }
                    // All entries share achievementPanel as the parent for the dialogs they open.
                    itemHolder.Setup(element, this, ifComplete, achievementPanel);
                }
                
			} else {
				Debug.Log ("Failed to load achievement descriptions");
			}
		});
	}

    public void removeAchievements(){
        while (mContentPanel.childCount > 0) {
            GameObject toRemove = mContentPanel.GetChild(0).gameObject;
            // Destroy only takes effect at the end of the frame, so the child is moved out first.
            // Otherwise childCount would never drop and the loop would not end.
            toRemove.transform.SetParent(printText.transform);
            GameObject.Destroy(toRemove);
        }
    }

    void OnEnable(){
        if (mContentPanel.childCount == 0 || AchievementScrollList.achieveRefresh){
            AchievementScrollList.achieveRefresh = false;
            removeAchievements();
            initAchievements();
        }
    }
}
