/*
 * Exposes a WCF service over a MySQL database that manages importers, providers, declarants and
 * forms with their attached binary documents, and also handles client registration and logon. Each
 * data method opens the connection from Conexion, builds a fresh command in the shared cmd field,
 * runs parameterized SQL and closes the connection in a finally block. Failures are logged through
 * NLog and reported as false, 0, null or an empty list. Read-all methods fill static in-memory
 * lists on first use and later return those lists, while insert, modify and delete methods write
 * to the database first and then patch the matching list entry. The constructor reads each table's
 * last-update stamp from the ultact table, which actuaTabla compares with a caller's date and
 * fechaActualizacion returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GDESPACHO.Common;
using GESDES.Datos.GesDesPD;
using System.Windows.Forms;
using System.ServiceModel;
using MySql.Data.MySqlClient;
using System.Data;
using NLog;
using GDESPACHO.Servidor.Properties;

namespace GDESPACHO.Servidor
{
    /// <summary>
    /// Single instance mode means one GESDESService object serves every call for the life of the
    /// host. The constructor therefore runs once, and instance fields such as cmd and the four
    /// update dates are shared by all clients. Exception details in faults apply only to exceptions
    /// that escape, and every method here catches its own and reports through its return value.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults=true)]
    public class GESDESService : IGESDESService
    {
        /// <summary>
        /// Command reused by every method: each call replaces it with a fresh command from the
        /// current connection before adding parameters, so no parameters carry over between calls.
        /// </summary>
        MySqlCommand cmd;
        /// <summary>
        /// Looks up one table's last-update value in ultact by table name; actuaTabla creates the
        /// row when this finds nothing.
        /// </summary>
        static string ultActQuery = "SELECT valor FROM ultact where tabla = @tabla;";
        #region Queries Importadores
        /// <summary>
        /// ObtenerImportadores reads the result of this SELECT * by column position, so the column
        /// order of tblentimp must match the order it reads.
        /// </summary>
        static string leerTodosImportadoresQuery = "SELECT * FROM tblentimp ORDER BY NOMENTIMP;";
        static string verificarImportador = "SELECT CVEENTIMP FROM tblentimp WHERE CVEENTIMP = @idImportador;";
        /// <summary>
        /// CVEENTIMP is inserted from the caller's value, so importer keys are chosen by the
        /// client, unlike providers, forms and declarants, whose keys come back from
        /// LastInsertedId.
        /// </summary>
        static string insertarImportador = @"INSERT INTO tblentimp (CVEENTIMP, TIPDOCIMP, NUMDOCIMP, PRODOCIMP, NOMENTIMP, NIVCOMIMP, OTRNIVCOMIMP, DOMENTIMP, CIUENTIMP, PAIENTIMP, TELENTIMP, FAXENTIMP, EMAENTIMP) 
												 VALUES (@CVEENTIMP, @TIPDOCIMP, @NUMDOCIMP, @PRODOCIMP, @NOMENTIMP, @NIVCOMIMP, @OTRNIVCOMIMP, @DOMENTIMP, @CIUENTIMP, @PAIENTIMP, @TELENTIMP, @FAXENTIMP, @EMAENTIMP);";
        static string actualizarImportador = "UPDATE tblentimp SET TIPDOCIMP = @TIPDOCIMP, NUMDOCIMP = @NUMDOCIMP, PRODOCIMP = @PRODOCIMP, NOMENTIMP = @NOMENTIMP, NIVCOMIMP = @NIVCOMIMP, OTRNIVCOMIMP = @OTRNIVCOMIMP,  DOMENTIMP = @DOMENTIMP, CIUENTIMP = @CIUENTIMP, PAIENTIMP = @PAIENTIMP, TELENTIMP = @TELENTIMP, FAXENTIMP = @FAXENTIMP, EMAENTIMP = @EMAENTIMP WHERE CVEENTIMP = @CVEENTIMP;";
        static string eliminarImportador = "DELETE FROM tblentimp WHERE CVEENTIMP = @CVEENTIMP;";
        /// <summary>
        /// Last-update stamp for the importer table as read by actuaTabla and returned by
        /// fechaActualizacion; it stays at DateTime.MinValue if the read failed.
        /// </summary>
        public DateTime dtFecActualizacionImportador;
        #endregion

        #region Queries Proveedores
        /// <summary>
        /// There is no ORDER BY, so cached providers keep whatever order the server returns; the
        /// positional reads in ObtenerProveedores rely on the table's column order.
        /// </summary>
        static string leerTodosProveedoresQuery = "SELECT * FROM tblentprv;";
        static string verificarProveedor = "SELECT CVEENTPRV FROM tblentprv WHERE CVEENTPRV = @idProveedor;";
        /// <summary>
        /// CVEENTPRV is left out so the database assigns it; InsertarProveedor reads it back from
        /// LastInsertedId.
        /// </summary>
        static string insertarProveedor = @"INSERT INTO tblentprv ( NOMENTPRV, TIPENTPRV, ESPTIPENTPRV, DI1ENTPRV, DI2ENTPRV, CIUENTPRV, PAIENTPRV, TELENTPRV, FAXENTPRV, EMAENTPRV) 
												VALUES ( @NOMENTPRV, @TIPENTPRV, @ESPTIPENTPRV, @DI1ENTPRV, @DI2ENTPRV, @CIUENTPRV, @PAIENTPRV, @TELENTPRV, @FAXENTPRV, @EMAENTPRV);";
        static string actualizarProveedor = "UPDATE tblentprv SET NOMENTPRV = @NOMENTPRV, TIPENTPRV = @TIPENTPRV, ESPTIPENTPRV = @ESPTIPENTPRV, DI1ENTPRV = @DI1ENTPRV,  DI2ENTPRV = @DI2ENTPRV, CIUENTPRV = @CIUENTPRV, PAIENTPRV = @PAIENTPRV, TELENTPRV = @TELENTPRV, FAXENTPRV = @FAXENTPRV, EMAENTPRV = @EMAENTPRV WHERE CVEENTPRV = @CVEENTPRV;";
        static string eliminarProveedor = "DELETE FROM tblentprv WHERE CVEENTPRV = @CVEENTPRV;";
        public DateTime dtFecActualizacionProveedor;
        #endregion

        #region Queries Formularios
        /// <summary>
        /// Selects every column, including the binary document columns, but ObtenerFormularios
        /// reads only the first five, so cached forms carry no documents.
        /// </summary>
        static string leerTodosFormulariosQuery = "SELECT * FROM formulario;";
        static string verificarFormulario = "SELECT id FROM formulario WHERE id = @idFormulario;";
        /// <summary>
        /// id is omitted so the database assigns it; the six trailing columns take the document
        /// byte arrays.
        /// </summary>
        static string insertarFormulario = @"INSERT INTO formulario (referencia, fecha, importador, proveedor, dav, fdm, dui, docs, sicoin, docssicoin) 
												 VALUES (@referencia, @fecha, @importador, @proveedor, @dav, @fdm, @dui, @docs, @sicoin, @docssicoin);";
        /// <summary>
        /// Rewrites all columns, documents included, so a caller must send the complete form, not
        /// only the changed fields.
        /// </summary>
        static string actualizarFormulario = "UPDATE formulario SET referencia = @referencia, fecha = @fecha, importador = @importador, proveedor = @proveedor, dav = @dav, fdm = @fdm, dui = @dui, docs = @docs, sicoin = @sicoin, docssicoin = @docssicoin WHERE id = @id;";
        static string eliminarFormulario = "DELETE FROM formulario WHERE id = @id;";
        /// <summary>
        /// Search by reference: a LIKE against a pattern that BuscarFormulario wraps in percent
        /// signs, so the text can match anywhere in referencia.
        /// </summary>
        static string buscarFormularioQuery = @"SELECT id, referencia, fecha, importador, proveedor FROM formulario WHERE referencia LIKE @buscar ORDER BY referencia;";
        /// <summary>
        /// Search by importer name: the inner join drops forms whose importador has no tblentimp
        /// row, and the importador column returns the importer's name in place of its key.
        /// </summary>
        static string buscarFormularioImpQuery = @"SELECT id, formulario.referencia, fecha, NOMENTIMP AS importador, proveedor FROM formulario INNER JOIN tblentimp ON formulario.importador=tblentimp.CVEENTIMP WHERE NOMENTIMP LIKE @buscar ORDER BY referencia;";
        static string buscarFormularioProvQuery = @"SELECT formulario.id AS id, formulario.referencia, fecha, importador, NOMENTPRV AS proveedor FROM formulario INNER JOIN tblentprv ON formulario.proveedor=tblentprv.CVEENTPRV WHERE NOMENTPRV LIKE @buscar ORDER BY referencia;"; //Si solo se escribe id i en este query, no se recuperan los formularios con proveedor eliminado
        public DateTime dtFecActualizacionFormulario;

        /// <summary>
        /// Fetches only the six document columns of one form; RecuperarFormulario uses it to load
        /// documents on demand, because the cached list holds none.
        /// </summary>
        static string recuperarFormularioQuery = @"SELECT dav, fdm, dui, docs, sicoin, docssicoin FROM formulario WHERE id = @idFormulario;";
        #endregion

        #region Queries Declarantes
        /// <summary>
        /// Declarants come back ordered by name; ObtenerDeclarantes reads the columns by position.
        /// </summary>
        static string leerTodosDeclarantesQuery = "SELECT * FROM tblentdec ORDER BY NOMENTDEC;";
        static string verificarDeclarante = "SELECT CVEENTDEC FROM tblentdec WHERE CVEENTDEC = @idDeclarante;";
        /// <summary>
        /// CVEENTDEC is left out for the database to assign; CVEENTIMP ties the declarant to an
        /// importer key.
        /// </summary>
        static string insertarDeclarante = @"INSERT INTO tblentdec ( CVEENTIMP, TIPDOCDEC, NUMDOCDEC, PRODOCDEC, NOMENTDEC, DIRENTDEC, CIUENTDEC, TELENTDEC, FIRENTDEC, NIDENTDEC, OBSENTDEC) 
												VALUES ( @CVEENTIMP, @TIPDOCDEC, @NUMDOCDEC, @PRODOCDEC, @NOMENTDEC, @DIRENTDEC, @CIUENTDEC, @TELENTDEC, @FIRENTDEC, @NIDENTDEC, @OBSENTDEC);";
        /// <summary>
        /// The update never touches CVEENTIMP, so a declarant keeps the importer it was inserted
        /// with.
        /// </summary>
        static string actualizarDeclarante = "UPDATE tblentdec SET TIPDOCDEC = @TIPDOCDEC, NUMDOCDEC = @NUMDOCDEC, PRODOCDEC = @PRODOCDEC, NOMENTDEC = @NOMENTDEC, DIRENTDEC = @DIRENTDEC, CIUENTDEC = @CIUENTDEC, TELENTDEC = @TELENTDEC, FIRENTDEC = @FIRENTDEC, NIDENTDEC = @NIDENTDEC, OBSENTDEC = @OBSENTDEC WHERE CVEENTDEC = @CVEENTDEC;";
        static string eliminarDeclarante = "DELETE FROM tblentdec WHERE CVEENTDEC = @CVEENTDEC;";
        public DateTime dtFecActualizacionDeclarante;
        #endregion
        /// <summary>
        /// Object handed back by GetServerInfo; it is created once, together with the single
        /// service instance.
        /// </summary>
        private ServerInfo info = new ServerInfo();

        /// <summary>
        /// Reads the four tables' last-update stamps when the service instance is created. Passing
        /// DateTime.MinValue makes the boolean result irrelevant. The calls are made for their side
        /// effects: setting the dtFecActualizacion fields and creating any missing ultact rows.
        /// </summary>
        public GESDESService()
        {
            DateTime dtInicial = DateTime.MinValue;
            actuaTabla(dtInicial, Resources.tabla_importador);
            actuaTabla(dtInicial, Resources.tabla_proveedor);
            actuaTabla(dtInicial, Resources.tabla_formulario);
            actuaTabla(dtInicial, Resources.tabla_declarante);
        }

        #region Listas en el Servidor

        /// <summary>
        /// Static caches shared by every call. An empty list means not loaded yet, so a table with
        /// no rows is queried again on each read-all call. The read-all methods return the list
        /// object itself.
        /// </summary>
        static List<tblentimp> listaImportadores = new List<tblentimp>();
        static List<tblentprv> listaProveedores = new List<tblentprv>();
        static List<formulario> listaFormularios = new List<formulario>();
        static List<tblentdec> listaDeclarantes = new List<tblentdec>();

        #endregion

        #region Generales

        /// <summary>
        /// Método para obtener la información del servidor: versión de dll, fecha de actualizacion de las tablas, etc.
        /// </summary>
        public ServerInfo GetServerInfo()
        {
            return info;
        }

        /// <summary>
        /// Método que se utiliza cuando el programa GDESPACHO.Cliente se inicia.
        /// </summary>
        public DataContractConexion DatosServidor(DataContractConexion DatosSolicitante)
        {
            // Solicitud selects the step of the client handshake; any value other than 0 or 1
            // returns the request untouched.
            switch (DatosSolicitante.Solicitud)
            {
                // Registration step: the client receives the server's identity and access setting,
                // but ClieAcceso stays false until it logs on with a valid password.
                case 0:  //El cliente está solicitando ser registrado y conectarse
                    DatosSolicitante.ClieAcceso = false;
                    DatosSolicitante.ServID = GDESPACHO.Servidor.DatosServidor.ServID;
                    DatosSolicitante.ServSoftware = GDESPACHO.Servidor.DatosServidor.ServSoftware;
                    DatosSolicitante.ServSoftVersion = GDESPACHO.Servidor.DatosServidor.ServSoftVersion;
                    DatosSolicitante.ClieAutorizacion = GDESPACHO.Servidor.DatosServidor.ServAcceso;
                    break;
                case 1:  //El Cliente disparó el evento de Logon: manda su número de serie y password encriptado para validar
                    // Logon step: the password must equal the one ValidarCliente derives from the
                    // client's serial, software and version plus this server's ID.
                    if (ValidarCliente(DatosSolicitante))  //Es un Cliente válido
                    {
                        DatosSolicitante.ClieAcceso = true;
                        DatosSolicitante.ClieAutorizacion = GDESPACHO.Servidor.DatosServidor.ServAcceso;
                        // Eight values are joined with '|' in a fixed order: three connection
                        // strings, each followed by its description, then ConCadenaConexion and
                        // SiduneaCadenaConexion. A reader that splits on '|' depends on this
                        // order, and a value that itself contains '|' would shift every field
                        // after it.
                        DatosSolicitante.Resultado = GDESPACHO.Servidor.DatosServidor.CadenaConexion1 + "|" + GDESPACHO.Servidor.DatosServidor.DescCadConexion1 + "|" +
                             GDESPACHO.Servidor.DatosServidor.CadenaConexion2 + "|" + GDESPACHO.Servidor.DatosServidor.DescCadConexion2 + "|" +
                             GDESPACHO.Servidor.DatosServidor.CadenaConexion3 + "|" + GDESPACHO.Servidor.DatosServidor.DescCadConexion3 + "|" +
                            GDESPACHO.Servidor.DatosServidor.ConCadenaConexion + "|" + GDESPACHO.Servidor.DatosServidor.SiduneaCadenaConexion;  //Cadena de conexión exitosa
                    }
                    else  //Cliente no válido
                        DatosSolicitante.ClieAcceso = false;

                    break;
            }
            // The same contract object comes back, with the server's answers written into it.
            return DatosSolicitante;
        }

        /// <summary>
        /// Método que Valida si un cliente es válido y retorna falso si no lo es
        /// </summary>
        private bool ValidarCliente(DataContractConexion DatosSolicitante)
        {
            // Recomputes the expected password from the client's own data and this server's
            // ServID. A password produced for a different server ID or software version therefore
            // won't match.
            string s = HardwarePassword.formPass(DatosSolicitante.ClieNroSerie, DatosSolicitante.ClieSoftware, DatosSolicitante.ClieSoftVersion, "", GDESPACHO.Servidor.DatosServidor.ServID);

            // Plain string equality: any difference in case or length rejects the client.
            if (s == DatosSolicitante.CliePassword)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Obtiene la fecha de última actualización de la tabla en el servidor y retorna verdadero si es posterior a la fecha de recuperado
        /// </summary>
        public bool actuaTabla(DateTime dtRecuperado, string tabla)
        {
            // If anything below throws, dtFecha keeps MinValue and the method returns false, since
            // no date compares earlier than MinValue.
            DateTime dtFecha = DateTime.MinValue;
            try
            {
                // Each call opens the connection supplied by Conexion and leaves closing it to the
                // finally block.
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.Parameters.Add("@tabla", MySqlDbType.VarChar).Value = tabla;
                cmd.CommandText = ultActQuery;

                // ExecuteScalar yields null when ultact has no row for this table.
                Object scalar = cmd.ExecuteScalar();

                // First time a table is seen: the current time is stored as its stamp, so later
                // reads see a fixed value and a caller's MinValue compares as older.
                if (scalar == null)  //En el servidor no existe UltAct para esta tabla
                {
                    // The stamp comes from the database server's clock through NOW(), not from the
                    // service machine's clock.
                    cmd.CommandText = "SELECT NOW();";
                    dtFecha = Convert.ToDateTime(cmd.ExecuteScalar());
                    cmd.CommandText = "INSERT INTO ultact (tabla, valor) VALUES (@tabla, @fecha);";
                    // @tabla is still on the command from the lookup, so the insert reuses it and
                    // only @fecha needs adding.
                    cmd.Parameters.Add("@fecha", MySqlDbType.Datetime).Value = dtFecha;
                    cmd.ExecuteNonQuery();
                }
                else
                    dtFecha = Convert.ToDateTime(scalar);

                // Stores the stamp in the field that fechaActualizacion reads. An unknown table
                // name still gets its ultact row but updates no field.
                switch (tabla)
                {
                    case Resources.tabla_importador:
                        dtFecActualizacionImportador = dtFecha;
                        break;
                    case Resources.tabla_proveedor:
                        dtFecActualizacionProveedor = dtFecha;
                        break;
                    case Resources.tabla_formulario:
                        dtFecActualizacionFormulario = dtFecha;
                        break;
                    case Resources.tabla_declarante:
                        dtFecActualizacionDeclarante = dtFecha;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes to the class logger; the caller
                // sees only the boolean result.
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }
            finally
            {
                // Runs on success and on failure, so the connection is released even when an
                // exception was logged.
                Conexion.getClosedConnection();
            }

            // A caller date one day earlier than the server stamp gives Compare = -1 and a true
            // result, meaning the caller's copy is older. Equal dates give 0 and a later caller
            // date gives 1, and both return false.
            int i1 = DateTime.Compare(dtRecuperado, dtFecha);
            if (i1 < 0)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Retorna la última fecha de actualización del objeto pasado como parámetro
        /// </summary>
        /// <param name="objeto"></param>
        public DateTime fechaActualizacion(string objeto)
        {
            // Answers from the fields set by actuaTabla without touching the database; an
            // unrecognized name returns DateTime.MinValue.
            DateTime dt = DateTime.MinValue;
            switch (objeto)
            {
                case Resources.tabla_importador://idimportador
                    dt = dtFecActualizacionImportador;
                    break;
                case Resources.tabla_proveedor://idproveedor
                    dt = dtFecActualizacionProveedor;
                    break;
                case Resources.tabla_formulario://idformulario
                    dt = dtFecActualizacionFormulario;
                    break;
                case Resources.tabla_declarante://iddeclarante
                    dt = dtFecActualizacionDeclarante;
                    break;
            }
            return dt;
        }

        #endregion

        #region CRUD Importadores

        /// <summary>
        /// Returns the cached importer list, loading it from tblentimp only when the cache is
        /// empty.
        /// </summary>
        public List<tblentimp> ObtenerImportadores()
        {
            // A non-empty cache is returned directly. Inserts, edits and deletes made through this
            // class keep it in step, but changes made to tblentimp by other means are not seen
            // here.
            if (listaImportadores.Count > 0)
                return listaImportadores;
            else
            {
                try
                {
                    Conexion.getConnection().Open();
                    cmd = Conexion.getConnection().CreateCommand();
                    cmd.CommandText = leerTodosImportadoresQuery;
                    // Rows are appended to the static list as they are read, so a failure partway
                    // through leaves a partial list until the catch clears it.
                    MySqlDataReader o = cmd.ExecuteReader();
                    while (o.Read())
                    {
                        tblentimp ii = new tblentimp();
                        // Columns are read by position and converted with ToString, so a NULL
                        // column becomes an empty string, not null.
                        ii.CVEENTIMP = o[0].ToString();
                        ii.TIPDOCIMP = o[1].ToString();
                        ii.NUMDOCIMP = o[2].ToString();
                        ii.PRODOCIMP = o[3].ToString();
                        ii.NOMENTIMP = o[4].ToString();
                        ii.NIVCOMIMP = o[5].ToString();
                        ii.OTRNIVCOMIMP = o[6].ToString();
                        ii.DOMENTIMP = o[7].ToString();
                        ii.CIUENTIMP = o[8].ToString();
                        ii.PAIENTIMP = o[9].ToString();
                        ii.TELENTIMP = o[10].ToString();
                        ii.FAXENTIMP = o[11].ToString();
                        ii.EMAENTIMP = o[12].ToString();
                        listaImportadores.Add(ii);
                    }
                    o.Close();
                }
                catch (Exception ex)
                {
                    LogManager.GetCurrentClassLogger().Error("Error: " + ex.ToString());
                    // Clearing makes a failed load return an empty list, and lets the next call
                    // retry instead of serving a partial cache.
                    listaImportadores.Clear();
                }
                finally
                {
                    Conexion.getClosedConnection();
                }
                // The same static list object is returned whether the load succeeded, failed or
                // found no rows.
                return listaImportadores;
            }
        }

        /// <summary>
        /// Adds an importer whose key the caller supplies. Returns false when that key already
        /// exists or the insert fails, and true after the row is written and the importer is
        /// appended to the cache.
        /// </summary>
        public bool InsertarImportador(tblentimp c)
        {

            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarImportador;
                // This parameter stays on the command when the text switches to the insert, which
                // doesn't reference @idImportador.
                MySqlParameter p = cmd.Parameters.AddWithValue("@idImportador", c.CVEENTIMP);

                object scalar = cmd.ExecuteScalar();
                // A key already in tblentimp rejects the insert; this return still passes through
                // finally, which closes the connection.
                if (scalar != null)
                {
                    return false;
                }
                else
                {
                    cmd.CommandText = insertarImportador;
                    MySqlParameter p1 = cmd.Parameters.AddWithValue("@CVEENTIMP", c.CVEENTIMP);
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@TIPDOCIMP", c.TIPDOCIMP);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@NUMDOCIMP", c.NUMDOCIMP);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@PRODOCIMP", c.PRODOCIMP);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@NOMENTIMP", c.NOMENTIMP);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@NIVCOMIMP", c.NIVCOMIMP);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@OTRNIVCOMIMP", c.OTRNIVCOMIMP);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@DOMENTIMP", c.DOMENTIMP);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@CIUENTIMP", c.CIUENTIMP);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@PAIENTIMP", c.PAIENTIMP);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@TELENTIMP", c.TELENTIMP);
                    MySqlParameter p12 = cmd.Parameters.AddWithValue("@FAXENTIMP", c.FAXENTIMP);
                    MySqlParameter p13 = cmd.Parameters.AddWithValue("@EMAENTIMP", c.EMAENTIMP);

                    // The cache is touched only after this statement succeeds, so a failed insert
                    // leaves the list unchanged.
                    cmd.ExecuteNonQuery();
                    // The caller's object itself is cached, so the list entry and the argument are
                    // the same instance.
                    listaImportadores.Add(c);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error("Error: " + ex.ToString());
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            // Reached only when the try block threw, since both branches inside it return.
            return false;
        }

        /// <summary>
        /// Updates an existing importer by key; returns false if the key is missing or the update
        /// fails.
        /// </summary>
        public bool ModificarImportador(tblentimp c)
        {
            tblentimp impLocal = c;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarImportador;
                MySqlParameter p = cmd.Parameters.AddWithValue("@idImportador", impLocal.CVEENTIMP);

                object scalar = cmd.ExecuteScalar();

                // Only an existing key proceeds; a missing one falls through to the false return
                // after finally runs.
                if (scalar != null)
                {
                    cmd.CommandText = actualizarImportador;
                    MySqlParameter p1 = cmd.Parameters.AddWithValue("@CVEENTIMP", impLocal.CVEENTIMP);
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@TIPDOCIMP", impLocal.TIPDOCIMP);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@NUMDOCIMP", impLocal.NUMDOCIMP);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@PRODOCIMP", impLocal.PRODOCIMP);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@NOMENTIMP", impLocal.NOMENTIMP);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@NIVCOMIMP", impLocal.NIVCOMIMP);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@OTRNIVCOMIMP", impLocal.OTRNIVCOMIMP);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@DOMENTIMP", impLocal.DOMENTIMP);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@CIUENTIMP", impLocal.CIUENTIMP);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@PAIENTIMP", impLocal.PAIENTIMP);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@TELENTIMP", impLocal.TELENTIMP);
                    MySqlParameter p12 = cmd.Parameters.AddWithValue("@FAXENTIMP", impLocal.FAXENTIMP);
                    MySqlParameter p13 = cmd.Parameters.AddWithValue("@EMAENTIMP", impLocal.EMAENTIMP);

                    cmd.ExecuteNonQuery();
                    // Copies the new values into the cached object field by field; the key isn't
                    // copied because it is the match criterion. A cache miss, such as an unloaded
                    // cache, is not treated as an error.
                    tblentimp impEnLista = listaImportadores.Where(importador => importador.CVEENTIMP == impLocal.CVEENTIMP).FirstOrDefault();
                    if (impEnLista != null)
                    {
                        impEnLista.TIPDOCIMP = impLocal.TIPDOCIMP;
                        impEnLista.NUMDOCIMP = impLocal.NUMDOCIMP;
                        impEnLista.PRODOCIMP = impLocal.PRODOCIMP;
                        impEnLista.NOMENTIMP = impLocal.NOMENTIMP;
                        impEnLista.NIVCOMIMP = impLocal.NIVCOMIMP;
                        impEnLista.OTRNIVCOMIMP = impLocal.OTRNIVCOMIMP;
                        impEnLista.DOMENTIMP = impLocal.DOMENTIMP;
                        impEnLista.CIUENTIMP = impLocal.CIUENTIMP;
                        impEnLista.PAIENTIMP = impLocal.PAIENTIMP;
                        impEnLista.TELENTIMP = impLocal.TELENTIMP;
                        impEnLista.FAXENTIMP = impLocal.FAXENTIMP;
                        impEnLista.EMAENTIMP = impLocal.EMAENTIMP;
                    }
                    // True means the UPDATE ran; it doesn't report how many rows changed.
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error("Error: " + ex.ToString());
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        /// <summary>
        /// Deletes by key and drops the cached entry. Returns true whenever the DELETE runs, even
        /// if no row had that key, and false only on an exception.
        /// </summary>
        public bool EliminarImportador(string id)
        {
            string idLocal = id;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = eliminarImportador;
                MySqlParameter p = cmd.Parameters.AddWithValue("@CVEENTIMP", idLocal);
                // Database first, cache second: if the DELETE throws, the cached entry stays in
                // place.
                cmd.ExecuteNonQuery();
                tblentimp impEnLista = listaImportadores.Where(importador => importador.CVEENTIMP == idLocal).FirstOrDefault();
                if (impEnLista != null)
                    listaImportadores.Remove(impEnLista);  //elimina el importador de la lista
                return true;

            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error("Error: " + ex.ToString());
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        #endregion

        #region CRUD Proveedores

        /// <summary>
        /// Same lazy cache pattern as ObtenerImportadores, applied to tblentprv.
        /// </summary>
        public List<tblentprv> ObtenerProveedores()
        {
            if (listaProveedores.Count > 0)
                return listaProveedores;
            else
            {
                try
                {
                    Conexion.getConnection().Open();
                    cmd = Conexion.getConnection().CreateCommand();
                    cmd.CommandText = leerTodosProveedoresQuery;
                    MySqlDataReader o = cmd.ExecuteReader();

                    while (o.Read())
                    {

                        tblentprv ii = new tblentprv();
                        // The key goes through ToString and Convert.ToInt32, so a NULL or
                        // non-numeric key throws, and the catch then empties the cache.
                        ii.CVEENTPRV = Convert.ToInt32(o[0].ToString());
                        ii.NOMENTPRV = o[1].ToString();
                        ii.TIPENTPRV = o[2].ToString();
                        ii.ESPTIPENTPRV = o[3].ToString();
                        ii.DI1ENTPRV = o[4].ToString();
                        ii.DI2ENTPRV = o[5].ToString();
                        ii.CIUENTPRV = o[6].ToString();
                        ii.PAIENTPRV = o[7].ToString();
                        ii.TELENTPRV = o[8].ToString();
                        ii.FAXENTPRV = o[9].ToString();
                        ii.EMAENTPRV = o[10].ToString();
                        listaProveedores.Add(ii);

                    }
                    o.Close();
                }
                catch (Exception ex)
                {
                    string msg = "Error: " + ex.ToString();
                    LogManager.GetCurrentClassLogger().Error(msg);
                    listaProveedores.Clear();
                }
                finally
                {
                    Conexion.getClosedConnection();
                }
                return listaProveedores;
            }
        }

        /// <summary>
        /// Inserts a provider with a database-generated key and returns that key. 0 means no
        /// insert, either because CVEENTPRV already exists or because of an error.
        /// </summary>
        public long InsertarProveedor(tblentprv p)
        {

            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarProveedor;
                // When CVEENTPRV is 0, as for an int never assigned, this check passes unless a
                // row with key 0 exists.
                MySqlParameter pp = cmd.Parameters.AddWithValue("@idProveedor", p.CVEENTPRV);

                object scalar = cmd.ExecuteScalar();
                if (scalar != null)
                {
                    return 0;
                }
                else
                {
                    // @idProveedor stays on the command but is unused by the insert text; the key
                    // column is not sent.
                    cmd.CommandText = insertarProveedor;
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@NOMENTPRV", p.NOMENTPRV);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@TIPENTPRV", p.TIPENTPRV);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@ESPTIPENTPRV", p.ESPTIPENTPRV);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@DI1ENTPRV", p.DI1ENTPRV);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@DI2ENTPRV", p.DI2ENTPRV);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@CIUENTPRV", p.CIUENTPRV);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@PAIENTPRV", p.PAIENTPRV);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@TELENTPRV", p.TELENTPRV);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@FAXENTPRV", p.FAXENTPRV);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@EMAENTPRV", p.EMAENTPRV);

                    cmd.ExecuteNonQuery();

                    long lastid = cmd.LastInsertedId;
                    // Writing the key back into the argument before caching lets later edits and
                    // deletes find this entry by CVEENTPRV.
                    p.CVEENTPRV = (int)lastid;
                    listaProveedores.Add(p);
                    return lastid;
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            // Reached only after an exception, because both branches of the try return.
            return 0;
        }

        /// <summary>
        /// Same check, update and patch sequence as ModificarImportador, keyed on the integer
        /// CVEENTPRV.
        /// </summary>
        public bool ModificarProveedor(tblentprv p)
        {
            tblentprv proveedorLocal = p;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarProveedor;
                MySqlParameter pp = cmd.Parameters.AddWithValue("@idProveedor", proveedorLocal.CVEENTPRV);

                object scalar = cmd.ExecuteScalar();

                if (scalar != null)
                {
                    cmd.CommandText = actualizarProveedor;
                    MySqlParameter p1 = cmd.Parameters.AddWithValue("@CVEENTPRV", proveedorLocal.CVEENTPRV);
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@NOMENTPRV", proveedorLocal.NOMENTPRV);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@TIPENTPRV", proveedorLocal.TIPENTPRV);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@ESPTIPENTPRV", proveedorLocal.ESPTIPENTPRV);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@DI1ENTPRV", proveedorLocal.DI1ENTPRV);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@DI2ENTPRV", proveedorLocal.DI2ENTPRV);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@CIUENTPRV", proveedorLocal.CIUENTPRV);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@PAIENTPRV", proveedorLocal.PAIENTPRV);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@TELENTPRV", proveedorLocal.TELENTPRV);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@FAXENTPRV", proveedorLocal.FAXENTPRV);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@EMAENTPRV", proveedorLocal.EMAENTPRV);

                    cmd.ExecuteNonQuery();

                    // The cached copy is patched after the UPDATE succeeds; every field except the
                    // key is copied.
                    tblentprv provEnLista = listaProveedores.Where(proveedor => proveedor.CVEENTPRV == proveedorLocal.CVEENTPRV).FirstOrDefault();
                    if (provEnLista != null)
                    {
                        provEnLista.NOMENTPRV = proveedorLocal.NOMENTPRV;
                        provEnLista.TIPENTPRV = proveedorLocal.TIPENTPRV;
                        provEnLista.ESPTIPENTPRV = proveedorLocal.ESPTIPENTPRV;
                        provEnLista.DI1ENTPRV = proveedorLocal.DI1ENTPRV;
                        provEnLista.DI2ENTPRV = proveedorLocal.DI2ENTPRV;
                        provEnLista.CIUENTPRV = proveedorLocal.CIUENTPRV;
                        provEnLista.PAIENTPRV = proveedorLocal.PAIENTPRV;
                        provEnLista.TELENTPRV = proveedorLocal.TELENTPRV;
                        provEnLista.FAXENTPRV = proveedorLocal.FAXENTPRV;
                        provEnLista.EMAENTPRV = proveedorLocal.EMAENTPRV;

                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }
            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        /// <summary>
        /// Deletes by integer key; as with importers, true means the statement ran, not that a row
        /// existed.
        /// </summary>
        public bool EliminarProveedor(int id)
        {
            int idLocal = id;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = eliminarProveedor;
                MySqlParameter p = cmd.Parameters.AddWithValue("@CVEENTPRV", idLocal);
                cmd.ExecuteNonQuery();
                tblentprv provEnLista = listaProveedores.Where(proveedor => proveedor.CVEENTPRV == idLocal).FirstOrDefault();
                if (provEnLista != null)
                    listaProveedores.Remove(provEnLista);  //elimina el proveedor de la lista
                return true;

            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        #endregion

        #region CRUD Formularios

        /// <summary>
        /// Loads form metadata only: id, referencia, fecha, importador and proveedor. The document
        /// columns are not read into the cache; RecuperarFormulario fetches them per form.
        /// </summary>
        public List<formulario> ObtenerFormularios()
        {
            if (listaFormularios.Count > 0)
                return listaFormularios;
            else
            {
                try
                {
                    Conexion.getConnection().Open();
                    cmd = Conexion.getConnection().CreateCommand();
                    cmd.CommandText = leerTodosFormulariosQuery;
                    // The reader returns all columns, including the blobs, even though only the
                    // first five are used.
                    MySqlDataReader o = cmd.ExecuteReader();

                    while (o.Read())
                    {
                        formulario ii = new formulario();
                        // Positions 0 to 4 must be id, referencia, fecha, importador and proveedor
                        // in the formulario table's column order, because SELECT * is read by
                        // index.
                        ii.id = Convert.ToInt32(o[0].ToString());
                        ii.referencia = o[1].ToString();
                        // fecha is turned into a string and parsed back, using the service's
                        // current culture for both steps.
                        ii.fecha = Convert.ToDateTime(o[2].ToString());
                        ii.importador = o[3].ToString();
                        ii.proveedor = o[4].ToString();
                        listaFormularios.Add(ii);
                    }
                    o.Close();
                }
                catch (Exception ex)
                {
                    string msg = "Error: " + ex.ToString();
                    LogManager.GetCurrentClassLogger().Error(msg);
                    listaFormularios.Clear();
                }
                finally
                {
                    Conexion.getClosedConnection();
                }
                return listaFormularios;
            }
        }
        /// <summary>
        /// Inserts a form with its documents and returns the generated id, or 0 if the id already
        /// exists or the insert fails.
        /// </summary>
        public long InsertarFormulario(formulario p)
        {

            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarFormulario;
                // p.id is checked first, so a form that already has a stored id is rejected
                // instead of duplicated.
                MySqlParameter p0 = cmd.Parameters.AddWithValue("@idFormulario", p.id);

                object scalar = cmd.ExecuteScalar();
                if (scalar != null)
                {
                    return 0;
                }
                else
                {
                    // The six document parameters carry byte arrays, which are sent to MySQL as
                    // binary values.
                    cmd.CommandText = insertarFormulario;
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@referencia", p.referencia);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@fecha", p.fecha);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@importador", p.importador);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@proveedor", p.proveedor);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@dav", p.dav);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@fdm", p.fdm);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@dui", p.dui);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@docs", p.docs);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@sicoin", p.sicoin);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@docssicoin", p.docssicoin);

                    cmd.ExecuteNonQuery();

                    // The generated id replaces whatever id the caller sent, so the returned value
                    // and p.id agree.
                    long lastid = cmd.LastInsertedId;
                    p.id = (int)lastid;
                    // The cached entry is the caller's object, documents included, unlike forms
                    // loaded by ObtenerFormularios.
                    listaFormularios.Add(p);
                    return lastid;
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return 0;
        }
        /// <summary>
        /// Rewrites every column of an existing form, documents included, then patches only the
        /// four metadata fields in the cache.
        /// </summary>
        public bool ModificarFormulario(formulario p)
        {
            formulario formularioLocal = p;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarFormulario;
                MySqlParameter pp = cmd.Parameters.AddWithValue("@idFormulario", formularioLocal.id);

                object scalar = cmd.ExecuteScalar();

                if (scalar != null)
                {
                    cmd.CommandText = actualizarFormulario;
                    MySqlParameter p1 = cmd.Parameters.AddWithValue("@id", formularioLocal.id);
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@referencia", formularioLocal.referencia);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@fecha", formularioLocal.fecha);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@importador", formularioLocal.importador);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@proveedor", formularioLocal.proveedor);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@dav", formularioLocal.dav);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@fdm", formularioLocal.fdm);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@dui", formularioLocal.dui);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@docs", formularioLocal.docs);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@sicoin", formularioLocal.sicoin);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@docssicoin", formularioLocal.docssicoin);

                    cmd.ExecuteNonQuery();

                    // The cache holds metadata, so the document fields aren't copied here; id is
                    // the match key.
                    formulario formEnLista = listaFormularios.Where(formulario => formulario.id == formularioLocal.id).FirstOrDefault();
                    if (formEnLista != null)
                    {
                        formEnLista.referencia = formularioLocal.referencia;
                        formEnLista.fecha = formularioLocal.fecha;
                        formEnLista.importador = formularioLocal.importador;
                        formEnLista.proveedor = formularioLocal.proveedor;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }
            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }
        /// <summary>
        /// Removes the form row and its cached entry; returns true whenever the DELETE runs.
        /// </summary>
        public bool EliminarFormulario(int id)
        {
            int idLocal = id;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = eliminarFormulario;
                MySqlParameter p = cmd.Parameters.AddWithValue("@id", idLocal);
                cmd.ExecuteNonQuery();
                formulario formEnLista = listaFormularios.Where(formulario => formulario.id == idLocal).FirstOrDefault();
                if (formEnLista != null)
                    listaFormularios.Remove(formEnLista);  //elimina el formulario de la lista
                return true;

            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error("Error: " + ex.ToString());
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        /// <summary>
        /// Searches forms by text, with tipo choosing the field: 0 for reference, 1 for importer
        /// name, 2 for provider name. Returns a new list on each call, empty when nothing matches
        /// and null on error.
        /// </summary>
        public List<formulario> BuscarFormulario(string datBuscar, int tipo)
        {

            try
            {
                // This local list shadows the static cache of the same name, so search results
                // never enter or alter the cache.
                List<formulario> listaFormularios = new List<formulario>();
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                // Only tipo 0, 1 and 2 assign query text and the @buscar parameter.
                switch (tipo)
                {
                    case 0:
                        cmd.CommandText = buscarFormularioQuery;
                        // Wrapping the input in '%' makes it a contains match: 'ABC' becomes
                        // '%ABC%' and matches 'XABCY'. Any '%' or '_' typed by the user also acts
                        // as a LIKE wildcard.
                        MySqlParameter p = cmd.Parameters.AddWithValue("@buscar", "%" + datBuscar + "%");
                        break;
                    case 1:
                        cmd.CommandText = buscarFormularioImpQuery;
                        cmd.Parameters.AddWithValue("@buscar", "%" + datBuscar + "%");
                        break;
                    case 2:
                        cmd.CommandText = buscarFormularioProvQuery;
                        MySqlParameter p2 = cmd.Parameters.AddWithValue("@buscar", "%" + datBuscar + "%");
                        break;
                }

                MySqlDataReader o = cmd.ExecuteReader();

                // All three queries return the same five-column layout, so the positional reads
                // below work for each. For tipo 1 the importador field holds the importer's name,
                // and for tipo 2 the proveedor field holds the provider's name.
                while (o.Read())
                {
                    formulario ii = new formulario();
                    ii.id = Convert.ToInt32(o[0].ToString());
                    ii.referencia = o[1].ToString();
                    ii.fecha = Convert.ToDateTime(o[2].ToString());
                    ii.importador = o[3].ToString();
                    ii.proveedor = o[4].ToString();
                    listaFormularios.Add(ii);
                }
                o.Close();
                // Returning inside try still runs finally, so the connection is closed before the
                // caller gets the list.
                return listaFormularios;
            }

            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            // null signals a failed search, distinct from an empty list for no matches.
            return null;
        }

        /// <summary>
        /// Fetches the six documents of one form by id. Returns a formulario with only those fields
        /// set, or null if the id has no row or the read fails.
        /// </summary>
        public formulario RecuperarFormulario(int idFormulario)
        {
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = recuperarFormularioQuery;
                cmd.Parameters.AddWithValue("@idFormulario", idFormulario);
                MySqlDataReader dr = cmd.ExecuteReader();
                formulario f = new formulario();
                // With no rows the block is skipped and execution reaches the final null return.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Each document column maps DBNull to a null array. Otherwise the value
                        // must be a byte array, or the cast throws and the method returns null.
                        byte[] bytes = null;
                        if (dr.GetValue(0) != DBNull.Value)
                            bytes = (byte[])dr.GetValue(0);
                        f.dav = bytes;

                        bytes = null;
                        if (dr.GetValue(1) != DBNull.Value)
                            bytes = (byte[])dr.GetValue(1);
                        f.fdm = bytes;

                        bytes = null;
                        if (dr.GetValue(2) != DBNull.Value)
                            bytes = (byte[])dr.GetValue(2);
                        f.dui = bytes;

                        bytes = null;
                        if (dr.GetValue(3) != DBNull.Value)
                            bytes = (byte[])dr.GetValue(3);
                        f.docs = bytes;

                        bytes = null;
                        if (dr.GetValue(4) != DBNull.Value)
                            bytes = (byte[])dr.GetValue(4);
                        f.sicoin = bytes;

                        bytes = null;
                        if (dr.GetValue(5) != DBNull.Value)
                            bytes = (byte[])dr.GetValue(5);
                        f.docssicoin = bytes;

                        // Returns from inside the loop with the first row read.
                        return f;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return null;
        }

        #endregion

        #region Declarantes

        /// <summary>
        /// Reads NOMENTDEC from vblentdec and takes the first row's value; returns an empty string
        /// when there are no rows or the query fails.
        /// </summary>
        public string GetDeclarante()
        {
            string declarante = "";
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = "SELECT NOMENTDEC FROM vblentdec;";
                Object scalar = cmd.ExecuteScalar();
                // ExecuteScalar returns null for no rows; a NULL column comes back as DBNull,
                // whose ToString is an empty string.
                if (scalar != null)
                {
                    declarante = scalar.ToString();
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return declarante;
        }

        /// <summary>
        /// Same pattern over qbladuana: returns the first row's NOMADU, or an empty string on no
        /// rows or error.
        /// </summary>
        public string GetDptoDestino()
        {
            string destino = "";
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = "SELECT NOMADU FROM qbladuana;";
                Object scalar = cmd.ExecuteScalar();
                if (scalar != null)
                {
                    destino = scalar.ToString();
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return destino;
        }
        #endregion

        #region CRUD Declarantes

        /// <summary>
        /// Lazy declarant cache, filled from tblentdec in name order on the first call that finds
        /// the cache empty.
        /// </summary>
        public List<tblentdec> ObtenerDeclarantes()
        {
            if (listaDeclarantes.Count > 0)
                return listaDeclarantes;
            else
            {
                try
                {
                    Conexion.getConnection().Open();
                    cmd = Conexion.getConnection().CreateCommand();
                    cmd.CommandText = leerTodosDeclarantesQuery;
                    MySqlDataReader o = cmd.ExecuteReader();

                    while (o.Read())
                    {
                        tblentdec ii = new tblentdec();
                        // CVEENTDEC is parsed as an int, so a non-numeric value throws and the
                        // catch empties the list.
                        ii.CVEENTDEC = Convert.ToInt32(o[0].ToString());
                        ii.CVEENTIMP = o[1].ToString();
                        ii.TIPDOCDEC = o[2].ToString();
                        ii.NUMDOCDEC = o[3].ToString();
                        ii.PRODOCDEC = o[4].ToString();
                        ii.NOMENTDEC = o[5].ToString();
                        ii.DIRENTDEC = o[6].ToString();
                        ii.CIUENTDEC = o[7].ToString();
                        ii.TELENTDEC = o[8].ToString();
                        ii.FIRENTDEC = o[9].ToString();
                        ii.NIDENTDEC = o[10].ToString();
                        ii.OBSENTDEC = o[11].ToString();
                        listaDeclarantes.Add(ii);
                    }
                    o.Close();
                }
                catch (Exception ex)
                {
                    string msg = "Error: " + ex.ToString();
                    LogManager.GetCurrentClassLogger().Error(msg);
                    listaDeclarantes.Clear();
                }

                finally
                {
                    Conexion.getClosedConnection();
                }
                return listaDeclarantes;
            }

        }

        /// <summary>
        /// Inserts a declarant with a database-generated CVEENTDEC and returns it; 0 means the key
        /// already existed or the insert failed.
        /// </summary>
        public long InsertarDeclarante(tblentdec d)
        {
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarDeclarante;
                MySqlParameter p0 = cmd.Parameters.AddWithValue("@idDeclarante", d.CVEENTDEC);

                object scalar = cmd.ExecuteScalar();
                if (scalar != null)
                {
                    return 0;
                }
                else
                {
                    // The importer key CVEENTIMP is sent with the row; the declarant's own key is
                    // left to the database.
                    cmd.CommandText = insertarDeclarante;
                    MySqlParameter p2 = cmd.Parameters.AddWithValue("@CVEENTIMP", d.CVEENTIMP);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@TIPDOCDEC", d.TIPDOCDEC);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@NUMDOCDEC", d.NUMDOCDEC);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@PRODOCDEC", d.PRODOCDEC);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@NOMENTDEC", d.NOMENTDEC);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@DIRENTDEC", d.DIRENTDEC);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@CIUENTDEC", d.CIUENTDEC);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@TELENTDEC", d.TELENTDEC);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@FIRENTDEC", d.FIRENTDEC);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@NIDENTDEC", d.NIDENTDEC);
                    MySqlParameter p12 = cmd.Parameters.AddWithValue("@OBSENTDEC", d.OBSENTDEC);

                    cmd.ExecuteNonQuery();

                    // The generated key is written into the argument so that ModificarDeclarante
                    // and EliminarDeclarante can find the cached entry.
                    long lastid = cmd.LastInsertedId;
                    d.CVEENTDEC = (int)lastid;
                    listaDeclarantes.Add(d);
                    return lastid;
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return 0;
        }

        /// <summary>
        /// Updates an existing declarant by CVEENTDEC and patches the cached copy; returns false
        /// when the key is missing or on error.
        /// </summary>
        public bool ModificarDeclarante(tblentdec d)
        {
            tblentdec declaranteLocal = d;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = verificarDeclarante;
                MySqlParameter dcdec = cmd.Parameters.AddWithValue("@idDeclarante", declaranteLocal.CVEENTDEC);

                object scalar = cmd.ExecuteScalar();

                if (scalar != null)
                {
                    // No @CVEENTIMP is added because the update text doesn't set that column.
                    cmd.CommandText = actualizarDeclarante;
                    MySqlParameter p1 = cmd.Parameters.AddWithValue("@CVEENTDEC", declaranteLocal.CVEENTDEC);
                    MySqlParameter p3 = cmd.Parameters.AddWithValue("@TIPDOCDEC", declaranteLocal.TIPDOCDEC);
                    MySqlParameter p4 = cmd.Parameters.AddWithValue("@NUMDOCDEC", declaranteLocal.NUMDOCDEC);
                    MySqlParameter p5 = cmd.Parameters.AddWithValue("@PRODOCDEC", declaranteLocal.PRODOCDEC);
                    MySqlParameter p6 = cmd.Parameters.AddWithValue("@NOMENTDEC", declaranteLocal.NOMENTDEC);
                    MySqlParameter p7 = cmd.Parameters.AddWithValue("@DIRENTDEC", declaranteLocal.DIRENTDEC);
                    MySqlParameter p8 = cmd.Parameters.AddWithValue("@CIUENTDEC", declaranteLocal.CIUENTDEC);
                    MySqlParameter p9 = cmd.Parameters.AddWithValue("@TELENTDEC", declaranteLocal.TELENTDEC);
                    MySqlParameter p10 = cmd.Parameters.AddWithValue("@FIRENTDEC", declaranteLocal.FIRENTDEC);
                    MySqlParameter p11 = cmd.Parameters.AddWithValue("@NIDENTDEC", declaranteLocal.NIDENTDEC);
                    MySqlParameter p12 = cmd.Parameters.AddWithValue("@OBSENTDEC", declaranteLocal.OBSENTDEC);

                    cmd.ExecuteNonQuery();

                    // CVEENTIMP is not copied, matching the UPDATE, which leaves it unchanged in
                    // the table.
                    tblentdec decEnLista = listaDeclarantes.Where(declarante => declarante.CVEENTDEC == declaranteLocal.CVEENTDEC).FirstOrDefault();
                    if (decEnLista != null)
                    {
                        decEnLista.TIPDOCDEC = declaranteLocal.TIPDOCDEC;
                        decEnLista.NUMDOCDEC = declaranteLocal.NUMDOCDEC;
                        decEnLista.PRODOCDEC = declaranteLocal.PRODOCDEC;
                        decEnLista.NOMENTDEC = declaranteLocal.NOMENTDEC;
                        decEnLista.DIRENTDEC = declaranteLocal.DIRENTDEC;
                        decEnLista.CIUENTDEC = declaranteLocal.CIUENTDEC;
                        decEnLista.TELENTDEC = declaranteLocal.TELENTDEC;
                        decEnLista.FIRENTDEC = declaranteLocal.FIRENTDEC;
                        decEnLista.NIDENTDEC = declaranteLocal.NIDENTDEC;
                        decEnLista.OBSENTDEC = declaranteLocal.OBSENTDEC;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        /// <summary>
        /// Deletes by CVEENTDEC and removes the cached entry; returns true whenever the DELETE
        /// runs.
        /// </summary>
        public bool EliminarDeclarante(int id)
        {
            int idLocal = id;
            try
            {
                Conexion.getConnection().Open();
                cmd = Conexion.getConnection().CreateCommand();
                cmd.CommandText = eliminarDeclarante;
                MySqlParameter p = cmd.Parameters.AddWithValue("@CVEENTDEC", idLocal);
                cmd.ExecuteNonQuery();
                tblentdec decEnLista = listaDeclarantes.Where(declarante => declarante.CVEENTDEC == idLocal).FirstOrDefault();
                if (decEnLista != null)
                    listaDeclarantes.Remove(decEnLista);  //elimina el declarante de la lista
                // true does not confirm that a row existed; ExecuteNonQuery's row count is not
                // checked.
                return true;
            }
            catch (Exception ex)
            {
                string msg = "Error: " + ex.ToString();
                LogManager.GetCurrentClassLogger().Error(msg);
            }

            finally
            {
                Conexion.getClosedConnection();
            }
            return false;
        }

        #endregion

    }
}
