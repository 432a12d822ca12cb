using System;
using System.Collections.Generic;

using Torritix.Command.Warranty.DataObject;
using Torritix.Command.Warranty.com.torritix.xserv;

namespace Torritix.Command.Warranty.Service
{
    public static class Utils
    {
        /// <summary>
        /// Copies an asset of the web service into a WarrantyObject stamped with the time it was
        /// received.
        /// </summary>
        public static WarrantyObject AssetToWarrantyObject(Asset asset, DateTime timestamp)
        {
            WarrantyObject warranty = new WarrantyObject();
            AssetHeaderData header = asset.AssetHeaderData;
            warranty.ServiceTag = header.ServiceTag;
            warranty.SystemID = header.SystemID;
            warranty.Buid = header.Buid;
            warranty.Region = header.Region;
            warranty.SystemType = header.SystemType;
            warranty.SystemModel = header.SystemModel;
            warranty.SystemShipDate = header.SystemShipDate;
            warranty.LastUpdated = timestamp;
            warranty.Entitlements = new List<EntitlementObject>();
            if (asset.Entitlements != null)
            {
                foreach (EntitlementData entitlement in asset.Entitlements)
                {
                    warranty.Entitlements.Add(new EntitlementObject
                    {
                        ServiceLevelCode = entitlement.ServiceLevelCode,
                        ServiceLevelDescription = entitlement.ServiceLevelDescription,
                        Provider = entitlement.Provider,
                        StartDate = entitlement.StartDate,
                        EndDate = entitlement.EndDate,
                        DaysLeft = entitlement.DaysLeft,
                        Entitlement = (TypeOfEntitlement)Enum.Parse(typeof(TypeOfEntitlement), entitlement.EntitlementType.ToString())
                    });
                }
            }
            return warranty;
        }
    }
}
