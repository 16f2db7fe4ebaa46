using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a new engine, an empty data folder and an empty leaderboard, and builds its
/// scenes through the example host's code.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        EngineLoop.Reset();
        EngineLoop.sceneBuilder = Scenes.Build;
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Social.scores.Clear();
    }

    protected static ShopManager shop => ShopManager.instance;

    /// <summary>
    /// Logo scene, then the Game scene as the splash loads it; its scripts are awake, not started.
    /// </summary>
    protected static void BuildGame()
    {
        Scenes.Start();
        Application.LoadLevelAsync("Game");
        EngineLoop.Frame(Scenes.FRAME_STEP);
    }

    /// <summary>
    /// The Game scene's first frame (UIManager starts the shop's data), then the shop's button.
    /// </summary>
    protected static void OpenShop()
    {
        BuildGame();
        EngineLoop.Frame(Scenes.FRAME_STEP);
        shop.InitShop();
    }

    protected static bool[] Active(GameObject[] objects)
    {
        return objects.Select(obj => obj.activeSelf).ToArray();
    }

    protected static bool[] Only(int index, int length)
    {
        return Enumerable.Range(0, length).Select(i => i == index).ToArray();
    }

    /// <summary>
    /// An old store file: the column names, then one row per value.
    /// </summary>
    protected static void WriteOldTSV(string name, params string[] values)
    {
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, name + ".tsv"),
            new[] { "saveKey\tsaveValue" }.Concat(values.Select((value, i) => "key" + i + "\t" + value)));
    }
}
