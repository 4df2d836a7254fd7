/*
 * Service contract for the GESDES operations: server details, table update dates, and list,
 * insert, modify and delete calls for importers, suppliers, forms and declarants. Inserts of
 * suppliers, forms and declarants return a long, while an importer insert returns bool. Importers
 * are deleted by a string id and the others by an int, matching the first field of each data
 * class.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GESDES.Datos.GesDesPD;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Contrato del servicio GESDES: datos del servidor, fechas de las tablas, importadores,
    /// proveedores, formularios y declarantes
    /// </summary>
    [ServiceContract]
    public interface IGESDESService
    {
        [OperationContract]
        ServerInfo GetServerInfo();

        /// <summary>
        /// Takes the caller's connection data and answers with the server's, in the same contract
        /// type.
        /// </summary>
        [OperationContract]
        DataContractConexion DatosServidor(DataContractConexion DatosSolicitante);

        [OperationContract]
        bool actuaTabla(DateTime dtRecuperado, string tabla);

        [OperationContract]
        DateTime fechaActualizacion(string objeto);

        [OperationContract]
        List<tblentimp> ObtenerImportadores();

        [OperationContract]
        bool InsertarImportador(tblentimp c);

        [OperationContract]
        bool ModificarImportador(tblentimp c);

        [OperationContract]
        bool EliminarImportador(string id);

        [OperationContract]
        List<tblentprv> ObtenerProveedores();

        [OperationContract]
        long InsertarProveedor(tblentprv p);

        [OperationContract]
        bool ModificarProveedor(tblentprv p);

        [OperationContract]
        bool EliminarProveedor(int id);

        [OperationContract]
        List<formulario> ObtenerFormularios();

        [OperationContract]
        long InsertarFormulario(formulario p);

        [OperationContract]
        bool ModificarFormulario(formulario p);

        [OperationContract]
        bool EliminarFormulario(int id);

        /// <summary>
        /// Search by a text value and an int tipo, returning every matching formulario.
        /// </summary>
        [OperationContract]
        List<formulario> BuscarFormulario(string datBuscar, int tipo);

        [OperationContract]
        formulario RecuperarFormulario(int idFormulario);

        [OperationContract]
        string GetDeclarante();

        [OperationContract]
        string GetDptoDestino();

        [OperationContract]
        List<tblentdec> ObtenerDeclarantes();

        [OperationContract]
        long InsertarDeclarante(tblentdec d);

        [OperationContract]
        bool ModificarDeclarante(tblentdec d);

        [OperationContract]
        bool EliminarDeclarante(int id);
    }
}
