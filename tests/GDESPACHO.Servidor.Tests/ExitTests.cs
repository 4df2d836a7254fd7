/*
 * Tests the server window's shutdown through its tray menu. itmConfiguracion is clicked; then
 * Iniciar is clicked, localhost and 3307 are typed, and Iniciar is clicked again, after which its
 * text must read Detener. itmSalir, with Yes given to the next box, must then save the address,
 * dispose the form, end the window and leave every client call throwing. ConexionSistema is read
 * first and written back in finally, so the configuration is restored even when an assert fails.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>
    /// Ends the window and closes its hosts for good: run on its own (tests/run.sh).
    /// </summary>
    public class ExitTests
    {
        readonly ServerWindow window;

        public ExitTests(ServerWindow window)
        {
            this.window = window;
        }

        [Fact]
        public void IniciarTakesTheTypedAddressAndSalirYesSavesItClosesTheHostsAndEnds()
        {
            var configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
            string address = configuration.AppSettings.Settings["ConexionSistema"].Value;
            try
            {
                window.Ui(() =>
                {
                    window.TrayItem("itmConfiguracion").PerformClick();
                    var iniciar = (Button)window.Form.Controls["btnIniciar"];
                    iniciar.PerformClick();
                    window.Form.Controls["editIP"].Text = "localhost";
                    window.Form.Controls["editPuerto"].Text = "3307";
                    iniciar.PerformClick();
                    Assert.Equal("Detener ", iniciar.Text);
                });
                // BeginInvoke queues the exit without waiting for it, since it ends the window;
                // AnswerNextBox is called first so the box that follows is answered Yes.
                window.Form.BeginInvoke(new Action(() =>
                {
                    ServerWindow.AnswerNextBox("Yes");
                    window.TrayItem("itmSalir").PerformClick();
                }));

                // Waits at most 30000 ms for the window to end.
                Assert.True(window.Ended(30000), "the window did not end");
                Assert.True(window.Form.IsDisposed);
                // A fresh OpenExeConfiguration reads the file again, so this checks the value
                // saved to disk, expected as IP and port joined by a semicolon.
                Assert.Equal("localhost;3307", ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath).AppSettings.Settings["ConexionSistema"].Value);
                Assert.ThrowsAny<Exception>(() => ServerWindow.GesDes().fechaActualizacion("ninguna"));
                Assert.ThrowsAny<Exception>(() => ServerWindow.Sidunea().ObtenerClientes());
                Assert.ThrowsAny<Exception>(() => ServerWindow.Files().GetFile("no-existe.txt"));
            }
            finally
            {
                configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                configuration.AppSettings.Settings["ConexionSistema"].Value = address;
                configuration.Save(ConfigurationSaveMode.Modified);
            }
        }
    }
}
