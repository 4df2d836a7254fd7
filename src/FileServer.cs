/*
 * Hosts IFileRepositoryService over net.tcp and serves files from Constants.PATH_FILE. The static
 * constructor builds the single host once, before the first Start or Close, and Start and Close
 * only move that host between opened and closed.
 */
using System;
using System.ServiceModel;
using System.Windows.Forms;
using System.IdentityModel.Selectors;
using System.Configuration;
using GDESPACHO.Common;

namespace GDESPACHO.Servidor
{
    public class FileServer
    {
        #region MEMBERS

        static ServiceHost host;

        #endregion
        #region CONSTRUCTORS

        static FileServer()
        {
            NetTcpBinding binding = new NetTcpBinding();

            binding.Security.Mode = SecurityMode.Transport;
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;

            System.Configuration.Configuration configuration =
                ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);

            // The machine part comes from the executable's appSettings under Constants.K_MACHINE;
            // a missing key makes .Value throw, and the type then fails to initialize on every
            // later call.
            String path_tcpIp = "net.tcp://" + configuration.AppSettings.Settings[Constants.K_MACHINE].Value + "/file";

            var baseAddress = new Uri(path_tcpIp);
            host = new ServiceHost(new FileRepositoryService { Path = Constants.PATH_FILE }, baseAddress);
            host.AddServiceEndpoint(typeof(IFileRepositoryService), binding, "");
        }
        #endregion
        #region METHODS

        public static void Start()
        {
            try
            {
                // Skipped while the host is open or opening, so repeated Start calls do nothing;
                // open failures are logged and shown instead of thrown.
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
