// Stand-in for the WSManAutomation COM interop ("WSMan.Automation", the WinRM scripting client of Windows), which
// Mono cannot activate. A small managed WS-Management client with only the members KVMView calls: WS-Transfer
// Get/Put, custom-action Invoke, WS-Enumeration Enumerate/Pull over HTTP(S) with Digest or Basic authentication,
// and the local session (CreateSession(null)) that keeps the client configuration winrm/config/client in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml;

namespace WSManAutomation
{
    public interface IWSManSession
    {
        string Get(object resourceUri, int flags);
        string Put(object resourceUri, string resource, int flags);
        string Invoke(string actionUri, object resourceUri, string parameters, int flags);
        object Enumerate(object resourceUri, string filter, string dialect, int flags);
        string Error { get; }
    }

    public interface IWSManConnectionOptions
    {
        string UserName { get; set; }
        string Password { get; set; }
    }

    public interface IWSManEnumerator
    {
        bool AtEndOfStream { get; }
        string ReadItem();
    }

    public interface IWSManResourceLocator
    {
        void AddSelector(string resourceSelName, object selValue);
    }

    public class WSManClass
    {
        internal const int FlagUTF8 = 0x1, FlagCredUsernamePassword = 0x2,
            FlagUseDigest = 0x10, FlagUseKerberos = 0x20, FlagNoEncryption = 0x40, FlagEnableSPNServerPort = 0x80;

        /// <summary>connection null or empty: the local client configuration; else a WS-Man endpoint URL</summary>
        public object CreateSession(string connection, int flags, object connectionOptions)
        {
            if (string.IsNullOrEmpty(connection))
            {
                return new LocalSession();
            }
            return new Session(connection, flags, connectionOptions as IWSManConnectionOptions);
        }

        public object CreateConnectionOptions() { return new ConnectionOptions(); }

        public object CreateResourceLocator(string strResourceLocator) { return ResourceLocator.Parse(strResourceLocator); }

        public int SessionFlagUTF8() { return FlagUTF8; }
        public int SessionFlagCredUsernamePassword() { return FlagCredUsernamePassword; }
        public int SessionFlagUseDigest() { return FlagUseDigest; }
        public int SessionFlagUseKerberos() { return FlagUseKerberos; }
        public int SessionFlagNoEncryption() { return FlagNoEncryption; }
        public int SessionFlagEnableSPNServerPort() { return FlagEnableSPNServerPort; }
    }

    internal class ConnectionOptions : IWSManConnectionOptions
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    /// <summary>A resource URI with its selectors; the string form is URI?Name=Value&amp;Name=Value (values escaped)</summary>
    internal class ResourceLocator : IWSManResourceLocator
    {
        public string Uri;
        public List<KeyValuePair<string, string>> Selectors = new List<KeyValuePair<string, string>>();

        public void AddSelector(string resourceSelName, object selValue)
        {
            Selectors.Add(new KeyValuePair<string, string>(resourceSelName, Convert.ToString(selValue)));
        }

        public static ResourceLocator Parse(object resource)
        {
            ResourceLocator locator = resource as ResourceLocator;
            if (locator != null)
            {
                return locator;
            }
            string text = Convert.ToString(resource) ?? string.Empty;
            int query = text.IndexOf('?');
            locator = new ResourceLocator { Uri = query < 0 ? text : text.Substring(0, query) };
            if (query >= 0)
            {
                foreach (string pair in text.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    locator.AddSelector(eq < 0 ? pair : pair.Substring(0, eq), eq < 0 ? string.Empty : System.Uri.UnescapeDataString(pair.Substring(eq + 1)));
                }
            }
            return locator;
        }

