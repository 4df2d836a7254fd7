using System;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Credenciales que el cliente añade como cabecera de cada mensaje
    /// </summary>
    [DataContract(Namespace = "http://gdespacho/credentials")]
    public class Credentials
    {
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public DateTime Expires { get; set; }

        /// <summary>
        /// Lee las credenciales de la cabecera "Credentials" del mensaje
        /// </summary>
        public static Credentials FromMessageHeader(Message message)
        {
            return message.Headers.GetHeader<Credentials>("Credentials", "http://gdespacho/credentials");
        }
    }
}
