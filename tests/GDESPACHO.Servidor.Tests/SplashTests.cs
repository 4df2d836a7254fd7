/*
 * Shows frmMain with its own message loop on a separate STA thread and records label1's text once
 * the form is shown. The loop must end by itself between 7 and 30 seconds after start, which the
 * form's timer closing it would cause.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    public class SplashTests
    {
        [Fact]
        public void SplashShowsItsWelcomeAndClosesWhenItsTimerFires()
        {
            string welcome = null;
            var watch = Stopwatch.StartNew();
            var thread = new Thread(() =>
            {
                var splash = new frmMain();
                splash.Shown += (sender, e) => welcome = splash.Controls["label1"].Text;
                Application.Run(splash);
            });
            // Windows Forms needs a single-threaded apartment, and the apartment must be set
            // before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            // Join returns false if the loop is still running after 30 seconds, so a splash that
            // never closes fails the test instead of hanging it.
            Assert.True(thread.Join(30000), "the splash did not close");
            Assert.InRange(watch.ElapsedMilliseconds, 7000, 30000);
            Assert.Equal("Bienvenido a gESdES-Despacho", welcome);
        }
    }
}
