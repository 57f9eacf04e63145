/*
 * Client for a game server's HTTP API covering account registration and login, social-account
 * binding, gold, song unlocks, achievements, levels, rewards and MIDI unlocking. Each public
 * method gathers its inputs, often from the player returned by DataServicePlayer, and starts a
 * coroutine on the MonoBehaviour the caller passes in. That coroutine sends a GET with a query
 * string or a form POST to HOST plus an endpoint path. It then decodes the JSON reply into a
 * Hashtable and reports a status code and values to a callback. Most handlers also write token,
 * uid, coins and flags into the shared cached player mLocalUser. Transport failures and unparsable
 * replies become FAILED, code 200 is success, and other replies forward their "err" field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Single shared instance reached through getInstance; all requests and the cached player live on
/// it.
/// </summary>
public class NetworkInterfaceManager
{
	//cache user data after login/register
	private Player mLocalUser;

	/// <summary>
	/// Created on the first getInstance call and kept for the rest of the run.
	/// </summary>
	private static NetworkInterfaceManager mInstance;

	/// <summary>
	/// Compared with the reply's "code" field; 200 is the success value every handler checks, and
	/// getSongPriceRequest also accepts 211.
	/// </summary>
	public const int SUCCESS = 200;
	public const int SONG_ALREADY_UNLOCK_SUCCESS = 211;
	/// <summary>
	/// Produced locally rather than by the server: network failures, JSON parse failures and
	/// missing "last_gold" or "err" fields all report 500.
	/// </summary>
	public const int FAILED = 500;
	/// <summary>
	/// Reported only by songRewardRequest, for a transport failure, so its callers can tell that
	/// case apart from a bad reply.
	/// </summary>
	public const int NETWORK_ERROR = 505;
	public const int PASSWORD_ERROR = 102;
	public const int SERVER_ERROR = 104;
	public const int NO_USER_ID = 111;
	public const int EXIST_MORE_ACCOUNT = 114;
	public const int INVALID_TOKEN = 115;
	public const int USERNAME_IS_NOT_EXIST = 116;
	public const int USERNAME_IS_EXIST = 120;
	public const int IS_NOT_FRIEND = 121;
	public const int HAD_ADDFRIEND = 122;
	public const int GOLD_NOT_ENOUGH = 140;
	public const int INVALIDATE_RECIPTE = 143;
	public const int ACCOUNT_IS_LOCKED = 148;
	public const int SONG_NOT_EXIST = 101;
	public const int SONG_ALREADY_UNLOCKED = 103;
	public const int ACCOUNT_IN_USING = 113;
	/// <summary>
	/// Produced locally by watchVideoRewardRequest when the server says no gold was granted for the
	/// video.
	/// </summary>
	public const int VIDEO_BONUS_OUT = 555;


	/// <summary>
	/// Endpoint paths below are appended straight after this base with no separator, so the base
	/// ends with a slash.
	/// </summary>
	public const string HOST = "http://game-api.example:3001/";
	public const string API_UserRegistUrl = "regist";
	public const string API_UserLoginUrl = "login";
	public const string API_SNSLoginUrl = "login_fb";
	public const string API_VisitorUserLoginUrl = "login_imei";
	public const string API_GET_GOLD = "gold/getGoldData";
	public const string API_SPEND_GOLD = "gold/donotcallthisConsumeGold";
	public const string API_RECHARGE_APPSTORE = "gold/recharge_iOS";
	public const string API_RECHARGE_GOOGLEPLAY = "gold/recharge_GooglePlay";
	public const string API_UNLOCK_SONG = "song/unlockSong";
	public const string API_SONG_PRICE = "song/getSongPrice";
	public const string API_GET_UNLOCK_SONGS = "song/getUnlockSongs";
	public const string API_GET_SONG_PRODUCTS = "gold/getSongProducts";
	public const string API_BIND_SNS_USER = "user/bind_fbid";
	public const string API_UNLOCK_ACHIEVE = "achievement/unlockAchievement";
	public const string API_LEVEL_UP = "user/level_upgrade";
	public const string API_UNCLOCK_MIDI = "user/unlockMidi";
	public const string API_SET_FIRSTCHARGE = "user/setFirstCharge";
	public const string API_CHECK_UNLOCK_MIDI = "user/isUnlockMidi";
	public const string API_SONG_REWARD = "song/getSongsReward";
	public const string API_VIDEO_REWARD = "gold/adGetGold";

	/// <summary>
	/// These values are sent as the "type" parameter and also serve as key names: "username" is the
	/// form and reply key for the user name, "imei" the reply key for the device id.
	/// </summary>
	public const string REGIST_TYPE_USERNAME = "username";
	public const string REGIST_TYPE_SNS_ACCOUNT = "fb";
	public const string REGIST_TYPE_GUEST = "imei";

	/// <summary>
	/// Lazy creation on first use; later calls return the same object.
	/// </summary>
	public static NetworkInterfaceManager getInstance()
	{
		if (mInstance == null)
		{
			mInstance = new NetworkInterfaceManager();
		}
		return mInstance;
	}

	#region REGISTER

	/// <summary>
	/// Builds the registration form entirely from mLocalUser, so UserNameRegister must fill
	/// userName, password, gender and loginType before starting it.
	/// </summary>
	IEnumerator registerHttpRequest(string loginType, LoginResponseCallBack callback)
	{
		Debug.Log("Start Register on Local Server Now");

		WWWForm form = new WWWForm();
		form.AddField("type", mLocalUser.loginType);
		form.AddField(REGIST_TYPE_USERNAME, mLocalUser.userName);
		// The nickname field is sent with the same value as the user name.
		form.AddField("nickname", mLocalUser.userName);
		form.AddField("password", mLocalUser.password);
		form.AddField("sex", mLocalUser.gender);
		string uri = HOST + API_UserRegistUrl;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		// The coroutine suspends here until the request finishes; nothing after this line runs
		// before the reply or a failure arrives.
		yield return request.Send();
		// isError reports transport-level failures such as no connection; a reply with any HTTP
		// status falls through to JSON parsing.
		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			// JsonDecode sets result to false when the text is not valid JSON, which is checked
			// before any field is read.
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, null);
			}
			else
			{
				// The "code" field picks the branch: 200 copies reply fields into the cache,
				// anything else forwards the reply's "err" value as the status.
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					// Each field is copied only when present, so fields absent from the reply keep
					// their previous cached values.
					if (parsedData.Contains("token"))
					{
						mLocalUser.token = (string)parsedData["token"];
					}
					if (parsedData.Contains("uid"))
					{
						mLocalUser.uid = (int)parsedData["uid"];
					}
					if (parsedData.Contains(REGIST_TYPE_GUEST))
					{
						mLocalUser.imei = (string)parsedData[REGIST_TYPE_GUEST];
					}
					if (parsedData.Contains("coinsCount"))
					{
						int coin = (int)parsedData["coinsCount"];
						// -1 means the server sent no usable coin count; for example a cached 50
						// with a reply of -1 stays 50.
						if (coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
					}
					if (parsedData.Contains("sex"))
					{
						// "sex" arrives as a string: "0" maps to 0 and any other string maps to 1,
						// so "1" and "2" both become 1.
						if ((string)parsedData["sex"] == "0")
						{
							mLocalUser.gender = 0;
						}
						else
						{
							mLocalUser.gender = 1;
						}
					}
					// The callback receives the cached player itself, not a copy made here.
					callback.responseData((int)parsedData["code"], mLocalUser);
				}
				else
				{
					// On a non-success code the "err" value becomes the status and the player
					// argument is null.
					int erro = (int)parsedData["err"];
					callback.responseData(erro, null);
				}
			}
		}
	}

	/// <summary>
	/// Null name or password returns at once without starting a request or calling the callback.
	/// </summary>
	public void UserNameRegister(MonoBehaviour context, string userName, string password, int gender, LoginResponseCallBack callback)
	{
		if (userName == null || password == null)
		{
			return;
		}

		// Overwrites fields on the player held by DataServicePlayer and caches it; isVip is reset
		// to false for a new account.
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		mLocalUser.loginType = REGIST_TYPE_USERNAME;
		mLocalUser.userName = userName;
		mLocalUser.password = password;
		mLocalUser.gender = gender;
		mLocalUser.isVip = false;

		context.StartCoroutine(registerHttpRequest(REGIST_TYPE_USERNAME, callback));
	}

	/// <summary>
	/// Guest registration sends only the type in the query string; the server supplies the user
	/// name, which this handler copies from the "username" key.
	/// </summary>
	IEnumerator guestRegisterHttpRequest(string loginType, LoginResponseCallBack callback)
	{
		Debug.Log("Start Register on Local Server Now");

		// mLocalUser.loginType is already "imei" here because GuestRegister sets it before
		// starting this coroutine.
		string uri = HOST + API_UserRegistUrl + "?type=" + mLocalUser.loginType;
		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();
		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					if (parsedData.Contains("token"))
					{
						mLocalUser.token = (string)parsedData["token"];
					}
					if (parsedData.Contains("uid"))
					{
						mLocalUser.uid = (int)parsedData["uid"];
					}
					if (parsedData.Contains(REGIST_TYPE_GUEST))
					{
						mLocalUser.imei = (string)parsedData[REGIST_TYPE_GUEST];
					}
					if (parsedData.Contains("coinsCount"))
					{
						int coin = (int)parsedData["coinsCount"];
						if (coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
					}
					// Only this registration path reads a user name from the reply, since guests
					// do not choose one.
					if (parsedData.Contains(REGIST_TYPE_USERNAME))
					{
						mLocalUser.userName = (string)parsedData[REGIST_TYPE_USERNAME];
					}
					if (parsedData.Contains("sex"))
					{
						if ((string)parsedData["sex"] == "0")
						{
							mLocalUser.gender = 0;
						}
						else
						{
							mLocalUser.gender = 1;
						}
					}
					callback.responseData((int)parsedData["code"], mLocalUser);
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.responseData(erro, null);
				}
			}
		}
	}

	/// <summary>
	/// Marks the cached player as a guest, then starts the GET-based registration.
	/// </summary>
	public void GuestRegister(MonoBehaviour context, LoginResponseCallBack callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		mLocalUser.loginType = REGIST_TYPE_GUEST;
		context.StartCoroutine(guestRegisterHttpRequest(REGIST_TYPE_USERNAME, callback));
	}

	#endregion

	#region LOGIN

	/// <summary>
	/// Posts the cached name and password; on success it copies, besides the registration fields,
	/// the level, MIDI unlock flag and first-charge flag.
	/// </summary>
	IEnumerator LoginHttpRequest(string loginType, LoginResponseCallBack callback)
	{
		Debug.Log("Start Login on Local Server Now");

		WWWForm form = new WWWForm();
		form.AddField(REGIST_TYPE_USERNAME, mLocalUser.userName);
		form.AddField("password", mLocalUser.password);
		string uri = HOST + API_UserLoginUrl;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);

		yield return request.Send();
		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{
					if (parsedData.Contains("token"))
					{
						mLocalUser.token = (string)parsedData["token"];
					}
					if (parsedData.Contains("uid"))
					{
						mLocalUser.uid = (int)parsedData["uid"];
					}
					if (parsedData.Contains(REGIST_TYPE_GUEST))
					{
						mLocalUser.imei = (string)parsedData[REGIST_TYPE_GUEST];
					}
					if (parsedData.Contains("coinsCount"))
					{
						int coin = (int)parsedData["coinsCount"];
						if (coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
					}
					// The level also sets exp, taken from GoldCoinByStar.TevList at the index
					// equal to the new level.
					if (parsedData.Contains("user_level"))
					{
						mLocalUser.level = (int)parsedData["user_level"];
						mLocalUser.exp = GoldCoinByStar.TevList[mLocalUser.level];
					}
					if (parsedData.Contains("midiUnlock"))
					{
						// Only the value 1 sets the flag; 0 or any other number clears it.
						mLocalUser.midiUnlock = (int)parsedData["midiUnlock"] == 1;
					}
					if (parsedData.Contains("first_charge"))
					{
						mLocalUser.firstCharge = (int)parsedData["first_charge"] == 1;
					}
					if (parsedData.Contains("sex"))
					{
						if ((string)parsedData["sex"] == "0")
						{
							mLocalUser.gender = 0;
						}
						else
						{
							mLocalUser.gender = 1;
						}
					}
					callback.responseData((int)parsedData["code"], mLocalUser);
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.responseData(erro, null);
				}
			}
		}
	}

	/// <summary>
	/// Null name or password returns without a request or callback; otherwise the cached player
	/// gets the credentials that LoginHttpRequest posts.
	/// </summary>
	public void UserNameLogin(MonoBehaviour context, string userName, string password, LoginResponseCallBack callback)
	{
		if (userName == null || password == null)
		{
			return;
		}

		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		mLocalUser.loginType = REGIST_TYPE_USERNAME;
		mLocalUser.userName = userName;
		mLocalUser.password = password;
		context.StartCoroutine(LoginHttpRequest(REGIST_TYPE_USERNAME, callback));
	}

	/// <summary>
	/// Copies the social profile (name, id, gender, photo URL) onto the cached player; the GET
	/// query in loginSNSHttpRequest is built from these fields.
	/// </summary>
	public void SNSAccountLogin(MonoBehaviour context, SNSUserData userData, LoginResponseCallBack callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		mLocalUser.loginType = REGIST_TYPE_SNS_ACCOUNT;
		mLocalUser.userName = userData.userName;
		mLocalUser.fbid = userData.userId;
		mLocalUser.gender = userData.gender;
		mLocalUser.avatarUrl = userData.photoUrl;
		mLocalUser.isVip = false;

		context.StartCoroutine(loginSNSHttpRequest(REGIST_TYPE_SNS_ACCOUNT, callback));
	}

	IEnumerator loginSNSHttpRequest(string loginType, LoginResponseCallBack callback)
	{
		Debug.Log("Start Login Local Server Now");

		// Name, nickname and image URL are URL-escaped because they may hold spaces or reserved
		// characters; fbid and sex are appended as they are.
		string uri = HOST + API_SNSLoginUrl + "?type=" + mLocalUser.loginType +
					"&name=" + UnityWebRequest.EscapeURL(mLocalUser.userName) + "&fbid=" + mLocalUser.fbid + "&nickname=" + UnityWebRequest.EscapeURL(mLocalUser.userName) +
					"&sex=" + mLocalUser.gender + "&image=" + UnityWebRequest.EscapeURL(mLocalUser.avatarUrl);
		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{
					// Reply handling matches LoginHttpRequest field for field.
					if (parsedData.Contains("token"))
					{
						mLocalUser.token = (string)parsedData["token"];
					}
					if (parsedData.Contains("uid"))
					{
						mLocalUser.uid = (int)parsedData["uid"];
					}
					if (parsedData.Contains(REGIST_TYPE_GUEST))
					{
						mLocalUser.imei = (string)parsedData[REGIST_TYPE_GUEST];
					}
					if (parsedData.Contains("coinsCount"))
					{
						int coin = (int)parsedData["coinsCount"];
						if (coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
					}
					if (parsedData.Contains("user_level"))
					{
						mLocalUser.level = (int)parsedData["user_level"];
						mLocalUser.exp = GoldCoinByStar.TevList[mLocalUser.level];
					}
					if (parsedData.Contains("midiUnlock"))
					{
						mLocalUser.midiUnlock = (int)parsedData["midiUnlock"] == 1;
					}
					if (parsedData.Contains("first_charge"))
					{
						mLocalUser.firstCharge = (int)parsedData["first_charge"] == 1;
					}
					if (parsedData.Contains("sex"))
					{
						if ((string)parsedData["sex"] == "0")
						{
							mLocalUser.gender = 0;
						}
						else
						{
							mLocalUser.gender = 1;
						}
					}
					callback.responseData((int)parsedData["code"], mLocalUser);
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.responseData(erro, null);
				}
			}

		}
	}
	#endregion

	/**
	 * bind sns account to username in Server
	 * **/
	public void UserAccountBind(MonoBehaviour context, string fbid, string userName, LoginResponseCallBack callback)
	{
		// Uses the uid of the player from DataServicePlayer; the fbid and user name come from the
		// caller.
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		context.StartCoroutine(bindSNSHttpRequest(fbid, userName, mLocalUser.uid, callback));
	}

	/// <summary>
	/// Posts fbid, user name and uid; only a 200 reply switches the cached player to the social
	/// login type with the new name and fbid.
	/// </summary>
	IEnumerator bindSNSHttpRequest(string fbid, string username, int uid, LoginResponseCallBack callback)
	{
		Debug.Log("Start Bind sns account Now");

		WWWForm form = new WWWForm();
		form.AddField("fbid", fbid);
		form.AddField(REGIST_TYPE_USERNAME, username);
		form.AddField("uid", uid);
		string uri = HOST + API_BIND_SNS_USER;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{
					mLocalUser.loginType = REGIST_TYPE_SNS_ACCOUNT;
					mLocalUser.userName = username;
					mLocalUser.fbid = fbid;

					callback.responseData((int)parsedData["code"], mLocalUser);
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.responseData(erro, null);
				}
			}
		}
	}

	#region GoldOperation
	/// <summary>
	/// The uid is passed explicitly, so this works before any login; the cached player is updated
	/// only if one is already cached.
	/// </summary>
	public void GetGoldNum(MonoBehaviour context, int uid, GoldOperationCallBack callback)
	{
		context.StartCoroutine(getGoldNumHttpRequest(uid, callback));
	}

	IEnumerator getGoldNumHttpRequest(int uid, GoldOperationCallBack callback)
	{
		Debug.Log("Start getGoldNumHttpRequest");

		string uri = HOST + API_GET_GOLD + "?uid=" + uid;
		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.goldResponseData(FAILED, -1);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.goldResponseData(FAILED, -1);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					// A 200 reply without "last_gold" is still reported as FAILED with -1.
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						// A coin value of -1 is not written to the cache but is still passed to
						// the callback.
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
						callback.goldResponseData((int)parsedData["code"], coin);
					}
					else
					{
						callback.goldResponseData(FAILED, -1);
					}
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.goldResponseData(erro, -1);
				}
			}
		}
	}

	/// <summary>
	/// Sends uid and gold_num as query parameters to API_SPEND_GOLD; the reply is handled like
	/// getGoldNumHttpRequest.
	/// </summary>
	public void SpendGoldNum(MonoBehaviour context, int uid, int spendCount, GoldOperationCallBack callback)
	{
		context.StartCoroutine(spendGoldNumHttpRequest(uid, spendCount, callback));
	}

	IEnumerator spendGoldNumHttpRequest(int uid, int spendCount, GoldOperationCallBack callback)
	{
		Debug.Log("Start getGoldNumHttpRequest");

		string uri = HOST + API_SPEND_GOLD + "?uid=" + uid + "&gold_num=" + spendCount;
		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.goldResponseData(FAILED, -1);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.goldResponseData(FAILED, -1);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
						// Reports the server's remaining gold, for example 120 left after spending
						// 30 from 150, and copies it into the cache unless it is -1.
						callback.goldResponseData(status, coin);
					}
					else
					{
						callback.goldResponseData(FAILED, -1);
					}
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.goldResponseData(erro, -1);
				}
			}
		}
	}

	public void RechargeGold(MonoBehaviour context, int uid, string receipt, string pay_client, string transactionID, string productID, GoldOperationCallBack callback)
	{
		context.StartCoroutine(rechargeGold(uid, receipt, pay_client, transactionID, productID, callback));
	}

	/// <summary>
	/// The receipt is decoded twice: the outer JSON holds a "Payload" string, which is itself JSON
	/// carrying the purchase data under "json" and its "signature".
	/// </summary>
	IEnumerator rechargeGold(int uid, string receipt, string pay_client, string transactionID, string productID, GoldOperationCallBack callback)
	{
		Debug.Log("Start rechargeGold");

		bool parseResult = false;
		Hashtable receiptTable = (Hashtable)JSON.JsonDecode(receipt, ref parseResult);
		if (!parseResult)
		{
			Debug.LogWarning("Could not parse JSON response!");
			callback.goldResponseData(FAILED, -1);
			// Ends the coroutine after reporting FAILED, so no recharge request is sent for an
			// unreadable receipt.
			yield break;
		}
		string payload = (string)receiptTable["Payload"];

		Hashtable payloadTable = (Hashtable)JSON.JsonDecode(payload, ref parseResult);
		if (!parseResult)
		{
			Debug.LogWarning("Could not parse JSON response!");
			callback.goldResponseData(FAILED, -1);
			yield break;
		}

		string purchaseData = (string)payloadTable["json"];
		string signature = (string)payloadTable["signature"];
		Debug.Log("purchaseData is : " + purchaseData);
		Debug.Log("signature is : " + signature);

		// The request always goes to the Google Play recharge endpoint, carrying uid, purchase
		// data, signature, transaction id and product id.
		string uri = HOST + API_RECHARGE_GOOGLEPLAY;
		WWWForm body = new WWWForm();
		body.AddField("uid", uid);
		body.AddField("signdata", purchaseData);
		body.AddField("signature", signature);
		body.AddField("transaction_id", transactionID);
		body.AddField("product_id", productID);

		using UnityWebRequest request = UnityWebRequest.Post(uri, body);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.goldResponseData(FAILED, -1);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.goldResponseData(FAILED, -1);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}
						// On success the callback gets the new gold total, which is also cached
						// unless it is -1.
						callback.goldResponseData(status, coin);
					}
					else
					{
						callback.goldResponseData(FAILED, -1);
					}
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.goldResponseData(erro, -1);
				}
			}
		}
	}
	#endregion

	#region SONGOPERATION
	/// <summary>
	/// With no player from DataServicePlayer, nothing is sent and the callback is never called.
	/// </summary>
	public void GetSongPrice(MonoBehaviour context, string targetSong, SongOperationCallBack callback)
	{
		Player player = DataServicePlayer.getInstance().GetPlayer();
		if (player != null)
		{
			context.StartCoroutine(getSongPriceRequest(player.uid, targetSong, callback));
		}
	}

	/// <summary>
	/// Every outcome passes the status, current gold, price and song name to the callback; failures
	/// before a parsed reply use -1 for the numbers and null for the name.
	/// </summary>
	IEnumerator getSongPriceRequest(int uid, string targetSong, SongOperationCallBack callback)
	{
		Debug.Log("get song Price Now");

		string uri = HOST + API_SONG_PRICE + "?&uid=" + uid + "&song_name=" + UnityWebRequest.EscapeURL(targetSong);
		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, -1, -1, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, -1, -1, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				// Loads the player when no earlier call has cached one, so the gold value reported
				// below always comes from the cache, not from this reply.
				if (mLocalUser == null)
				{
					mLocalUser = DataServicePlayer.getInstance().GetPlayer();
				}
				int last_gold = mLocalUser.coinsCount;
				if (status == SUCCESS)
				{
					callback.responseData((int)parsedData["code"], last_gold, (int)parsedData["price"], (string)parsedData["song_name"]);
				}
				else if (status == SONG_ALREADY_UNLOCK_SUCCESS)
				{
					// Code 211 is reported with the same price and song name fields as success.
					callback.responseData(status, last_gold, (int)parsedData["price"], (string)parsedData["song_name"]);
				}
				else
				{
					int erro = (int)parsedData["err"];
					// Error replies report a fixed price of 1000 and a null song name, with the
					// cached gold count.
					callback.responseData(erro, last_gold, 1000, null);
				}
			}
		}
	}

	/// <summary>
	/// The caller supplies the token directly; the cached player is not consulted or updated by
	/// this request.
	/// </summary>
	public void UnlockSong(MonoBehaviour context, string token, string targetSong, SongOperationCallBack callback)
	{
		context.StartCoroutine(unlockSongRequest(token, targetSong, callback));
	}

	IEnumerator unlockSongRequest(string token, string targetSong, SongOperationCallBack callback)
	{
		Debug.Log("unlock song Server Now");

		WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("song_name", targetSong);
		string uri = HOST + API_UNLOCK_SONG;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, -1, -1, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, -1, -1, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				
				if (status == SUCCESS)
				{					
					// On success "last_gold" is passed to the callback but not written into
					// mLocalUser.
					callback.responseData((int)parsedData["code"], (int)parsedData["last_gold"], -1, (string)parsedData["song_name"]);
				}
				else
				{
					int erro = (int)parsedData["err"];
					// Failure replies return the requested song name so the caller can tell which
					// unlock failed.
					callback.responseData(erro, -1, -1, targetSong);
				}
			}
		}
	}

	public void GetUnlockSongs(MonoBehaviour context, int uid, SongOperationCallBack callback)
	{
		context.StartCoroutine(getUnlockSongs(uid, callback));
	}

	/// <summary>
	/// On success the whole raw reply text is passed in the string argument when "songs_list"
	/// exists, leaving parsing of the list to the callback.
	/// </summary>
	IEnumerator getUnlockSongs(int uid, SongOperationCallBack callback)
	{
		Debug.Log("get unlock songs Server Now");

		string uri = HOST + API_GET_UNLOCK_SONGS + "?uid=" + uid;
		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.responseData(FAILED, -1, -1, null);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.responseData(FAILED, -1, -1, null);
			}
			else
			{
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{
					if (parsedData.Contains("songs_list"))
					{
						callback.responseData(SUCCESS, -1, -1, request.downloadHandler.text);
					}
					else
					{
						callback.responseData(SUCCESS, -1, -1, null);
					}
				}
				else
				{
					int erro = (int)parsedData["err"];
					callback.responseData(erro, -1, -1, null);
				}
			}
		}
	}
	#endregion

	#region AchieveOperation
	public void UnlockAchievement(MonoBehaviour context, string achievementId, GoldOperationCallBack callback)
	{
		// The token comes from the player in DataServicePlayer, which is also cached for the reply
		// handler.
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		context.StartCoroutine(unlockAchievementRequest(mLocalUser.token, achievementId, callback));
	}

	IEnumerator unlockAchievementRequest(string token, string achievementId, GoldOperationCallBack callback)
	{
		Debug.Log("unlock achievement Server Now");

		WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("achievementId", achievementId);

		string uri = HOST + API_UNLOCK_ACHIEVE;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.goldResponseData(FAILED, -1);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.goldResponseData(FAILED, -1);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}					
					}
					// Reports the cached coin count, which equals "last_gold" when that field is
					// present and not -1.
					callback.goldResponseData(status, mLocalUser.coinsCount);
				}
				else
				{
					// A failure reply without "err" is reported as FAILED.
					int erro = FAILED;
					if (parsedData.Contains("err"))
					{
						erro = (int)parsedData["err"];
					}
					callback.goldResponseData(erro, -1);
				}
			}
		}
	}
	#endregion

	#region LEVELOPERATION
	/// <summary>
	/// Caches the current player and sends its token with the new level number.
	/// </summary>
	public void LevelUp(MonoBehaviour context, int newLevel, LevelUpCallBack callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		context.StartCoroutine(levelUpRequest(mLocalUser.token, newLevel, callback));
	}

	IEnumerator levelUpRequest(string token, int newLevel, LevelUpCallBack callback)
	{
		Debug.Log("levelUpRequest Server Now");

		WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("level", newLevel);

		string uri = HOST + API_LEVEL_UP;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			// The third callback argument is the level-up bonus; failures report 0.
			callback.goldResponseData(FAILED, -1, 0);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.goldResponseData(FAILED, -1, 0);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{															
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						// Gold from this reply is accepted only if it is higher than the cached
						// count: with 300 cached, 250 is ignored and 400 replaces it.
						if (mLocalUser != null && coin != -1 && coin > mLocalUser.coinsCount)
						{
							mLocalUser.coinsCount = coin;
						}					
					}
					// Bonus gold for the level-up, 0 when the reply has no "level_up_gold".
					int bonus = 0;
					if (parsedData.Contains("level_up_gold"))
					{
						bonus = (int)parsedData["level_up_gold"];
					}
					callback.goldResponseData(status, mLocalUser.coinsCount, bonus);
				}
				else
				{
					int erro = FAILED;
					if (parsedData.Contains("err"))
					{
						erro = (int)parsedData["err"];
					}
					callback.goldResponseData(erro, -1, 0);
				}
			}
		}
	}

	#endregion

	#region SongBonusOperation
	/// <summary>
	/// Sends the token with the song name, its level and the new star count so the server can
	/// compute the reward.
	/// </summary>
	public void SongReward(MonoBehaviour context, string songName, int level, int newStar, SongBonusCallBack callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		context.StartCoroutine(songRewardRequest(mLocalUser.token, songName, level, newStar, callback));
	}

	IEnumerator songRewardRequest(string token, string songName, int level, int newStar, SongBonusCallBack callback)
	{
		Debug.Log("songRewardRequest Server Now");

		WWWForm form = new WWWForm();
		form.AddField("token", token);
		form.AddField("song_name", songName);
		form.AddField("song_level", level);
		form.AddField("song_stars", newStar);

		string uri = HOST + API_SONG_REWARD;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			// Transport failure reports NETWORK_ERROR here, while a parse failure still reports
			// FAILED.
			callback.goldResponseData(NETWORK_ERROR, -1, 0);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.goldResponseData(FAILED, -1, 0);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{					
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}					
					}
					// The reward amount from "song_bonus", 0 when absent; the updated total is
					// read from the cache after "last_gold" is applied.
					int bonus = 0;
					if (parsedData.Contains("song_bonus"))
					{
						bonus = (int)parsedData["song_bonus"];
					}
					callback.goldResponseData(status, mLocalUser.coinsCount, bonus);
				}
				else
				{
					int erro = FAILED;
					if (parsedData.Contains("err"))
					{
						erro = (int)parsedData["err"];
					}
					callback.goldResponseData(erro, -1, 0);
				}
			}
		}
	}

	#endregion

	#region watchVideoBonus

	/// <summary>
	/// Caches the current player and posts only its token to claim gold for a watched video.
	/// </summary>
	public void WatchVideoReward(MonoBehaviour context, RewardVideoCallback callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		context.StartCoroutine(watchVideoRewardRequest(mLocalUser.token, callback));
	}

	IEnumerator watchVideoRewardRequest(string token, RewardVideoCallback callback)
	{
		Debug.Log("watchVideoRewardRequest Server Now");

		WWWForm form = new WWWForm();
		form.AddField("token", token);

		string uri = HOST + API_VIDEO_REWARD;
		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.rewardVideoResponseData(FAILED, -1, -1);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.rewardVideoResponseData(FAILED, -1, -1);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{				
					// When the server says no gold was granted, VIDEO_BONUS_OUT is reported with
					// the cached gold and 0, and the coroutine ends before "last_gold" is read.
					if (parsedData.Contains("is_getGold"))
					{
						bool isGetGold = (bool)parsedData["is_getGold"];
						if (!isGetGold)
						{
							callback.rewardVideoResponseData(VIDEO_BONUS_OUT, mLocalUser.coinsCount, 0);
							yield break;
						}
					}
					if (parsedData.Contains("last_gold"))
					{
						int coin = (int)parsedData["last_gold"];
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}					
					}
					// Number of rewarded videos reported by the server in "count", 0 when absent;
					// failures report -1.
					int leftTimes = 0;
					if (parsedData.Contains("count"))
					{
						leftTimes = (int)parsedData["count"];
					}
					callback.rewardVideoResponseData(status, mLocalUser.coinsCount, leftTimes);
				}
				else
				{
					int erro = FAILED;
					if (parsedData.Contains("err"))
					{
						erro = (int)parsedData["err"];
					}
					callback.rewardVideoResponseData(erro, -1, -1);
				}
			}
		}
	}
	#endregion

	#region BuySongOperation

	/// <summary>
	/// Caches the current player before the request, since the reply handler reads its coin count.
	/// </summary>
	public void UnlockMIDI(MonoBehaviour context, int uid, BuyOperationCallBack callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		context.StartCoroutine(unlockMIDIRequest(uid, callback));
	}

	IEnumerator unlockMIDIRequest(int uid, BuyOperationCallBack callback)
	{
		Debug.Log("unlockMIDIRequest Server Now");

		// The uid is sent as a query parameter on a GET; the token is not used here.
		string uri = HOST + API_UNCLOCK_MIDI + "?uid=" + uid;

		using UnityWebRequest request = UnityWebRequest.Get(uri);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			callback.buyResponseData(FAILED, "midi_func", -1, false);
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				callback.buyResponseData(FAILED, "midi_func", -1, false);
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (status == SUCCESS)
				{				
					// Defaults used when the reply omits fields: not unlocked, and the cached coin
					// count.
					bool isSuccess = false;
					int coin = mLocalUser.coinsCount;
					if (parsedData.Contains("unlocked"))
					{
						// Only "unlocked" equal to 1 counts as unlocked, and the result is copied
						// into the cached player's midiUnlock flag.
						isSuccess = (int)parsedData["unlocked"] == 1;
						if (mLocalUser != null)
						{
							mLocalUser.midiUnlock = isSuccess;
						}
					}
					if (parsedData.Contains("last_gold"))
					{
						coin = (int)parsedData["last_gold"];
						if (mLocalUser != null && coin != -1)
						{
							mLocalUser.coinsCount = coin;
						}					
					}
					// The "midi_func" tag names the purchased item, so one BuyOperationCallBack
					// can tell MIDI unlocks apart from "first_charge" replies.
					callback.buyResponseData(status, "midi_func", coin, isSuccess);
				}
				else
				{
					int erro = FAILED;
					if (parsedData.Contains("err"))
					{
						erro = (int)parsedData["err"];
					}
					callback.buyResponseData(erro, "midi_func", -1, false);
				}
			}
		}
	}

	/// <summary>
	/// Returns without a request or callback when DataServicePlayer has no player.
	/// </summary>
	public void SetFirstRecharged(MonoBehaviour context, BuyOperationCallBack callback)
	{
		mLocalUser = DataServicePlayer.getInstance().GetPlayer();
		if (mLocalUser == null)
		{
			return;
		}
		context.StartCoroutine(setFirstRecharged(mLocalUser.token, callback));
	}

	IEnumerator setFirstRecharged(string token, BuyOperationCallBack callback)
	{
		Debug.Log("setFirstRecharged on Server Now");

		WWWForm form = new WWWForm();
		form.AddField("token", token);

		string uri = HOST + API_SET_FIRSTCHARGE;

		using UnityWebRequest request = UnityWebRequest.Post(uri, form);
		yield return request.Send();

		if (request.isError)
		{
			Debug.Log(request.error);
			// The callback is optional here; every report is skipped when it is null.
			if (callback != null)
			{
				callback.buyResponseData(FAILED, "first_charge", -1, false);
			}
		}
		else
		{
			Debug.Log(request.downloadHandler.text);
			bool result = false;
			Hashtable parsedData = (Hashtable)JSON.JsonDecode(request.downloadHandler.text, ref result);
			if (!result)
			{
				Debug.LogWarning("Could not parse JSON response!");
				if (callback != null)
				{
					callback.buyResponseData(FAILED, "first_charge", -1, false);
				}
			}
			else
			{				
				int status = (int)parsedData["code"];
				Debug.Log("status: " + parsedData["code"]);
				if (callback != null)
				{
					// Any parsed reply is reported with the success flag true and the server's
					// code unchanged, so callers must check the status themselves; the cached
					// firstCharge flag is not changed here.
					callback.buyResponseData(status, "first_charge", -1, true);
				}
			}
		}
	}
	#endregion
}
