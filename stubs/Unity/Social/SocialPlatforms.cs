// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms), the sign-in behind the game's GPGSManager:
// a local player named "Player" who signs in at once. Only the members GPGSManager calls.
using System;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>A player's public profile.</summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    /// <summary>The player on this device.</summary>
    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    /// <summary>The local player: "Player", signed in as soon as Authenticate is called, with a blank placeholder portrait.</summary>
    public class LocalUser : ILocalUser
    {
        private bool m_Authenticated;

        public string userName
        {
            get { return "Player"; }
        }

        /// <summary>The player id (GPGSManager reads it only once signed in).</summary>
        public string id
        {
            get { return "local-player"; }
        }

        /// <summary>The portrait: a blank 128x128 placeholder (missing art; the size is chosen).</summary>
        public Texture2D image
        {
            get { return new Texture2D(128, 128); }
        }

        public bool authenticated
        {
            get { return m_Authenticated; }
        }

        /// <summary>Signs in and reports success to the callback.</summary>
        public void Authenticate(Action<bool> callback)
        {
            m_Authenticated = true;
            Debug.Log("Social: signed in as " + userName);
            if (callback != null) callback(true);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;
    using UnityEngine.SocialPlatforms.Impl;

    /// <summary>Entry to the social platform: the local user and the platform's own screens.</summary>
    public static class Social
    {
        private static readonly ILocalUser s_LocalUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return s_LocalUser; }
        }

        /// <summary>The platform's leaderboard screen; here only a log line.</summary>
        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard screen");
        }

        /// <summary>The platform's achievements screen; here only a log line.</summary>
        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements screen");
        }
    }
}
