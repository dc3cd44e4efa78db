/*
 * Encrypts a string to bytes and back with AES in CBC mode, PKCS7 padding and a fixed key and IV,
 * and hashes a string to an uppercase MD5 hex digest. Decrypt can only read data made with the
 * same key and IV that Encrypt uses, so the two must change together.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Text;

public static class EncryptUtility
{ 
    public static byte[] Encrypt(String content)
    {
        byte[] data;
        using(Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY_000");
            aes.IV = Encoding.UTF8.GetBytes("REPLACE_16B_IV00");
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
            using (var ms = new MemoryStream())
            {
                // The writer and crypto stream must be disposed before ToArray, because closing
                // the CryptoStream writes the final padded block; reading the MemoryStream any
                // earlier would leave that block out.
                using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                {
                    using (var sw = new StreamWriter(cs))
                    {
                        sw.Write(content);
                    }
                }
                data = ms.ToArray();
            }
        }
        return data;
    }
     
    public static String Decrypt(byte[] data)
    {
        String content=null;
        using(Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY_000");
            aes.IV = Encoding.UTF8.GetBytes("REPLACE_16B_IV00");
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
            using (var ms = new MemoryStream(data))
            {
                // Data not made with this key and IV, or cut short, fails when the padding is
                // checked and throws instead of returning null.
                using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                {
                    using (var sw = new StreamReader(cs))
                    {
                        content = sw.ReadToEnd();
                    }
                }
            }
        }
        return content;
    }
    public static string CalculateMD5(string input)
    {
        using (var md5 = MD5.Create())
        {
            // ASCII encoding turns every non-ASCII character into '?', so inputs that differ only
            // in such characters hash the same. The result is 32 uppercase hex characters, two for
            // each byte.
            var barray = Encoding.ASCII.GetBytes(input);
            var carray = md5.ComputeHash(barray);
            var sb = new StringBuilder();
            for (var i = 0; i < carray.Length; i++) sb.Append(carray[i].ToString("X2"));
            return sb.ToString();
        }
    }
}
