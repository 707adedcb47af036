// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): once activated
// it is Social.Active, and signing in gives, on a later frame, the local player whose id and name
// are this stand-in's settings STANDIN_GPG_ID and STANDIN_GPG_NAME.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;

        static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration;

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        PlayGamesPlatform() { }

        public ILocalUser localUser { get { return user; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            PlayGamesPlatform.configuration = configuration;
            if (instance == null) instance = new PlayGamesPlatform();
            Log("initialized");
        }

        /// <summary>Makes this platform Social.Active; without InitializeInstance it uses the default configuration.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (instance == null) InitializeInstance(PlayGamesClientConfiguration.DefaultConfiguration);
            Social.Active = instance;
            Log("activated");
            return instance;
        }

        internal static void Log(string line)
        {
            if (DebugLogEnabled) Debug.Log("[Play Games] " + line);
        }

        class PlayGamesLocalUser : ILocalUser
        {
            public string id { get; private set; } = "";
            public string userName { get; private set; } = "";
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                Log("authenticating");
                Engine.RunLater(() =>
                {
                    id = Environment.GetEnvironmentVariable("STANDIN_GPG_ID") ?? "g1001";
                    userName = Environment.GetEnvironmentVariable("STANDIN_GPG_NAME") ?? "PlayGamesPlayer";
                    authenticated = true;
                    Log("signed in " + id + " " + userName);
                    if (callback != null) callback(true);
                });
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>The client's settings; the game uses only the default one.</summary>
    public class PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
    }
}
