using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;
using System.Xml;
using Torritix.Command.Warranty.DataObject;
using Torritix.CommonFramework.Utilities.XML;
using Xunit;

namespace Torritix.Framework.Tests
{
    public class WarrantyDataObjectTests
    {
        [Fact]
        public void W1_WarrantyWithEntitlements_ToXmlToJsonAndReportXml()
        {
            var warranty = new WarrantyObject
            {
                ServiceTag = "ABC1234", SystemID = null, Region = "EMEA", SystemType = "Meridian", SystemModel = "M7450 14\" & Dock",
                SystemShipDate = new DateTime(2015, 3, 4),
                Entitlements = new List<EntitlementObject>
                {
                    new EntitlementObject { ServiceLevelCode = "ND", ServiceLevelDescription = "Parts & Labour", Provider = "ACME", StartDate = new DateTime(2015, 3, 4),
                        EndDate = new DateTime(2018, 3, 4), DaysLeft = 0, Entitlement = TypeOfEntitlement.Expired },
                    null,
                    new EntitlementObject { ServiceLevelCode = "PS", DaysLeft = 120, Entitlement = TypeOfEntitlement.Active }
                }
            };

            var doc = new XmlDocument();
            doc.LoadXml(warranty.ToXML());
            Assert.Equal("ABC1234", doc.SelectSingleNode("/Asset/ServiceTag").InnerText);
            Assert.Equal("Meridian", doc.SelectSingleNode("/Asset/LOB").InnerText);
            Assert.Equal("M7450 14\" & Dock", doc.SelectSingleNode("/Asset/SystemModel").InnerText);
            Assert.Equal("Parts & Labour", doc.SelectSingleNode("/Asset/Entitlement[1]/ServiceLevelDescription").InnerText);
            Assert.Equal("", doc.SelectSingleNode("/Asset/SystemID").InnerXml);
            Assert.Equal(2, doc.SelectNodes("/Asset/Entitlement").Count);
            Assert.Equal("Active", doc.SelectSingleNode("/Asset/Entitlement[2]/EntitlementType").InnerText);

            var json = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(warranty.ToJSON());
            var asset = (Dictionary<string, object>)json["Asset"];
            Assert.Equal("EMEA", asset["Region"]);
            Assert.Equal("M7450 14\" & Dock", asset["SystemModel"]);
            var entitlements = (object[])asset["Entitlements"];
            Assert.Equal(2, entitlements.Length);
            Assert.Equal("120", ((Dictionary<string, object>)entitlements[1])["DaysLeft"]);

            var report = new WarrantyReportXml { WarrantyList = new List<WarrantyObject> { warranty } };
            string path = Path.GetTempFileName();
            try
            {
                report.Save(path);
                Assert.Contains("<Warranty", File.ReadAllText(path));
                Assert.Contains("schemaVersion=\"1.0\"", File.ReadAllText(path));
                var loaded = XmlSerialized.Load<WarrantyReportXml>(path);
                Assert.Equal("ABC1234", loaded.WarrantyList[0].ServiceTag);
                Assert.Equal("Meridian", loaded.WarrantyList[0].SystemType);
                Assert.Equal(TypeOfEntitlement.Active, loaded.WarrantyList[0].Entitlements[1].Entitlement);
                Assert.Equal(new DateTime(2018, 3, 4), loaded.WarrantyList[0].Entitlements[0].EndDate);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
