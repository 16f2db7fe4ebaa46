// Stand-in for the leaderboard service behind the game engine's Social API (UnityEngine.Social,
// UnityEngine.SocialPlatforms): one leaderboard, answered at once from the users and scores that
// the host gives it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
        Texture2D image { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }

    public class UserProfile : IUserProfile
    {
        public string id { get; set; }
        public string userName { get; set; }
        public Texture2D image { get; set; }
    }

    public class Score : IScore
    {
        public string userID { get; set; }
        public long value { get; set; }
        public int rank { get; set; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// The users that the leaderboard knows, by id.
        /// </summary>
        public static readonly Dictionary<string, IUserProfile> users = new Dictionary<string, IUserProfile>();

        /// <summary>
        /// Each user's score on the leaderboard, by user id.
        /// </summary>
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        /// <summary>
        /// The signed-in player; a player with no id until the host signs one in.
        /// </summary>
        public static IUserProfile localUser { get; set; } = new UserProfile();

        /// <summary>
        /// Answers one profile per asked id, null where the id is unknown.
        /// </summary>
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            callback(userIDs.Select(id => users.GetValueOrDefault(id)).ToArray());
        }

        /// <summary>
        /// Answers every score, highest first; equal values share a rank.
        /// </summary>
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            callback(scores.OrderByDescending(score => score.Value)
                .Select(score => (IScore)new Score { userID = score.Key, value = score.Value, rank = 1 + scores.Values.Count(value => value > score.Value) })
                .ToArray());
        }
    }
}
