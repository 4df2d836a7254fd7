using System;
using System.Runtime.Serialization;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Información del servidor: su clave pública RSA y su hora
    /// </summary>
    [DataContract]
    public class ServerInfo
    {
        [DataMember]
        public string XmlKey { get; set; }

        [DataMember]
        public DateTime DateTime { get; set; }
    }
}
