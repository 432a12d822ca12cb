using System;
using System.Data.SqlClient;

using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.Command.vProOutOfBand.Core.Properties;
using Torritix.Command.vProOutOfBand.Data.Settings.Connection;
using Torritix.CommonFramework.Logging;


namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// This class validates Data required for Utility generalized validation code will be placed here
    /// </summary>
    public class DataValidation
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DataValidation()
        {

        }

        /// <summary>
        /// Method to Check if any one of the connecion infos are available in the Database
        /// </summary>
        /// <returns></returns>
        public bool IsAvailableSystemConnectioninfo()
        {
            // Passing true to Storage here selects its settings-store mode; the connection record
            // read below comes from that store.
            Data.Storage.Storage utilStorage = new Data.Storage.Storage(true);
            // The returned connection is dereferenced below with no null check, so GetConnection
            // must always return an instance.
            Connection connection = utilStorage.GetConnection();
            //Check for system stored credentials
            if ((string.IsNullOrEmpty(connection.WinUsername)) && (string.IsNullOrEmpty(connection.WinPassword)) && (string.IsNullOrEmpty(connection.Username)) && (string.IsNullOrEmpty(connection.Password)))
            {
                // False only when all four Windows and AMT credential fields are null or empty;
                // any single filled field counts as stored credentials.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set Sql CE Database file connection
        /// </summary>
        internal void SetSqlCEConnection()
        {
            try
            {
                 string dbDir = Settings.Default.SqlCESourceFileName;
                 SqlConnectionStringBuilder connStringbuilder = new SqlConnectionStringBuilder();
                // The data source is the file path from ProgramConfigData; the dbDir value read
                // above is not used in the string.
                connStringbuilder["Data Source"] = ProgramConfigData.SqlCeFilePath;
                // Keeps any password out of ConnectionString once the connection has been opened.
                connStringbuilder["PersistSecurityInfo"] = false;
                ProgramConfigData.DBConnString = connStringbuilder.ConnectionString;

            }
            catch (Exception se)
            {
                // Failures are logged and swallowed, so DBConnString keeps its prior value;
                // callers check it with IsDBConnStringSet.
                Log.Write(Torritix.CommonFramework.Logging.LogLevelEnum.Error, se, "CFL-SSC01");
            }
            

        }

        /// <summary>
        /// Check if the connection string is set
        /// </summary>
        /// <returns></returns>
        public bool IsDBConnStringSet()
        {
            // An empty string counts the same as null, meaning no connection is set.
            if (!string.IsNullOrEmpty(ProgramConfigData.DBConnString))
            {
                return true;
            }
            return false;
        }
    }
}
