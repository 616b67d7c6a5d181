/*
 * Encrypts text to Base64 and back with Rijndael in CBC mode. Both methods derive the same 256-bit
 * key and fixed IV from the shared constants, so a ciphertext can only be recovered by Decrypt
 * while those constants stay unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace aldeVio.Utils
{
    public class Class_Crypt
    {
        #region Metodos
        /// <summary>
        /// These are the key derivation inputs shared by Encrypt and Decrypt. Changing any of them
        /// makes all earlier ciphertext undecryptable.
        /// </summary>
        public const string CRYPT_passPhrase = "PASSPHRASE_PLACEHOLDER";
        public const string CRYPT_saltValue = "SALT_PLACEHOLDER";
        public const string CRYPT_hashAlgorithm = "SHA1";
        public const int CRYPT_passwordIterations = 2;
        /// <summary>
        /// Read as ASCII, this must give exactly 16 bytes to match RijndaelManaged's default
        /// 128-bit block size.
        /// </summary>
        public const string CRYPT_initVector = "IV_PLACEHOLDER16";
        public const int CRYPT_keySize = 256;


        public static string Encrypt(string plainText)
        {
            var initVectorBytes = Encoding.ASCII.GetBytes(CRYPT_initVector);
            var saltValueBytes = Encoding.ASCII.GetBytes(CRYPT_saltValue);
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            var password = new PasswordDeriveBytes(CRYPT_passPhrase, saltValueBytes, CRYPT_hashAlgorithm, CRYPT_passwordIterations);
            // 256 / 8 = 32 bytes are requested from the derivation, which selects a 256-bit
            // Rijndael key.
            var keyBytes = password.GetBytes(CRYPT_keySize / 8);
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // This writes the final padded block; without it the last partial block of plaintext
            // would be missing from memoryStream.
            cryptoStream.FlushFinalBlock();
            var cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string cipherText)
        {
            var initVectorBytes = Encoding.ASCII.GetBytes(CRYPT_initVector);
            var saltValueBytes = Encoding.ASCII.GetBytes(CRYPT_saltValue);
            var cipherTextBytes = Convert.FromBase64String(cipherText);
            var password = new PasswordDeriveBytes(CRYPT_passPhrase, saltValueBytes, CRYPT_hashAlgorithm, CRYPT_passwordIterations);
            var keyBytes = password.GetBytes(CRYPT_keySize / 8);
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // Padding makes the plaintext shorter than the ciphertext, so a buffer of the
            // ciphertext's length is big enough; only the first decryptedByteCount bytes are used.
            var plainTextBytes = new byte[cipherTextBytes.Length];
            var decryptedByteCount = 0;
            // Read may return fewer bytes than asked for, so the loop keeps accumulating until
            // Read returns 0 at the end of the stream.
            for (int lidos; (lidos = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0;)
                decryptedByteCount += lidos;
            memoryStream.Close();
            cryptoStream.Close();
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }

        #endregion



    }
}
