using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AlnoLor
{
    /// <summary>
    /// Reversible encryption (AES, random IV before the cipher text, base64) of the passwords
    /// sent to the clinical system, which decrypts them with the same key.
    /// </summary>
    public static class PasswordEncryption
    {
        /// <summary>
        /// Changing this text changes the key, so values encrypted before the change will no longer
        /// decrypt.
        /// </summary>
        private const String Passphrase = "AlnoLor.PatientApi.PasswordEncryption";

        public static String EncryptString(String plainText)
        {
            using (Aes aes = CreateAes())
            using (MemoryStream output = new MemoryStream())
            {
                // A new IV on every call means the same password encrypts to a different string
                // each time.
                aes.GenerateIV();
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static String DecryptString(String cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = CreateAes())
            {
                // BlockSize is 128 bits for AES, so the IV is the first 16 bytes. Input shorter
                // than that makes Array.Copy throw.
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // A wrong key or altered data usually fails the padding check here with a
                    // CryptographicException.
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
            return aes;
        }
    }
}
