using System;
using System.Text;
using System.Security.Cryptography;

namespace Callanor
{
    public static class Crypt
    {
        private static string _netMsgPassWord = "CHANGE_ME_16BYTE";
        private static string _abPassWord = "CHANGE_ME_16BYTE";
        public static string LuaHeadName = "_scripthead_";

        public static string NetMsgPassWord
        {
            get { return Crypt._netMsgPassWord; }
            set { Crypt._netMsgPassWord = value; }
        }

        public static string ABPassWord
        {
            get { return Crypt._abPassWord; }
            set { Crypt._abPassWord = value; }
        }

        public static byte[] AESEncrypt(string Data, String password)
        {
            var bytes = ASCIIEncoding.ASCII.GetBytes(Data);
            return AESEncrypt(bytes, password);
        }

        public static byte[] AESEncrypt(byte[] toEncryptArray, String password)
        {
            var key = ASCIIEncoding.ASCII.GetBytes(password);
            var rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            return cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        }

        public static byte[] AESDecrypt(byte[] toEncryptArray, String password)
        {
            var key = ASCIIEncoding.ASCII.GetBytes(password);
            var rDel = new RijndaelManaged();
            rDel.Key = key;
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            return cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        }

        public static string EnMD5(string text)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            byte[] data = Encoding.Default.GetBytes(text);
            byte[] result = md5Hasher.ComputeHash(data);
            return BitConverter.ToString(result).Replace("-", "");
        }

        public static byte[] EncryptLuaScripts(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] array1 = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, array1, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(array1).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    return bytes;
                }
            }

            bytes = Crypt.AESEncrypt(bytes, Crypt.ABPassWord);

            byte[] barr = System.Text.Encoding.ASCII.GetBytes(Crypt.LuaHeadName);
            byte[] bytesWithFlag = new byte[barr.Length + bytes.Length];
            Array.Copy(barr, 0, bytesWithFlag, 0, barr.Length);
            Array.Copy(bytes, 0, bytesWithFlag, barr.Length, bytes.Length);
            return bytesWithFlag;
        }

        public static byte[] DecryptLuaScripts(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] array1 = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, array1, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(array1).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    byte[] newbytes = new byte[bytes.Length - array1.Length];
                    Array.Copy(bytes, array1.Length, newbytes, 0, newbytes.Length);
                    bytes = Crypt.AESDecrypt(newbytes, Crypt.ABPassWord);
                }
            }

            return bytes;
        }

        public static string DecryptLuaScriptsStr(string str)
        {
            var bytes = System.Text.Encoding.ASCII.GetBytes(str);
            bytes = Crypt.DecryptLuaScripts2(bytes);
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        public static string EncryptLuaScriptsStr(string str)
        {
            var bytes = System.Text.Encoding.ASCII.GetBytes(str);
            bytes = Crypt.EncryptLuaScripts2(bytes);
            return System.Text.Encoding.ASCII.GetString(bytes);
        }


        public static byte[] EncryptLuaScripts2(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] array1 = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, array1, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(array1).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    return bytes;
                }
            }

            bytes = Crypt.TextEncrypt2(bytes, Crypt.ABPassWord);

            byte[] barr = System.Text.Encoding.ASCII.GetBytes(Crypt.LuaHeadName);
            byte[] bytesWithFlag = new byte[barr.Length + bytes.Length];
            Array.Copy(barr, 0, bytesWithFlag, 0, barr.Length);
            Array.Copy(bytes, 0, bytesWithFlag, barr.Length, bytes.Length);
            return bytesWithFlag;
        }

        public static byte[] DecryptLuaScripts2(byte[] bytes)
        {
            var tmp = System.Text.Encoding.ASCII.GetBytes(LuaHeadName);
            if (bytes.Length > tmp.Length)
            {
                byte[] array1 = new byte[tmp.Length];
                Array.Copy(bytes, 0, array1, 0, tmp.Length);
                if (System.Text.Encoding.ASCII.GetString(array1).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    byte[] newbytes = new byte[bytes.Length - array1.Length];
                    Array.Copy(bytes, array1.Length, newbytes, 0, newbytes.Length);
                    bytes = Crypt.TextDecrypt2(newbytes, Crypt.ABPassWord);
                }
            }

            return bytes;
        }

        public static byte[] TextEncrypt2(byte[] data, string secretKey)
        {
            byte[] bytesArray = System.Text.Encoding.ASCII.GetBytes(secretKey);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ bytesArray[i % bytesArray.Length]);
            }

            return data;
        }

        public static byte[] TextDecrypt2(byte[] data, string secretKey)
        {
            byte[] bytesArray = System.Text.Encoding.ASCII.GetBytes(secretKey);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ bytesArray[i % bytesArray.Length]);
            }

            return data;
        }
    }
}
