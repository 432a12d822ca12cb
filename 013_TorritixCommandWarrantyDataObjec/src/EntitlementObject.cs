/*
 * Holds one entitlement record and renders it in three ways: through XmlSerializer via the element
 * attributes, as hand-built JSON by ToJSON, and as hand-built XML by ToXML. The string setters
 * turn null into empty, so EscapeJson and GetXmlTag never get a null string from these properties.
 * WarrantyObject reuses EscapeJson for its own fields and embeds each entitlement's ToJSON or
 * ToXML text inside its asset output.
 */
using System;
using System.Xml.Serialization;
using System.Text;

namespace Torritix.Command.Warranty.DataObject
{
    /// <summary>
    /// ToJSON and ToXML write the member name, such as Active, not its number, because formatting
    /// an enum as text yields its name.
    /// </summary>
    public enum TypeOfEntitlement { Expired, Active, Future, Credited, Unknown};
    public class EntitlementObject 
    {
        /// <summary>
        /// Starting empty means a new object's getters return empty strings, never null.
        /// </summary>
        private string _serviceLevelCode = string.Empty;
        private string _serviceLevelCodeDescription = string.Empty;
        private string _provider = string.Empty;

        [XmlElement("ServiceLevelCode")]
        public string ServiceLevelCode
        {
            get
            {
                return _serviceLevelCode;
            }
            set
            {
                // Null is stored as empty so the getter never returns null; EscapeJson would throw
                // on a null string because its loop enumerates the characters.
                if (null == value)
                {
                    _serviceLevelCode = string.Empty;
                }
                else
                {
                    _serviceLevelCode = value;
                }
            }
        }
        [XmlElement("ServiceLevelDescription")]
        public string ServiceLevelDescription
        {
            get
            {
                return _serviceLevelCodeDescription;
            }
            set
            {
                if (null == value)
                {
                    _serviceLevelCodeDescription = string.Empty;
                }
                else
                {
                    _serviceLevelCodeDescription = value;
                }
            }
        }
        [XmlElement("Provider")]
        public string Provider
        {
            get
            {
                return _provider;
            }
            set
            {
                if (null == value)
                {
                    _provider = string.Empty;
                }
                else
                {
                    _provider = value;
                }
            }
        }
        [XmlElement("StartDate")]
        public DateTime StartDate { get; set; }
        [XmlElement("EndDate")]
        public DateTime EndDate { get; set; }
        /// <summary>
        /// DaysLeft is stored as given; nothing here computes it from EndDate. Dates and DaysLeft
        /// are value types, so GetXmlTag always writes a full tag for them, e.g.
        /// &lt;DaysLeft&gt;0&lt;/DaysLeft&gt;, never a self-closing one.
        /// </summary>
        [XmlElement("DaysLeft")]
        public int DaysLeft { get; set; }
        [XmlElement("EntitlementType")]
        public TypeOfEntitlement Entitlement { get; set; }

        /// <summary>
        /// String values are escaped for JSON. DaysLeft is written as a quoted string, and the dates use
        /// the current culture's DateTime format.
        /// </summary>
        public String ToJSON()
        {
            StringBuilder tmpBuilder = new StringBuilder();
            // Every pair but the last ends with a comma and a space, and the EntitlementType pair
            // has none, so the object closes as valid JSON, e.g. { "ServiceLevelCode": "X", ...
            // "EntitlementType": "Active" }.
            tmpBuilder.Append("{ ");
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\", ", "ServiceLevelCode", EscapeJson(ServiceLevelCode)));
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\", ", "ServiceLevelDescription", EscapeJson(ServiceLevelDescription)));
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\", ", "Provider", EscapeJson(Provider)));
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\", ", "StartDate", StartDate));
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\", ", "EndDate", EndDate));
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\", ", "DaysLeft", DaysLeft));
            tmpBuilder.Append(string.Format("\"{0}\": \"{1}\" ", "EntitlementType", Entitlement));
            tmpBuilder.Append("}");

            return (tmpBuilder.ToString());
        }

        internal static string EscapeJson(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append(string.Format("\\u{0:x4}", (int)c));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Null or whitespace values become a self-closing tag such as &lt;Provider/&gt;. A null or
        /// empty name returns null, which StringBuilder.Append ignores. Values are XML-escaped.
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
                    // SecurityElement.Escape replaces <, >, &, quote and apostrophe with entities,
                    // so a provider of A&B is written as <Provider>A&amp;B</Provider>.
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
        /// Builds a single Entitlement element with its children in a fixed order, using the same
        /// tag names as the XmlElement attributes. Dates come from DateTime.ToString in the current
        /// culture, so this text can differ from XmlSerializer's output for the same object.
        /// </summary>
        public String ToXML()
        {
            const String ENTITLEMENT = "Entitlement";
            const String SERVICE_LEVEL_CODE = "ServiceLevelCode";
            const String SERVICE_LEVEL_DESCRIPTION = "ServiceLevelDescription";
            const String PROVIDER = "Provider";
            const String START_DATE = "StartDate";
            const String END_DATE = "EndDate";
            const String DAYS_LEFT = "DaysLeft";
            const String ENTITLEMENT_TYPE = "EntitlementType";

            StringBuilder tmpBuilder = new StringBuilder();
            tmpBuilder.Append("<" + ENTITLEMENT + ">");
                tmpBuilder.Append(GetXmlTag(SERVICE_LEVEL_CODE, ServiceLevelCode));
                tmpBuilder.Append(GetXmlTag(SERVICE_LEVEL_DESCRIPTION, ServiceLevelDescription));
                tmpBuilder.Append(GetXmlTag(PROVIDER, Provider));
                tmpBuilder.Append(GetXmlTag(START_DATE, StartDate));
                tmpBuilder.Append(GetXmlTag(END_DATE, EndDate));
                tmpBuilder.Append(GetXmlTag(DAYS_LEFT, DaysLeft));
                tmpBuilder.Append(GetXmlTag(ENTITLEMENT_TYPE, Entitlement));
            tmpBuilder.Append("</" + ENTITLEMENT + ">");

            return (tmpBuilder.ToString());
        }
    }

}
