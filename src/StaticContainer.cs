/*
 * Holds static state shared across scenes by the leaderboard callbacks and the ranking UI: status
 * strings, challenge mode values, the local score and rank, request flags and the ranker tables.
 * Each callback first clears its in-flight flag, then records its results and starts follow-up
 * loads through ProfileLoader.instance and RankingManager.instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public static class StaticContainer
{
    public static string myScoreLog = "-";
    public static string rankersLog = "-";

    public static int deathCount = 0;

    public static bool isChallengeMode = false;
    public static int challengeScore = 0;
    public static Sprite challengeProfileSprite;

    /// <summary>
    /// Set only by a successful score callback; a rank of 1 decides which ranker table must be
    /// non-empty.
    /// </summary>
    public static float gamecenterScore;
    public static float gamecenterRank;

    public static bool isConnectingScore = false;
    public static bool isConnectingRank = false;
    public static bool isReadyRankerInfos = false;

    public static Dictionary<int, List<IScore>> highRankerDic;
    public static Dictionary<int, List<IScore>> lowRankerDic;

    public static void GetGamecenterScoreCallback(bool isSuccess, IScore iscore)
    {
        isConnectingScore = false;

        if (isSuccess == false)
        {
            Debug.Log("GetGamecenterScoreCallback Result : False " + isSuccess);
            myScoreLog = "My score call back - fail";
        }
        else if (isSuccess == true)
        {
            myScoreLog = "My score call back - success";
            gamecenterScore = iscore.value;
            gamecenterRank = iscore.rank;

            Debug.Log("ProfileLoader > ready");
            ProfileLoader.instance.LoadMyProfile(iscore.userID);

            // An exception from the rank user request is logged instead of reaching the caller of
            // this callback.
            try { RankingManager.instance.CallRankUserInfo(); }
            catch (System.Exception e) { Debug.LogException(e); }
        }
    }

    public static void GetGamecenterRankerCallback(Dictionary<int, List<IScore>> highRankers, Dictionary<int, List<IScore>> lowRankers)
    {
        isConnectingRank = false;

        myScoreLog = "Rankers call back - fail0";

        // Rank 1 needs a non-empty lower table, and any other rank needs a non-empty higher table.
        // Each failure only records a status string and leaves the stored tables unchanged.
        if (highRankers == null && lowRankers == null)
        {
            myScoreLog = "Rankers call back - fail1";
        }
        else if (gamecenterRank != 1 && highRankers.Count == 0)
        {
            myScoreLog = "Rankers call back - fail2";
        }
        else if (gamecenterRank == 1 && lowRankers.Count == 0)
        {
            myScoreLog = "Rankers call back - fail3";
        }
        else
        {
            myScoreLog = "Rankers call back - success";

            // All profile slots are marked stale before the new tables are stored, so the next
            // LoadProfile calls fetch the new rankers.
            ProfileLoader.instance.SetNeedProfiles();
            isReadyRankerInfos = true;

            highRankerDic = highRankers;
            lowRankerDic = lowRankers;
        }
    }
}
