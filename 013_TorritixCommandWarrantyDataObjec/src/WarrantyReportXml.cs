using System.Collections.Generic;
using System.Xml.Serialization;
using Torritix.CommonFramework.Utilities.XML;

namespace Torritix.Command.Warranty.DataObject
{
    /// <summary>
    /// Every serialized report carries schemaVersion "1.0"; its setter discards the value that is
    /// read, whatever the input said.
    /// </summary>
    [XmlRoot("Warranty")]
    public class WarrantyReportXml: XmlSerialized
    {
        private const string SCHEMA_VERSION = "1.0";

        [XmlAttribute("schemaVersion")]
        public string SchemaVersion
        {
            get { return SCHEMA_VERSION; }
            set { }
        }

        [XmlElement("Asset")]
        public List<WarrantyObject> WarrantyList { get; set; }
    }
}
