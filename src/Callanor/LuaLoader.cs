/*
 * Loads Lua script bytes from disk and runs them in the shared Lua environment. LoadScript turns a
 * relative path into a file name through GetScriptPath, checks persistent data before streaming
 * assets, strips a UTF-8 BOM where ReadAllBytes is used, and decrypts the result. CallScript first
 * asks Game.Lua for bytes stored under the relative path and calls LoadScript only on a miss.
 * DoString stores newly loaded bytes with Game.Lua.AddScripts under that same path before
 * executing them. Missing files and Lua errors are logged and reported as a null return rather
 * than thrown.
 */
using UnityEngine;
using System.IO;
using System;
using UnityGameFramework.Runtime;

namespace Callanor
{
    public static class LuaLoader
    {
       
        public static byte[] LoadScript(string relativePath)
        {
            byte[] bytes = null;
            string full_path = GetScriptPath(relativePath);
            // Persistent data wins over streaming assets, so a file placed there replaces the
            // packaged copy with the same path.
            if (IsPersistentExist(full_path))
            {
                bytes = LoadPersistent(full_path);
            }
            else if (IsStreamingExists(full_path))
            {
                bytes = LoadStreamAsset(full_path);
            }
            else
            {
                // When neither location has the file, bytes stays null, decryption is skipped and
                // the caller gets null.
                Log.Warning("File not exit:" + full_path);
            }
            if (bytes != null)
            {
                // Decryption runs after any BOM removal done in ReadAllBytes.
                bytes = Crypt.DecryptLuaScripts(bytes);
            }
            return bytes;
        }
        /// <summary>
        /// 尝试从子Lua服务中查找，如果找到则直接执行
        /// 否则从资源目录(AssetBundle)中查找
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public static object CallScript(string relativePath)
        {
            byte[] bytes = Game.Lua.GetScripts(relativePath);
            if (bytes != null)
            {
                // These bytes came from Game.Lua, so bAdd is false to avoid storing them again.
                return DoString(bytes, relativePath, false);
            }
            bytes = LoadScript(relativePath);
            if (bytes == null)
            {
                return null;
            }
            return DoString(bytes, relativePath);
        }

        public static object DoString(byte[] script, string file = "code", bool bAdd = true)
        {
            object result;
            try
            {
                if (bAdd)
                {
                    Game.Lua.AddScripts(file, script);
                }
                // The relative path becomes the Lua chunk name. A single return value is
                // unwrapped, while zero or several values come back as the whole array.
                var retVal = Game.Lua.Env.DoString(System.Text.Encoding.UTF8.GetString(script), file);

                if (retVal != null && retVal.Length == 1)
                {
                    result = retVal[0];
                }
                else
                {
                    result = retVal;
                }
            }
            catch (Exception ex)
            {
                Log.Error("DoString failed.{0}- {1}", file, ex.ToString());
                return null;
            }
            return result;
        }

        public static bool IsDebugExist(string path)
        {
            return false;
        }

        public static bool IsStreamingExists(string path)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Android streaming assets sit inside the package and can't be reached with File,
                // so the platform helper checks for them.
                return AndroidUtility.IsAssetExists(path);
            }
            else
            {
                return File.Exists(Path.Combine(Application.streamingAssetsPath, path));
            }
        }

        public static byte[] LoadStreamAsset(string path)
        {
            if (!IsStreamingExists(path))
            {
                throw new Exception("Not exist Streaming Assets path:" + path);
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                return AndroidUtility.GetAssetBytes(path);
            }
            else
            {
                return ReadAllBytes(Path.Combine(Application.streamingAssetsPath, path));
            }
        }

        public static bool IsPersistentExist(string path)
        {
            return File.Exists(Path.Combine(Application.persistentDataPath, path));
        }

        public static byte[] LoadPersistent(string path)
        {
            if (!IsPersistentExist(path))
            {
                throw new Exception("Not exist PersistentData path: " + path);
            }
            return ReadAllBytes(Path.Combine(Application.persistentDataPath, path));
        }

        /// <summary>
        /// 备用的检查编码格式高级方法
        /// </summary>
        /// <param name="resPath"></param>
        /// <returns></returns>
        public static byte[] ReadAllBytes(string resPath)
        {
            byte[] allbytes = File.ReadAllBytes(resPath);
            // Files under three bytes can't carry a UTF-8 BOM and are returned unchanged. For
            // example, a 10-byte file starting EF BB BF yields a 7-byte copy without those three
            // bytes.
            if (allbytes.Length >= 3)
            {
                byte[] bomBytes = new byte[3] { 0xEF, 0xBB, 0xBF };
                if (allbytes[0] == bomBytes[0] && allbytes[1] == bomBytes[1] && allbytes[2] == bomBytes[2])
                {
                    byte[] result = new byte[allbytes.Length - 3];
                    Debug.LogFormat("检查到lua文件编码格式含有Bom,移除Bom -> {0}", resPath);
                    Buffer.BlockCopy(allbytes, 3, result, 0, result.Length);
                    return result;
                }
            }
            return allbytes;
        }


        /// <summary>
        /// For example, with LuaPath "Lua" and relativePath "ui/main", editor resource mode gives
        /// EditorProductPath combined with "Lua/ui/main" plus ".lua". Otherwise the result is
        /// "Lua/ui/main" plus Game.ABExt, which LoadScript then looks up under persistent data or
        /// streaming assets.
        /// </summary>
        private static string GetScriptPath(string relativePath)
        {
            string root = Game.LuaPath;
            string fileFullPath = string.Format("{0}/{1}", root, relativePath);    //路径: rootDir + FullName
            if (Game.Base.EditorResourceMode)
            {
                return Path.Combine(Game.EditorProductPath, fileFullPath)+ ".lua";
            }
            else
            {
                fileFullPath = fileFullPath + Game.ABExt;
            }
            return fileFullPath;
        }

    }
}
