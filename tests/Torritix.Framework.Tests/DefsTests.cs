using System;
using System.Collections.Generic;
using System.IO;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Defs.Reports;
using Torritix.CommonFramework.Utilities.XML;
using Xunit;

namespace Torritix.Framework.Tests
{
    public class DefsTests
    {
        [Fact]
        public void D12_BiosAttributeConfigXml_SavedAndLoaded_ReportItemsAndResultDescriptions()
        {
            var config = new BiosAttributeConfigXml
            {
                SchemaVersion = "1.0",
                BiosAttributes = new List<BiosAttribute>
                {
                    new BiosAttribute { Category = BiosCategoryType.Wireless, Name = "WirelessLan", DisplayName = "Wireless LAN",
                        InputType = BiosInputType.SingleSelection,
                        BiosAttributePossibleValues = new BiosAttributeValueList { Value = new List<BiosAttributeValue> {
                            new BiosAttributeValue { Display = "On", Bios = "Enabled", IsDefault = true },
                            new BiosAttributeValue { Display = "Off", Bios = "Disabled" } } } },
                    new BiosAttribute { Name = "AutoOnHr", InputType = BiosInputType.Integer,
                        ValueRange = new ValueRange { Min = 0, Max = 23, DefaultValue = 6 } },
                    new BiosAttribute { Category = BiosCategoryType.Password, Name = "AdminPwd", InputType = BiosInputType.Password,
                        ValueLength = new ValueLength { Min = 4, Max = 32 } }
                }
            };
            string path = Path.GetTempFileName();
            try
            {
                config.Save(path);
                string xml = File.ReadAllText(path);
                Assert.Contains("<biosAttributeConfig", xml);
                Assert.Contains("schemaVersion=\"1.0\"", xml);
                Assert.Contains("<value default=\"true\">", xml);

                var loaded = XmlSerialized.Load<BiosAttributeConfigXml>(path);
                Assert.Equal(3, loaded.BiosAttributes.Count);
                Assert.Equal(BiosCategoryType.Wireless, loaded.BiosAttributes[0].Category);
                Assert.Equal("Enabled", loaded.BiosAttributes[0].BiosAttributePossibleValues.Value[0].Bios);
                Assert.True(loaded.BiosAttributes[0].BiosAttributePossibleValues.Value[0].IsDefault);
                Assert.Equal(BiosCategoryType.General, loaded.BiosAttributes[1].Category);
                Assert.Equal(23, loaded.BiosAttributes[1].ValueRange.Max);
                Assert.Equal(6, loaded.BiosAttributes[1].ValueRange.DefaultValue);
                Assert.Equal(32, loaded.BiosAttributes[2].ValueLength.Max);
            }
            finally
            {
                File.Delete(path);
            }

            var item = new ProvisioningReportItem { NetworkAddress = "10.1.2.3", ServiceTag = "ST1", MachineType = MachineType.Notebook, Fqdn = "pc1.example" };
            string text = item.ToString();
            Assert.StartsWith("[networkAddress: 10.1.2.3; serviceTag: ST1; ", text);
            Assert.Contains("machineType: Notebook; ", text);
            Assert.Contains("fqdn: pc1.example; ", text);

            Type resultDescription = Type.GetType("Torritix.Command.vProOutOfBand.Execution.Properties.ResultDescription, Torritix.Command.vProOutOfBand.Execution", true);
            object settings = resultDescription.GetProperty("Default").GetValue(null);
            Assert.Equal("Connection to client system lost", resultDescription.GetProperty("LOST_CONNECTION").GetValue(settings));
        }
    }
}
