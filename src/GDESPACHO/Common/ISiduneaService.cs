/*
 * Service contract for the Sidunea lookups: clients, tariff items, ports, goods locations,
 * documents, DUI importers, rules and the exchange rate. Most calls search by text and return
 * lists. Only clients can be changed, and those calls return nothing, so a failure reaches the
 * caller only as a fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GESDES.Datos.SiduneaPD;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Contrato del servicio de Sidunea: clientes, partidas arancelarias, puertos, localizaciones,
    /// documentos, importadores, reglas y tasa de cambio
    /// </summary>
    [ServiceContract]
    public interface ISiduneaService
    {
        [OperationContract]
        List<Cliente> ObtenerClientes();

        [OperationContract]
        void InsertarCliente(Cliente c);

        [OperationContract]
        void ModificarCliente(Cliente c);

        [OperationContract]
        void EliminarCliente(int id);

        /// <summary>
        /// Takes and returns a dictionary of string pairs, so one call checks a whole batch of
        /// items.
        /// </summary>
        [OperationContract]
        Dictionary<string, string> VerificarPartidas(Dictionary<string, string> partidas);

        [OperationContract]
        bool ExistePuerto(string puerto);

        [OperationContract]
        bool ExisteLocMercancia(string localizacion);

        [OperationContract]
        List<tbllocmer> BuscarLocMercancia(string datoBuscar, bool esDeposito);

        [OperationContract]
        tblimpdui BuscarImportador(string numDocumento);

        [OperationContract]
        List<ReglaSidunea> ObtenerReglasSidunea();

        [OperationContract]
        List<ReglaSidunea> ObtenerReglasRegExt();

        [OperationContract]
        List<tblentara> BuscarPartida(string numPartida);

        [OperationContract]
        List<tblentara> BuscarDescPartida(string descArancel);

        [OperationContract]
        List<tblptopai> BuscarPuerto(string descPuerto);

        [OperationContract]
        List<tblentdoc> BuscarDocumento(string descDocumento);

        [OperationContract]
        double TasaCambio(DateTime fecha);
    }
}
