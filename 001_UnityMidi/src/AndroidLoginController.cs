using UnityEngine;

/// <summary>
/// The login controller of the Android build.
/// </summary>
public class AndroidLoginController : LoginController
{
	public static bool IsPlayServicesAvailable()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	/// <summary>
	/// A player who is not logged in gets the login dialog; a logged-in one has the gold refreshed.
	/// </summary>
	public void CheckGooglePlusLogin()
	{
		Player player = DataServicePlayer.getInstance().GetPlayer();
		if (!DataServicePlayer.IsPlayerLogin(player))
		{
			showLoginDialog();
		}
		else
		{
			requestGold(player);
		}
	}
}
