/*
 * Keeps the start menu's speed slider and difficulty toggles in step with PlayerPrefs. Speed is
 * stored as a value from the transformFloat table and read back through GetGameSpeed, which rounds
 * it and adds 0.4. Difficulty is stored as 0, 1 or 2 under gameLevel, either by the toggle
 * handlers or by button tags, and Start shows the stored choice. Labels are localized again on
 * every enable.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
public class StartMenuController : MonoBehaviour
{
    public Slider mSpeedSlider;
    public Toggle mEasyBtn;
    public Toggle mNormalBtn;
    public Toggle mHardBtn;
    public Text fastText;
    public Text slowText;
    public Text GuideText;
    public Text PlayText;

    public MainMenuController mMainMenuController;

    public static float GetGameSpeed()
    {
        // Rounds to one decimal before adding 0.4: the default 0.603 becomes 0.6 and returns 1.0,
        // and 0.910 returns 1.3.
        float gameSpeed = PlayerPrefs.GetFloat("gameSpeed", 0.603f);
        gameSpeed = float.Parse(gameSpeed.ToString("#0.0"));
        return 0.4f + gameSpeed;
    }
    // called when start scene loaded

    void Start()
    {
        // Subtracting 0.4 gives back the rounded stored value, so the slider shows 0.6 for a
        // stored 0.603.
        mSpeedSlider.value = GetGameSpeed() - 0.4f;

        int gameLevel = PlayerPrefs.GetInt("gameLevel", 1);  


        // Levels other than 0, 1 and 2 leave the toggles as they are.
        switch (gameLevel)
        {
            case 0:
                {
                    mEasyBtn.isOn = true;
                    mNormalBtn.isOn = false;
                    mHardBtn.isOn = false;
                    break;
                }
            case 1:
                {
                    mEasyBtn.isOn = false;
                    mNormalBtn.isOn = true;
                    mHardBtn.isOn = false;
                    break;
                }
            case 2:
                {
                    mEasyBtn.isOn = false;
                    mNormalBtn.isOn = false;
                    mHardBtn.isOn = true;
                    break;
                }
        }
    }

    void OnEnable()
    {
        LanguageManager languageManger = LanguageManager.Instance;
        mEasyBtn.GetComponentInChildren<Text>().text = languageManger.GetTextValue("easy");
        mNormalBtn.GetComponentInChildren<Text>().text = languageManger.GetTextValue("normal");
        mHardBtn.GetComponentInChildren<Text>().text = languageManger.GetTextValue("hard");
        fastText.text = languageManger.GetTextValue("fast");
        slowText.text = languageManger.GetTextValue("slow");
        GuideText.text = languageManger.GetTextValue("Guide");
        PlayText.text = languageManger.GetTextValue("Play");
    }

    //set difficulty level
    public void startGameEasy( bool on)
    {
        // The argument is replaced by the toggle's own state, and nothing is written when a toggle
        // turns off, so the toggle that turns on sets the level.
        on = mEasyBtn.isOn;

        if (on)
        {
            PlayerPrefs.SetInt("gameLevel", 0);
        }
    }
    public void startGameNormal(bool on)
    {
        on = mNormalBtn.isOn;

        if (on)
        {
            PlayerPrefs.SetInt("gameLevel", 1);
        }
    }
    public void startGameHard(bool on)
    {
        on = mHardBtn.isOn;

        if (on)
        {
            PlayerPrefs.SetInt("gameLevel", 2);
        }
    }

    // set the speed of the game caused by player
    public void OnSpeedChanged(float value)
    {
        // Snaps to tenths before the lookup: 0.62 becomes 6 and then 0.603. Each table value maps
        // back to its own step (0.397 gives 4, 0.090 gives 1), so assigning it to the slider keeps
        // it at the same step.
        int roundValue = Mathf.RoundToInt(value * 10);
        float transformedFloat = transformFloat(roundValue);

        mSpeedSlider.value = transformedFloat;
        PlayerPrefs.SetFloat("gameSpeed", transformedFloat);
    }

    /// <summary>
    /// Slider steps 0 and 1 both give 0.090; any step outside 0 to 10 gives 0.500.
    /// </summary>
    private float transformFloat(int roundValue)
    {
        float speed = 0.603f;
        switch (roundValue)
        {
            case 10:
                speed = 1.000f;
                break;
            case 9:
                speed = 0.910f;
                break;
            case 8:
                speed = 0.808f;
                break;
            case 7:
                speed = 0.7060f;
                break;
            case 6:
                speed = 0.603f;
                break;
            case 5:
                speed = 0.500f;
                break;
            case 4:
                speed = 0.397f;
                break;
            case 3:
                speed = 0.298f;
                break;
            case 2:
                speed = 0.196f;
                break;
            case 1:
                speed = 0.090f;
                break;
            case 0:
                speed = 0.090f;
                break;
            default:
                speed = 0.500f;
                break;
        }
        return speed;
    }

    //set level from easy ,normal , hard 
    public void OnDifficultyLevelChanged(GameObject obj)
    {
        // Chooses by tag; an object with none of the three tags falls back to normal (1).
        if (obj.CompareTag("easyButton"))
        {
            PlayerPrefs.SetInt("gameLevel", 0);

        }
        else if (obj.CompareTag("normalButton"))
        {
            PlayerPrefs.SetInt("gameLevel", 1);
        }
        else if (obj.CompareTag("hardButton"))
        {
            PlayerPrefs.SetInt("gameLevel", 2);
        }
        else
        {
            PlayerPrefs.SetInt("gameLevel", 1);
        }
    }
    public void ConsumeEvent()
    {

    }
}
