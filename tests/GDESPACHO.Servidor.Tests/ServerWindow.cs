using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Windows.Forms;
using GDESPACHO.Common;
using Xunit;

[assembly: AssemblyFixture(typeof(GDESPACHO.Servidor.Tests.ServerWindow))]

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>
    /// The server window as the program runs it after its trial check: the settings that
    /// Program.Main reads, then the window under Application.Run on its own UI thread, where the
    /// services it hosts are dispatched.
    /// </summary>
    public sealed class ServerWindow : IDisposable
    {
        readonly Thread ui;

        public ServerWindow()
        {
            LoadSettings();
            var ready = new ManualResetEventSlim();
            Exception failure = null;
            ui = new Thread(() =>
            {
                try
                {
                    Form = new frmDatosServidor(false, DatosServidor.ServSoftware, DatosServidor.ServSoftVersion, DatosServidor.ServAcceso);
                    IntPtr handle = Form.Handle;
                }
                catch (Exception ex)
                {
                    failure = ex;
                    return;
                }
                finally
                {
                    ready.Set();
                }
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.Wait();
            if (failure != null)
                throw new InvalidOperationException("The window could not be made", failure);
        }

        public frmDatosServidor Form { get; private set; }

        /// <summary>Whether the window's message loop has ended, waiting up to the given time.</summary>
        public bool Ended(int milliseconds = 0)
        {
            return ui.Join(milliseconds);
        }

        /// <summary>The settings as Program.Main reads them.</summary>
        public static void LoadSettings()
        {
            DatosServidor.ServSoftware = "GDESPACHO";
            DatosServidor.ServSoftVersion = "1";
            DatosServidor.ServID = "SERVIDOR-PRUEBA";
            DatosServidor.CadenaConexion1 = ConfigurationManager.ConnectionStrings["DBVIGEO"].ConnectionString;
            DatosServidor.DescCadConexion1 = ConfigurationManager.AppSettings["DBVIGEONombre"];
            DatosServidor.SiduneaCadenaConexion = ConfigurationManager.ConnectionStrings["SIDUNEAServer"].ConnectionString;
        }

        /// <summary>Runs the call on the window's UI thread.</summary>
        public T Ui<T>(Func<T> call)
        {
            return (T)Form.Invoke(call);
        }

        public void Ui(Action call)
        {
            Form.Invoke(call);
        }

        /// <summary>
        /// Answers the next message box that the UI thread opens by clicking its button; call it on
        /// the UI thread just before the call that shows the box.
        /// </summary>
        public static void AnswerNextBox(string button)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                    foreach (Control control in form.Controls)
                        if (control is Button && control.Text.Replace("&", "") == button)
                        {
                            timer.Dispose();
                            ((Button)control).PerformClick();
                            return;
                        }
            };
            timer.Start();
        }

        NotifyIcon TrayIcon
        {
            get { return (NotifyIcon)typeof(frmDatosServidor).GetField("TrayIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Form); }
        }

        public ToolStripItem TrayItem(string name)
        {
            return TrayIcon.ContextMenuStrip.Items[name];
        }

        public static T Client<T>(string service)
        {
            var group = ServiceModelSectionGroup.GetSectionGroup(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None));
            ServiceEndpointElement endpoint = group.Services.Services[service].Endpoints[0];
            var binding = new NetTcpBinding(endpoint.BindingConfiguration);
            return Opened(() => ChannelFactory<T>.CreateChannel(binding, new EndpointAddress(endpoint.Address)));
        }

        /// <summary>
        /// A client channel, opened. Mono's tcp listener can pass over a new connection (one that
        /// comes from the port of an earlier one it still holds, as a closed client's port on
        /// loopback soon is), which then waits for ever: the channel is opened on a thread of its
        /// own, and one that has not opened after five seconds is left and made again.
        /// </summary>
        static T Opened<T>(Func<T> make)
        {
            while (true)
            {
                var channel = (ICommunicationObject)make();
                ExceptionDispatchInfo failure = null;
                var open = new Thread(() =>
                {
                    try
                    {
                        channel.Open();
                    }
                    catch (Exception ex)
                    {
                        failure = ExceptionDispatchInfo.Capture(ex);
                    }
                });
                open.IsBackground = true;
                open.Start();
                if (open.Join(5000))
                {
                    if (failure != null)
                        failure.Throw();
                    return (T)channel;
                }
            }
        }

        public static IGESDESService GesDes()
        {
            return Client<IGESDESService>("GDESPACHO.Servidor.GESDESService");
        }

        public static ISiduneaService Sidunea()
        {
            var binding = new NetTcpBinding(SecurityMode.None) { TransferMode = TransferMode.Streamed, MaxReceivedMessageSize = 20480000 };
            return Opened(() => ChannelFactory<ISiduneaService>.CreateChannel(binding, new EndpointAddress("net.tcp://" + ConfigurationManager.AppSettings["DatosServidor"] + "/sidunea")));
        }

        public static IFileRepositoryService Files()
        {
            var binding = new NetTcpBinding(SecurityMode.Transport);
            return Opened(() => ChannelFactory<IFileRepositoryService>.CreateChannel(binding, new EndpointAddress("net.tcp://" + ConfigurationManager.AppSettings[Constants.K_MACHINE] + "/file")));
        }

        public void Dispose()
        {
            // The tray icon is taken down while its thread and X connection live: Mono's NotifyIcon
            // otherwise takes it down again in a finalizer at exit, after the X connection is gone.
            if (!Ended())
            {
                Form.BeginInvoke(new Action(() =>
                {
                    TrayIcon.Visible = false;
                    Form.Dispose();
                    Application.ExitThread();
                }));
                Ended(10000);
            }
        }
    }
}
