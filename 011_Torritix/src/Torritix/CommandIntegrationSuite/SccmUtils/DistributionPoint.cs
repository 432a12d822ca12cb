using System;
using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommonFramework.Logging;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// The site's distribution points (SMS_DistributionPointInfo), named by server, and the
    /// assignment of packages to them (one SMS_DistributionPoint object per package and point).
    /// </summary>
    public class DistributionPoint
    {
        private readonly WqlConnectionManager _connection;

        public DistributionPoint(WqlConnectionManager connection)
        {
            _connection = connection;
        }

        public List<string> GetDistributionPointName()
        {
            List<string> names = new List<string>();
            foreach (IResultObject distributionPoint in _connection.QueryProcessor.ExecuteQuery("SELECT * FROM SMS_DistributionPointInfo"))
            {
                names.Add(distributionPoint["ServerName"].StringValue);
            }
            return names;
        }

        /// <summary>
        /// Assigns the package to each named point; the result tells for each name whether that worked.
        /// </summary>
        public Dictionary<string, bool> AssignPackageToDistributionPoints(string packageId, List<string> dpNames)
        {
            Dictionary<string, bool> assigned = new Dictionary<string, bool>();
            foreach (string dpName in dpNames)
            {
                assigned[dpName] = false;
            }
            foreach (IResultObject distributionPoint in _connection.QueryProcessor.ExecuteQuery("SELECT * FROM SMS_DistributionPointInfo"))
            {
                string dpName = distributionPoint["ServerName"].StringValue;
                if (!dpNames.Contains(dpName))
                    continue;
                try
                {
                    IResultObject assignment = _connection.CreateInstance("SMS_DistributionPoint");
                    assignment["PackageID"].StringValue = packageId;
                    assignment["ServerNALPath"].StringValue = distributionPoint["NALPath"].StringValue;
                    assignment["SiteCode"].StringValue = distributionPoint["SiteCode"].StringValue;
                    assignment.Put();
                    assigned[dpName] = true;
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.ERROR, "SUTILS-APD01", string.Format("Failed to assign package {0} to {1}: {2}", packageId, dpName, e.Message));
                }
            }
            return assigned;
        }
    }
}
