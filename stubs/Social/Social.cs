// Stand-in for Unity's Social API (leaderboard sign-in): the local user signs in at once, the scores
// reported are kept in ReportedScores, and ShowLeaderboardUI puts the board, each one's best score, into
// ShownLeaderboard as text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStub;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly List<(string board, long score)> ReportedScores = new List<(string, long)>();

        static Social()
        {
            Engine.Resetting += () =>
            {
                localUser = new LocalUser();
                ReportedScores.Clear();
                ShownLeaderboard = null;
            };
        }

        public static LocalUser localUser { get; private set; } = new LocalUser();

        public static string ShownLeaderboard { get; private set; }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated)
            {
                ReportedScores.Add((board, score));
            }
            callback(localUser.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            ShownLeaderboard = string.Join("\n", ReportedScores.GroupBy(s => s.board).Select(g => g.Key + ": " + g.Max(s => s.score)));
        }

        public class LocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}
