/*
 * Turns strings into Base64 text with a fixed-key Rijndael cipher and back; StorageHelper passes
 * every stored value through these two methods.
 */
using System;
using System.Text;

namespace DorlaLor
{
    public class PWEncrypt
    {

        static string KeyString = "REPLACE_ME_16CHR";

        public static string Encrypt(string plainStr)
        {
            System.Security.Cryptography.RijndaelManaged rijndaelCipher = new System.Security.Cryptography.RijndaelManaged();
            rijndaelCipher.KeySize = 256;
            rijndaelCipher.BlockSize = 128;
            // ECB with 128-bit blocks needs no IV, so Decrypt only has to repeat these settings
            // and the key to read the output back.
            rijndaelCipher.Mode = System.Security.Cryptography.CipherMode.ECB;
            // ISO10126 fills the padding with random bytes, so encrypting the same string twice
            // can give different Base64 text; compare decrypted values, not ciphertexts.
            rijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
            byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(KeyString);
            // The key is the UTF-8 bytes of KeyString, which must come to 16, 24 or 32 bytes or
            // this assignment throws.
            rijndaelCipher.Key = pwdBytes;
            System.Security.Cryptography.ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
            byte[] plainText = System.Text.Encoding.UTF8.GetBytes(plainStr);
            return Convert.ToBase64String(transform.TransformFinalBlock(plainText, 0, plainText.Length));
        }

        public static string Decrypt(string encryptedText)
        {
            System.Security.Cryptography.RijndaelManaged rijndaelCipher = new System.Security.Cryptography.RijndaelManaged();
            rijndaelCipher.KeySize = 256;
            rijndaelCipher.BlockSize = 128;
            rijndaelCipher.Mode = System.Security.Cryptography.CipherMode.ECB;
            rijndaelCipher.Padding = System.Security.Cryptography.PaddingMode.ISO10126;
            byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(KeyString);
            rijndaelCipher.Key = pwdBytes;
            System.Security.Cryptography.ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
            // Invalid Base64 or a null string throws here; StorageHelper's LoadData catches that
            // and returns an empty string.
            byte[] encryptedData = Convert.FromBase64CharArray(encryptedText.ToCharArray(), 0, encryptedText.Length);
            return System.Text.Encoding.UTF8.GetString(transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length));
        }
    }
}
