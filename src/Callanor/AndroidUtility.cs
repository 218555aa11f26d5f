using System.IO;
using UnityEngine;

namespace Callanor
{
    /// <summary>
    /// Reads the streaming assets packaged with the game; paths are relative to
    /// Application.streamingAssetsPath.
    /// </summary>
    public static class AndroidUtility
    {
        public static bool IsAssetExists(string path)
        {
            return File.Exists(Path.Combine(Application.streamingAssetsPath, path));
        }

        /// <summary>
        /// Null when the asset is absent.
        /// </summary>
        public static byte[] GetAssetBytes(string path)
        {
            return IsAssetExists(path) ? File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, path)) : null;
        }
    }
}
