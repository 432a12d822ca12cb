using System.Xml;
using Intel.Manageability.WSMan;
using Xunit;

namespace Torritix.WsMan.Tests
{
    public class WsmanItemTests
    {
        const string Amt = "http://intel.com/wbem/wscim/1/amt-schema/1/";
        const string Cim = "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/";

        [Fact]
        public void ResourceBodyIsReadAndChangedInPlace()
        {
            WsmanItem item = new WsmanItem();
            Assert.Equal("", item.GetProperty("EnabledState"));
            item.Xml = "<g:AMT_RedirectionService xmlns:g=\"" + Amt + "AMT_RedirectionService\"><g:EnabledState>32768</g:EnabledState>"
                     + "<g:ListenerEnabled>false</g:ListenerEnabled></g:AMT_RedirectionService>";
            Assert.Equal("AMT_RedirectionService", item.Name);
            Assert.Equal(WsmanItem.Namespaces.LookupNamespace("AMT_RedirectionService"), item.ResourceUri);
            Assert.Equal("", item.GetProperty("Missing"));

            item.SetProperty("ListenerEnabled", "true");
            item.SetProperty("RFBPassword", "P@ss");
            WsmanItem copy = new WsmanItem(item.Xml);
            Assert.Equal("32768", copy.GetProperty("EnabledState"));
            Assert.Equal("true", copy.GetProperty("ListenerEnabled"));
            Assert.Equal("P@ss", copy.GetProperty("RFBPassword"));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(copy.Xml);
            Assert.Equal(3, doc.DocumentElement.ChildNodes.Count);
            Assert.Equal(item.ResourceUri, doc.DocumentElement.LastChild.NamespaceURI);
            Assert.Contains("<g:RFBPassword>P@ss</g:RFBPassword>", copy.ToString());
        }

        [Fact]
        public void MethodInputCarriesValuesAndReferences()
        {
            WsmanItem byUri = WsmanItem.CreateMethodInput("RequestPowerStateChange", Cim + "CIM_PowerManagementService");
            WsmanItem byClass = WsmanItem.CreateMethodInput("RequestPowerStateChange", "CIM_PowerManagementService");
            Assert.Equal(byUri.Xml, byClass.Xml);
            Assert.Equal("RequestPowerStateChange", byClass.Name);
            Assert.Equal(Cim + "CIM_PowerManagementService", byClass.ResourceUri);

            WsmanItem.Epr system = new WsmanItem.Epr("CIM_ComputerSystem");
            system.Selectors.Add("Name", "ManagedSystem");
            byClass.SetProperty("PowerState", "10");
            byClass.SetProperty("ManagedElement", system);
            byClass.SetProperty("ManagedElement", system);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(byClass.Xml);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("h", Cim + "CIM_PowerManagementService");
            ns.AddNamespace("a", WsmanItem.ADDRESSING_NAMESPACE);
            ns.AddNamespace("w", WsmanItem.WSMAN_NAMESPACE);
            Assert.Equal("RequestPowerStateChange_INPUT", doc.DocumentElement.LocalName);
            Assert.Equal("10", doc.SelectSingleNode("/h:*/h:PowerState", ns).InnerText);
            Assert.Equal(1, doc.SelectNodes("/h:*/h:ManagedElement", ns).Count);
            XmlNode element = doc.SelectSingleNode("/h:*/h:ManagedElement", ns);
            Assert.Equal(WsmanItem.ANONYMOUS_ADDRESS, element.SelectSingleNode("a:Address", ns).InnerText);
            Assert.Equal(Cim + "CIM_ComputerSystem", element.SelectSingleNode("a:ReferenceParameters/w:ResourceURI", ns).InnerText);
            Assert.Equal("ManagedSystem", element.SelectSingleNode("a:ReferenceParameters/w:SelectorSet/w:Selector[@Name='Name']", ns).InnerText);

            WsmanItem output = new WsmanItem("<h:RequestPowerStateChange_OUTPUT xmlns:h=\"" + byClass.ResourceUri + "\"><h:ReturnValue>0</h:ReturnValue></h:RequestPowerStateChange_OUTPUT>");
            Assert.Equal("0", output.GetProperty("ReturnValue"));
        }

        [Fact]
        public void ReferenceGivesResourceStringWithEscapedAndNestedSelectors()
        {
            WsmanItem.Epr identity = new WsmanItem.Epr("CIM_SoftwareIdentity");
            identity.Selectors.Add("InstanceID", "AMT");
            Assert.Equal(Cim + "CIM_SoftwareIdentity?InstanceID=AMT", identity.ToString());

            WsmanItem.Epr system = new WsmanItem.Epr("CIM_ComputerSystem");
            system.Selectors.Add("Name", "Managed System&1");
            WsmanItem.Epr service = new WsmanItem.Epr("CIM_AssociatedPowerManagementService");
            service.Selectors.Add("UserOfService", system.ToString());
            string resource = service.ToString();
            Assert.StartsWith(Cim + "CIM_AssociatedPowerManagementService?UserOfService=", resource);
            Assert.Equal(3, resource.Split('?', '&', '=').Length);
            Assert.Equal(system.ToString(), System.Uri.UnescapeDataString(resource.Substring(resource.IndexOf('=') + 1)));

            Assert.Equal(Amt + "AMT_EthernetPortSettings", WsmanItem.Namespaces.LookupNamespace("AMT_EthernetPortSettings"));
            Assert.Equal("http://intel.com/wbem/wscim/1/ips-schema/1/IPS_KVMRedirectionSettingData", WsmanItem.Namespaces.LookupNamespace("IPS_KVMRedirectionSettingData"));
            Assert.Throws<System.ArgumentException>(() => new WsmanItem.Epr("Win32_OperatingSystem"));
        }
    }
}
