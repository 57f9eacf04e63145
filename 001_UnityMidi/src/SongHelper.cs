/*
 * Forwards song unlock, unlocked-song and price requests to the network interface manager with the
 * caller's MonoBehaviour and callback. Requests without a login are dropped, and the callback is
 * never invoked.
 */
using UnityEngine;

public class SongHelper
{

	private static SongHelper mInstance;

	
	public SongHelper ()
	{
	}

	public static SongHelper getInstance()
	{
		if(mInstance == null)
		{
			mInstance = new SongHelper();
		}
		return mInstance;
	}

	
	
	/// <summary>
	/// Takes the token from the stored player. If the player is not logged in, it returns without
	/// logging.
	/// </summary>
	public void UnlockSong(MonoBehaviour context, string songName, SongOperationCallBack callback)
	{
		Player player = DataServicePlayer.getInstance().GetPlayer();
		if(DataServicePlayer.IsPlayerLogin(player))
		{
  			UnlockSong(context, player.token, songName, callback);
		}
	}

	public void UnlockSong(MonoBehaviour context, string token, string songName, SongOperationCallBack callback)
	{
		if (token == null) 
		{
  			Debug.Log("user not login");
			return;
		}

		NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
  		networkInterface.UnlockSong(context, token, songName, callback);    
	}

	public void GetUnlockSongs(MonoBehaviour context, int uid, SongOperationCallBack callback)
	{
		// Both 0 and -1 count as no user, so other ids, negative ones included, are sent.
		if (uid == 0 || uid == -1) 
		{
  			Debug.Log("user not login");
			return;
		}
		
		NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
  		networkInterface.GetUnlockSongs(context, uid, callback);    
	}

	/// <summary>
	/// Unlike the other methods, this one sends its request without any login check.
	/// </summary>
	public void GetSongPrice(MonoBehaviour context, string targetSong, SongOperationCallBack callback)
	{
		NetworkInterfaceManager networkInterface = NetworkInterfaceManager.getInstance();
  		networkInterface.GetSongPrice(context, targetSong, callback);    
	}
}
