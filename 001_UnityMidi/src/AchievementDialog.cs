/*
 * Shows a dialog for one unlocked achievement: Start reads the ID saved in PlayerPrefs under
 * "achievementDialogStringID", passes it through GetBonusHelper.ConvertGPGSAchievementIDtoAppleID,
 * turns the result into a sprite index and displays that sprite. The close button is wired 0.8
 * seconds later. A click sets the Animator's "Open" flag to false and destroys the dialog object
 * after another 0.8 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class AchievementDialog : MonoBehaviour {
	protected Sprite sprite;
	public Image image;
	public List<Sprite> spriteList;
    public Button closeBtn;

    void Start() {
        string id = PlayerPrefs.GetString("achievementDialogStringID");
        id = GetBonusHelper.ConvertGPGSAchievementIDtoAppleID(id);
        
        int index = findAchievementIndex(id);

        // spriteList needs an entry at every index findAchievementIndex can return, up to 29, or
        // this indexing throws for the later achievements.
        sprite = spriteList[index];
        this.image.GetComponent<Image>().sprite = sprite;

        // Invoke finds the method by its string name, so renaming addListener or destoryDialog
        // silently stops these delayed calls.
        Invoke("addListener", 0.8f);

    }

    public void closeDialog(Animator anima)
    {
        anima.SetBool("Open", false);
        // The 0.8-second delay lets the closing animation play before the object is destroyed.
        Invoke("destoryDialog", 0.8f);

    }

    // The close button answers only once the opening animation has played.
    private void addListener()
    {
        closeBtn.onClick.AddListener(() => closeDialog(GetComponent<Animator>()));
    }

    private void destoryDialog()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Maps "achievement_N" to N - 1 for N from 1 to 30, so "achievement_12" gives 11. Any other
    /// string, or null, falls to the default and gives 0, the first sprite.
    /// </summary>
    private static int findAchievementIndex(string achievementId)
    {
        switch (achievementId)
        {
            case "achievement_1":
                return 0;
            case "achievement_2":
                return 1;
            case "achievement_3":
                return 2;
            case "achievement_4":
                return 3;
            case "achievement_5":
                return 4;
            case "achievement_6":
                return 5;
            case "achievement_7":
                return 6;
            case "achievement_8":
                return 7;
            case "achievement_9":
                return 8;
            case "achievement_10":
                return 9;
            case "achievement_11":
                return 10;
            case "achievement_12":
                return 11;
            case "achievement_13":
                return 12;
            case "achievement_14":
                return 13;
            case "achievement_15":
                return 14;
            case "achievement_16":
                return 15;
            case "achievement_17":
                return 16;
            case "achievement_18":
                return 17;
            case "achievement_19":
                return 18;
            case "achievement_20":
                return 19;
            case "achievement_21":
                return 20;
            case "achievement_22":
                return 21;
            case "achievement_23":
                return 22;
            case "achievement_24":
                return 23;
            case "achievement_25":
                return 24;
            case "achievement_26":
                return 25;
            case "achievement_27":
                return 26;
            case "achievement_28":
                return 27;
            case "achievement_29":
                return 28;
            case "achievement_30":
                return 29;
            default:
                return 0;
        }

    }

}
