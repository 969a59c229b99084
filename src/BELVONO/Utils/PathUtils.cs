using System.IO;
using UnityEngine;

namespace BELVONO.Utils
{
    public static class PathUtils
    {
        /// <summary>
        /// Path of fileName in folder under Application.persistentDataPath; the folder is created.
        /// </summary>
        public static string GetPath(string fileName, string folder)
        {
            string directory = Path.Combine(Application.persistentDataPath, folder);
            Directory.CreateDirectory(directory);

            return Path.Combine(directory, fileName);
        }
    }
}
