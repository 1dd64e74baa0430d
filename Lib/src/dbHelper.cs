using System.Data.SqlClient;

namespace Lib
{
    /// <summary>
    /// Builds the database connection from the SQL settings kept in the registry.
    /// </summary>
    public class dbHelper
    {
        public SqlConnection con()
        {
            return con(15);
        }

        /// <summary>
        /// Timeout is the connect timeout in seconds.
        /// </summary>
        public SqlConnection con(int Timeout)
        {
            string baglanti = string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Connect Timeout={4}",
                Reg.sqlsunucu, Reg.sqldata, Reg.sqlkullanici, Reg.sqlparola, Timeout);
            return new SqlConnection(baglanti);
        }
    }
}
