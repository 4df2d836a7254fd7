/*
 * Serves the server's RSA public key and current clock time through IServerInfoService, giving
 * clients the key that wraps the AES session keys ServerCryptographer.Decrypt later unwraps.
 */
namespace GDESPACHO.Servidor
{
    using GDESPACHO.Common;
    using Newtonsoft.Json;
    using System;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Description;
    using System.Windows.Forms;
    using System.ServiceModel.Security;
    using Microsoft.Win32;
    using System.Management;
    using System.Net.NetworkInformation;
    using NLog;

    public class ServerInfoService : IServerInfoService
    {
        public ServerInfoService()
        {
        }
        
        public ServerInfo GetServerInfo()
        {
            ServerInfo serverInfo = new ServerInfo();
            // Passing false exports only the public RSA parameters.
            serverInfo.XmlKey = Cryptographer.RsaServiceProvider.ToXmlString(false);
            serverInfo.DateTime = DateTime.Now;
            return serverInfo;
        }
    }
}
