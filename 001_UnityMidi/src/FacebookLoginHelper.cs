/*
 * Wraps the Facebook SDK to initialize it, log the user in with the public_profile read
 * permission, and then fetch name, gender, email and picture through the Graph API. The results
 * are turned into an SNSUserData. CallFBInit should run first. CallFBLogin stores the callback
 * that both result handlers later use. A successful login chains straight into the user-info
 * request, and only a successful user-info response reports success to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookLoginHelper{

	/// <summary>
	/// Prepended to the Facebook id so these accounts are marked by source; an id of "123" becomes
	/// "fb123".
	/// </summary>
	public const string FB_ACCOUNT_PREFIX = "fb";

	/// <summary>
	/// Set by CallFBLogin and read by both result handlers, so a newer login call replaces the
	/// caller that will be notified.
	/// </summary>
	SNSLoginCallBack mLoginCallback;

	public FacebookLoginHelper(){
		 
	}

	/// <summary>
	/// When the SDK is already initialized, only an app activation is recorded; otherwise
	/// activation happens later in OnInitComplete.
	/// </summary>
	public void CallFBInit()
	{
		if(!FB.IsInitialized){
			FB.Init(this.OnInitComplete, this.OnHideUnity);
		}
		else{
			FB.ActivateApp();
		}
	}

	public void CallFBLogin(SNSLoginCallBack loginCallback)
	{
		mLoginCallback = loginCallback;
		// The handler checks FB.IsLoggedIn rather than the result object to decide the outcome.
		FB.LogInWithReadPermissions (new List<string>() { "public_profile"}, this.HandleLoginResult);
	}

	public void CallFBLogout()
	{
		FB.LogOut();
	}

	private void OnInitComplete()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp ();
			if(AccessToken.CurrentAccessToken!=null)
				Debug.Log (AccessToken.CurrentAccessToken.ToString ());
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
		string message = string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn,FB.IsInitialized);
		Debug.Log(message);
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game shown: " + isGameShown);
	}

	/// <summary>
	/// A successful login does not notify the callback here; it waits for HandleUserInfoResult, so
	/// a failed profile request still ends in onSNSLoginFailed.
	/// </summary>
	protected void HandleLoginResult(IResult result)
	{
        if (FB.IsLoggedIn)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            Debug.Log(token.UserId);

            foreach (string perm in token.Permissions)
            {
				Debug.Log(perm);
            }
            Debug.Log("User login Success");
            CallFBRequestUserInfo();
        }
        else
        {
			Debug.Log("User login Error");
			mLoginCallback.onSNSLoginFailed();
        }

		
	}


	protected void CallFBRequestUserInfo()
	{
		FB.API("/me?fields=name,gender,email,picture", HttpMethod.GET, this.HandleUserInfoResult);
	}

	/// <summary>
	/// The null, error, cancelled and raw-body checks are tried in this order, and the first match
	/// decides the status. Only a non-empty raw body counts as success.
	/// </summary>
	protected void HandleUserInfoResult(IResult result)
	{
		bool isSuccess = false;
		SNSUserData snsUserData = new SNSUserData ();

		string status;
		if (result == null)
		{
			status = "Null Response\n";
			Debug.Log(status);
		}
		else if (!string.IsNullOrEmpty(result.Error))
		{
			status = "Error Response:\n" + result.Error;
		}
		else if (result.Cancelled)
		{
			status = "Cancelled Response:\n" + result.RawResult;
		}
		else if (!string.IsNullOrEmpty(result.RawResult))
		{
			isSuccess = true;
			bool decodeSuccess = false;
			Hashtable userItem = (Hashtable)JSON.JsonDecode(result.RawResult, ref decodeSuccess);

			// "male" maps to 1 and "female" to 0. Anything else maps to 2, including a missing
			// field, because string.Equals returns false for null.
			string gender = (string)userItem ["gender"];
			if(string.Equals(gender, "male")){
				snsUserData.gender = 1;
			}
			else if(string.Equals(gender, "female")){
				snsUserData.gender = 0;
			}
			else{
				snsUserData.gender = 2;
			}

			snsUserData.userName = (string)userItem ["name"];
			// The picture URL is nested as picture.data.url in the response.
			Hashtable photoData =  (Hashtable)userItem ["picture"];
			Hashtable data =  (Hashtable)photoData ["data"];
			snsUserData.photoUrl = (string)data["url"];
			snsUserData.userId = FB_ACCOUNT_PREFIX+ userItem ["id"];

			isSuccess = true;
			status = "Success Response:\n" + result.RawResult;
		}
		else
		{
			status = "Empty Response\n";
		}

		Debug.Log(status);

		// Exactly one of the two callbacks fires per user-info response.
		if(isSuccess){
			mLoginCallback.onSNSLoginSuccess(snsUserData);
		}
		else{
			mLoginCallback.onSNSLoginFailed();
		}
	}
}
