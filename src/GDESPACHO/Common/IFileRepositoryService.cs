/*
 * Service contract for the file repository: get, put and delete a file by a path relative to the
 * repository root.
 */
using System.ServiceModel;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Contrato del repositorio de archivos
    /// </summary>
    [ServiceContract]
    public interface IFileRepositoryService
    {
        [OperationContract]
        byte[] GetFile(string virtualPath);

        [OperationContract]
        void PutFile(string virtualPath, byte[] content);

        [OperationContract]
        void DeleteFile(string virtualPath);
    }
}
