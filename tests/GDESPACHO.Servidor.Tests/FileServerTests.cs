/*
 * Tests FileServer's repository through a net.tcp client. The private static host of FileServer is
 * read by reflection, and its singleton FileRepositoryService gets handlers for all three events.
 * One file is then uploaded, downloaded and deleted. The test checks the file on disk under
 * Constants.PATH_FILE, the exact order of the events (upload, request, delete), and that a last
 * GetFile of the deleted file faults.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using GDESPACHO.Common;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>The file repository through a net.tcp client, against FileServer as the window starts it.</summary>
    public class FileServerTests
    {
        public FileServerTests(ServerWindow window)
        {
        }

        [Fact]
        public void FilesAreUploadedDownloadedAndDeletedWithTheirEvents()
        {
            var host = (ServiceHost)typeof(FileServer).GetField("host", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // SingletonInstance is set because the service is InstanceContextMode.Single, so these
            // handlers attach to the very object that serves the client's calls.
            var repository = (FileRepositoryService)host.SingletonInstance;
            var events = new List<string>();
            repository.FileUploaded += (sender, e) => events.Add("subido " + e.Path);
            repository.FileRequested += (sender, e) => events.Add("pedido " + e.Path);
            repository.FileDeleted += (sender, e) => events.Add("borrado " + e.Path);

            IFileRepositoryService files = ServerWindow.Files();
            byte[] content = { 0, 1, 2, 3, 255 };
            files.PutFile("pruebas/dui.pdf", content);
            // The virtual path's forward slash is combined under Constants.PATH_FILE, so the
            // upload must land in a pruebas subfolder created by PutFile.
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(Constants.PATH_FILE, "pruebas", "dui.pdf")));
            Assert.Equal(content, files.GetFile("pruebas/dui.pdf"));
            files.DeleteFile("pruebas/dui.pdf");

            Assert.False(File.Exists(Path.Combine(Constants.PATH_FILE, "pruebas", "dui.pdf")));
            Assert.Equal(new[] { "subido pruebas/dui.pdf", "pedido pruebas/dui.pdf", "borrado pruebas/dui.pdf" }, events);
            // Reading the deleted file throws on the server, and the client must see that as a
            // FaultException.
            Assert.ThrowsAny<FaultException>(() => ServerWindow.Files().GetFile("pruebas/dui.pdf"));
        }
    }
}
