using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace NorraFen.MeldeNia.Utils
{
    /// <summary>
    /// Symmetric encryption of texts shared with the MeldeNia server: AES with a key hashed from the
    /// given one (an empty one where null), the random IV before the cipher text, all in base64.
    /// </summary>
    public static class Encryptor
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = hashKey(key);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = hashKey(key);
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(16).ToArray(), data.Take(16).ToArray()));
            }
        }

        private static byte[] hashKey(string key)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(key ?? string.Empty));
        }
    }
}
