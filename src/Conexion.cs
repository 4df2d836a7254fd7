/*
 * Hands out two process-wide MySqlConnection objects, one built from DatosServidor.CadenaConexion1
 * and one from DatosServidor.SiduneaCadenaConexion. Each is created on first request and then
 * reused by every caller. The getters only construct the objects and leave opening them to
 * callers. The close methods and detenerMySql close the shared instances. checkDB_Conn probes the
 * Sidunea server with its own connection, and isConnectedToMySql wraps that probe so any failure
 * becomes a log entry and false.
 */
using System;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace GDESPACHO.Servidor
{
    sealed class Conexion
    {
        /// <summary>
        /// Shared by all callers and null until the matching getter runs; after that it is never
        /// replaced, so a closed instance is handed out again as it is.
        /// </summary>
        static MySqlConnection cn, cnSidunea;
        #region CONSTRUCTORS
        /// <summary>
        /// Instantiates the GESDES database instance
        /// </summary>
        public Conexion()
        {
        }
        #endregion

        /// <summary>
        /// Get a connection for the GESDES database instance
        /// </summary>
        /// <returns>The shared connection</returns>
        private static readonly object padlock = new object();
        public static MySqlConnection getConnection()
        {
            // Both getters lock the same padlock, so threads that ask at the same moment still get
            // one instance per database.
            lock (padlock)
            {
                if (cn==null)
                    cn = new MySqlConnection(DatosServidor.CadenaConexion1);
                return cn;
            }
        }

        /// <summary>
        /// Get a connection for the Sidunea database instance
        /// </summary>
        /// <returns>The shared connection</returns>
        public static MySqlConnection getSiduneaConnection()
        {
            lock (padlock)
            {
                if (cnSidunea == null)
                    cnSidunea = new MySqlConnection(DatosServidor.SiduneaCadenaConexion);
                return cnSidunea;
            }
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        public static void getClosedConnection()
        {
            // Goes through getConnection, so calling this before any use creates the connection
            // only to close it.
            getConnection().Close();
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        public static void getSiduneaClosedConnection()
        {
            getSiduneaConnection().Close();
        }

        public static bool checkDB_Conn()
        {
            var connectionString = DatosServidor.SiduneaCadenaConexion;
            Boolean result = false;
            MySqlConnection connectionSidunea = null;

            try
            {
                // A new connection rather than the shared one, so the probe never changes the
                // state of cn or cnSidunea.
                connectionSidunea = new MySqlConnection(connectionString);
                connectionSidunea.Open();
                result = true; 
            }
            catch (ArgumentException ex)
            {
                throw;
            }
            catch (MySqlException ex)
            {
                result = false;
                // Every branch rethrows, so the method either returns true or throws; numbers 0
                // and 1045 are only labelled.
                switch (ex.Number)
                {
                    case 0:  // Cannot connect to server
                    case 1045:  //Invalid user name and/or password
                        throw;
                    default: throw;
                }
            }
            finally
            {
                // Closes only what this probe opened; if the constructor or Open throws, the
                // connection is null or not Open and is left alone.
                if (connectionSidunea != null && connectionSidunea.State == System.Data.ConnectionState.Open)
                {
                    connectionSidunea.Close();
                }
            }            

            return result;
        }

        #region METHODS ACCESING DATABASE

        /// <summary>
        /// True when checkDB_Conn opens the Sidunea connection, false when it cannot
        /// </summary>
        public static bool isConnectedToMySql()
        {
            try
            {
                return checkDB_Conn();
            }
            catch (Exception ex)
            {
                Log.Instance.Error(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Close both shared connections
        /// </summary>
        public static void detenerMySql()
        {
            getClosedConnection();
            getSiduneaClosedConnection();
        }

        #endregion
    }
}