        /// <summary>Writes the w:SelectorSet; a value that is itself a resource string with selectors becomes an EPR</summary>
        public XmlElement SelectorSet(XmlDocument doc)
        {
            XmlElement set = doc.CreateElement("w", "SelectorSet", Session.NsWsman);
            foreach (KeyValuePair<string, string> selector in Selectors)
            {
                XmlElement element = (XmlElement)set.AppendChild(doc.CreateElement("w", "Selector", Session.NsWsman));
                element.SetAttribute("Name", selector.Key);
                if (selector.Value.Contains("://") && selector.Value.Contains("?"))
                {
                    element.AppendChild(Parse(selector.Value).EndpointReference(doc));
                }
                else
                {
                    element.InnerText = selector.Value;
                }
            }
            return set;
        }

        XmlElement EndpointReference(XmlDocument doc)
        {
            XmlElement epr = doc.CreateElement("a", "EndpointReference", Session.NsAddressing);
            epr.AppendChild(doc.CreateElement("a", "Address", Session.NsAddressing)).InnerText = Session.Anonymous;
            XmlNode parameters = epr.AppendChild(doc.CreateElement("a", "ReferenceParameters", Session.NsAddressing));
            parameters.AppendChild(doc.CreateElement("w", "ResourceURI", Session.NsWsman)).InnerText = Uri;
            parameters.AppendChild(SelectorSet(doc));
            return epr;
        }
    }

    /// <summary>A session with a WS-Man service over HTTP(S)</summary>
    internal class Session : IWSManSession
    {
        internal const string NsSoap = "http://www.w3.org/2003/05/soap-envelope";
        internal const string NsAddressing = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        internal const string NsWsman = "http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd";
        internal const string NsTransfer = "http://schemas.xmlsoap.org/ws/2004/09/transfer";
        internal const string NsEnumeration = "http://schemas.xmlsoap.org/ws/2004/09/enumeration";
        internal const string NsFault = "http://schemas.microsoft.com/wbem/wsman/1/wsmanfault";
        internal const string Anonymous = "http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous";

        readonly string _url;
        readonly int _flags;
        readonly IWSManConnectionOptions _options;

        public Session(string url, int flags, IWSManConnectionOptions options)
        {
            _url = url;
            _flags = flags;
            _options = options;
            Error = string.Empty;
        }

        public string Error { get; private set; }

        public string Get(object resourceUri, int flags)
        {
            return Content(Send(NsTransfer + "/Get", ResourceLocator.Parse(resourceUri), null));
        }

        public string Put(object resourceUri, string resource, int flags)
        {
            return Content(Send(NsTransfer + "/Put", ResourceLocator.Parse(resourceUri), resource));
        }

        /// <summary>actionUri is a method name of the resource's class</summary>
        public string Invoke(string actionUri, object resourceUri, string parameters, int flags)
        {
            ResourceLocator locator = ResourceLocator.Parse(resourceUri);
            return Content(Send(locator.Uri + "/" + actionUri, locator, parameters));
        }

        public object Enumerate(object resourceUri, string filter, string dialect, int flags)
        {
            ResourceLocator locator = ResourceLocator.Parse(resourceUri);
            XmlElement response = Send(NsEnumeration + "/Enumerate", locator, "<n:Enumerate xmlns:n=\"" + NsEnumeration + "\"/>");
            return new Enumerator(this, locator, response);
        }

        static string Content(XmlElement body)
        {
            return body.FirstChild is XmlElement ? body.FirstChild.OuterXml : string.Empty;
        }

