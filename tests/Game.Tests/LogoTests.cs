/*
 * Tests the Logo scene's start: moving the old TSV store files into PlayerPrefs, the timed splash
 * that fades the logo in and out and loads the Game scene, and the exit popup that the keys
 * toggle.
 */
using System.IO;
using Macaron;
using UnityEngine;
using Xunit;

public class LogoTests : GameTest
{
    /// <summary>
    /// Fourteen old save rows in save-type order; the first, 4321, is the high score.
    /// </summary>
    private static readonly string[] oldSaveValues = { "4321", "Off", "5", "1", "2", "30", "12", "1", "0", "0", "0", "True", "3", "False" };

    [Fact]
    public void MigrationCopiesTheOldRowsInOrderThenDeletesTheFiles()
    {
        // The costume file's first two rows are the coins and the costume price, and the rest are
        // costume states in order, hence the offset of two below.
        string[] oldCostumeValues = { "900", "60", "False", "True", "Off", "Off", "Off", "Off", "Off", "Off", "Off", "Off", "False" };
        WriteOldTSV("PDSaveData", oldSaveValues);
        WriteOldTSV("PDCostumeData", oldCostumeValues);
        foreach (string name in new[] { "PDStageData", "PDTextData", "PDPatternData" }) WriteOldTSV(name, "x");

        Scenes.Start();

        for (int i = 0; i < oldSaveValues.Length; i++)
        {
            Assert.Equal(oldSaveValues[i], DataIOUtil.GetSaveDataByString((E.SAVEDATA_TYPE)i));
        }
        // Coins and price come from the costume file, so they lie beyond the fourteen save types
        // checked above.
        Assert.Equal(900, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN));
        Assert.Equal(60, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE));
        for (int i = 0; i < DataIOUtil.GetCostumeDataKeyCount(); i++)
        {
            Assert.Equal(oldCostumeValues[i + 2], DataIOUtil.GetCostumeDataByString((E.COSTUMEDATA_TYPE)i));
        }
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.tsv"));
    }

    [Fact]
    public void MigrationWithAMissingOrShortCostumeFileSkipsOnlyThoseValues()
    {
        // Without a costume file the save rows still move and the save file is deleted, while
        // coins and costumes keep their defaults.
        WriteOldTSV("PDSaveData", oldSaveValues);
        Scenes.Start();

        Assert.Equal("4321", DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.HIGHSCORE));
        Assert.Equal("0", DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.COIN));
        Assert.Equal("True", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));
        Assert.False(DataIOManager.CheckOldTSVExist("PDSaveData"));

        // A new data folder also means a new, empty PlayerPrefs file, so the migration runs again.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        WriteOldTSV("PDSaveData", oldSaveValues);
        // Three rows fill coins, price and the first costume; later costumes such as GERMANY keep
        // Off.
        WriteOldTSV("PDCostumeData", "700", "120", "False");
        Scenes.Start();

        Assert.Equal(700, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN));
        Assert.Equal(120, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE));
        Assert.Equal("False", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));
        Assert.Equal("Off", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.GERMANY));
        Assert.False(DataIOManager.CheckOldTSVExist("PDCostumeData"));
    }

    [Fact]
    public void WithoutTheOldSaveFileNothingIsMoved()
    {
        // With existing data and no old save file nothing moves, and even the old costume file
        // stays.
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 5);
        WriteOldTSV("PDCostumeData", "900");

        Scenes.Start();

        Assert.Equal(5, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN));
        Assert.True(DataIOManager.CheckOldTSVExist("PDCostumeData"));
    }

    /// <summary>
    /// Only the exact "On" plays the sound; "on" counts as off.
    /// </summary>
    [Theory]
    [InlineData("On", true)]
    [InlineData("on", false)]
    public void SplashWaitsFadesTheLogoInAndOutThenLoadsGame(string sound, bool isSoundPlayed)
    {
        DataIOUtil.InitData();
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.SOUNDONOFF, sound);
        Scenes.Start();
        LogoSceneChange logo = Object.FindObjectsOfType<LogoSceneChange>()[0];

        // The waits add up to 2.9, 3.4, 4.6 and 7.6 seconds: silent at 2.9, sounding and mid
        // fade-in by 3.4, fully shown by 4.6, faded out with Game loaded by 7.6.
        Scenes.Wait(2.9f);
        Assert.False(logo.audioSource.isPlaying);

        Scenes.Wait(0.5f);
        Assert.Equal(isSoundPlayed, logo.audioSource.isPlaying);
        Assert.InRange(logo.logoSprite.color.a, 0.1f, 0.9f);

        Scenes.Wait(1.2f);
        Assert.True(logo.logoSprite.color.a >= 1f);
        Assert.False(logo.loadingObj.activeSelf);
        Assert.Equal("Logo", Scenes.current);

        Scenes.Wait(3f);
        Assert.True(logo.logoSprite.color.a <= 0f);
        Assert.True(logo.loadingObj.activeSelf);
        Assert.Equal("Game", Scenes.current);
        Assert.Empty(Object.FindObjectsOfType<LogoSceneChange>());
        Assert.Single(Object.FindObjectsOfType<ShopManager>());
        Assert.Single(Object.FindObjectsOfType<ProfileLoader>());
    }

    [Fact]
    public void EscapeOrKTogglesTheExitPopupAndExitGameQuits()
    {
        Scenes.Start();
        LogoSceneChange logo = Object.FindObjectsOfType<LogoSceneChange>()[0];
        PopupTextManager popup = logo.exitPopupTextManager;

        // A pressed key counts for one frame only, so each press needs one frame for the logo to
        // read it.
        EngineLoop.PressKey(KeyCode.Escape);
        EngineLoop.Frame(Scenes.FRAME_STEP);

        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal(DataIOUtil.GetTextData(E.TEXTDATA_TYPE.EXITPOPUPTITLE), popup.titleText.text);
        // The saved content holds a literal backslash-n, which the popup turns into a line break.
        Assert.Equal(DataIOUtil.GetTextData(E.TEXTDATA_TYPE.EXITPOPUPCONTENT).Replace("\\n", "\n"), popup.contentText.text);
        Assert.Contains("\n", popup.contentText.text);
        Assert.Equal(DataIOUtil.GetTextData(E.TEXTDATA_TYPE.ANSWER1), popup.button1Text.text);
        Assert.Equal(DataIOUtil.GetTextData(E.TEXTDATA_TYPE.ANSWER4), popup.button2Text.text);

        // K toggles like Escape: the first press closes the open popup, and the second opens it
        // again.
        EngineLoop.PressKey(KeyCode.K);
        EngineLoop.Frame(Scenes.FRAME_STEP);
        Assert.False(popup.gameObject.activeSelf);

        EngineLoop.PressKey(KeyCode.K);
        EngineLoop.Frame(Scenes.FRAME_STEP);
        Assert.True(popup.gameObject.activeSelf);

        logo.ExitGame();
        Assert.True(EngineLoop.hasQuit);
    }
}
