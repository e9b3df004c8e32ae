/*
 * Encrypts and decrypts the saved game text. The key has keySize bits and is derived from the pass
 * phrase and salt with the named hash over the given number of iterations; the text is encrypted
 * with AES in CBC mode, the 16-character init vector as IV, and written as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Common
{
    public static class Crypto
    {
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            using (var aes = CreateAes(passPhrase, saltValue, hashAlgorithm, passwordIterations, keySize))
            {
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), Encoding.ASCII.GetBytes(initVector));
                return Convert.ToBase64String(cipher);
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm,
            int passwordIterations, string initVector, int keySize)
        {
            using (var aes = CreateAes(passPhrase, saltValue, hashAlgorithm, passwordIterations, keySize))
            {
                var plain = aes.DecryptCbc(Convert.FromBase64String(cipherText), Encoding.ASCII.GetBytes(initVector));
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static Aes CreateAes(string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, int keySize)
        {
            var aes = Aes.Create();
            aes.Key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passPhrase), Encoding.ASCII.GetBytes(saltValue),
                passwordIterations, new HashAlgorithmName(hashAlgorithm), keySize / 8);
            return aes;
        }
    }
}
