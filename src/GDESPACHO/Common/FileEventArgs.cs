using System;

namespace GDESPACHO.Common
{
    public delegate void FileEventHandler(object sender, FileEventArgs e);

    /// <summary>
    /// Archivo al que se refiere un evento del repositorio
    /// </summary>
    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
