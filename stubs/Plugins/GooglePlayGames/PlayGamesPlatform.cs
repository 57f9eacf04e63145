// Stand-in for the Google Play Games plug-in (a sign-in and achievement service): signs in at once, answers achievements.txt; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        public static bool DebugLogEnabled;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        /// <summary>
        /// The configuration argument is ignored, where the plug-in sets up its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static void Activate()
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
            Social.Active = instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        // Each line of achievements.txt (copied beside this assembly) is id|title|achievedDescription.
        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            List<IAchievementDescription> descriptions = new List<IAchievementDescription>();
            string path = Path.Combine(Path.GetDirectoryName(typeof(PlayGamesPlatform).Assembly.Location), "GooglePlayGames", "achievements.txt");
            if (user.authenticated && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('|');
                    if (parts.Length == 3 && !line.StartsWith("#"))
                    {
                        descriptions.Add(new PlayGamesAchievementDescription(parts[0], parts[1], parts[2]));
                    }
                }
            }
            if (DebugLogEnabled)
            {
                Debug.Log("PlayGamesPlatform: " + descriptions.Count + " achievement descriptions");
            }
            callback(descriptions.ToArray());
        }
    }

    internal class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        /// <summary>
        /// Succeeds at once with no sign-in flow, where the plug-in signs in through Google Play
        /// services and can report failure.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    internal class PlayGamesAchievementDescription : IAchievementDescription
    {
        public string id { get; private set; }
        public string title { get; private set; }
        public string achievedDescription { get; private set; }
        public Texture2D image { get { return null; } }

        public PlayGamesAchievementDescription(string id, string title, string achievedDescription)
        {
            this.id = id; this.title = title; this.achievedDescription = achievedDescription;
        }
    }
}
