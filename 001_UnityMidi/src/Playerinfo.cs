/*
 * Shows the player's name, level and portrait, and animates an experience bar.
 * setProgressPositionX computes a target x from fractions of a 132-unit bar and starts the motion
 * after 0.6 seconds, after which Update moves the bar 10 units per frame. On a level-up the bar
 * first runs to full, jumps back to x = -90, and then runs again to the new level's fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class Playerinfo : MonoBehaviour {
    public Image mHeadPortrait;
    public Text mPlayerName;
    public Text mPlayerLevel;
    public Image progressImage;
    private float x;
    private float desX;
    private bool mlevelUp = false;
    private bool update = false;
    private bool secLevelup = false;
    private Player playerInfo;
    private float secProgress;
    // Use this for initialization
    void Start () {
        DataServicePlayer pd = DataServicePlayer.getInstance();
        Player playerInfo = pd.GetPlayer();
        if (DataServicePlayer.IsPlayerLogin(playerInfo))
        {
            mPlayerName.text = playerInfo.userName;
        }
        else
        {
            mPlayerName.text = "Login";
        }
        mPlayerLevel.text = playerInfo.level.ToString();
        if (playerInfo.gender == 1)
        {
            mHeadPortrait.sprite = Resources.Load<Sprite>("man");
        }
        else
        {
            mHeadPortrait.sprite = Resources.Load<Sprite>("woman");
        }
    }

    public void setProgressPositionX(bool levelUp, float currentProgress,float desProgress)
    {
        if (levelUp)
        {
            mlevelUp = levelUp;
            secProgress = desProgress;

            x = progressImage.transform.localPosition.x;
            // The first run goes to the full bar: starting from 0.25 progress at x = -57, desX =
            // 132 * 0.75 - 57 = 42.
            desX = 132 * (1 - currentProgress) + progressImage.transform.localPosition.x;

            Invoke("changeUpdate", 0.6f);
        }
        else
        {
            mlevelUp = levelUp;

            x = progressImage.transform.localPosition.x;
            // Example: going from 0.25 to 0.5 at x = -57 gives desX = 132 * 0.25 - 57 = -24.
            desX = 132 * (desProgress - currentProgress) + progressImage.transform.localPosition.x;

            Invoke("changeUpdate", 0.6f);
        }
    }

    private void changeUpdate()
    {
        update = true;
    }

    // Update is called once per frame
    void Update () {
	    if(update)
        {
            if (mlevelUp)
            {
                if (x < desX)
                {
                    // Steps are 10 units, so the bar can pass desX by less than 10 before it
                    // stops.
                    x += 10;
                    progressImage.transform.localPosition = new Vector3(x, 2, 0);
                }
                else
                {
                    update = false;
                    // The second run starts in this same Update call through the secLevelup block
                    // below. With secProgress 0.5, its target is 132 * 0.5 - 90 = -24.
                    secLevelup = true;
                    x = -90;
                    progressImage.transform.localPosition = new Vector3(x, 2, 0);
                    desX = 132 * secProgress + progressImage.transform.localPosition.x;
                }
            }
            else
            {
                if (x < desX)
                {
                    x += 10;
                    progressImage.transform.localPosition = new Vector3(x, 2, 0);
                }
                else
                {
                    update = false;
                }

            }
            
        }

        if(secLevelup)
        {
            if (x < desX)
            {
                x += 10;
                progressImage.transform.localPosition = new Vector3(x, 2, 0);
            }
            else
            {
                secLevelup = false;
            }
        }

    }
}
