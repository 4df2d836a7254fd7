/*
 * Starts the server application. It reads the product name and major version, loads the connection
 * strings and their display names from the executable's configuration into the static
 * DatosServidor fields, and records the machine's first IPv4 address. It then asks a TrialMaker
 * instance for the device id, access value and run type. Unless the run type is Unregistered, it
 * shows frmMain and then frmDatosServidor. Any exception along the way is logged and shown in a
 * message box.
 */
namespace GDESPACHO.Servidor {
    using System;
    using System.Configuration;
    using System.Management;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows.Forms;

    using RegSoftware;
    using NLog;

    internal sealed class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        [STAThread]
        static  void Main()
        {
            try
            {
                // Keeps the product name up to its first space, so "Alpha Beta" becomes "Alpha"; a
                // name with no space makes IndexOf return -1, Substring throws and the catch below
                // handles it.
                DatosServidor.ServSoftware =Application.ProductName.Substring(0, Application.ProductName.IndexOf(" "));
                DatosServidor.ServSoftVersion = Application.ProductVersion.Substring(0,Application.ProductVersion.IndexOf("."));
                // Every named lookup below throws if its entry is missing from the configuration,
                // which also ends in the catch block.
                System.Configuration.Configuration rootCfg = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);          
                ConnectionStringsSection section = (ConnectionStringsSection)rootCfg.GetSection("connectionStrings");
                DatosServidor.CadenaConexion1 = section.ConnectionStrings["DBVIGEO"].ConnectionString;
                DatosServidor.DescCadConexion1 = rootCfg.AppSettings.Settings["DBVIGEONombre"].Value;
                DatosServidor.CadenaConexion2 = section.ConnectionStrings["DBVITMP"].ConnectionString;
                DatosServidor.DescCadConexion2 = rootCfg.AppSettings.Settings["DBVITMPNombre"].Value;
                DatosServidor.CadenaConexion3 = section.ConnectionStrings["DBOperaciones"].ConnectionString;
                DatosServidor.DescCadConexion3 = rootCfg.AppSettings.Settings["DBOperacionesNombre"].Value;
                DatosServidor.ConCadenaConexion = section.ConnectionStrings["ConnConsultas"].ConnectionString;

                DatosServidor.SiduneaCadenaConexion = section.ConnectionStrings["SIDUNEAServer"].ConnectionString;

               DatosServidor.ServIPLocal = GetLocalIPAddress();

                TrialMaker TM = new TrialMaker(DatosServidor.ServSoftware,Application.ProductVersion.Substring(0, Application.ProductVersion.LastIndexOf(".")), Application.StartupPath + "\\trial-maker-rec-data.txt", Application.StartupPath + "\\trial-maker-data.txt", "", 9749645, 0);
                
                // Tomo el Acceso del Trimmaker
                string hex2Decode;
                hex2Decode = TM.getAccessToSoftware(false, "");
                
               DatosServidor.ServID = TM.getDeviceId();

                byte[] buffer = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                TM.CompleteRegKey(buffer);


                Log.Instance.Info("Inicio sistema.");

                // An Unregistered run type leaves Main without showing any form.
                switch (TM.getRunType())
                {
                    case TrialMaker.RunTypes.Unregistered:

                        break;
                    default:
                        DatosServidor.ServAcceso = TM.Acceso;
                        Boolean Manual ;
                        // Only ServiceManualMode sets Manual, which is passed on to
                        // frmDatosServidor.
                        if(TM.getRunType() == TrialMaker.RunTypes.ServiceManualMode)
                            Manual = true;
                        else
                            Manual = false;

                        // Application.Run blocks until frmMain closes, and only then does
                        // frmDatosServidor open, with the values gathered above.
                        Application.Run(new frmMain());
                        Application.Run(new frmDatosServidor(Manual, DatosServidor.ServSoftware, DatosServidor.ServSoftVersion, DatosServidor.ServAcceso));
                        break;
                }
            }
            catch (Exception ex)
            {
                // ToString includes the exception type and stack trace, so the log and the message
                // box get the full detail.
                string Mensaje = "GDESPACHO.Servidor.exe. Excepcion: " + ex.ToString();
                Log.Instance.Error(Mensaje);
                MessageBox.Show(Mensaje);
            }
        }

        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                // Only IPv4 addresses are accepted, and the first one in resolver order wins; IPv6
                // entries are skipped.
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }
    }
}
