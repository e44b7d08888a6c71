/*
 * Reads every row of the property table into a DataTable through the caller's utility and open
 * connection.
 */
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace ClsService
{
    public class PropertyService
    {
        public DataTable getProperty(CDBUtil objDB, MySqlConnection conn)
        {
            return objDB.List("SELECT * FROM property", conn);
        }
    }
}
