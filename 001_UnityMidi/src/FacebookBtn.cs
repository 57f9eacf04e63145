/*
 * Greys out and disables the Facebook button when the stored player's loginType is "fb", and
 * enables it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class FacebookBtn : MonoBehaviour {
    public Button fbBtn;
    public Image fbImage;

    public static bool refreshFb = true;
    
    void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        // The static refreshFb flag lets other code request one refresh. It starts true so the
        // first frame checks, and it is cleared on every frame after that.
        if (refreshFb)
        {
            DataServicePlayer pd = DataServicePlayer.getInstance();
            Player playerInfo = pd.GetPlayer();

            string loginType = playerInfo.loginType;

            if (loginType == "fb")
            {
                this.fbBtn.interactable = false;
                fbImage.color = Color.gray;
            }
            else
            {
                fbBtn.interactable = true;
                fbImage.color = Color.white;
            }


        }

        refreshFb = false;
    }

    void OnEnable()
    {
        LanguageManager lManager = LanguageManager.Instance;
    }
}
