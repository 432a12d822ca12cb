using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommonFramework.Logging;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Log lines about the console the plug-ins run in.
    /// </summary>
    public static class LogUtils
    {
        public static void LogConnectionInfo(WqlConnectionManager connection)
        {
            Log.Write(LogLevelEnum.Normal, "SUTILS-LCI01", string.Format("Server name: {0}; site code: {1}",
                connection.NamedValueDictionary["ServerName"], connection.NamedValueDictionary["ConnectedSiteCode"]));
        }

        public static void LogAdminUIPath(string adminUIPath)
        {
            Log.Write(LogLevelEnum.Normal, "SUTILS-LAP01", string.Format("Admin UI path: {0}", adminUIPath));
        }
    }
}
