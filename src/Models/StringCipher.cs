using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Configurator.Models
{
    /// <summary>
    /// AES encryption with a key derived from a passphrase. The result is Base64 of the salt, the IV
    /// and the cipher text.
    /// </summary>
    public static class StringCipher
    {
        private const int KeySize = 32;

        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            var salt = new byte[KeySize];
            var iv = new byte[16];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
                random.GetBytes(iv);
            }
            using (var password = new Rfc2898DeriveBytes(passPhrase, salt, Iterations, HashAlgorithmName.SHA256))
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(password.GetBytes(KeySize), iv))
            {
                var plainBytes = Encoding.UTF8.GetBytes(plainText);
                var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                return Convert.ToBase64String(salt.Concat(iv).Concat(cipherBytes).ToArray());
            }
        }
    }
}
