// Stand-in for SQL Server's System.Data.SqlClient.SqlConnection, compiled into Lib so that it
// takes the place of the framework's type there. It reads the SQL Server connection string that
// dbHelper builds and hands the work on to PostgreSQL through Npgsql, translating the T-SQL
// shapes the library's own SQL uses (see SqlCeviri.cs). See the README.
using System.Data.Common;
using Npgsql;

namespace System.Data.SqlClient
{
    public sealed class SqlConnection : DbConnection
    {
        private string baglantiMetni;
        internal NpgsqlConnection Npgsql;
        internal string Sunucu, Kullanici, Parola;
        internal int Port = 5432, ZamanAsimi = 15;
        private string veritabani;

        static SqlConnection()
        {
            // SQL Server's datetime has no time zone; local times are stored as they are.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return baglantiMetni; }
            set
            {
                baglantiMetni = value;
                var b = new DbConnectionStringBuilder { ConnectionString = value };
                string Deger(params string[] adlar)
                {
                    foreach (var ad in adlar)
                        if (b.TryGetValue(ad, out object d)) return Convert.ToString(d);
                    return "";
                }
                var sunucu = Deger("Data Source", "Server").Split(',');
                Sunucu = sunucu[0];
                if (sunucu.Length > 1) Port = int.Parse(sunucu[1]);
                veritabani = Deger("Initial Catalog", "Database");
                Kullanici = Deger("User ID", "UID");
                Parola = Deger("Password", "PWD");
                if (int.TryParse(Deger("Connect Timeout", "Connection Timeout"), out int z)) ZamanAsimi = z;
            }
        }

        public override string Database => veritabani;
        public override string DataSource => Sunucu;
        /// <summary>
        /// While closed, ServerVersion gives an empty string in this stub, unlike SqlClient, which
        /// throws InvalidOperationException.
        /// </summary>
        public override string ServerVersion => Npgsql?.ServerVersion ?? "";
        public override ConnectionState State => Npgsql?.State ?? ConnectionState.Closed;

        public override void Open()
        {
            if (Npgsql == null)
            {
                // A Connect Timeout of 0 becomes 1 second here, unlike SqlClient, where 0 means
                // waiting without limit.
                var b = new NpgsqlConnectionStringBuilder
                {
                    Host = Sunucu,
                    Port = Port,
                    Database = veritabani,
                    Username = Kullanici,
                    Password = Parola,
                    Timeout = Math.Max(1, Math.Min(ZamanAsimi, 1024))
                };
                Npgsql = new NpgsqlConnection(b.ConnectionString);
            }
            Npgsql.Open();
        }

        public override void Close()
        {
            Npgsql?.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            // On a closed connection this stub only records the new name for the next Open, unlike
            // SqlClient, which throws InvalidOperationException.
            veritabani = databaseName;
            Npgsql?.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Npgsql.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Npgsql?.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCommand : DbCommand
    {
        private readonly NpgsqlCommand ic = new NpgsqlCommand();
        private SqlConnection baglanti;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return baglanti; }
            set { baglanti = (SqlConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection => ic.Parameters;
        protected override DbTransaction DbTransaction { get; set; }

        protected override DbParameter CreateDbParameter()
        {
            return ic.CreateParameter();
        }

        public override void Cancel()
        {
            ic.Cancel();
        }

        /// <summary>
        /// Prepare does nothing in this stub, whereas SqlClient prepares the command on the server.
        /// </summary>
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            if (Hazirla()) return -1;
            return ic.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            if (Hazirla()) return null;
            return ic.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // A BACKUP run through ExecuteReader throws here, where SqlClient runs it and gives a
            // reader with no rows.
            if (Hazirla()) throw new InvalidOperationException("This command returns no rows.");
            return ic.ExecuteReader(behavior);
        }

        /// <summary>
        /// Fills the Npgsql command from this one; true when the command was carried out here.
        /// </summary>
        private bool Hazirla()
        {
            ic.Connection = baglanti.Npgsql;
            ic.Transaction = DbTransaction as NpgsqlTransaction;
            ic.CommandTimeout = CommandTimeout > 86400 ? 0 : CommandTimeout;
            foreach (NpgsqlParameter p in ic.Parameters)
            {
                if (p.Value is bool b) { p.Value = b ? 1 : 0; p.DbType = DbType.Int32; }
                else if (p.Value is string) p.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
            }
            string metin = CommandText;
            if (CommandType == CommandType.StoredProcedure)
            {
                var argumanlar = new Collections.Generic.List<string>();
                foreach (NpgsqlParameter p in ic.Parameters)
                {
                    string ad = p.ParameterName.TrimStart('@');
                    argumanlar.Add(ad + " => @" + ad);
                }
                metin = "select * from " + metin + "(" + string.Join(", ", argumanlar) + ")";
            }
            if (SqlCeviri.Yedek(metin, baglanti, ic.Parameters)) return true;
            ic.CommandText = SqlCeviri.Cevir(metin, ic.Parameters);
            ic.CommandType = CommandType.Text;
            return false;
        }
    }
}
