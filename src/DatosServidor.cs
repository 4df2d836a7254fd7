namespace GDESPACHO.Servidor
{
    /// <summary>
    /// Datos de la configuración del servidor
    /// </summary>
    sealed class DatosServidor
    {
        /// <summary>
        /// Software del servidor
        /// </summary>
        public static string ServSoftware;

        /// <summary>
        /// Versión del software
        /// </summary>
        public static string ServSoftVersion;

        /// <summary>
        /// Server ID
        /// </summary>
        public static string ServID;

        /// <summary>
        /// TCPIP address
        /// </summary>
        public static string ServAcceso;

        /// <summary>
        /// Cadena de conexión # 1
        /// </summary>
        public static string CadenaConexion1;

        /// <summary>
        /// Descripción de la cadena de conexión # 1
        /// </summary>
        public static string DescCadConexion1;

        /// <summary>
        /// Cadena de conexión # 2
        /// </summary>
        public static string CadenaConexion2;

        /// <summary>
        /// Descripción de la cadena de conexión # 2
        /// </summary>
        public static string DescCadConexion2;

        /// <summary>
        /// Cadena de conexión # 3 
        /// </summary>
        public static string CadenaConexion3;

        /// <summary>
        /// Descripción de la cadena de conexión # 3 
        /// </summary>
        public static string DescCadConexion3;

        /// <summary>
        /// Número de la cadena de conexión actualizada
        /// </summary>
        public static string ConCadenaConexion;

        /// <summary>
        /// Cadena de conexión de Sidunea
        /// </summary>
        public static string SiduneaCadenaConexion;

        /// <summary>
        /// Direccion IP local
        /// </summary>
        public static string ServIPLocal;
    }
}
