using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IREmbeddedApp
{
    /// <summary>
    /// AES with a key derived from the phrase (PBKDF2 and a random salt). The text out is base64 of
    /// the salt followed by the cipher text.
    /// </summary>
    public static class Encrypter
    {
        private const int SALT_LENGTH = 16;

        public static string EncryptString(string text, string phrase)
        {
            var salt = new byte[SALT_LENGTH];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            var data = Encoding.UTF8.GetBytes(text);
            using (var aes = CreateAes(phrase, salt))
            using (var encryptor = aes.CreateEncryptor())
            {
                return Convert.ToBase64String(salt.Concat(encryptor.TransformFinalBlock(data, 0, data.Length)).ToArray());
            }
        }

        /// <summary>
        /// A wrong phrase usually throws a CryptographicException (bad padding), else gives other text.
        /// </summary>
        public static string DecryptString(string text, string phrase)
        {
            var data = Convert.FromBase64String(text);
            using (var aes = CreateAes(phrase, data.Take(SALT_LENGTH).ToArray()))
            using (var decryptor = aes.CreateDecryptor())
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, SALT_LENGTH, data.Length - SALT_LENGTH));
            }
        }

        private static Aes CreateAes(string phrase, byte[] salt)
        {
            using (var key = new Rfc2898DeriveBytes(phrase, salt, 1000))
            {
                var aes = Aes.Create();
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
                return aes;
            }
        }
    }
}
