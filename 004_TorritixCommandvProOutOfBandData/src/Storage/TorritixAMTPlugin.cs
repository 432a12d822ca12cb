using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class TorritixAMTPlugin
    {
        /// <summary>
        /// The schema of the standalone (SQL Server Compact) store, shipped as TorritixAMTPlugin.sql.
        /// </summary>
        public const string SCHEMA_RESOURCE = "Torritix.Command.vProOutOfBand.Data.Storage.TorritixAMTPlugin.sql";

        /// <summary>
        /// A connection that offers a DbConnection service (the SQL Server Compact stand-in) is
        /// handed on through it, as LINQ to SQL cannot run the SQL CE provider path here.
        /// </summary>
        private static IDbConnection ForLinqToSql(IDbConnection connection)
        {
            IServiceProvider provider = connection as IServiceProvider;
            return (provider == null ? null : provider.GetService(typeof(DbConnection)) as IDbConnection) ?? connection;
        }

        /// <summary>
        /// A new, empty standalone store gets the plugin's tables: Storage creates them only on SQL
        /// Server (InitDatabaseScript).
        /// </summary>
        partial void OnCreated()
        {
            if (Connection is SqlConnection ||
                ExecuteQuery<int>("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES").First() > 0)
            {
                return;
            }
            string script;
            using (StreamReader reader = new StreamReader(typeof(TorritixAMTPlugin).Assembly.GetManifestResourceStream(SCHEMA_RESOURCE)))
            {
                script = reader.ReadToEnd();
            }
            // SQL Server Compact runs one statement per command.
            foreach (string statement in script.Split(';').Where(s => s.Trim().Length > 0))
            {
                ExecuteCommand(statement);
            }
        }
    }
}
