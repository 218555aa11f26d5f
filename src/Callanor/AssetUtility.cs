/*
 * Turns asset names into paths under Assets/BundleResources by placing them in fixed folder
 * templates. It also strips a UTF-8 byte order mark from loaded bytes and writes text into the
 * app's persistent data folder.
 */
namespace Callanor
{
    using System;
    using GameFramework.Resource;
    using GameFramework;
    using UnityEngine;
    using System.IO;

    public static class AssetUtility
    {

        public static string GetPrefabPath(string assetName)
        {
            return Utility.Text.Format("Assets/BundleResources/Prefabs/{0}.prefab", assetName);
        }

        /// <summary>
        /// Unlike the prefab path, no extension is added, so soundName must carry its own.
        /// </summary>
        public static string GetMusicAsset(string soundName)
        {
            return Utility.Text.Format("Assets/BundleResources/Sounds/{0}", soundName);
        }

        public static string GetUIImagePath(string image)
        {
            return Utility.Text.Format("Assets/BundleResources/UI/{0}", image);
        }

        public static string GetAssetPath(string assetName)
        {
            return string.Format("Assets/BundleResources/{0}", assetName);
        }

        public static byte[] CleanUTF8Bom(byte[] bytes)
        {
            // Needs more than three bytes, so a bare three-byte mark is returned unchanged; ten
            // bytes starting EF BB BF become a new seven-byte copy from index 3.
            if (bytes.Length > 3 && bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            {
                var temp = bytes;
                bytes = new byte[bytes.Length - 3];
                Array.Copy(temp, 3, bytes, 0, bytes.Length);
            }

            return bytes;
        }

        public static void SaveFile(string name, string text)
        {
            // WriteAllText replaces any existing file with the same name.
            File.WriteAllText(Application.persistentDataPath + "/" + name, text);
        }
    }
}
