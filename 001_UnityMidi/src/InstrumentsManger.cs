/*
 * Lets the player choose the sound instrument from five toggles, each tied to a program number (0,
 * 4, 10, 25, 38) stored in PlayerPrefs under "SoundInstrProgram". Start turns on the toggle for
 * the stored number. OnEnable unlocks toggles by level or first recharge and localizes their
 * labels. A toggle click saves its number and reloads the MIDI player through MainMenuController.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class InstrumentsManger : MonoBehaviour {
	public Toggle painoBtn;
	public Toggle electronicBtn;
	public Toggle musicBtn;
	public Toggle quitarBtn;
	public Toggle BassBtn;
    public Text painoText;
    public Text electronicText;
    public Text musicText;
    public Text quitarText;
    public Text bassText;

    public Text bassLock;
    public Text quitarLock;
    public Text musicLock;
    public Text electronicLock;

    public Text electronicUnlockCondition;

    public Animator instrumentAnimator;

    public MainMenuController mainMeneController;
	// Use this for initialization
	void Start () {
		int program = PlayerPrefs.GetInt ("SoundInstrProgram", 0);
	    
		// Any stored number outside the five cases selects the electronic toggle, because default
		// shares its branch with case 4.
		switch (program) {

		case 0:
			painoBtn.isOn = true;
			electronicBtn.isOn = false;
			musicBtn.isOn = false;
			quitarBtn.isOn = false;
			BassBtn.isOn = false;

			break;
		case 4:
		default:
			painoBtn.isOn = false;
			electronicBtn.isOn = true;
			musicBtn.isOn = false;
			quitarBtn.isOn = false;
			BassBtn.isOn = false;
			break;
		case 10:
			painoBtn.isOn = false;
			electronicBtn.isOn = false;
			musicBtn.isOn = true;
			quitarBtn.isOn = false;
			BassBtn.isOn = false;
			break;
		case 25:
			painoBtn.isOn = false;
			electronicBtn.isOn = false;
			musicBtn.isOn = false;
			quitarBtn.isOn = true;
			BassBtn.isOn = false;
			break;
		case 38:
			painoBtn.isOn = false;
			electronicBtn.isOn = false;
			musicBtn.isOn = false;
			quitarBtn.isOn = false;
			BassBtn.isOn = true;
			break;
		}		
	}

    void OnEnable()
    {
        updateInstrumentStatus();

        LanguageManager lManager = LanguageManager.Instance;

        painoText.text = lManager.GetTextValue("paino");
        electronicText.text = lManager.GetTextValue("electronicOrgan");
        musicText.text = lManager.GetTextValue("music");
        quitarText.text = lManager.GetTextValue("quitar");
        bassText.text = lManager.GetTextValue("bass");
        electronicUnlockCondition.text = lManager.GetTextValue("top_up_bonus");
    }

    /// <summary>
    /// This only unlocks: once a condition holds, the toggle is made interactable and its lock
    /// label hidden, and nothing here locks a toggle again. For example, a level-16 player gets
    /// music and quitar but not bass.
    /// </summary>
    void updateInstrumentStatus()
    {
        Player player = DataServicePlayer.getInstance().GetPlayer();
        if (player == null)
        {
            return;
        }
        int playerLevel = player.level;

        if (RechargeGiftHelper.getInstance().isGetFirstRecharge())
        {
            this.electronicBtn.interactable = true;
            this.electronicLock.enabled = false;
        }

        if (playerLevel >= 10)
        {
            this.musicBtn.interactable = true;
            this.musicLock.enabled = false;
        }

        if (playerLevel >= 15)
        {
            this.quitarBtn.interactable = true;
            this.quitarLock.enabled = false;
        }

        if (playerLevel >= 20)
        {
            this.BassBtn.interactable = true;
            this.bassLock.enabled = false;

        }
    }


    public void onButtonClick (int num)
    {
		// A toggle's change event fires for the toggle turning off as well as the one turning on.
		// The isOn checks drop the first kind, so only the new choice is saved. An unknown num is
		// checked against the piano toggle.
		switch (num) {
		case 0:
		default:
			if(painoBtn.isOn == false)
				return;
			break;
		case 4:
			if(electronicBtn.isOn == false)
				return;

			break;
		case 10:
			if(musicBtn.isOn == false)
				return;
			break;
		case 25:
			if(quitarBtn.isOn == false)
				return;
			break;
		case 38:
			if(BassBtn.isOn == false)
				return;
			break;
		}

        PlayerPrefs.SetInt("SoundInstrProgram", num);
        this.mainMeneController.reloadMidiPlayer();
	}
}
