/*
 * Runs one SQL statement on a connection string named in the config file and returns the first
 * column of its first row, binding each value to its positional parameter.
 */
using System.Configuration;
using MySql.Data.MySqlClient;

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>Rows the tests write and read straight in MariaDB, with parameters @p0, @p1, ...</summary>
    static class Db
    {
        public static object Scalar(string connectionName, string sql, params object[] values)
        {
            using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings[connectionName].ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                // The index picks the name, so values[0] binds to @p0 and values[1] to @p1; with
                // no values, no parameters are added.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }
    }
}
