using System.Security.Cryptography;
using System.Text;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Contraseña de un cliente, derivada de su número de serie, su software y el servidor
    /// </summary>
    public static class HardwarePassword
    {
        public static string formPass(string nroSerie, string software, string version, string extra, string servidor)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", nroSerie, software, version, extra, servidor)));
                StringBuilder pass = new StringBuilder();
                foreach (byte b in hash)
                    pass.Append(b.ToString("X2"));
                return pass.ToString();
            }
        }
    }
}
