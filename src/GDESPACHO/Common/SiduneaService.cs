/*
 * Implements the Sidunea WCF service: customs lookups against a MySQL database (tariff codes,
 * ports, goods locations, document types, importers, classification rules and exchange rates), an
 * in-memory customer list, and three file events. The query methods share one pattern: they open
 * the connection obtained from Conexion, put a new command into the shared cmd field, map reader
 * rows to the table classes, and close through Conexion in a finally block. Errors raised inside
 * those try blocks are logged to the SISTEMA NLog logger and become null, an empty string, an
 * empty list, false or 0 instead of reaching the caller. The customer list and both rule lists are
 * static, so they last for the process and are shared by every instance; the rule lists are filled
 * from the database on first use. The service behavior keeps one instance for all calls, and file
 * events go out through the protected Send methods to handlers that were added with a lock-free
 * exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;

using GESDES.Datos.SiduneaPD;

using MySql.Data.MySqlClient;

using NLog;
using ALungu.Security.Cryptography;
using System.ServiceModel;
using GDESPACHO.Servidor;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Clase que implementa los métodos encargados de las operaciones y transacciones de la aplicación de Sidunea
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class SiduneaService : ISiduneaService
    {
        /// <summary>
        /// Command object reused by the database methods; each call replaces it with a new command
        /// from the connection before it sets the text and parameters. Because the service behavior
        /// keeps a single instance for all calls, this one field is shared by all of them.
        /// </summary>
        MySqlCommand cmd;

        // Lista de clientes
        private static List<Cliente> listaClientes = new List<Cliente>();

        // Lista de reglas de reconocimiento de clasificación arancelaria
        private static List<ReglaSidunea> listaReglasSidunea = new List<ReglaSidunea>();
        /// <summary>
        /// Reads the importer columns filtered by QRY_ENTIMP; BuscarImportador maps the six
        /// selected columns by position, so reordering this select list changes which property
        /// receives which value.
        /// </summary>
        private static string recuperarImportador = "select ZON_ENTIMP, NOM_ENTIMP, DI1_ENTIMP, DI2_ENTIMP, CIU_ENTIMP, IDE_ENTIMP from tblimpdui where QRY_ENTIMP = @qryEntimp";
        /// <summary>
        /// The text stops at LIMIT followed by a space, so a row count has to be appended before
        /// the command can run.
        /// </summary>
        private static string recuperarPartida1 = "select COD_POSARA, CO2_POSARA, CO3_POSARA, DES_POSARA, I01_POSARA " +
                             "from tblentara order by DES_POSARA LIMIT ";

        /// <summary>
        /// Rule query for ObtenerReglasSidunea; ordering by idRegla fixes the order of the cached
        /// list.
        /// </summary>
        private static string leerReglasSiduneaQuery = "select idRegla, Regla from tblentrcrea order by idRegla";
        /// <summary>
        /// Cache for ObtenerReglasRegExt, static like the other lists, so it lasts for the process
        /// and is shared by every instance.
        /// </summary>
        private static List<ReglaSidunea> listaReglasRegExt = new List<ReglaSidunea>();
        private static string leerReglasRegExtQuery = "select idRegla, Regla from tblentrclas order by idRegla";

        public SiduneaService()
        {
        }

        #region Events

        // Usamos la notacion de evento explicito para evitar la contienda de bloqueos
        private FileEventHandler fileRequestedEvent;
        private FileEventHandler fileUploadedEvent;
        private FileEventHandler fileDeletedEvent;

        /// <summary>
        /// Subscriptions are added without a lock: the loop snapshots the current delegate, builds
        /// a combined one, and CompareExchange stores it only if the field still holds the
        /// snapshot. If another thread changed the field in between, CompareExchange returns the
        /// newer value and the loop retries from it, so a concurrent subscription is not lost.
        /// </summary>
        public event FileEventHandler FileRequested
        {
            add
            {
                FileEventHandler handler = fileRequestedEvent;
                FileEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Delegate.Combine returns a new delegate and leaves comparand untouched,
                    // which lets a retry start again from a consistent value; with a null
                    // comparand the result is just value.
                    FileEventHandler handler2 = (FileEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(
                        ref fileRequestedEvent, handler2, comparand);
                }
                while (handler != comparand);
            }
            // Removal uses the same retry loop; Delegate.Remove drops the last occurrence of value
            // and yields null once no handler is left, which is the case SendFileRequested checks
            // for.
            remove
            {
                FileEventHandler handler = fileRequestedEvent;
                FileEventHandler comparand;
                do
                {
                    comparand = handler;
                    FileEventHandler handler2 = (FileEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(
                        ref fileRequestedEvent, handler2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Same lock-free add and remove as FileRequested, applied to fileUploadedEvent.
        /// </summary>
        public event FileEventHandler FileUploaded
        {
            add
            {
                FileEventHandler handler = fileUploadedEvent;
                FileEventHandler comparand;
                do
                {
                    comparand = handler;
                    FileEventHandler handler2 = (FileEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(
                        ref fileUploadedEvent, handler2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                FileEventHandler handler = fileUploadedEvent;
                FileEventHandler comparand;
                do
                {
                    comparand = handler;
                    FileEventHandler handler2 = (FileEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(
                        ref fileUploadedEvent, handler2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Same pattern again, applied to fileDeletedEvent.
        /// </summary>
        public event FileEventHandler FileDeleted
        {
            add
            {
                FileEventHandler handler = fileDeletedEvent;
                FileEventHandler comparand;
                do
                {
                    comparand = handler;
                    FileEventHandler handler2 = (FileEventHandler)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(
                        ref fileDeletedEvent, handler2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                FileEventHandler handler = fileDeletedEvent;
                FileEventHandler comparand;
                do
                {
                    comparand = handler;
                    FileEventHandler handler2 = (FileEventHandler)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<FileEventHandler>(
                        ref fileDeletedEvent, handler2, comparand);
                }
                while (handler != comparand);
            }
        }

        #endregion Events

        #region Operaciones en lote

        /// <summary>
        /// Recupera clientes desde la fuente de datos
        /// </summary>
        /// <returns>Lista de clientes</returns>
        public List<Cliente> ObtenerClientes()
        {
            // Returns the static list itself, so it reflects every insert, change and removal made
            // by any call during the process; no database is read here.
            return listaClientes;
        }

        /// <summary>
        /// Envia el/los cliente(s) que debe(n) insertarse en la fuente de datos
        /// </summary>
        /// <param name="c">Cliente que debe ser insertado</param>
        public void InsertarCliente(Cliente c)
        {
            // Generamos ID si no se genera por uno nuevo
            if (listaClientes.Count == 0) c.IdCliente = 1;
            else c.IdCliente = listaClientes.Max(cliente => cliente.IdCliente) + 1;

            // By this point the id is the largest existing id plus one: with ids 1, 2 and 5 the
            // new client gets 6, and an empty list gives 1. Any id the caller set is replaced, and
            // deleting the client with the largest id lets a later insert reuse that id.
            listaClientes.Add(c);
        }

        /// <summary>
        /// Envia el/los cliente(s) que debe(n) actualizarse en el origen de datos.
        /// </summary>
        /// <param name="c">Cliente actualizado</param>
        public void ModificarCliente(Cliente c)
        {
            // Buscamos el cliente en la lista y lo actualizamos
            Cliente cli =
                listaClientes.Where(cliente => cliente.IdCliente == c.IdCliente).FirstOrDefault();
            // An id that is not in the list is ignored without an error. Only Nombre and
            // FechaNacimiento are copied, so the stored client keeps its other fields.
            if (cli != null)
            {
                cli.Nombre = c.Nombre;
                cli.FechaNacimiento = c.FechaNacimiento;
            }
        }

        /// <summary>
        /// Envia el/los cliente(s) que debe(n) eliminarse desde el origen de datos.
        /// </summary>
        /// <param name="id">Identificador del cliente</param>
        public void EliminarCliente(int id)
        {
            // Only the first client with that id is removed; an unknown id leaves the list
            // unchanged.
            Cliente cli =
                listaClientes.Where(cliente => cliente.IdCliente == id).FirstOrDefault();
            if (cli != null)
            {
                listaClientes.Remove(cli);
            }
        }

        /// <summary>
        /// Envia las partidas arancelarias que debe(n) consultarse desde el origen de datos.
        /// </summary>
        /// <param name="partidas">Diccionario de partidas arancelarias</param>
        /// <returns>Descripcion de partidas arancelarias</returns>
        public Dictionary<string, string> VerificarPartidas(Dictionary<string, string> partidas)
        {
            // Only the keys of the input are used; their values are ignored. Each key is looked up
            // separately, with the connection opened and closed once per key. Each key appears in
            // the result with its description, or with an empty string when the code is empty,
            // unknown or its query fails.
            Dictionary<string, string> retorno = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> partida in partidas)
            {
                string descPartida = ExistePartida(partida.Key);
                retorno.Add(partida.Key, descPartida);
            }

            return retorno;
        }

        /// <summary>
        /// Returns the description of a tariff code whose separators sit at positions 4 and 7,
        /// split at fixed offsets: "1234.56.78" gives "1234", "56" and "78". An empty input, a code
        /// with no matching row and a failed query all give an empty string.
        /// </summary>
        private string ExistePartida(string parArancelaria)
        {
            string consultaSQL;
            string s = "";

            if (parArancelaria == "") return "";

            // An 8-character code is padded with dots so that Substring(8, 2) has two characters
            // to read; the third part then comes from the padding. Any other length under 10, or a
            // null code, makes the Substring calls below throw before the try block, so that
            // exception reaches the caller instead of being logged.
            if (parArancelaria.Length == 8) parArancelaria += ".................";

            string codPosara = parArancelaria.Substring(0, 4);
            string co2Posara = parArancelaria.Substring(5, 2);
            string co3Posara = parArancelaria.Substring(8, 2);

            consultaSQL = "SELECT DES_POSARA " +
                          "FROM tblentara WHERE COD_POSARA = @codPosara" +
                          " AND CO2_POSARA = @co2Posara" +
                          " AND CO3_POSARA = @co3Posara;";

            try
            {
                // Open is called on the connection that getSiduneaConnection returns, and the
                // command is created from it. The finally block calls getSiduneaClosedConnection
                // on every exit, including the return from inside the read loop.
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                cmd.CommandText = consultaSQL;
                cmd.Parameters.AddWithValue("@codPosara", codPosara);
                cmd.Parameters.AddWithValue("@co2Posara", co2Posara);
                cmd.Parameters.AddWithValue("@co3Posara", co3Posara);
                cmd.Prepare();

                string drDescPartida = "";

                MySqlDataReader rdr = cmd.ExecuteReader();

                // Only the first row is read, because the loop returns on its first pass; a NULL
                // description comes back as an empty string.
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        drDescPartida = rdr.IsDBNull(0) ? "" : rdr.GetString(0);
                        return drDescPartida;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the SISTEMA log; no box on the server holds up the call.
                var errorMessage = "Error: " + ex.ToString();
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            // Reached when no row matched or when the query failed; s is still empty at this
            // point.
            return s;
        }

        /// <summary>
        /// Reports whether a port code exists by counting its rows, after trimming the code. A
        /// query error is logged and gives false, the same answer as a missing code. A null
        /// argument fails at Trim inside the try block and also gives false.
        /// </summary>
        public bool ExistePuerto(string puerto)
        {
            string consultaSQL;
            bool existe = false;


            consultaSQL = "select count(*) from tblptopai where CVEPTOPAI = @puerto;";

            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                cmd.CommandText = consultaSQL;
                cmd.Parameters.AddWithValue("@puerto", puerto.Trim());
                cmd.Prepare();
                Int32 numReg;
                // Convert.ToInt32 turns the count from ExecuteScalar into an int; any count above
                // zero, duplicates included, means the code exists.
                numReg = Convert.ToInt32(cmd.ExecuteScalar());
                if (numReg > 0) existe = true;
            }
            catch (Exception ex)
            {
                string errorMessage = "Error: " + ex.ToString();
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return existe;
        }

        /// <summary>
        /// Same count check as ExistePuerto, made against the merchandise location codes in
        /// tbllocmer.
        /// </summary>
        public bool ExisteLocMercancia(string localizacion)
        {
            string consultaSQL;
            bool existe = false;


            consultaSQL = "select count(*) from tbllocmer where CVELOCMER = @localizacion;";

            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                cmd.CommandText = consultaSQL;
                cmd.Parameters.AddWithValue("@localizacion", localizacion.Trim());
                cmd.Prepare();
                Int32 numReg;
                numReg = Convert.ToInt32(cmd.ExecuteScalar());
                if (numReg > 0) existe = true;
            }
            catch (Exception ex)
            {
                string errorMessage = "Error: " + ex.ToString();
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return existe;
        }

        /// <summary>
        /// Searches for location codes that contain the text and orders the rows by description.
        /// The result is a list, which is empty when nothing matches, or null when the query fails,
        /// so callers must handle both.
        /// </summary>
        public List<tbllocmer> BuscarLocMercancia(string datoBuscar, bool esDeposito)
        {
            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                string consultaSQL;

                //Filtra solo depósitos aduaneros
                if (esDeposito)
                {
                    // With esDeposito set, every code that starts with AA is returned as well,
                    // whatever the search text is; the search text can only add more rows.
                    consultaSQL = "select CVELOCMER, DESLOCMER from tbllocmer where (CVELOCMER LIKE @datoBuscar OR  CVELOCMER LIKE 'AA%') order by DESLOCMER";
                }
                else //Busca en todas las localizaciones de la mercancía
                {
                    consultaSQL = "select CVELOCMER, DESLOCMER from tbllocmer where CVELOCMER LIKE @datoBuscar order by DESLOCMER";
                }

                List<tbllocmer> lstLocMer = new List<tbllocmer>();

                cmd.CommandText = consultaSQL;
                // The text is wrapped in % wildcards, so "01" matches any code that contains 01,
                // and an empty or null text becomes %% and matches every row. A % or _ inside the
                // text is not escaped and also acts as a wildcard.
                cmd.Parameters.AddWithValue("@datoBuscar", "%" + datoBuscar + "%");
                MySqlDataReader drLocMercancia = cmd.ExecuteReader();
                if (drLocMercancia.HasRows)
                {
                    while (drLocMercancia.Read())
                    {
                        tbllocmer locMercancia = new tbllocmer();

                        // NULL columns become empty strings here and in the other row readers of
                        // this class, so a caller cannot tell a NULL apart from an empty value.
                        locMercancia.CVELOCMER = drLocMercancia.IsDBNull(0) ? "" : drLocMercancia.GetString(0);

                        locMercancia.DESLOCMER = drLocMercancia.IsDBNull(1) ? "" : drLocMercancia.GetString(1);

                        lstLocMer.Add(locMercancia);
                    }
                }

                drLocMercancia.Close();


                return lstLocMer;
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return null;
        }

        /// <summary>
        /// Connection kept by conectarBD; it is a new MySqlConnection created from the connection
        /// string, not the connection that Conexion hands to the query methods.
        /// </summary>
        private MySqlConnection conexionBD;
        /// <summary>
        /// Funcion para realizar la conexion a la BD local
        /// </summary>
        private string conectarBD()
        {

            // Closes any earlier conexionBD, then opens a new one and leaves it open. The method
            // returns an empty string whether or not the open succeeded. Only MySqlException is
            // caught and logged, so other exception types reach the caller.
            string dbConnection = GDESPACHO.Servidor.DatosServidor.SiduneaCadenaConexion;

            if (conexionBD != null) conexionBD.Close();

            try
            {
                this.conexionBD = new MySqlConnection(dbConnection);
                conexionBD.Open();

            }
            catch (MySqlException e)
            {
                string errorMessage = "Error: " + e.ToString();
                LogManager.GetLogger("SISTEMA").Error(errorMessage);

            }
            finally
            {
                // getSiduneaClosedConnection takes no argument and so is not given conexionBD,
                // which stays open after a successful call.
                Conexion.getSiduneaClosedConnection();
            }

            return "";
        }

        /// <summary>
        /// Método para buscar un importador
        /// </summary>
        /// <param name="numDocumento">numDocumento del importador a buscar</param>
        public tblimpdui BuscarImportador(string numDocumento)
        {
            // Looks up an importer by document number in QRY_ENTIMP and returns only the first
            // matching row. Null comes back both when nothing matches and when the query fails.
            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                cmd.CommandText = recuperarImportador;
                cmd.Parameters.AddWithValue("@qryEntimp", numDocumento);

                MySqlDataReader rdr = cmd.ExecuteReader();

                tblimpdui importador = new tblimpdui();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // Columns are mapped by position: ZON_ENTIMP, the first selected column,
                        // fills NITENTIMP, and NULLs become empty strings.
                        importador.NITENTIMP = rdr.IsDBNull(0) ? "" : rdr.GetString(0);

                        importador.NOMENTIMP = rdr.IsDBNull(1) ? "" : rdr.GetString(1);

                        importador.DI1ENTIMP = rdr.IsDBNull(2) ? "" : rdr.GetString(2);

                        importador.DI2ENTIMP = rdr.IsDBNull(3) ? "" : rdr.GetString(3);

                        importador.CIUENTIMP = rdr.IsDBNull(4) ? "" : rdr.GetString(4);

                        importador.IDEENTIMP = rdr.IsDBNull(5) ? "" : rdr.GetString(5);

                        return importador;
                    }
                }

            }
            catch (Exception ex)
            {
                var errorMessage = "Error: " + ex.ToString();
                LogManager.GetLogger("SISTEMA").Error(errorMessage);

            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return null;
        }

        /// <summary>
        /// Obtiene reglas para la clasificación de la mercancía
        /// </summary>
        /// <returns>Lista de reglas para catalogación aduanera</returns>
        public List<ReglaSidunea> ObtenerReglasSidunea()
        {
            // The rules are loaded from the database once and then served from the static list for
            // the life of the process. An empty table causes a new query on every call. Rows read
            // before an error are dropped, so the next call reads them all again.
            if (listaReglasSidunea.Count > 0) return listaReglasSidunea;

            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                cmd.CommandText = leerReglasSiduneaQuery;
                MySqlDataReader rdr = cmd.ExecuteReader();

                while (rdr.Read())
                {
                    ReglaSidunea regla = new ReglaSidunea();
                    // Values are read with ToString, so a NULL column becomes an empty string
                    // instead of causing an error.
                    regla.IdRegla = rdr[0].ToString();
                    regla.Regla = rdr[1].ToString();

                    listaReglasSidunea.Add(regla);
                }

                rdr.Close();
            }
            catch (Exception ex)
            {
                var errorMessage = "Error: " + ex.ToString();
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
                listaReglasSidunea.Clear();
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }


            // Returns the static list itself, the same instance that every call gets while the
            // process runs.
            return listaReglasSidunea;
        }

        /// <summary>
        /// Obtiene las reglas de reexportacion de la base de datos
        /// </summary>
        /// <returns>Lista de reglas de reexportacion</returns>
        public List<ReglaSidunea> ObtenerReglasRegExt()
        {
            // Same caching as ObtenerReglasSidunea, over tblentrclas. A partially filled list
            // after an error is dropped and read again on the next call.
            if (listaReglasRegExt.Count > 0) return listaReglasRegExt;

            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                cmd.CommandText = leerReglasRegExtQuery;

                MySqlDataReader rdr = cmd.ExecuteReader();

                while (rdr.Read())
                {
                    ReglaSidunea regla = new ReglaSidunea();
                    regla.IdRegla = rdr[0].ToString();
                    regla.Regla = rdr[1].ToString();

                    listaReglasRegExt.Add(regla);
                }

                rdr.Close();
            }
            catch (Exception ex)
            {
                // Unlike ObtenerReglasSidunea, only the exception message is logged here,
                // formatted through the errorgenerico resource.
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
                listaReglasRegExt.Clear();
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }


            return listaReglasRegExt;
        }

        #endregion Operaciones en lote

        #region Utilidades

        /// <summary>
        /// Notifica a los clientes cuando se descarga un archivo
        /// </summary>
        /// <param name="vPath">Archivo descargado</param>
        protected void SendFileRequested(string vPath)
        {
            // The field is read once, so a handler removed by another thread between the check
            // and the call cannot leave a null to call.
            FileEventHandler handler = fileRequestedEvent;
            if (handler != null)
                handler(this, new FileEventArgs(vPath));
        }

        /// <summary>
        /// Notifica a los clientes cuando se carga un archivo
        /// </summary>
        /// <param name="vPath">Archivo cargado</param>
        protected void SendFileUploaded(string vPath)
        {
            // Reads the field once, as SendFileRequested does. Handlers run on the calling thread,
            // and an exception in one of them stops the remaining handlers and reaches the caller.
            FileEventHandler handler = fileUploadedEvent;
            if (handler != null)
                handler(this, new FileEventArgs(vPath));
        }

        /// <summary>
        /// Notifica a los clientes cuando se elimina un archivo
        /// </summary>
        /// <param name="vPath">Archivo eliminado</param>
        protected void SendFileDeleted(string vPath)
        {
            // Same pattern for deletions; when there is no subscriber the call does nothing.
            FileEventHandler handler = fileDeletedEvent;
            if (handler != null)
                handler(this, new FileEventArgs(vPath));
        }

        #endregion Utilidades

        /// <summary>
        /// The length of the search text picks the query. Up to 8 characters gives a LIKE match on
        /// COD_POSARA only. 9 characters give an exact match on the first four characters and on
        /// the two after the separator as CO2_POSARA. A full code of 10 characters or more is split
        /// into 4, 2 and the rest, skipping the separators at positions 4 and 7; for example,
        /// "1234.56.78" gives "1234", "56" and "78". Returns null on any error.
        /// </summary>
        public List<tblentara> BuscarPartida(string numPartida)
        {

            // A null numPartida fails at the first Length check inside the try block, is logged,
            // and gives null.
            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                string consultaSQL;

                //Busca en la partida completa
                if (numPartida.Length <= 8)
                {
                    // A text of up to 8 characters, including an empty one, is matched anywhere in
                    // COD_POSARA, so an empty text returns the whole table.
                    consultaSQL = "select COD_POSARA, CO2_POSARA, CO3_POSARA, DES_POSARA, I01_POSARA from tblentara where COD_POSARA LIKE @numPartida order by DES_POSARA";
                    cmd.Parameters.AddWithValue("@numPartida", "%" + numPartida + "%");
                }
                else if (numPartida.Length < 10) //Parcial: 9
                {
                    consultaSQL = "SELECT COD_POSARA, CO2_POSARA, CO3_POSARA, DES_POSARA, I01_POSARA " +
                        "FROM tblentara where COD_POSARA = @codPosara AND CO2_POSARA = @co2Posara order by DES_POSARA";
                    cmd.Parameters.AddWithValue("@codPosara", numPartida.Substring(0, 4));
                    // A 9-character text such as "1234.56.7" uses only "1234" and "56"; its last
                    // character is ignored.
                    cmd.Parameters.AddWithValue("@co2Posara", numPartida.Substring(5, 2));
                }
                else //Partida completa
                {
                    // A 60-character text gets a trailing 0, so the third part read by
                    // Substring(8) ends with that 0. Any other length of 10 or more is used as
                    // given.
                    if (numPartida.Length == 60) numPartida += "0";
                    consultaSQL = "SELECT COD_POSARA, CO2_POSARA, CO3_POSARA, DES_POSARA, I01_POSARA " +
                        "FROM tblentara where COD_POSARA = @codPosara AND CO2_POSARA = @co2Posara " +
                        "AND CO3_POSARA = @co3Posara order by DES_POSARA";
                    cmd.Parameters.AddWithValue("@codPosara", numPartida.Substring(0, 4));
                    cmd.Parameters.AddWithValue("@co2Posara", numPartida.Substring(5, 2));
                    // Substring(8) takes everything from position 8 to the end, so any characters
                    // after the third part become part of the CO3_POSARA value being compared.
                    cmd.Parameters.AddWithValue("@co3Posara", numPartida.Substring(8));
                }


                List<tblentara> lstPartida = new List<tblentara>();

                cmd.CommandText = consultaSQL;
                MySqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        tblentara tablaPartida = new tblentara();

                        tablaPartida.CODPOSARA = rdr.IsDBNull(0) ? "" : rdr.GetString(0);

                        tablaPartida.CO2POSARA = rdr.IsDBNull(1) ? "" : rdr.GetString(1);

                        tablaPartida.CO3POSARA = rdr.IsDBNull(2) ? "" : rdr.GetString(2);

                        tablaPartida.DESPOSARA = rdr.IsDBNull(3) ? "" : rdr.GetString(3);

                        tablaPartida.I01POSARA = Convert.ToDouble(rdr.IsDBNull(4) ? "0" : rdr.GetString(4));


                        lstPartida.Add(tablaPartida);
                    }
                }

                rdr.Close();
                return lstPartida;
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return null;
        }

        /// <summary>
        /// Matches the text anywhere in the description and returns every matching row ordered by
        /// description, or null after an error. An empty or null text matches the whole table.
        /// </summary>
        public List<tblentara> BuscarDescPartida(string descArancel)
        {

            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();

                string consultaSQL = "select COD_POSARA, CO2_POSARA, CO3_POSARA, DES_POSARA, I01_POSARA from tblentara where DES_POSARA LIKE @descArancel order by DES_POSARA";

                List<tblentara> lstPartida = new List<tblentara>();

                cmd.CommandText = consultaSQL;
                cmd.Parameters.AddWithValue("@descArancel", "%" + descArancel + "%");
                MySqlDataReader rdr = cmd.ExecuteReader();

                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        tblentara tablaPartida = new tblentara();

                        tablaPartida.CODPOSARA = rdr.IsDBNull(0) ? "" : rdr.GetString(0);

                        tablaPartida.CO2POSARA = rdr.IsDBNull(1) ? "" : rdr.GetString(1);

                        tablaPartida.CO3POSARA = rdr.IsDBNull(2) ? "" : rdr.GetString(2);

                        tablaPartida.DESPOSARA = rdr.IsDBNull(3) ? "" : rdr.GetString(3);

                        tablaPartida.I01POSARA = Convert.ToDouble(rdr.IsDBNull(4) ? "0" : rdr.GetString(4));


                        lstPartida.Add(tablaPartida);
                    }
                }

                rdr.Close();

                return lstPartida;
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return null;
        }

        /// <summary>
        /// Despite the parameter name, the text is matched against the port code CVEPTOPAI, not the
        /// description; the rows are ordered by the description DESPTOPAI.
        /// </summary>
        public List<tblptopai> BuscarPuerto(string descPuerto)
        {

            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();

                string consultaSQL = "select CVEPTOPAI, DESPTOPAI from tblptopai where CVEPTOPAI LIKE @descPuerto  order by DESPTOPAI";

                List<tblptopai> lstPuerto = new List<tblptopai>();

                cmd.CommandText = consultaSQL;
                cmd.Parameters.AddWithValue("@descPuerto", "%" + descPuerto + "%");
                MySqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        tblptopai tablaPuerto = new tblptopai();

                        tablaPuerto.CVEPTOPAI = rdr.IsDBNull(0) ? "" : rdr.GetString(0);

                        tablaPuerto.DESPTOPAI = rdr.IsDBNull(1) ? "" : rdr.GetString(1);

                        lstPuerto.Add(tablaPuerto);
                    }
                }

                rdr.Close();

                return lstPuerto;
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return null;
        }

        /// <summary>
        /// As in BuscarPuerto, the text is matched against the code CVEENTDOC while the rows are
        /// ordered by the description DESENTDOC; the result is null after an error.
        /// </summary>
        public List<tblentdoc> BuscarDocumento(string descDocumento)
        {
            try
            {
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();

                string consultaSQL = "select CVEENTDOC, DESENTDOC from tblentdoc where CVEENTDOC LIKE @descDocumento order by DESENTDOC";

                List<tblentdoc> lstEntDoc = new List<tblentdoc>();

                cmd.CommandText = consultaSQL;
                cmd.Parameters.AddWithValue("@descDocumento", "%" + descDocumento + "%");
                MySqlDataReader rdr = cmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        tblentdoc tablaDocto = new tblentdoc();

                        tablaDocto.CVEENTDOC = rdr.IsDBNull(0) ? "" : rdr.GetString(0);

                        tablaDocto.DESENTDOC = rdr.IsDBNull(1) ? "" : rdr.GetString(1);

                        lstEntDoc.Add(tablaDocto);
                    }
                }

                rdr.Close();

                return lstEntDoc;
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }

            return null;
        }

        /// <summary>
        /// Calcula la tasa de cambio
        /// </summary>
        /// <param name="fecha">Recibe una fecha como parámetro</param>
        public double TasaCambio(DateTime fecha)
        {
            // Picks the source of the rate by comparing the given date with FECHA_IMP. Any error,
            // such as a date that cannot be converted or a NULL rate, is logged and yields 0,
            // which callers cannot tell apart from a rate read as 0.
            try
            {
                double tasaCambio = 0;
                Conexion.getSiduneaConnection().Open();
                cmd = Conexion.getSiduneaConnection().CreateCommand();
                string consultaSQL = "SELECT FECHA_IMP FROM comparacioncambiaria LIMIT 1";
                cmd.CommandText = consultaSQL;
                // FECHA_IMP comes from whichever row the server returns first, since the query has
                // no ordering. When the table has no rows, ExecuteScalar gives null,
                // Convert.ToDateTime turns that into DateTime.MinValue, and the comparison then
                // picks the interbank branch for any date.
                DateTime fechaArchivo = Convert.ToDateTime(cmd.ExecuteScalar());
                int comparacion = DateTime.Compare(fechaArchivo, fecha);

                //menor o igual que 0
                if (comparacion < 0 || comparacion == 0)
                {
                    //desde el interbancario
                    consultaSQL = "SELECT VALOR FROM tasaInterbancaria ORDER BY ID DESC LIMIT 1";
                    cmd.CommandText = consultaSQL;
                    tasaCambio = Convert.ToDouble(cmd.ExecuteScalar());
                }
                else //es mayor
                {
                    //desde el plano
                    string anio = fecha.ToString("yyyy");
                    // Only the year of fecha is used. For year Y, the query keeps rows whose
                    // FECHA_1 to FECHA_2 period, stored as day/month/year text, starts on or
                    // before Y-12-31 and ends on or after Y-01-01; in other words, any period that
                    // touches year Y.
                    consultaSQL = @"SELECT VALOR_2 AS TASA FROM comparacioncambiaria WHERE STR_TO_DATE(FECHA_1, '%d/%m/%Y') <= '"
                        + anio + @"-12-31' 
                        AND STR_TO_DATE(FECHA_2, '%d/%m/%Y') >= '" + anio + "-01-01' AND TASA_VALIDA = 'SI' AND LENGTH(TASA_VALIDA) > 0";
                    cmd.CommandText = consultaSQL;
                    // ExecuteScalar returns VALOR_2 of the first qualifying row; when several
                    // periods overlap the year, no ordering decides which one that is.
                    tasaCambio = Convert.ToDouble(cmd.ExecuteScalar());
                }

                return tasaCambio;
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(GDESPACHO.Servidor.Properties.Resources.errorgenerico, ex.Message);
                LogManager.GetLogger("SISTEMA").Error(errorMessage);
            }
            finally
            {
                Conexion.getSiduneaClosedConnection();
            }
            // Reached only after an error, because both branches return from inside the try block.
            return 0;
        }
    }
}
