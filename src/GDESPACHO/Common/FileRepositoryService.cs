/*
 * Single-instance WCF service that reads, writes and deletes files under the Path folder,
 * combining each virtual path with it, and raises the matching event after each operation. The one
 * instance serves every call, so Path and the event handlers are shared by all clients. A disk
 * failure throws before the event is raised, so handlers see only completed operations.
 */
using System.IO;
using System.ServiceModel;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Repositorio de archivos: sirve, guarda y elimina los archivos de la carpeta Path
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class FileRepositoryService : IFileRepositoryService
    {
        public event FileEventHandler FileRequested;
        public event FileEventHandler FileUploaded;
        public event FileEventHandler FileDeleted;

        /// <summary>
        /// Carpeta raíz del repositorio
        /// </summary>
        public string Path { get; set; }

        public byte[] GetFile(string virtualPath)
        {
            byte[] content = File.ReadAllBytes(System.IO.Path.Combine(Path, virtualPath));
            FileRequested?.Invoke(this, new FileEventArgs(virtualPath));
            return content;
        }

        public void PutFile(string virtualPath, byte[] content)
        {
            string filePath = System.IO.Path.Combine(Path, virtualPath);
            // Missing folders are created first, so a path like pruebas/dui.pdf can be written
            // into a new subfolder.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
            File.WriteAllBytes(filePath, content);
            FileUploaded?.Invoke(this, new FileEventArgs(virtualPath));
        }

        public void DeleteFile(string virtualPath)
        {
            File.Delete(System.IO.Path.Combine(Path, virtualPath));
            FileDeleted?.Invoke(this, new FileEventArgs(virtualPath));
        }
    }
}
