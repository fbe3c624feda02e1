// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and Google Play Games: once the platform is activated, signing in succeeds; reports are printed and kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new NoSocialPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }

    // The platform before any other is activated: nobody can sign in, so nothing can be reported.
    internal class NoSocialPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback) => Fail("sign-in failed", callback);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Fail("achievement " + achievementID + " not reported", callback);
        public void ReportScore(long score, string board, Action<bool> callback) => Fail("score to " + board + " not reported", callback);

        private static void Fail(string what, Action<bool> callback)
        {
            Console.WriteLine("[Social] " + what + ": no platform active");
            callback?.Invoke(false);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // Everything reported while signed in, for tests: achievement id -> best progress (percent); (leaderboard id, score) in order.
        public static readonly Dictionary<string, double> reportedAchievements = new Dictionary<string, double>();
        public static readonly List<KeyValuePair<string, long>> reportedScores = new List<KeyValuePair<string, long>>();

        private static PlayGamesPlatform instance;
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public ILocalUser localUser => user;

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
            Console.WriteLine("[GPGS] initialized");
        }

        public static PlayGamesPlatform Activate()
        {
            instance = instance ?? new PlayGamesPlatform();
            Social.Active = instance;
            Console.WriteLine("[GPGS] activated");
            return instance;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = Report(string.Format(CultureInfo.InvariantCulture, "achievement {0} {1}%", achievementID, progress));
            double previous;
            if (ok && (!reportedAchievements.TryGetValue(achievementID, out previous) || previous < progress))
                reportedAchievements[achievementID] = progress;
            callback?.Invoke(ok);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = Report("score " + score + " to " + board);
            if (ok)
                reportedScores.Add(new KeyValuePair<string, long>(board, score));
            callback?.Invoke(ok);
        }

        // Prints the report; it counts only for a signed-in user.
        private bool Report(string what)
        {
            Console.WriteLine("[GPGS] " + what + (user.authenticated ? "" : ": not reported, not signed in"));
            return user.authenticated;
        }
    }

    internal class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Console.WriteLine("[GPGS] signed in");
            callback?.Invoke(true);
        }
    }
}
