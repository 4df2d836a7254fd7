// Stand-in for the ALungu.Security.Cryptography helper library (not served by any registry):
// the hash that ServerCryptographer takes, handed to System.Security.Cryptography.
using System;
using System.Security.Cryptography;

namespace ALungu.Security.Cryptography
{
    public enum HashType { SHA256 }

    public enum EncryptionType { AES }

    public static class CryptoHelper
    {
        /// <summary>The hash of the data, as Base64 text.</summary>
        public static string ComputeHash(byte[] data, HashType hashType)
        {
            using (HashAlgorithm algorithm = SHA256.Create())
            {
                return Convert.ToBase64String(algorithm.ComputeHash(data));
            }
        }
    }
}
