// Stand-in for SQL Server Compact (see SqlCeConnection.cs): a command on the SQLite store that
// rewrites the SQL Server forms SQLite does not take.
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeStoreCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private SqlCeStoreConnection _connection;
        private SqlCeStoreTransaction _transaction;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (SqlCeStoreConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set
            {
                _transaction = (SqlCeStoreTransaction)value;
                _inner.Transaction = _transaction == null ? null : _transaction.Inner;
            }
        }

        public override void Cancel() { _inner.Cancel(); }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return _inner.CreateParameter(); }

        public override int ExecuteNonQuery()
        {
            _inner.CommandText = ToSqlite(CommandText);
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            _inner.CommandText = ToSqlite(CommandText);
            return _inner.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            _inner.CommandText = ToSqlite(CommandText);
            return _inner.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _inner.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The statement in SQLite's terms: identity columns, the identity of the last insert, TOP,
        /// CONVERT to text, the INFORMATION_SCHEMA table list, and SQL CE's case-insensitive text.
        /// </summary>
        public static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\bint\s+NOT\s+NULL\s+IDENTITY\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(sql, @"^\s*CREATE\s+TABLE", RegexOptions.IgnoreCase))
                sql = Regex.Replace(sql, @"\bn?varchar\s*\(\s*\d+\s*\)", "$0 COLLATE NOCASE", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"SELECT\s+CONVERT\s*\(\s*Int\s*,\s*SCOPE_IDENTITY\s*\(\s*\)\s*\)", ";SELECT last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"CONVERT\s*\(\s*NVarChar(\s*\(\s*\w+\s*\))?\s*,\s*([^()]+)\)", "CAST($2 AS TEXT)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.TABLES\b", "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s*\(\s*(\d+)\s*\)\s*", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + top.Groups[2].Value;
            return sql;
        }
    }
}
