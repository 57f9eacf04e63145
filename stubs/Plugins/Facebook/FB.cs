// Stand-in for the Facebook SDK for Unity (a sign-in service): signs in only the test user a host or test sets; see README.md.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// The SDK's HttpMethod also has POST and DELETE; this one has only GET.
    /// </summary>
    public enum HttpMethod { GET }

    public static class FB
    {
        public class User
        {
            public string Id, Name, Gender, PictureUrl, Email;

            public User(string id, string name, string gender, string pictureUrl, string email = null)
            {
                Id = id; Name = name; Gender = gender; PictureUrl = pictureUrl; Email = email;
            }
        }

        // The account the sign-in page would accept; null: every login ends not logged in.
        public static User TestUser;

        private static User signedIn;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Calls onInitComplete before returning and never uses onHideUnity, where the SDK
        /// initializes asynchronously and calls back later.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// Only logs to the Unity console, where the SDK reports an app activation event to
        /// Facebook.
        /// </summary>
        public static void ActivateApp()
        {
            Debug.Log("FB: app activated");
        }

        /// <summary>
        /// No login dialog is shown and the permissions are only stored on the token, where the SDK
        /// asks the user to grant them.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            signedIn = TestUser;
            if (signedIn == null)
            {
                AccessToken.CurrentAccessToken = null;
                callback(new Result(null, true, "{\"cancelled\":true}"));
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken(signedIn.Id, new List<string>(permissions));
            callback(new Result(null, false, new JsonObject { ["user_id"] = signedIn.Id }.ToJsonString()));
        }

        public static void LogOut()
        {
            signedIn = null;
            AccessToken.CurrentAccessToken = null;
        }

        // Answers "/me?fields=a,b" with the signed-in user's id and the fields asked for.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            string[] parts = query.Split('?');
            if (!IsLoggedIn || parts[0].Trim('/') != "me")
            {
                callback(new Result(IsLoggedIn ? "Unsupported request: " + query : "An active access token must be used", false, null));
                return;
            }
            string fields = "name";
            if (parts.Length > 1)
            {
                foreach (string param in parts[1].Split('&'))
                {
                    if (param.StartsWith("fields="))
                    {
                        fields = Uri.UnescapeDataString(param.Substring(7));
                    }
                }
            }
            JsonObject json = new JsonObject { ["id"] = signedIn.Id };
            foreach (string field in fields.Split(','))
            {
                switch (field.Trim())
                {
                    case "id": break;
                    case "name": json["name"] = signedIn.Name; break;
                    case "gender": json["gender"] = signedIn.Gender; break;
                    case "email": if (signedIn.Email != null) json["email"] = signedIn.Email; break;
                    case "picture":
                    case "picture.data.url":
                        json["picture"] = new JsonObject { ["data"] = new JsonObject { ["url"] = signedIn.PictureUrl } };
                        break;
                    default:
                        callback(new Result("(#100) Tried accessing nonexisting field (" + field + ")", false, null));
                        return;
                }
            }
            callback(new Result(null, false, json.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })));
        }
    }
}
