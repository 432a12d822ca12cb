using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Torritix.CommonFramework.Logging;
using Torritix.Command.Warranty.DataObject;
using Torritix.Command.Warranty.Service;

namespace EvvaTia
{
    /// <summary>
    /// The warranty console program. "EvvaTia /setup" asks for the proxy and database settings and
    /// saves them; "EvvaTia report.xml" reads the service tags of the Configuration Manager
    /// database, fetches their warranty and writes the report.
    /// </summary>
    public static class Program
    {
        private const string OPTION_SETUP = "/setup";

        public static int Main(string[] args)
        {
            // Console input is read as a plain stream, so that the echo setting of ConsoleTools
            // applies to it (Mono's own terminal driver would echo every key itself).
            Console.SetIn(new StreamReader(Console.OpenStandardInput()));

            Log.LogLevel = ProgramConfigData.LogLevel;
            Log.LogLocation = ProgramConfigData.LogLocation;
            Log.LogFileName = ProgramConfigData.LogFileName;
            Log.LogFileSize = ProgramConfigData.LogFileSize;
            Log.ProductName = ProgramConfigData.ProductName;
            Log.ProductVersion = ProgramConfigData.ProductVersion;

            if (args.Length != 1)
            {
                Console.WriteLine("Usage: EvvaTia {0} | EvvaTia <report file>", OPTION_SETUP);
                return 1;
            }
            if (args[0].Equals(OPTION_SETUP, StringComparison.OrdinalIgnoreCase))
            {
                ConfigurationSettings.QueryUserAndSaveSettings();
                return 0;
            }

            Stopwatch stopwatch = Stopwatch.StartNew();
            Dictionary<string, string> settings = ConfigurationSettings.GetConfigurationSettings() ?? new Dictionary<string, string>();
            Func<string, string> setting = key => settings.ContainsKey(key) ? settings[key] : null;

            string server = setting(ConfigurationSettings.SETUP_CONFIG_DATABASE_SERVER);
            string catalog = setting(ConfigurationSettings.SETUP_CONFIG_DATABASE_CATALOG);
            string connectionString = ConfigurationSettings.SETUP_CONFIG_CONSTANT_NO.Equals(setting(ConfigurationSettings.SETUP_CONFIG_DATABASE_INTEGRATED_SECURITY), StringComparison.OrdinalIgnoreCase)
                ? ConfigurationManagerDataProvider.GetConnectionString(server, catalog, setting(ConfigurationSettings.SETUP_CONFIG_DATABASE_USER_ID), setting(ConfigurationSettings.SETUP_CONFIG_DATABASE_ENCRYPTED_PASSWORD))
                : ConfigurationManagerDataProvider.GetConnectionString(server, catalog);

            List<string> serviceTags = (ConfigurationManagerDataProvider.GetAllServiceTags(connectionString) ?? new string[0]).ToList();
            if (serviceTags.Count == 0)
            {
                Console.WriteLine("No service tags were found in the database: no report written.");
                return 0;
            }
            Console.WriteLine("Retrieving warranty information for {0}", StringUtilities.GetPluralString(serviceTags.Count, "service tag"));

            WarrantyService warrantyService = new WarrantyService
            {
                ProxyServer = setting(ConfigurationSettings.SETUP_CONFIG_PROXY_SERVER),
                ProxyUserName = setting(ConfigurationSettings.SETUP_CONFIG_PROXY_USER_NAME),
                ProxyUserDomain = setting(ConfigurationSettings.SETUP_CONFIG_PROXY_USER_DOMAIN),
                ProxyUserPassword = StringUtilities.Decrypt(setting(ConfigurationSettings.SETUP_CONFIG_PROXY_USER_ENCRYPTED_PASSWORD))
            };
            ManualResetEvent completed = new ManualResetEvent(false);
            warrantyService.WarrantyRequestCompleted += (sender, e) => completed.Set();
            warrantyService.StartWarrantyRetrieval(serviceTags);
            completed.WaitOne();

            new WarrantyReportXml { WarrantyList = warrantyService.WarrantyInfo }.Save(args[0]);
            Console.WriteLine("Warranty information for {0} written to {1}", StringUtilities.GetPluralString(warrantyService.WarrantyInfo.Count, "service tag"), args[0]);
            Console.WriteLine("Elapsed time: {0}", StringUtilities.TimeSpanToString(stopwatch.Elapsed));
            return 0;
        }
    }
}
