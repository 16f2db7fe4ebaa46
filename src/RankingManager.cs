using System.Collections.Generic;
using System.Linq;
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
    /// keyed by rank; once the callback has stored them, the board shows them.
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
            if (StaticContainer.isReadyRankerInfos && StaticContainer.highRankerDic == highRankers) ShowRankers();
        });
    }

    /// <summary>
    /// Fills the slots, in rank order, with the rankers nearest the player on the side that the
    /// callback needs: above the player, or below at rank 1. The nearest one's picture also goes
    /// to the ranking board.
    /// </summary>
    private void ShowRankers()
    {
        bool isFirst = StaticContainer.gamecenterRank == 1;
        Dictionary<int, List<IScore>> rankerDic = isFirst ? StaticContainer.lowRankerDic : StaticContainer.highRankerDic;
        List<IScore> rankers = rankerDic.OrderBy(pair => pair.Key).SelectMany(pair => pair.Value).ToList();
        List<IScore> nearest = isFirst ? rankers.Take(profileImages.Length).ToList() : rankers.Skip(rankers.Count - profileImages.Length).ToList();

        for (int i = 0; i < nearest.Count; i++)
        {
            ProfileLoader.instance.LoadProfile(i, nearest[i].userID);
        }
        ProfileLoader.instance.WaitRankingBoardProfileImage(isFirst ? 0 : nearest.Count - 1);
        ProfileLoader.instance.StartProfilePromise();
    }
}
