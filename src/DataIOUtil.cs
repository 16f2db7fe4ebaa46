using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's save store. Each value is kept in PlayerPrefs under "table.NAME"; the tables' rows,
/// their defaults, the special items' info and the texts come from the data files in
/// Resources/Data, tab-separated with the column names on the first line.
/// </summary>
public static class DataIOUtil
{
    /// <summary>
    /// The tables whose values are stored; every row has a "name" and a default "value".
    /// </summary>
    private static readonly string[] saveTableNames = { "SaveData", "CostumeData", "SpecialShopData", "BallShopData" };

    private static readonly Dictionary<string, List<Dictionary<string, string>>> dataTables = new Dictionary<string, List<Dictionary<string, string>>>();

    #region Data files

    /// <summary>
    /// One dictionary per row, keyed by the column names of the first line; empty lines are
    /// skipped.
    /// </summary>
    public static List<Dictionary<string, string>> ParseTable(string text)
    {
        List<Dictionary<string, string>> table = new List<Dictionary<string, string>>();
        string[] lines = text.Replace("\r", "").Split('\n');
        string[] columns = lines[0].Split('\t');

        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Length == 0) continue;

            string[] values = lines[i].Split('\t');
            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int j = 0; j < columns.Length && j < values.Length; j++)
            {
                row[columns[j]] = values[j];
            }
            table.Add(row);
        }
        return table;
    }

    private static List<Dictionary<string, string>> GetDataTable(string tableName)
    {
        if (!dataTables.ContainsKey(tableName))
        {
            dataTables[tableName] = ParseTable(Resources.Load<TextAsset>("Data/" + tableName).text);
        }
        return dataTables[tableName];
    }

    #endregion

    /// <summary>
    /// Writes each value that is not stored yet with its default; stored values stay.
    /// </summary>
    public static void InitData()
    {
        foreach (string tableName in saveTableNames)
        {
            foreach (Dictionary<string, string> row in GetDataTable(tableName))
            {
                string key = tableName + "." + row["name"];
                if (!PlayerPrefs.HasKey(key))
                {
                    PlayerPrefs.SetString(key, row["value"]);
                }
            }
        }
    }

    #region Stored values

    public static string GetSaveDataByString(E.SAVEDATA_TYPE type)
    {
        return PlayerPrefs.GetString("SaveData." + type);
    }

    public static int GetSaveDataByInt(E.SAVEDATA_TYPE type)
    {
        return int.Parse(GetSaveDataByString(type));
    }

    public static void SetSaveData(E.SAVEDATA_TYPE type, string value)
    {
        PlayerPrefs.SetString("SaveData." + type, value);
    }

    public static void SetSaveData(E.SAVEDATA_TYPE type, int value)
    {
        SetSaveData(type, value.ToString());
    }

    public static string GetCostumeDataByString(E.COSTUMEDATA_TYPE type)
    {
        return PlayerPrefs.GetString("CostumeData." + type);
    }

    public static void SetCostumeData(E.COSTUMEDATA_TYPE type, string value)
    {
        PlayerPrefs.SetString("CostumeData." + type, value);
    }

    public static string GetSpecialShopDataByString(E.SPECIALSHOPDATA_TYPE type)
    {
        return PlayerPrefs.GetString("SpecialShopData." + type);
    }

    public static void SetSpecialShopData(E.SPECIALSHOPDATA_TYPE type, string value)
    {
        PlayerPrefs.SetString("SpecialShopData." + type, value);
    }

    public static string GetBallShopDataByString(E.BALLSHOPDATA_TYPE type)
    {
        return PlayerPrefs.GetString("BallShopData." + type);
    }

    public static void SetBallShopData(E.BALLSHOPDATA_TYPE type, string value)
    {
        PlayerPrefs.SetString("BallShopData." + type, value);
    }

    #endregion

    #region Key counts

    public static int GetCostumeDataKeyCount()
    {
        return GetDataTable("CostumeData").Count;
    }

    public static int GetSpecialShopDataKeyCount()
    {
        return GetDataTable("SpecialShopData").Count;
    }

    public static int GetBallShopDataKeyCount()
    {
        return GetDataTable("BallShopData").Count;
    }

    #endregion

    #region Special shop info

    public static string GetSpecialShopInfoAppstoreId(int index)
    {
        return GetDataTable("SpecialShopData")[index]["appstoreId"];
    }

    /// <summary>
    /// "gold" for an item paid with coins, "cash" for an app store purchase.
    /// </summary>
    public static string GetSpecialShopInfoMoneyType(int index)
    {
        return GetDataTable("SpecialShopData")[index]["moneyType"];
    }

    /// <summary>
    /// A plain integer for a "gold" item; the store's price text for a "cash" one.
    /// </summary>
    public static string GetSpecialShopInfoMoneyValue(int index)
    {
        return GetDataTable("SpecialShopData")[index]["moneyValue"];
    }

    /// <summary>
    /// The info balloon's text; a line break is stored as a literal backslash-n.
    /// </summary>
    public static string GetSpecialShopInfoAbility(int index)
    {
        return GetDataTable("SpecialShopData")[index]["ability"];
    }

    #endregion

    public static string GetTextData(E.TEXTDATA_TYPE type)
    {
        return GetDataTable("TextData").Find(row => row["name"] == type.ToString())["text"];
    }
}
