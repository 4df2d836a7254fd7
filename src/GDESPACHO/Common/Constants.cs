using System;

namespace GDESPACHO.Common
{
    public static class Constants
    {
        /// <summary>
        /// Clave de appSettings con el host:puerto del servidor de archivos
        /// </summary>
        public const string K_MACHINE = "ServidorArchivos";

        /// <summary>
        /// Carpeta que sirve el servidor de archivos
        /// </summary>
        public static readonly string PATH_FILE = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Archivos");
    }
}
