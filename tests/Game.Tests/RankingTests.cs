/*
 * Tests the leaderboard flow on the Game scene's first frame. It covers the player's own score and
 * rank, the rankers above and below sorted into rank lists, and the profiles that fill the ranking
 * board's slots. Test users and scores are added to Social's dictionaries beside the host's own
 * before the frame runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class RankingTests : GameTest
{
    [Fact]
    public void OwnScoreSuccessStoresScoreAndRankThenLoadsTheProfileAndRankers()
    {
        BuildGame();
        Social.scores[Social.localUser.id] = 2000;
        // Cleared so the assertion below shows that this frame readies the rankers.
        StaticContainer.isReadyRankerInfos = false;

        EngineLoop.Frame(Scenes.FRAME_STEP);

        Assert.Equal(2000f, StaticContainer.gamecenterScore);
        // Rank counts only strictly higher scores: with scores 3000, 2000 and 2000, both 2000s
        // rank 2.
        Assert.Equal(1 + Social.scores.Values.Count(value => value > 2000), StaticContainer.gamecenterRank);
        Assert.False(StaticContainer.isConnectingScore);
        Assert.False(StaticContainer.isConnectingRank);
        Assert.Equal(Social.localUser.userName, ProfileLoader.instance.myName);
        Assert.True(StaticContainer.isReadyRankerInfos);
        // Each other score sits in the high dictionary when above 2000 and in the low one when
        // below, under its own rank; ties are left unchecked.
        foreach (KeyValuePair<string, long> score in Social.scores.Where(score => score.Value != 2000))
        {
            Dictionary<int, List<IScore>> rankers = score.Value > 2000 ? StaticContainer.highRankerDic : StaticContainer.lowRankerDic;
            IScore ranker = rankers.Values.SelectMany(list => list).Single(s => s.userID == score.Key);
            Assert.Contains(ranker, rankers[ranker.rank]);
        }
    }

    [Fact]
    public void OwnScoreFailureOnlyLogs()
    {
        BuildGame();
        // With the own score gone the own-score step fails, so nothing after it runs: there is no
        // name and no rankers.
        Social.scores.Remove(Social.localUser.id);
        StaticContainer.isReadyRankerInfos = false;

        EngineLoop.Frame(Scenes.FRAME_STEP);

        Assert.Equal("My score call back - fail", StaticContainer.myScoreLog);
        Assert.False(StaticContainer.isConnectingScore);
        Assert.Equal(string.Empty, ProfileLoader.instance.myName);
        Assert.False(StaticContainer.isReadyRankerInfos);
    }

    [Fact]
    public void RankerCallbackStoresRankersOnlyWhenTheNeededSideHasEntries()
    {
        Scenes.Start();
        Dictionary<int, List<IScore>> some = new Dictionary<int, List<IScore>> { [2] = new List<IScore> { new Score() } };
        Dictionary<int, List<IScore>> none = new Dictionary<int, List<IScore>>();
        StaticContainer.isReadyRankerInfos = false;

        // Null dictionaries fail first. Then a player below first place needs high rankers and a
        // first-placed player needs low ones; otherwise the result is fail2 or fail3 and the
        // rankers stay unready.
        StaticContainer.GetGamecenterRankerCallback(null, null);
        Assert.Equal("Rankers call back - fail1", StaticContainer.myScoreLog);
        StaticContainer.gamecenterRank = 3;
        StaticContainer.GetGamecenterRankerCallback(none, some);
        Assert.Equal("Rankers call back - fail2", StaticContainer.myScoreLog);
        StaticContainer.gamecenterRank = 1;
        StaticContainer.GetGamecenterRankerCallback(some, none);
        Assert.Equal("Rankers call back - fail3", StaticContainer.myScoreLog);
        Assert.False(StaticContainer.isReadyRankerInfos);

        // Still rank 1 and the low side filled, so this succeeds and both dictionaries are kept as
        // the same objects, even the empty high one.
        StaticContainer.GetGamecenterRankerCallback(none, some);
        Assert.Equal("Rankers call back - success", StaticContainer.myScoreLog);
        Assert.True(StaticContainer.isReadyRankerInfos);
        Assert.Same(none, StaticContainer.highRankerDic);
        Assert.Same(some, StaticContainer.lowRankerDic);
    }

    [Fact]
    public void OwnProfileLoadsAfterAnUnknownAnswerAndKeepsOnlyAVariedPicture()
    {
        Texture2D variedPicture = Scenes.Picture(1);
        // A new 4x4 texture has all pixels alike, which counts as the default picture, so no image
        // is kept.
        Social.users["plain"] = new UserProfile { id = "plain", userName = "Plain", image = new Texture2D(4, 4) };
        Social.users["varied"] = new UserProfile { id = "varied", userName = "Varied", image = variedPicture };

        Scenes.Start();
        ProfileLoader.instance.LoadMyProfile("nobody");
        ProfileLoader.instance.LoadMyProfile("plain");
        Assert.Equal("Plain", ProfileLoader.instance.myName);
        Assert.True(ProfileLoader.instance.isDefaultImage);
        Assert.Null(ProfileLoader.instance.myProfileImage);

        Scenes.Start();
        ProfileLoader.instance.LoadMyProfile("varied");
        Assert.Equal("Varied", ProfileLoader.instance.myName);
        Assert.False(ProfileLoader.instance.isDefaultImage);
        Assert.Same(variedPicture, ProfileLoader.instance.myProfileImage.texture);
    }

    /// <summary>
    /// Beside the host's leaderboard: rankers that share a score, and more than six on each side.
    /// </summary>
    [Theory]
    [InlineData(1200)]
    [InlineData(3000)]
    public void RankersThatArriveFillTheSlotsNearestThePlayerInRankOrder(long myValue)
    {
        BuildGame();
        // Nine rankers, two of them tied at 1500, added beside the host's own scores.
        long[] values = { 1800, 1500, 1500, 1300, 1250, 1000, 700, 500, 400 };
        for (int i = 0; i < values.Length; i++)
        {
            Social.users["ranker" + i] = new UserProfile { id = "ranker" + i, userName = "Ranker" + i, image = Scenes.Picture(i) };
            Social.scores["ranker" + i] = values[i];
        }
        Social.scores[Social.localUser.id] = myValue;

        EngineLoop.Frame(Scenes.FRAME_STEP);

        // Scores equal to the player's are left out, so a tie at the top still counts as first.
        bool isFirst = myValue > Social.scores.Values.Where(value => value != myValue).Max();
        string[] side = Social.scores.Where(score => isFirst ? score.Value < myValue : score.Value > myValue)
            .OrderByDescending(score => score.Value).Select(score => score.Key).ToArray();
        // The six closest on the needed side: the top six below a first-placed player, else the
        // lowest six above. With 1200 the test rankers above are 1800, 1500, 1500, 1300 and 1250,
        // after any higher host scores.
        string[] nearest = isFirst ? side.Take(6).ToArray() : side.Skip(side.Length - 6).ToArray();
        RankingManager ranking = RankingManager.instance;
        Assert.Equal(nearest.Select(id => Social.users[id].userName), ranking.idTexts.Select(idText => idText.text));
        Assert.Equal(nearest.Select(id => Social.users[id].image), ranking.profileImages.Select(image => image.sprite.texture));
        Assert.All(ranking.profileImageLoadingObjs, obj => Assert.False(obj.activeSelf));
        // The board's picture is the nearest neighbour, just below a first-placed player and
        // otherwise just above, and the same sprite is kept for the challenge.
        Assert.Same(Social.users[isFirst ? nearest.First() : nearest.Last()].image, ranking.rankingBoardProfileImage.sprite.texture);
        Assert.Same(ranking.rankingBoardProfileImage.sprite, StaticContainer.challengeProfileSprite);
    }

    [Fact]
    public void UnknownUserIsAskedAgainAndAUserWithNoPictureShowsTheDefaultPicture()
    {
        BuildGame();
        ProfileLoader loader = ProfileLoader.instance;
        RankingManager ranking = RankingManager.instance;
        Social.users["blank"] = new UserProfile { id = "blank", userName = "Blank" };

        loader.LoadProfile(0, "nobody");
        loader.LoadProfile(1, "blank");
        loader.StartProfilePromise();
        // Asked again after the start, the unknown id is queued once more, and its slot keeps the
        // loading text and the default picture.
        loader.LoadProfile(0, "nobody");

        Assert.Single(loader.promiseList);
        Assert.Equal("Loading...", ranking.idTexts[0].text);
        Assert.Same(ranking.defaultProfileSprite, ranking.profileImages[0].sprite);
        Assert.Equal("Blank", ranking.idTexts[1].text);
        Assert.Same(ranking.defaultProfileSprite, ranking.profileImages[1].sprite);
        Assert.False(ranking.profileImageLoadingObjs[1].activeSelf);
    }

    [Fact]
    public void LoadedSlotIsDrawnFromItsCacheUntilSetNeedProfiles()
    {
        BuildGame();
        ProfileLoader loader = ProfileLoader.instance;
        Text idText = RankingManager.instance.idTexts[0];
        string oldName = Social.users["player1"].userName;
        loader.LoadProfile(0, "player1");
        loader.StartProfilePromise();
        // The leaderboard changes and the label is wiped, so a redraw from the cache shows the old
        // name without a new request.
        Social.users["player1"] = new UserProfile { id = "player1", userName = "Renamed", image = Scenes.Picture(7) };
        idText.text = string.Empty;

        loader.LoadProfile(0, "player1");
        Assert.Empty(loader.promiseList);
        Assert.Equal(oldName, idText.text);

        // After SetNeedProfiles the same slot is requested again and shows the new name.
        loader.SetNeedProfiles();
        loader.LoadProfile(0, "player1");
        loader.StartProfilePromise();
        Assert.Equal("Renamed", idText.text);
    }
}