        /// <summary>Posts one SOAP envelope and returns the response's s:Body; a fault sets Error and throws</summary>
        internal XmlElement Send(string action, ResourceLocator locator, string body)
        {
            Error = string.Empty;
            Uri uri = new Uri(_url);
            XmlDocument config = LocalSession.Load();
            bool encrypted = uri.Scheme == Uri.UriSchemeHttps;
            if (!encrypted && ((_flags & WSManClass.FlagNoEncryption) == 0 || Config(config, "AllowUnencrypted") != "true"))
            {
                Fail("The client cannot send unencrypted traffic: AllowUnencrypted is not set in winrm/config/client.");
            }
            string scheme = (_flags & WSManClass.FlagUseKerberos) != 0 ? "Negotiate" : (_flags & WSManClass.FlagUseDigest) != 0 ? "Digest" : "Basic";
            if (scheme != "Negotiate" && Config(config, "Auth/" + scheme) != "true")
            {
                Fail(string.Format("{0} authentication is disabled in winrm/config/client.", scheme));
            }

            XmlDocument envelope = new XmlDocument();
            envelope.LoadXml(string.Format(
                "<s:Envelope xmlns:s=\"{0}\" xmlns:a=\"{1}\" xmlns:w=\"{2}\"><s:Header><a:To>{3}</a:To>" +
                "<w:ResourceURI s:mustUnderstand=\"true\">{4}</w:ResourceURI><a:ReplyTo><a:Address s:mustUnderstand=\"true\">{5}</a:Address></a:ReplyTo>" +
                "<a:Action s:mustUnderstand=\"true\">{6}</a:Action><w:MaxEnvelopeSize s:mustUnderstand=\"true\">153600</w:MaxEnvelopeSize>" +
                "<a:MessageID>uuid:{7}</a:MessageID><w:OperationTimeout>PT60S</w:OperationTimeout></s:Header><s:Body>{8}</s:Body></s:Envelope>",
                NsSoap, NsAddressing, NsWsman, SecurityElement.Escape(_url), SecurityElement.Escape(locator.Uri), Anonymous,
                SecurityElement.Escape(action), Guid.NewGuid(), body ?? string.Empty));
            if (locator.Selectors.Count > 0)
            {
                envelope.DocumentElement.FirstChild.AppendChild(locator.SelectorSet(envelope));
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "POST";
            request.ContentType = "application/soap+xml;charset=UTF-8";
            if (_options != null && (_flags & WSManClass.FlagCredUsernamePassword) != 0)
            {
                CredentialCache credentials = new CredentialCache();
                credentials.Add(uri, scheme, new NetworkCredential(_options.UserName, _options.Password));
                request.Credentials = credentials;
            }
            else if (scheme == "Negotiate")
            {
                request.Credentials = CredentialCache.DefaultCredentials;
            }
            byte[] data = Encoding.UTF8.GetBytes(envelope.OuterXml);
            request.ContentLength = data.Length;

            HttpWebResponse response;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null || response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    Fail(response == null ? e.Message : "Access is denied.");
                }
            }
            XmlDocument reply = new XmlDocument();
            using (response)
            {
                try
                {
                    reply.Load(response.GetResponseStream());
                }
                catch (XmlException)
                {
                    Fail(string.Format("The service answered {0} {1} with no SOAP envelope.", (int)response.StatusCode, response.StatusDescription));
                }
            }
            XmlNamespaceManager ns = new XmlNamespaceManager(reply.NameTable);
            ns.AddNamespace("s", NsSoap);
            XmlElement fault = (XmlElement)reply.SelectSingleNode("/s:Envelope/s:Body/s:Fault", ns);
            if (fault != null)
            {
                Error = fault.OuterXml;
                XmlNode reason = fault.SelectSingleNode("s:Reason/s:Text", ns);
                throw new COMException(reason != null ? reason.InnerText : "WS-Management fault");
            }
            XmlElement result = (XmlElement)reply.SelectSingleNode("/s:Envelope/s:Body", ns);
            if (result == null)
            {
                Fail("The service answered with no SOAP body.");
            }
            return result;
        }

