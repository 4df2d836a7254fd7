/*
 * Runs the server's main window. It starts two WCF service hosts and the SiduneaServer and
 * FileServer once a MySQL check passes, and otherwise lives in the notification area. The
 * constructor reads an "IP;port" setting and tries to start straight away. On success, the barely
 * visible window is hidden on its first Shown event; on failure, the window is shown with the
 * error. The start/stop button picks its action from its own caption. Closing the window only
 * hides it, through a one-shot FormClosing handler that the tray "Configuración" item attaches
 * again. Only the tray "Salir" item shuts everything down and saves a changed setting.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.Configuration;
using System.ServiceModel;
using NLog;
using MySql.Data.MySqlClient;


namespace GDESPACHO.Servidor
{
    public partial class frmDatosServidor : Form
    {
        string _SoftName;
        string _SoftVersion;
        string _Pass;
        string _Info;
        bool _Trial;
        string _Acceso;
        bool mysqlOk;
        string ipLocal;

         
        #region EVENTOS PARA EL TIMER
        // Timer que será usado para actualizar la pantalla.
        private System.Threading.SynchronizationContext context;

        private System.Windows.Forms.Timer Updater = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer SignoutTimer = new System.Windows.Forms.Timer();
         /// <summary>
         /// Recibe los datos relevantes
         /// </summary>
        public frmDatosServidor(bool IsTrial, string SoftName, string SoftVersion, string Acceso)
        {
            this.Hide();
            InitializeComponent();

            _SoftName = SoftName;
            _SoftVersion = SoftVersion;
            _Acceso = Acceso;

            // The "ConexionSistema" setting must exist and contain a ';'. A missing key gives a
            // null entry, and a value without ';' has no index 1, so either throws here.
            var configuration = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);
            cadServidor = configuration.AppSettings.Settings["ConexionSistema"].Value;
            string[] arrIpPto = cadServidor.Split(new[] { ';' });
            editIP.Text = arrIpPto[0];
            editPuerto.Text = arrIpPto[1];

            _Trial = IsTrial;

          
            
            
            // Capture the current synchronization context. This will 
            // be used to send messages to the UI thread from the 
            // server thread.
            context = SynchronizationContext.Current;
            // The base SynchronizationContext does not marshal to the UI thread: Post queues work
            // to the thread pool and Send runs it on the caller.
            if (context == null)
            {
                context = new SynchronizationContext();
            }

           
            
            mysqlOk = false;
            mysqlOk = Conexion.isConnectedToMySql();
            // Short-circuit: ConectarServidor runs only if the first MySQL check succeeded. For
            // example, a failed check shows "Error al intentar conectar al servidor MySQL
            // Conectando".
            if (!mysqlOk || !this.ConectarServidor(cadServidor))
            {
                imgError.Image = global::GDESPACHO.Servidor.Properties.Resources.Error_Ico_32;
                etiError.Text = "Error al intentar conectar al servidor MySQL";
                etiError.Text += (!mysqlOk ? " Conectando" : "");
                btnIniciar.Text = "Iniciar";
                
                // The window is shown for real here, so the hiding Shown handler is removed and
                // the designer's 0.01 opacity is raised to 1.
                this.Shown -= Shown_Raised;
                this.Opacity = 1;
                this.Show();
                this.FormClosing += new FormClosingEventHandler(frmDatosServidor_FormClosing);
            }

           
        }

        /// <summary>
        /// Reattaches the hide-instead-of-close handler, because frmDatosServidor_FormClosing
        /// detaches itself each time it runs.
        /// </summary>
        void itmConfiguracion_Click(object sender, EventArgs e)
        {
   
            this.Show();
            this.FormClosing += new FormClosingEventHandler(frmDatosServidor_FormClosing);
        }
        #endregion
       



        /// <summary>
        /// Conecta con el servidor MySQL o le indica que no ha conseguido conectar.
        /// </summary>
        bool ConectarServidor(string cadServidor)
        {
            // Returns true only when both hosts opened and both servers started without throwing.
            // Any exception puts its full text in etiError and logs it. The cadServidor argument
            // only feeds the ipLocal description; whether MySQL is reachable comes from Conexion.
            try
            {
                this.ipLocal = "IP Local: ";
                this.etiError.Text = "Conectando...";
                if (!mysqlOk)
                    mysqlOk = Conexion.isConnectedToMySql();
                if (true == mysqlOk)
                {
                    // host is given one existing GESDESService instance, while hostInfo is built
                    // from a type, so WCF creates the ServerInfoService instances itself.
                    host = new ServiceHost(new GESDESService());
                    host.Open();
                    hostInfo = new ServiceHost(typeof(ServerInfoService));
                    hostInfo.Open();
                    SiduneaServer.Start();
                    FileServer.Start();
                    // Si se ha llegado aquí, no ha habido excepciones
                    imgError.Image = global::GDESPACHO.Servidor.Properties.Resources.Sinc1_ico_16;
                    etiError.Text = "Conectado a MySQL, en espera de clientes...";
                    // The trailing space is harmless, because btnConectar_Click only tests
                    // equality with "Iniciar" and treats any other caption as stop.
                    btnIniciar.Text = "Detener ";
                    // The text appends the whole "IP;port" string, followed by a fixed ":3306
                    // /GDESPACHO" and the machine name.
                    ipLocal += "| Direccion MySQL: " + cadServidor + ":3306 /GDESPACHO" ;
                    ipLocal += "| Nombre PC: " + Dns.GetHostName();
                    return true;
                }
                else
                {
                    imgError.Image = global::GDESPACHO.Servidor.Properties.Resources.Error_Ico_32;
                    etiError.Text = "Error SQL, compruebe configuración de datos";
                    return false;
                }
            }
            catch (Exception e)
            {
                imgError.Image = global::GDESPACHO.Servidor.Properties.Resources.Error_Ico_32;
                etiError.Text = string.Format("Se ha producido una excepción de tipo:[{0}]", e);
                Logger logger = LogManager.GetCurrentClassLogger();
                logger.Error(etiError.Text);

                return false;
            }
        }

        /// <summary>
        /// Keeps overwriting localIP, so it returns the last IPv4 address of this host, or "" if
        /// the host has none.
        /// </summary>
        string getIPLocal()
        {
           
            IPHostEntry host;
            string localIP = "";
            host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                }
            }
            return localIP;


        }

        private void btnConectar_Click(object sender, EventArgs e)
        {
          
            try
            {

             


                if (btnIniciar.Text == "Iniciar")
                {
                    // Rebuilds the same "IP;port" form as the stored setting, which
                    // ExitApplication writes back if it changed.
                    cadServidor = editIP.Text + ";" + editPuerto.Text;
                    bool conn = this.ConectarServidor(cadServidor);
                    // Locks the port editor while the service runs and frees it after a failed
                    // start or a stop.
                    editPuerto.Enabled = !conn;
                    
                 
                }

                else
                {
                    // Cerrar
                     if (host != null && host.State == CommunicationState.Opened)
                     {
                            // Finalizo el servidor
                            editPuerto.Enabled = true;
                            // hostInfo is closed under host's guard because ConectarServidor opens
                            // both together.
                            host.Close();
                            hostInfo.Close();
                            etiError.Text = "Conectando...";
                            btnIniciar.Text = "Iniciar";
                            
                     }
                }
                
            }
            catch (Exception f)
            {
                imgError.Image = global::GDESPACHO.Servidor.Properties.Resources.Error_Ico_32;

                etiError.Text = String.Format("Se ha producido una excepción de tipo:[{0}]", f);
                Logger logger = LogManager.GetCurrentClassLogger();
                logger.Error(etiError.Text);
            }
        }

       
        private void ExitApplication(object sender, System.EventArgs e)
        {

            if (MessageBox.Show("Cerrar la aplicación GDS Versión Servidor?", "Confirmar", MessageBoxButtons.YesNo) == DialogResult.No)
            {
            }
            else
            {
                // Detaching first keeps the Close below from being cancelled and turned into
                // hiding.
                this.FormClosing -= new FormClosingEventHandler(frmDatosServidor_FormClosing);
                var configuration = ConfigurationManager.OpenExeConfiguration(System.Windows.Forms.Application.ExecutablePath);
                // The file is saved only when the value differs, so an unchanged setting is never
                // rewritten.
                if (configuration.AppSettings.Settings["ConexionSistema"].Value != cadServidor)
                {
                    configuration.AppSettings.Settings["ConexionSistema"].Value = cadServidor;
                    configuration.Save(ConfigurationSaveMode.Modified);
                }
                
                Conexion.detenerMySql();
                if (host != null) host.Close();
                if (hostInfo != null) hostInfo.Close();
                SiduneaServer.Close();
                FileServer.Close();
                // Waits on SemaforoLogin only after the hosts and servers are closed and before
                // the form closes.
                SemaforoLogin.Wait();
                this.Close();
                System.Windows.Forms.Application.Exit();
            }


        }


        private void frmDatosServidor_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling turns every close (Cancelar button, Esc, title bar) into hiding to the
            // tray while the services keep running. SignoutTimer restarts each time.
            e.Cancel = true;
            this.Hide();
            SignoutTimer.Enabled = true;
            SignoutTimer.Start();

            TrayIcon.ShowBalloonTip(5000, "GDES Servidor", "El servidor está conectado en el notify tray", ToolTipIcon.Info);
            this.FormClosing -= new FormClosingEventHandler(frmDatosServidor_FormClosing);
        }
        /// <summary>
        /// Hides the window on its first appearance, so a successful start leaves only the tray
        /// icon. Opacity 1 makes later Show calls visible.
        /// </summary>
        void Shown_Raised(object sender, EventArgs e)
        {
            this.Hide();
            this.Shown -= Shown_Raised;
            this.Opacity = 1;
        }
        private void btnCancelar_Click(object sender, EventArgs e)
        {
            // This goes through FormClosing, so it hides the window while that handler is attached
            // and really closes it otherwise.
            this.Close();
        }


        private void exitMenu_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void runMenu_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Sistema GDES- Versión Servidor");
        }
        #region CADENAS PARAMETRIZABLES
        /// <summary>
        /// Holds "IP;port". It is read from the setting at construction and replaced on every start
        /// from the editors.
        /// </summary>
        private string cadServidor;
        #endregion
        #region PARTE REMOTING
        // Remoting
        System.ServiceModel.ServiceHost host;
        System.ServiceModel.ServiceHost hostInfo;
        #endregion

        

      
    }
}
