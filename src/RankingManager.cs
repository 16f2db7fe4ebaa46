using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

/// <summary>
/// The ranking board: six profile slots, and the leaderboard requests for the player's own score
/// and for the rankers above and below it.
/// </summary>
public class RankingManager : MonoBehaviour
{
    public static RankingManager instance;

    private const string LEADERBOARD_ID = "highscore";

    public Sprite defaultProfileSprite;

    /// <summary>
    /// The six slots share indices with ProfileLoader's slot arrays.
    /// </summary>
    public Image[] profileImages;
    public Text[] idTexts;
    public GameObject[] profileImageLoadingObjs;

    public Image rankingBoardProfileImage;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Asks for the signed-in player's score; the callback gets false and null when there is none.
    /// </summary>
    void Start()
    {
        StaticContainer.isConnectingScore = true;
        Social.LoadScores(LEADERBOARD_ID, (scores) =>
        {
            IScore myScore = null;
            foreach (IScore score in scores)
            {
                if (score.userID == Social.localUser.id) myScore = score;
            }
            StaticContainer.GetGamecenterScoreCallback(myScore != null, myScore);
        });
    }

    /// <summary>
    /// Asks for the scores again and hands on those ranked above the player and those below, each
    /// keyed by rank.
    /// </summary>
    public void CallRankUserInfo()
    {
        StaticContainer.isConnectingRank = true;
        Social.LoadScores(LEADERBOARD_ID, (scores) =>
        {
            Dictionary<int, List<IScore>> highRankers = new Dictionary<int, List<IScore>>();
            Dictionary<int, List<IScore>> lowRankers = new Dictionary<int, List<IScore>>();
            foreach (IScore score in scores)
            {
                if (score.rank == StaticContainer.gamecenterRank) continue;

                Dictionary<int, List<IScore>> rankers = score.rank < StaticContainer.gamecenterRank ? highRankers : lowRankers;
                if (!rankers.ContainsKey(score.rank)) rankers[score.rank] = new List<IScore>();
                rankers[score.rank].Add(score);
            }
            StaticContainer.GetGamecenterRankerCallback(highRankers, lowRankers);
        });
    }
}
