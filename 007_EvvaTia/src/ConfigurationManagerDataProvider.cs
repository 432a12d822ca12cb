using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace EvvaTia
{
    /// <summary>
    /// Provides access to the data contained in ConfigMan database.
    /// </summary>
    public static class ConfigurationManagerDataProvider
    {
        /// <summary>
        /// SQL statement to get service tags.
        /// </summary>
        private const string SQL_QUERY_GET_SERVICE_TAGS = "SELECT v_GS_SYSTEM_ENCLOSURE.SerialNumber0 AS ServiceTag\r\n" +
                                                          "                                                           FROM v_GS_COMPUTER_SYSTEM\r\n" +
                                                          "                                                           INNER JOIN v_GS_SYSTEM_ENCLOSURE\r\n" +
                                                          "                                                           ON v_GS_COMPUTER_SYSTEM.ResourceID = v_GS_SYSTEM_ENCLOSURE.ResourceID\r\n" +
                                                          "                                                           WHERE (v_GS_COMPUTER_SYSTEM.Manufacturer0 LIKE 'torritix%') AND (v_GS_SYSTEM_ENCLOSURE.Tag0 = 'System Enclosure 0')";

        /// <summary>
        /// Creates a connection string based on the specified parameters.
        /// Uses Windows integrated security.
        /// </summary>
        /// <param name="server">Name of the server.</param>
        /// <param name="catalog">Name of the database.</param>
        /// <returns>Connection string to connect to the database.</returns>
        public static string GetConnectionString(string server, string catalog)
        {
            // Validation comes first, so a blank server or catalog throws ArgumentException before
            // any builder is made.
            if (string.IsNullOrWhiteSpace(server))
            {
                throw new ArgumentException("The server name must not be null, empty, or white space.", "server");
            }

            if (string.IsNullOrWhiteSpace(catalog))
            {
                throw new ArgumentException("The database name must not be null, empty, or white space.", "catalog");
            }

            // The builder quotes and escapes the values, so names with ';' or '=' cannot add extra
            // connection keywords.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            builder.InitialCatalog = catalog;
            builder.IntegratedSecurity = true;
            return builder.ToString();
        }


        /// <summary>
        /// Creates a connection string based on the specified parameters.
        /// Uses SQL user ID and password.
        /// </summary>
        /// <param name="server">Name of the server.</param>
        /// <param name="catalog">Name of the database.</param>
        /// <param name="userId">User ID.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <returns>Connection string to connect to the database.</returns>
        public static string GetConnectionString(string server, string catalog, string userId, string encryptedPassword)
        {
            if (string.IsNullOrWhiteSpace(server))
            {
                throw new ArgumentException("The server name must not be null, empty, or white space.", "server");
            }

            if (string.IsNullOrWhiteSpace(catalog))
            {
                throw new ArgumentException("The database name must not be null, empty, or white space.", "catalog");
            }

            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentException("The user ID name must not be null, empty, or white space.", "userId");
            }

            // The argument must be the Base64 ciphertext made by StringUtilities.Encrypt for the
            // same Windows user; it is decrypted only after all four checks pass.
            if (string.IsNullOrWhiteSpace(encryptedPassword))
            {
                throw new ArgumentException("The encrypted password name must not be null, empty, or white space.", "encryptedPassword");
            }

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = server;
            builder.InitialCatalog = catalog;
            builder.IntegratedSecurity = false;
            builder.UserID = userId;
            // Decrypt returns null when the text is not Base64 or was protected for another user
            // or machine.
            builder.Password = StringUtilities.Decrypt(encryptedPassword);
            return builder.ToString();
        }


        /// <summary>
        /// Provides the service tags of all matching systems in the database.
        /// </summary>
        /// <param name="connectionString">Connection string for the database from which to get the data.</param>
        /// <returns>Service tags. Null if rows were returned but none held a service tag.</returns>
        public static IEnumerable<string> GetAllServiceTags(string connectionString)
        {
            // Returns an empty list when the query yields no rows, but null when rows come back
            // and none holds a non-blank tag, so callers must handle both.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new ArgumentException("The connection string must not be null, empty, or white space.", "connectionString");
            }

            List<string> serviceTags = new List<string>();

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();

                using (SqlCommand sqlCommand = new SqlCommand(SQL_QUERY_GET_SERVICE_TAGS, connection))
                {
                    sqlCommand.CommandType = CommandType.Text;

                    // The query keeps only rows whose manufacturer starts with "torritix" and the
                    // first enclosure, so each computer gives at most one tag; the same tag can
                    // still appear more than once.
                    SqlDataReader reader = sqlCommand.ExecuteReader();

                    if (reader.HasRows)
                    {
                        serviceTags = new List<string>();
                        int ordinalServiceTag = reader.GetOrdinal("ServiceTag");

                        while (reader.Read())
                        {
                            // SQL NULL and blank serial numbers are skipped, not added as empty
                            // tags.
                            string serviceTag = reader.IsDBNull(ordinalServiceTag) ? null : reader.GetString(ordinalServiceTag);

                            if (!string.IsNullOrWhiteSpace(serviceTag))
                            {
                                serviceTags.Add(serviceTag);
                            }
                        }

                        // Check if we actually read anything.
                        if (serviceTags.Count <= 0)
                        {
                            // Empty-after-filtering is reported as null, which is different from
                            // the empty list for no rows.
                            serviceTags = null;
                        }
                    }
                }
            }

            return serviceTags;
        }
    }
}
