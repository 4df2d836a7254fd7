using System.ServiceModel;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Contrato del servicio de información del servidor
    /// </summary>
    [ServiceContract]
    public interface IServerInfoService
    {
        [OperationContract]
        ServerInfo GetServerInfo();
    }
}
