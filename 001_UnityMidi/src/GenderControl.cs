/*
 * Mirrors the stored player gender (1 male, 0 female) on two toggles. When either button is
 * clicked it writes the new gender and flags PlayerInfoController to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenderControl : MonoBehaviour {
	public Toggle maleToggle;
	public Toggle femaleToggle;
	private DataServicePlayer pd;
	private Player playerInfo;
    public AudioManager audioManager;

	// Use this for initialization
	void Start () {
	    updateToggle();
	}

	void OnEnable() {
		updateToggle();
	}
	
	void updateToggle () {

		pd = DataServicePlayer.getInstance();
		playerInfo = pd.GetPlayer();

		int gender = playerInfo.gender;
		
		Debug.Log("gender in ds is : " + gender);
		// Any gender other than 0 or 1 leaves both toggles as they were.
		switch (gender)
		{
		case 0:
			maleToggle.isOn = false;
			femaleToggle.isOn = true;
			break;
		case 1:
			femaleToggle.isOn = false;
			maleToggle.isOn = true;
			break;
		}
	}

    public void maleBtnClick()
    {
        // pd is set only in updateToggle, so this relies on Start or OnEnable having run first.
        pd.UpdateGender(1);
        PlayerInfoController.sRefreshDisplay = true;
        audioManager.touchSoundClick();
    }
    public void femaleBtnClick()
    {
        pd.UpdateGender(0);
        PlayerInfoController.sRefreshDisplay = true;
    }
}
