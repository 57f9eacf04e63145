/*
 * Drives the theme selection panel. Each enable it localizes the labels, and if the first recharge
 * gift has been claimed it makes the group interactable and reveals the third skin. The chosen
 * skin index is stored under the "Special Effects" key by toggleClick and read back once in Start
 * to set the toggles.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class SceneController : MonoBehaviour {

	public Toggle toggle0;
	public Toggle toggle1;
	public Toggle toggle2;
	public Text sceneText;
	public Image toggle2Image;
	public CanvasGroup canvasGroup;
	public Sprite spriteWoods;
	public Text mRechargeUnlockCoverText;
	public Text mScene1Text;
	public Text mScene2Text;
	public Text mScene3Text;

	void OnEnable() {
		LanguageManager languageManager = LanguageManager.Instance;
		sceneText.text = languageManager.GetTextValue("theme");
		mRechargeUnlockCoverText.text = languageManager.GetTextValue("top_up_bonus");
		mScene1Text.text = languageManager.GetTextValue("skin_1_name");
		mScene2Text.text = languageManager.GetTextValue("skin_2_name");
		mScene3Text.text = languageManager.GetTextValue("skin_3_name");

		bool hasRecharge = RechargeGiftHelper.getInstance().isGetFirstRecharge();
		if (hasRecharge) {
			canvasGroup.interactable = true;
			toggle2Image.sprite = spriteWoods;
			if (mRechargeUnlockCoverText != null) {
				mRechargeUnlockCoverText.enabled = false;
			}
		}
	}

	void Start () {
		updateToggle ();
	}

	/// <summary>
	/// Only saves the index. The toggles are synced from it only in Start, on the next load.
	/// </summary>
	public void toggleClick(int index){
		PlayerPrefs.SetInt ("Special Effects", index);
	}

	void updateToggle(){
		int skinSelected = PlayerPrefs.GetInt ("Special Effects", 0);
		// A stored value outside 0 to 2 matches no case and leaves all toggles as they were.
		switch (skinSelected) {
		case 0:
			toggle0.isOn = true;
			toggle1.isOn = false;
			toggle2.isOn = false;
			break;

		case 1:
			toggle0.isOn = false;
			toggle1.isOn = true;
			toggle2.isOn = false;
			break;

		case 2:
			toggle0.isOn = false;
			toggle1.isOn = false;
			toggle2.isOn = true;
			break;
		}
	}
}
