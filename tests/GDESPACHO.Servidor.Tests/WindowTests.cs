/*
 * Drives the server's main window through the ServerWindow fixture, which hosts the services as
 * the window does. Ui runs code on the window's own thread, where its controls must be read and
 * clicked. Status and Button read the etiError label and the btnIniciar button. The window and its
 * hosted services persist from test to test, so every test leaves the server running and
 * connected.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using GDESPACHO.Common;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    public class WindowTests
    {
        /// <summary>
        /// The shared fixture: the form, its tray menu and the services it hosts.
        /// </summary>
        readonly ServerWindow window;

        public WindowTests(ServerWindow window)
        {
            this.window = window;
        }

        string Status()
        {
            return window.Ui(() => window.Form.Controls["etiError"].Text);
        }

        string Button()
        {
            return window.Ui(() => window.Form.Controls["btnIniciar"].Text);
        }

        [Fact]
        public void ConnectsAndServesTheFourServices()
        {
            // The server starts hidden, reachable only from the tray.
            Assert.False(window.Ui(() => window.Form.Visible));
            Assert.Equal("Conectado a MySQL, en espera de clientes...", Status());
            // The button text has a trailing space, and the comparison is exact.
            Assert.Equal("Detener ", Button());

            // One call per service shows that all four answer. An unknown table gives
            // DateTime.MinValue, and a missing file returns a fault that carries ExceptionDetail.
            Assert.Equal(DateTime.MinValue, ServerWindow.GesDes().fechaActualizacion("ninguna"));
            Assert.Contains("<Modulus>", ServerWindow.Client<IServerInfoService>("GDESPACHO.Servidor.ServerInfoService").GetServerInfo().XmlKey);
            Assert.NotNull(ServerWindow.Sidunea().ObtenerClientes());
            Assert.Throws<FaultException<ExceptionDetail>>(() => ServerWindow.Files().GetFile("no-existe.txt"));
        }

        [Fact]
        public void AMySqlAddressThatDoesNotAnswerShowsTheErrorAndHostsNothing()
        {
            string saved = DatosServidor.SiduneaCadenaConexion;
            // Nothing is expected to answer on port 1 of the loopback address, so the connection
            // attempt fails.
            DatosServidor.SiduneaCadenaConexion = "server=127.0.0.1;port=1;database=sidunea;user id=gdespacho;password=gdespacho";
            try
            {
                window.Ui(() =>
                {
                    // A new form tries to connect when created. On failure it shows itself with
                    // the error text, the Iniciar button and an error image, and its private host
                    // field stays null: nothing is hosted.
                    using (var form = new frmDatosServidor(false, "GDESPACHO", "1", ""))
                    {
                        Assert.True(form.Visible);
                        Assert.Equal("Error al intentar conectar al servidor MySQL Conectando", form.Controls["etiError"].Text);
                        Assert.Equal("Iniciar", form.Controls["btnIniciar"].Text);
                        Assert.NotNull(((PictureBox)form.Controls["imgError"]).Image);
                        Assert.Null(typeof(frmDatosServidor).GetField("host", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    }
                });
            }
            finally
            {
                // Restoring the connection string lets later windows connect again.
                DatosServidor.SiduneaCadenaConexion = saved;
            }
        }

        [Fact]
        public void DetenerStopsTheServiceAndIniciarStartsItAgain()
        {
            // The configuration item shows the window, and a click on the button labeled Detener
            // stops the service.
            window.Ui(() => window.TrayItem("itmConfiguracion").PerformClick());
            window.Ui(() => ((Button)window.Form.Controls["btnIniciar"]).PerformClick());
            Assert.Equal("Conectando...", Status());
            Assert.Equal("Iniciar", Button());
            // With the service stopped, any call fails.
            Assert.ThrowsAny<Exception>(() => ServerWindow.GesDes().fechaActualizacion("ninguna"));

            // A second click starts the service again with a new host.
            window.Ui(() => ((Button)window.Form.Controls["btnIniciar"]).PerformClick());
            Assert.Equal("Conectado a MySQL, en espera de clientes...", Status());
            Assert.Equal("Detener ", Button());
            Assert.Equal(DateTime.MinValue, ServerWindow.GesDes().fechaActualizacion("ninguna"));
            // The service made anew leaves no table dates locked (Mono's net.tcp listener leaves a
            // transaction on the thread that opens it, which a connection would enlist in).
            Db.Scalar("DBVIGEO", "SET innodb_lock_wait_timeout = 1; UPDATE ultact SET valor = valor WHERE tabla = @p0", Properties.Resources.tabla_importador);
            // Closing only hides the window to the tray, so the server keeps running for the other
            // tests.
            window.Ui(() => window.Form.Close());
        }

        [Fact]
        public void ConfiguracionShowsTheWindowClosingHidesItToTheTrayAndSalirNoKeepsItRunning()
        {
            window.Ui(() =>
            {
                window.TrayItem("itmConfiguracion").PerformClick();
                Assert.True(window.Form.Visible);

                window.Form.Close();
                Assert.False(window.Form.Visible);
                Assert.False(window.Form.IsDisposed);

                // AnswerNextBox queues "No" for the confirmation box that Salir opens, so exiting
                // is declined.
                ServerWindow.AnswerNextBox("No");
                window.TrayItem("itmSalir").PerformClick();
                Assert.False(window.Form.IsDisposed);
            });
            // The message loop has not ended, and the service still answers after the declined
            // exit.
            Assert.False(window.Ended());
            Assert.Equal(DateTime.MinValue, ServerWindow.GesDes().fechaActualizacion("ninguna"));
        }
    }
}
