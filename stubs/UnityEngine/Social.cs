// Stand-in for Unity's Social API and its platform interfaces (UnityEngine.dll): see README.md.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        // A plug-in sets its platform here; until then (or after null) no one is signed in.
        public static ISocialPlatform Active
        {
            get => active ?? (active = new NoPlatform());
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) =>
            Active.LoadAchievementDescriptions(callback);

        sealed class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public void Authenticate(Action<bool> callback) => callback(false);
            public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback(new IAchievementDescription[0]);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
    }

    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
        string achievedDescription { get; }
        Texture2D image { get; }
    }

    public interface IAchievement { }
}
