using System.Runtime.Serialization;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Datos que intercambian el cliente y el servidor al registrarse y conectarse
    /// </summary>
    [DataContract]
    public class DataContractConexion
    {
        /// <summary>0: registro y conexión; 1: inicio de sesión</summary>
        [DataMember]
        public int Solicitud { get; set; }

        [DataMember]
        public string ClieNroSerie { get; set; }

        [DataMember]
        public string ClieSoftware { get; set; }

        [DataMember]
        public string ClieSoftVersion { get; set; }

        [DataMember]
        public string CliePassword { get; set; }

        [DataMember]
        public bool ClieAcceso { get; set; }

        [DataMember]
        public string ClieAutorizacion { get; set; }

        [DataMember]
        public string ServID { get; set; }

        [DataMember]
        public string ServSoftware { get; set; }

        [DataMember]
        public string ServSoftVersion { get; set; }

        [DataMember]
        public string Resultado { get; set; }
    }
}
