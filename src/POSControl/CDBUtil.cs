/*
 * Opens MySQL connections from the POSConnection setting and runs SQL text on them, either filling
 * a DataTable or executing without a result set. Callers hold each connection and must close it
 * themselves.
 */
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSConnection"].ConnectionString);
            // The connection is returned already open because sqlExecute's ExecuteNonQuery needs
            // an open connection.
            conn.Open();
            return conn;
        }

        public DataTable List(string sql, MySqlConnection conn)
        {
            DataTable table = new DataTable();
            MySqlDataAdapter adapter = new MySqlDataAdapter(sql, conn);
            adapter.Fill(table);
            return table;
        }

        public void sqlExecute(string sql, MySqlConnection conn)
        {
            MySqlCommand command = new MySqlCommand(sql, conn);
            command.ExecuteNonQuery();
        }
    }
}
