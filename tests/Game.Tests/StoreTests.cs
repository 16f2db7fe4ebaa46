/*
 * Checks the save store's rules: InitData fills defaults only into entries that have no value, and
 * stored values are read from the folder named by Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    [Fact]
    public void InitDataWritesTheDefaultsAndKeepsStoredValuesAcrossRuns()
    {
        // These values are written before InitData and must survive it, while untouched entries
        // get defaults such as COSTUMEPRICE 30 and sound "On".
        DataIOUtil.SetSaveData(E.SAVEDATA_TYPE.COIN, 77);
        DataIOUtil.SetCostumeData(E.COSTUMEDATA_TYPE.NORMAL, "False");

        DataIOUtil.InitData();

        Assert.Equal(77, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN));
        Assert.Equal("False", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.NORMAL));
        Assert.Equal(30, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COSTUMEPRICE));
        Assert.Equal("On", DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.SOUNDONOFF));
        Assert.Equal("Off", DataIOUtil.GetCostumeDataByString(E.COSTUMEDATA_TYPE.MEXICO));
        Assert.Equal("Off", DataIOUtil.GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE.MANAGER));
        Assert.Equal("True", DataIOUtil.GetBallShopDataByString(E.BALLSHOPDATA_TYPE.NORMAL));
        Assert.Equal("Off", DataIOUtil.GetBallShopDataByString(E.BALLSHOPDATA_TYPE.DONUT));

        string folder = Application.persistentDataPath;
        // A fresh empty temp folder makes the coin entry read as an empty string. Restoring the
        // old path brings 77 back.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Assert.Equal(string.Empty, DataIOUtil.GetSaveDataByString(E.SAVEDATA_TYPE.COIN));
        Application.persistentDataPath = folder;
        Assert.Equal(77, DataIOUtil.GetSaveDataByInt(E.SAVEDATA_TYPE.COIN));
    }
}
