// Stand-in for SQL Server Compact (System.Data.SqlServerCe), an engine that can't be had here: a
// connection to a store file that hands on to SQLite (Mono.Data.Sqlite). SqlCeConnection is what
// callers open; LINQ to SQL must be given a plain store connection instead (IServiceProvider,
// DbConnection), because LINQ to SQL switches to its own SQL CE path for a connection of that type name.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : SqlCeStoreConnection, IServiceProvider
    {
        public SqlCeConnection(string connectionString) : base(connectionString)
        {
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(DbConnection) ? new SqlCeStoreConnection(ConnectionString) : null;
        }
    }

    /// <summary>
    /// The store file as SQLite. It takes "Data Source" from the SQL CE connection string and runs the
    /// SQL Server forms that SQL CE and LINQ to SQL use in SQLite's terms (SqlCeStoreCommand).
    /// </summary>
    public class SqlCeStoreConnection : DbConnection
    {
        private string _connectionString;
        internal readonly SqliteConnection Inner = new SqliteConnection();

        public SqlCeStoreConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = value };
                object dataSource;
                // SQL CE lets one connection write while another reads; SQLite does so in WAL mode.
                Inner.ConnectionString = builder.TryGetValue("Data Source", out dataSource) ? "Data Source=" + dataSource + ";Journal Mode=WAL" : string.Empty;
            }
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        /// <summary>
        /// A SQL Server 2008 version, so that LINQ to SQL writes the forms SqlCeStoreCommand knows.
        /// </summary>
        public override string ServerVersion { get { return "10.00.0000"; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Close() { Inner.Close(); }
        public override void Open() { Inner.Open(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlCeStoreTransaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeStoreCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeStoreTransaction : DbTransaction
    {
        private readonly SqlCeStoreConnection _connection;
        internal readonly SqliteTransaction Inner;

        internal SqlCeStoreTransaction(SqlCeStoreConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
