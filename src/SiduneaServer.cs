/*
 * Hosts ISiduneaService over net.tcp at the address given by the "DatosServidor" app setting plus
 * "/sidunea". The static constructor calls configConexion once to build the binding and host. Any
 * failure there is logged and shown, and host is left null. Start and Close then open and close
 * that single host, and every call is served by the one SiduneaService instance passed to it.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using System.Xml;
using System.IdentityModel.Selectors;
using System.Configuration;
using System.Reflection;
using GDESPACHO.Common;

namespace GDESPACHO.Servidor
{
    public class SiduneaServer
    {
        #region MEMBERS

        private static ServiceHost host;

        #endregion

        #region CONSTRUCTORS

        static SiduneaServer()
        {
            configConexion();
        }

        #endregion
        #region CONFIG

        private static void configConexion()
        {
            
            try
            {
                NetTcpBinding binding = new NetTcpBinding();

               // Streamed transfer lets large payloads flow without buffering the whole message;
               // MaxReceivedMessageSize below still caps a message at 20480000 bytes.
               binding.TransferMode = TransferMode.Streamed; 

                binding.MaxReceivedMessageSize = 20480000;

                XmlDictionaryReaderQuotas xmlQuotas = new XmlDictionaryReaderQuotas();
                // The quotas put no cap on string or array content, so the message size limit
                // above is the effective bound on them.
                xmlQuotas.MaxStringContentLength = int.MaxValue;
                xmlQuotas.MaxArrayLength = int.MaxValue;
                xmlQuotas.MaxBytesPerRead = 4096;
                xmlQuotas.MaxDepth = 64;
                xmlQuotas.MaxNameTableCharCount = 16384;

                binding.ReaderQuotas = xmlQuotas;
                
                binding.Security.Mode = SecurityMode.None;

                System.Configuration.Configuration configuration =
                ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

                String path_tcpIp = "net.tcp://" + configuration.AppSettings.Settings["DatosServidor"].Value + "/sidunea";

                Uri baseAddress = new Uri(path_tcpIp);
                
                SiduneaService sService = new SiduneaService();


                // This overload hosts a single service object, so any state in sService is shared
                // by all clients.
                host = new ServiceHost(sService, baseAddress);
                //En este caso el interface a publicar
                host.AddServiceEndpoint(typeof(ISiduneaService), binding, "");

                host.Credentials.UserNameAuthentication.UserNamePasswordValidationMode = System.ServiceModel.Security.UserNamePasswordValidationMode.Custom;
                host.Credentials.UserNameAuthentication.CustomUserNamePasswordValidator = new CustomValidator();
             }
            catch (Exception e)
            {
                string text = string.Format("{0} Error obtenido.", e.Message);
                Log.Instance.Error(text);
                MessageBox.Show(text);
            }
        }

        public static void Start()
        {
            try
            {
                // If configConexion failed, host is null and this check throws
                // NullReferenceException, which the catch below logs and shows.
                if (host.State != CommunicationState.Opened && host.State != CommunicationState.Opening)
                {
                    host.Open();
                }
            }
            catch (Exception e)
            {                
                string text = string.Format("Error: {0}.", e.Message);
                Log.Instance.Error(text);
                MessageBox.Show(text);

                
            }
        }

        public static void Close()
        {
            if (host.State == CommunicationState.Opened)
            {
                host.Close();
            }
        }

        #endregion

        
    }
}
