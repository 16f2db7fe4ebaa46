using System.Collections.Generic;
using System.IO;

namespace Macaron
{
    /// <summary>
    /// Reads the old store's save and costume tables for the migration: one dictionary per row,
    /// keyed by the column names of the file's first line.
    /// </summary>
    public static class GLManager
    {
        public static List<Dictionary<string, string>> saveDataTableList = new List<Dictionary<string, string>>();
        public static List<Dictionary<string, string>> costumeDataTableList = new List<Dictionary<string, string>>();

        public static void LoadAllData()
        {
            saveDataTableList = LoadOldTable("PDSaveData");
            costumeDataTableList = LoadOldTable("PDCostumeData");
        }

        /// <summary>
        /// A missing file gives an empty table.
        /// </summary>
        private static List<Dictionary<string, string>> LoadOldTable(string fileName)
        {
            if (!DataIOManager.CheckOldTSVExist(fileName))
            {
                return new List<Dictionary<string, string>>();
            }
            return DataIOUtil.ParseTable(File.ReadAllText(DataIOManager.GetOldTSVPath(fileName)));
        }
    }
}
