using System.IO;
using UnityEngine;

namespace Macaron
{
    /// <summary>
    /// The old save store's files: "&lt;name&gt;.tsv" in the data folder.
    /// </summary>
    public static class DataIOManager
    {
        public static bool CheckOldTSVExist(string fileName)
        {
            return File.Exists(GetOldTSVPath(fileName));
        }

        public static void DeleteOldTSV(string fileName)
        {
            File.Delete(GetOldTSVPath(fileName));
        }

        public static string GetOldTSVPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName + ".tsv");
        }
    }
}
