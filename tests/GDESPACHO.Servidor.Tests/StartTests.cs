using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GDESPACHO.Servidor.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The program as a user starts it: it logs its start and, behind the trial check that
        /// answers Unregistered, ends without opening a window.
        /// </summary>
        [Fact]
        public void StartLogsAndEndsBehindTheTrialCheck()
        {
            string baseDir = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
            string configuration = new DirectoryInfo(baseDir).Parent.Name;
            string exeDir = Path.GetFullPath(Path.Combine(baseDir, "..", "..", "..", "..", "..", "src", "bin", configuration, "net48"));
            string log = Path.Combine(exeDir, "logs", "GDESPACHO.Servidor.log");
            if (File.Exists(log))
                File.Delete(log);

            var start = new ProcessStartInfo("mono", "GDESPACHO.Servidor.exe") { WorkingDirectory = exeDir, UseShellExecute = false };
            using (Process process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000), "the program did not end");
                Assert.Equal(0, process.ExitCode);
            }
            Assert.Contains("Inicio sistema.", File.ReadAllText(log));
        }
    }
}