        static string Config(XmlDocument config, string path)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(config.NameTable);
            ns.AddNamespace("cfg", LocalSession.NsConfig);
            XmlNode node = config.DocumentElement.SelectSingleNode("cfg:" + path.Replace("/", "/cfg:"), ns);
            return node == null ? string.Empty : node.InnerText.Trim().ToLowerInvariant();
        }

        void Fail(string message)
        {
            Error = string.Format("<f:WSManFault xmlns:f=\"{0}\" Machine=\"{1}\"><f:Message>{2}</f:Message></f:WSManFault>",
                                  NsFault, SecurityElement.Escape(new Uri(_url).Host), SecurityElement.Escape(message));
            throw new COMException(message);
        }
    }

    /// <summary>WS-Enumeration: items of the Enumerate response's context, pulled as they are read</summary>
    internal class Enumerator : IWSManEnumerator
    {
        readonly Session _session;
        readonly ResourceLocator _locator;
        readonly Queue<string> _items = new Queue<string>();
        string _context;
        bool _end;

        public Enumerator(Session session, ResourceLocator locator, XmlElement response)
        {
            _session = session;
            _locator = locator;
            Take(response);
        }

        public bool AtEndOfStream
        {
            get
            {
                while (_items.Count == 0 && !_end)
                {
                    Take(_session.Send(Session.NsEnumeration + "/Pull", _locator, string.Format(
                        "<n:Pull xmlns:n=\"{0}\"><n:EnumerationContext>{1}</n:EnumerationContext><n:MaxElements>20</n:MaxElements></n:Pull>",
                        Session.NsEnumeration, SecurityElement.Escape(_context))));
                }
                return _items.Count == 0;
            }
        }

        public string ReadItem()
        {
            return AtEndOfStream ? string.Empty : _items.Dequeue();
        }

        void Take(XmlElement body)
        {
            XmlNamespaceManager ns = new XmlNamespaceManager(body.OwnerDocument.NameTable);
            ns.AddNamespace("n", Session.NsEnumeration);
            XmlNode context = body.SelectSingleNode("*/n:EnumerationContext", ns);
            foreach (XmlNode item in body.SelectNodes("*/n:Items/*", ns))
            {
                _items.Enqueue(item.OuterXml);
            }
            _context = context == null ? null : context.InnerText;
            _end = context == null || body.SelectSingleNode("*/n:EndOfSequence", ns) != null;
        }
    }

    /// <summary>The local session: the client configuration winrm/config/client, kept in a file of the user's profile</summary>
    internal class LocalSession : IWSManSession
    {
        internal const string NsConfig = "http://schemas.microsoft.com/wbem/wsman/1/config/client";
        const string ClientConfig = "winrm/config/client", OnlyClientConfig = "The local session serves only " + ClientConfig + ".";
        const string DefaultConfig = "<cfg:Client xmlns:cfg=\"" + NsConfig + "\"><cfg:AllowUnencrypted>false</cfg:AllowUnencrypted>" +
            "<cfg:Auth><cfg:Basic>true</cfg:Basic><cfg:Digest>true</cfg:Digest></cfg:Auth><cfg:TrustedHosts></cfg:TrustedHosts></cfg:Client>";

        static string ConfigFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WSManAutomation", "client.xml"); }
        }

        public string Error { get { return string.Empty; } }

        internal static XmlDocument Load()
        {
            XmlDocument config = new XmlDocument();
            config.LoadXml(File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : DefaultConfig);
            return config;
        }

        public string Get(object resourceUri, int flags)
        {
            Check(resourceUri);
            return Load().DocumentElement.OuterXml;
        }

        public string Put(object resourceUri, string resource, int flags)
        {
            Check(resourceUri);
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            File.WriteAllText(ConfigFile, resource);
            return resource;
        }

        public string Invoke(string actionUri, object resourceUri, string parameters, int flags)
        {
            throw new COMException(OnlyClientConfig);
        }

        public object Enumerate(object resourceUri, string filter, string dialect, int flags)
        {
            throw new COMException(OnlyClientConfig);
        }

        static void Check(object resourceUri)
        {
            if (ResourceLocator.Parse(resourceUri).Uri.TrimEnd('/') != ClientConfig)
            {
                throw new COMException(OnlyClientConfig);
            }
        }
    }
}
