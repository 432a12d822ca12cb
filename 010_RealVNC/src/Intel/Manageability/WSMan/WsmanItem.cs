using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Intel.Manageability.WSMan
{
    /// <summary>
    /// represents the body of a WS-Management message: a resource instance as Get, Put and Pull carry it, a method's
    /// input or output as Invoke carries it, or a fault. The properties are the child elements of the root element,
    /// whose namespace is the resource URI of the class.
    /// </summary>
    public class WsmanItem
    {
        public const string ADDRESSING_NAMESPACE = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        public const string WSMAN_NAMESPACE = "http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd";
        public const string ANONYMOUS_ADDRESS = "http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous";
        private const string INPUT_SUFFIX = "_INPUT";

        private XmlDocument _document = new XmlDocument();

        /// <summary>
        /// an empty item; Xml fills it
        /// </summary>
        public WsmanItem()
        {
        }

        /// <summary>
        /// an item holding the given body
        /// </summary>
        /// <param name="xml"></param>
        public WsmanItem(string xml)
        {
            Xml = xml;
        }

        /// <summary>
        /// the body as XML text; an empty string is an empty item
        /// </summary>
        public string Xml
        {
            get
            {
                return _document.DocumentElement == null ? string.Empty : _document.DocumentElement.OuterXml;
            }
            set
            {
                XmlDocument document = new XmlDocument();
                if (!string.IsNullOrEmpty(value))
                {
                    document.LoadXml(value);
                }
                _document = document;
            }
        }

        /// <summary>
        /// the class name of a resource, or the method name of a method input
        /// </summary>
        public string Name
        {
            get
            {
                string name = _document.DocumentElement == null ? string.Empty : _document.DocumentElement.LocalName;
                return name.EndsWith(INPUT_SUFFIX, StringComparison.Ordinal) ? name.Substring(0, name.Length - INPUT_SUFFIX.Length) : name;
            }
        }

        /// <summary>
        /// the resource URI of the class (the namespace of the root element)
        /// </summary>
        public string ResourceUri
        {
            get
            {
                return _document.DocumentElement == null ? string.Empty : _document.DocumentElement.NamespaceURI;
            }
        }

        /// <summary>
        /// the text of a property, or an empty string when the item doesn't hold it
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetProperty(string name)
        {
            XmlElement property = FindProperty(name);
            return property == null ? string.Empty : property.InnerText;
        }

        /// <summary>
        /// sets the text of a property, adding it at the end when the item doesn't hold it
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetProperty(string name, string value)
        {
            GetOrAddProperty(name).InnerText = value;
        }

        /// <summary>
        /// sets a reference property to the endpoint reference of an instance
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetProperty(string name, Epr value)
        {
            XmlElement property = GetOrAddProperty(name);
            property.RemoveAll();
            value.WriteTo(property);
        }

        /// <summary>
        /// the input of a method of a class, named by class name or resource URI; Name gives the method back
        /// </summary>
        /// <param name="method"></param>
        /// <param name="className"></param>
        /// <returns></returns>
        public static WsmanItem CreateMethodInput(string method, string className)
        {
            WsmanItem item = new WsmanItem();
            item._document.AppendChild(item._document.CreateElement("h", method + INPUT_SUFFIX, Namespaces.LookupNamespace(className)));
            return item;
        }

        /// <summary>
        /// the body as indented XML, for the log
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (_document.DocumentElement == null)
            {
                return string.Empty;
            }
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                _document.DocumentElement.WriteTo(writer);
            }
            return text.ToString();
        }

        private XmlElement FindProperty(string name)
        {
            if (_document.DocumentElement != null)
            {
                foreach (XmlNode node in _document.DocumentElement.ChildNodes)
                {
                    if (node is XmlElement && node.LocalName == name)
                    {
                        return (XmlElement)node;
                    }
                }
            }
            return null;
        }

        private XmlElement GetOrAddProperty(string name)
        {
            XmlElement root = _document.DocumentElement;
            return FindProperty(name) ?? (XmlElement)root.AppendChild(_document.CreateElement(root.Prefix, name, root.NamespaceURI));
        }

        /// <summary>
        /// resource URIs of the classes, looked up by class name (the schema follows the prefix of the name)
        /// </summary>
        public static class Namespaces
        {
            private static readonly KeyValuePair<string, string>[] _schemas =
            {
                new KeyValuePair<string, string>("CIM_", "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/"),
                new KeyValuePair<string, string>("AMT_", "http://intel.com/wbem/wscim/1/amt-schema/1/"),
                new KeyValuePair<string, string>("IPS_", "http://intel.com/wbem/wscim/1/ips-schema/1/"),
            };

            /// <summary>
            /// the resource URI of a class; a resource URI is given back as it is
            /// </summary>
            /// <param name="className"></param>
            /// <returns></returns>
            public static string LookupNamespace(string className)
            {
                if (className.Contains("://"))
                {
                    return className;
                }
                foreach (KeyValuePair<string, string> schema in _schemas)
                {
                    if (className.StartsWith(schema.Key, StringComparison.Ordinal))
                    {
                        return schema.Value + className;
                    }
                }
                throw new ArgumentException(string.Format("No schema is known for the class {0}", className), "className");
            }
        }

        /// <summary>
        /// the endpoint reference of an instance: the resource URI of its class and the selectors that pick it.
        /// ToString gives the resource string a session's Get takes (URI?Name=Value&amp;Name=Value, values escaped),
        /// which may itself be a selector's value.
        /// </summary>
        public class Epr
        {
            private string _resourceUri;
            private Dictionary<string, string> _selectors = new Dictionary<string, string>();

            /// <summary>
            /// an endpoint reference to an instance of a class, named by class name or resource URI
            /// </summary>
            /// <param name="className"></param>
            public Epr(string className)
            {
                _resourceUri = Namespaces.LookupNamespace(className);
            }

            public string ResourceUri
            {
                get
                {
                    return _resourceUri;
                }
            }

            public IDictionary<string, string> Selectors
            {
                get
                {
                    return _selectors;
                }
            }

            public override string ToString()
            {
                StringBuilder resource = new StringBuilder(_resourceUri);
                char separator = '?';
                foreach (KeyValuePair<string, string> selector in _selectors)
                {
                    resource.Append(separator).Append(selector.Key).Append('=').Append(Uri.EscapeDataString(selector.Value));
                    separator = '&';
                }
                return resource.ToString();
            }

            /// <summary>
            /// writes the reference into an element: address, resource URI and selector set
            /// </summary>
            /// <param name="parent"></param>
            internal void WriteTo(XmlElement parent)
            {
                XmlDocument document = parent.OwnerDocument;
                parent.AppendChild(document.CreateElement("a", "Address", ADDRESSING_NAMESPACE)).InnerText = ANONYMOUS_ADDRESS;
                XmlNode parameters = parent.AppendChild(document.CreateElement("a", "ReferenceParameters", ADDRESSING_NAMESPACE));
                parameters.AppendChild(document.CreateElement("w", "ResourceURI", WSMAN_NAMESPACE)).InnerText = _resourceUri;
                XmlNode selectorSet = parameters.AppendChild(document.CreateElement("w", "SelectorSet", WSMAN_NAMESPACE));
                foreach (KeyValuePair<string, string> selector in _selectors)
                {
                    XmlElement element = (XmlElement)selectorSet.AppendChild(document.CreateElement("w", "Selector", WSMAN_NAMESPACE));
                    element.SetAttribute("Name", selector.Key);
                    element.InnerText = selector.Value;
                }
            }
        }
    }
}
