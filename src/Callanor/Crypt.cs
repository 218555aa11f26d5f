/*
 * Encrypts and decrypts data with shared passwords held in static fields. AESEncrypt and
 * AESDecrypt use AES in ECB mode with PKCS7 padding, taking the ASCII bytes of the password as the
 * key, and EnMD5 gives a hex digest. The Lua script helpers mark encrypted content by putting
 * LuaHeadName in front of it in ASCII, so each encrypt call skips data already marked and each
 * decrypt call passes unmarked data through. The 2 variants use a repeating-key XOR in place of
 * AES.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Callanor
{
    public static class Crypt
    {
        private static string _netMsgPassWord = "CHANGE_ME_16BYTE";
        private static string _abPassWord = "CHANGE_ME_16BYTE";
        /// <summary>
        /// Marker placed in front of encrypted script bytes; its length sets how many leading bytes
        /// are compared and stripped.
        /// </summary>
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

        /// <summary>
        /// Only ASCII text survives the conversion; any other character becomes '?' before
        /// encryption.
        /// </summary>
        public static byte[] AESEncrypt(string Data, String password)
        {
            var bytes = ASCIIEncoding.ASCII.GetBytes(Data);
            return AESEncrypt(bytes, password);
        }

        /// <summary>
        /// The password's ASCII bytes must be 16, 24 or 32 long to form a valid key, or setting Key
        /// throws. With PKCS7 the output is the input rounded up to the next multiple of 16, with a
        /// full extra block when the input is already aligned: 20 bytes give 32, and 16 also give
        /// 32. ECB needs no IV.
        /// </summary>
        public static byte[] AESEncrypt(byte[] toEncryptArray, String password)
        {
            var key = ASCIIEncoding.ASCII.GetBytes(password);
            var rijndael = new RijndaelManaged();
            rijndael.Key = key;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rijndael.CreateEncryptor();
            return cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        }

        /// <summary>
        /// The input must be a whole number of 16-byte blocks made with the same key. A wrong
        /// length throws, and a wrong key normally fails the padding check.
        /// </summary>
        public static byte[] AESDecrypt(byte[] toEncryptArray, String password)
        {
            var key = ASCIIEncoding.ASCII.GetBytes(password);
            var rijndael = new RijndaelManaged();
            rijndael.Key = key;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rijndael.CreateDecryptor();
            return cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        }

        /// <summary>
        /// Returns 32 uppercase hex characters. The text is encoded with the platform's default
        /// encoding, so non-ASCII input may hash differently on different platforms.
        /// </summary>
        public static string EnMD5(string text)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            byte[] data = Encoding.Default.GetBytes(text);
            byte[] result = md5Hasher.ComputeHash(data);
            return BitConverter.ToString(result).Replace("-", "");
        }

        /// <summary>
        /// Data longer than the header that already starts with it is returned as is, so encrypting
        /// twice changes nothing. Otherwise the result is the header followed by the AES output: a
        /// 100-byte script becomes 12 + 112 = 124 bytes.
        /// </summary>
        public static byte[] EncryptLuaScripts(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] head = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, head, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(head).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    return bytes;
                }
            }

            bytes = Crypt.AESEncrypt(bytes, Crypt.ABPassWord);

            byte[] headBytes = System.Text.Encoding.ASCII.GetBytes(Crypt.LuaHeadName);
            byte[] bytesWithFlag = new byte[headBytes.Length + bytes.Length];
            Array.Copy(headBytes, 0, bytesWithFlag, 0, headBytes.Length);
            Array.Copy(bytes, 0, bytesWithFlag, headBytes.Length, bytes.Length);
            return bytesWithFlag;
        }

        /// <summary>
        /// Only data that starts with the header is stripped and decrypted. Anything else,
        /// including input no longer than the header, is returned unchanged.
        /// </summary>
        public static byte[] DecryptLuaScripts(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] head = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, head, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(head).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    byte[] newbytes = new byte[bytes.Length - head.Length];
                    Array.Copy(bytes, head.Length, newbytes, 0, newbytes.Length);
                    bytes = Crypt.AESDecrypt(newbytes, Crypt.ABPassWord);
                }
            }

            return bytes;
        }

        /// <summary>
        /// Converts through ASCII on both sides, so the decrypted bytes are read back as ASCII
        /// text.
        /// </summary>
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


        /// <summary>
        /// Follows the same header rule as EncryptLuaScripts, but the XOR step works in place. The
        /// caller's array is overwritten before the header is added in front of a copy.
        /// </summary>
        public static byte[] EncryptLuaScripts2(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] head = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, head, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(head).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    return bytes;
                }
            }

            bytes = Crypt.TextEncrypt2(bytes, Crypt.ABPassWord);

            byte[] headBytes = System.Text.Encoding.ASCII.GetBytes(Crypt.LuaHeadName);
            byte[] bytesWithFlag = new byte[headBytes.Length + bytes.Length];
            Array.Copy(headBytes, 0, bytesWithFlag, 0, headBytes.Length);
            Array.Copy(bytes, 0, bytesWithFlag, headBytes.Length, bytes.Length);
            return bytesWithFlag;
        }

        /// <summary>
        /// The stripped copy is the one XORed, so the caller's array is left unchanged here.
        /// </summary>
        public static byte[] DecryptLuaScripts2(byte[] bytes)
        {
            if (bytes.Length > Crypt.LuaHeadName.Length)
            {
                byte[] head = new byte[Crypt.LuaHeadName.Length];
                Array.Copy(bytes, 0, head, 0, Crypt.LuaHeadName.Length);
                if (System.Text.Encoding.ASCII.GetString(head).CompareTo(Crypt.LuaHeadName) == 0)
                {
                    byte[] newbytes = new byte[bytes.Length - head.Length];
                    Array.Copy(bytes, head.Length, newbytes, 0, newbytes.Length);
                    bytes = Crypt.TextDecrypt2(newbytes, Crypt.ABPassWord);
                }
            }

            return bytes;
        }

        /// <summary>
        /// XORs the data with the key repeated along it; with a 16-byte key, byte 17 uses key byte
        /// 1. The array is changed in place and the same array is returned. Applying the step twice
        /// restores the input, which is why TextDecrypt2 is identical.
        /// </summary>
        public static byte[] TextEncrypt2(byte[] data, string secretKey)
        {
            byte[] keyBytes = System.Text.Encoding.ASCII.GetBytes(secretKey);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
            }

            return data;
        }

        public static byte[] TextDecrypt2(byte[] data, string secretKey)
        {
            byte[] keyBytes = System.Text.Encoding.ASCII.GetBytes(secretKey);
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
            }

            return data;
        }
    }
}
