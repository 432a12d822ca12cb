/*
 * Holds one asset's identifying fields, its ship date and its list of entitlements, and renders
 * them through XmlSerializer attributes, as hand-built JSON, or as hand-built XML. ToJSON and
 * ToXML write the scalar fields in a fixed order and then pass each non-null entitlement to its
 * own ToJSON or ToXML, nesting the results. JSON escaping comes from EntitlementObject.EscapeJson,
 * and XML escaping from this class's copy of GetXmlTag. The SystemType property appears under the
 * name LOB in all three forms.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

namespace Torritix.Command.Warranty.DataObject
{

    public class WarrantyObject
    {
        /// <summary>
        /// Fields start empty and the setters turn null into empty, which keeps the EscapeJson
        /// calls in ToJSON from receiving null.
        /// </summary>
        private string _serviceTag = string.Empty;
        private string _systemID = string.Empty;
        private string _buid = string.Empty;
        private string _region = string.Empty;
        private string _systemType = string.Empty;
        private string _systemModel = string.Empty;

        /// <summary>
        /// In these verbatim strings a doubled quote is one literal quote, so JSON_FORMAT yields
        /// text like "ServiceTag": "ABC", with a trailing comma and space; JSON_FORMAT_END is the
        /// same without the comma.
        /// </summary>
        private const string JSON_FORMAT =  @"""{0}"": ""{1}"", ";
        private const string JSON_FORMAT_END = @"""{0}"": ""{1}"" ";

        [XmlElement("ServiceTag")]
        public string ServiceTag
        {
            get
            {
                return _serviceTag;
            }
            set
            {
                if (null == value)
                {
                    _serviceTag = string.Empty;
                }
                else
                {
                    _serviceTag = value;
                }
            }
        }
        [XmlElement("SystemID")]
        public string SystemID
        {
            get
            {
                return _systemID;
            }
            set
            {
                if (null == value)
                {
                    _systemID = string.Empty;
                }
                else
                {
                    _systemID = value;
                }
            }
        }
        [XmlElement("Buid")]
        public string Buid
        {
            get
            {
                return _buid;
            }
            set
            {
                if (null == value)
                {
                    _buid = string.Empty;
                }
                else
                {
                    _buid = value;
                }
            }
        }

        [XmlElement("Region")]
        public string Region
        {
            get
            {
                return _region;
            }
            set
            {
                if (null == value)
                {
                    _region = string.Empty;
                }
                else
                {
                    _region = value;
                }
            }

        }

        /// <summary>
        /// Serialized as LOB; ToJSON and ToXML also use LOB as the key, so the name SystemType
        /// never appears in any output.
        /// </summary>
        [XmlElement("LOB")]
        public string SystemType 
        {
            get
            {
                return _systemType;
            }
            set
            {
                if (null == value)
                {
                    _systemType = string.Empty;
                }
                else
                {
                    _systemType = value;
                }
            }
        }
        [XmlElement("SystemModel")]
        public string SystemModel
        {
            get
            {
                return _systemModel;
            }
            set
            {
                if (null == value)
                {
                    _systemModel = string.Empty;
                }
                else
                {
                    _systemModel = value;
                }
            }

        }
        [XmlElement("SystemShipDate")]
        public DateTime SystemShipDate { get; set; }
        /// <summary>
        /// Excluded from XmlSerializer output, and neither ToJSON nor ToXML writes it, so it lives
        /// only in memory.
        /// </summary>
        [XmlIgnore]
        public DateTime LastUpdated { get; set; }
        /// <summary>
        /// There is no default list: the field stays null until it is set, and both ToJSON and
        /// ToXML check for null before iterating.
        /// </summary>
        private List<EntitlementObject> _entitlements;
        /// <summary>
        /// XmlElement on a list makes XmlSerializer write each item as a sibling Entitlement
        /// element directly under the asset, with no wrapper element; ToXML produces the same flat
        /// shape.
        /// </summary>
        [XmlElement("Entitlement")]
        public List<EntitlementObject> Entitlements
        {
            get
            {
                return _entitlements;
            }
            set
            {
                _entitlements = value;
            }
        }

        public String ToJSON()
        {
            StringBuilder tmpBuilder = new StringBuilder();
            tmpBuilder.Append("{ \"Asset\": { ");
            tmpBuilder.Append (string.Format (JSON_FORMAT, "ServiceTag", EntitlementObject.EscapeJson(ServiceTag)));
            tmpBuilder.Append (string.Format (JSON_FORMAT, "SystemID", EntitlementObject.EscapeJson(SystemID)));
            tmpBuilder.Append (string.Format (JSON_FORMAT, "Buid", EntitlementObject.EscapeJson(Buid)));
            tmpBuilder.Append (string.Format (JSON_FORMAT, "Region", EntitlementObject.EscapeJson(Region)));
            tmpBuilder.Append (string.Format (JSON_FORMAT, "LOB", EntitlementObject.EscapeJson(SystemType)));
            tmpBuilder.Append (string.Format (JSON_FORMAT, "SystemModel", EntitlementObject.EscapeJson(SystemModel)));
            // SystemShipDate keeps JSON_FORMAT's trailing comma because the Entitlements key
            // follows it; the date is current-culture DateTime text, written without escaping.
            tmpBuilder.Append (string.Format (JSON_FORMAT, "SystemShipDate", SystemShipDate));
            tmpBuilder.Append ("\"Entitlements\": [ ");

            // A null list still yields an empty array, e.g. "Entitlements": [  ].
            if (null != Entitlements)
            {
                // isFirst is cleared only when an item is written, so a separator goes only
                // between written items and null entries leave no stray commas: [null, A, B]
                // writes A, then ", ", then B.
                bool isFirst = true;
                foreach (EntitlementObject ent in Entitlements)
                {
                    if (null != ent)
                    {
                        if (isFirst) 
                        {
                            isFirst = false;
                        }
                        else
                        {
                            tmpBuilder.Append (", ");
                        }

                        tmpBuilder.Append (ent.ToJSON ());
                    }
                }
            }
            // Closes the array, then the Asset object, then the outer object opened at the start.
            tmpBuilder.Append (" ] } }");

            return (tmpBuilder.ToString ());
        }


        /// <summary>
        /// This duplicates EntitlementObject.GetXmlTag: whitespace values become self-closing tags.
        /// Values are XML-escaped here.
        /// </summary>
        private String GetXmlTag(String name, object valueObject)
        {
            String rslt = null;

            if ( ! string.IsNullOrEmpty(name) )
            {
                String val = null;
                if (null != valueObject)
                {
                    val = valueObject.ToString();
                }

                if ( ! string.IsNullOrWhiteSpace(val) )
                {
                    rslt = String.Format("<{0}>{1}</{0}>", name, System.Security.SecurityElement.Escape(val));
                }
                else
                {
                    rslt = String.Format("<{0}/>", name);
                }
            }

            return (rslt);
        }

        /// <summary>
        /// Returns one Asset element. The entitlements follow the scalar children in list order,
        /// each as the Entitlement element from EntitlementObject.ToXML, and null items are
        /// skipped. Empty strings become self-closing tags, but SystemShipDate always gets a full
        /// tag.
        /// </summary>
        public String ToXML()
        {
            const String ASSET = "Asset";
            const String SERVICE_TAG = "ServiceTag";
            const String SYSTEM_ID = "SystemID";
            const String BUID = "Buid";
            const String REGION = "Region";
            const String LOB = "LOB";
            const String SYSTEM_MODEL = "SystemModel";
            const String SYSTEM_SHIP_DATE = "SystemShipDate";

            StringBuilder tmpBuilder = new StringBuilder();
            tmpBuilder.Append("<" + ASSET + ">");
            tmpBuilder.Append(GetXmlTag(SERVICE_TAG, ServiceTag));
            tmpBuilder.Append(GetXmlTag(SYSTEM_ID, SystemID));
            tmpBuilder.Append(GetXmlTag(BUID, Buid));
            tmpBuilder.Append(GetXmlTag(REGION, Region));
            tmpBuilder.Append(GetXmlTag(LOB, SystemType));
            tmpBuilder.Append(GetXmlTag(SYSTEM_MODEL, SystemModel));
            tmpBuilder.Append(GetXmlTag(SYSTEM_SHIP_DATE, SystemShipDate));
            if (null != Entitlements)
            {
                foreach (EntitlementObject ent in Entitlements)
                {
                    if (null != ent)
                    {
                        tmpBuilder.Append(ent.ToXML());
                    }
                }
            }
            tmpBuilder.Append("</" + ASSET + ">");

            return (tmpBuilder.ToString());
        }
    }
}
