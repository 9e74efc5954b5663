/*
 * Encrypts and decrypts text with TripleDES, deriving the 24-byte key and 8-byte IV from a fixed
 * class password, optionally extended by a caller's pass, and a fixed salt. The string overloads
 * turn text into UTF-16 bytes, call the byte-array overloads and carry the ciphertext as Base64;
 * Decrypt must get the same pass that Encrypt was given. A separate helper returns an MD5 hex
 * digest.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace CommonClass
{
    public class EncryptDecrypt
    {
        static string password = "<ENCRYPTION_PASSWORD>";
        public static Byte[] Encrypt(Byte[] clearData, Byte[] Key, Byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            TripleDES alg = TripleDES.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream flushes the final padded block into the memory stream, so
            // ToArray must come after it.
            cs.Close();
            return ms.ToArray();
        }


        public static string Encrypt(string clearText)
        {
            // Null or empty text maps to an empty string, and Decrypt treats empty input the same
            // way, so empty round-trips to empty.
            if (clearText == "" || clearText == null)
            {
                return "";
            }
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb;
            byte[] salt = System.Text.Encoding.UTF8.GetBytes("<SALT>");
            pdb = new PasswordDeriveBytes(password, salt);
            // The key must be taken before the IV from the same PasswordDeriveBytes instance;
            // Decrypt repeats this order, and swapping it would derive different bytes.
            return Convert.ToBase64String(Encrypt(clearBytes, pdb.GetBytes(24), pdb.GetBytes(8)));
        }
        public static string Encrypt(string clearText, string pass)
        {
            if (clearText == "" || clearText == null)
            {
                return "";
            }
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
            PasswordDeriveBytes pdb;
            byte[] salt = System.Text.Encoding.UTF8.GetBytes("<SALT>");
            // The caller's pass is appended to the class password, so Decrypt(string, string) must
            // receive the same pass to rebuild the key.
            pdb = new PasswordDeriveBytes(password + pass, salt);
            return Convert.ToBase64String(Encrypt(clearBytes, pdb.GetBytes(24), pdb.GetBytes(8)));
        }


        public static Byte[] Decrypt(Byte[] cipherData, Byte[] Key, Byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            TripleDES alg = TripleDES.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            return ms.ToArray();
        }


        public static string Decrypt(string cipherText)
        {
            if (cipherText == "" || cipherText == null)
            {
                return "";
            }
            // The input must be valid Base64, otherwise Convert.FromBase64String throws.
            Byte[] Encrypted = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb;
            byte[] salt = System.Text.Encoding.UTF8.GetBytes("<SALT>");
            pdb = new PasswordDeriveBytes(password, salt);
            Byte[] decr = Decrypt(Encrypted, pdb.GetBytes(24), pdb.GetBytes(8));
            return System.Text.Encoding.Unicode.GetString(decr);
        }

        public static string Decrypt(string cipherText, string pass)
        {
            if (cipherText == "" || cipherText == null)
            {
                return "";
            }
            Byte[] Encrypted = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes pdb;
            byte[] salt = System.Text.Encoding.UTF8.GetBytes("<SALT>");
            pdb = new PasswordDeriveBytes(password + pass, salt);
            Byte[] decr = Decrypt(Encrypted, pdb.GetBytes(24), pdb.GetBytes(8));
            return System.Text.Encoding.Unicode.GetString(decr);
        }

        public static string GetMD5Hash(string value)
        {
            StringBuilder builder = new StringBuilder();
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);

            bytes = md5Provider.ComputeHash(bytes);

            foreach (byte b in bytes)
            {
                // Each byte becomes two uppercase hex digits, giving a 32-character result for the
                // 16-byte MD5 digest.
                builder.Append(b.ToString("x2").ToUpper());
            }

            return builder.ToString();
        }

    }
}
