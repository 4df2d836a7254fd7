using System.Collections.Concurrent;
using System.Security.Cryptography;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Claves del servidor: su par RSA y las claves AES de sesión por id
    /// </summary>
    public class Cryptographer
    {
        public static RSACryptoServiceProvider RsaServiceProvider = new RSACryptoServiceProvider(2048);

        public static ConcurrentDictionary<string, byte[]> AesKeys = new ConcurrentDictionary<string, byte[]>();
    }
}
