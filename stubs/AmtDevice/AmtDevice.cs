// Stand-in for an Intel AMT device (the management firmware of the PC that KVMView manages): a plain WS-Management
// responder on 127.0.0.1 with Digest authentication, keeping the state of the resources KVMView reads and writes and
// answering from it. Not a firmware: no redirection, no KVM screen (a real VNC server plays that), no TLS.
//
//   mono AmtDevice.exe -user U -pass P [-port 16992] [-state file.xml] [Class.Property=Value ...]
//
// Class.Property=Value sets a property at start on every instance of the class that holds it (or adds it to the
// first), e.g. CIM_SoftwareIdentity.VersionString=5.2.10 or IPS_KVMRedirectionSettingData.EnabledByMEBx=false.
// Every change is printed as "CHANGE Class.Property: old -> new" and, with -state, the whole state is written to the
// file after it (and read from it at start when it exists). The boot order that ChangeBootOrder sets is kept as
// BootSource and the role of SetBootConfigRole as Role, both on CIM_BootConfigSetting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace AmtDevice
{
    public class Program
    {
        const string NsSoap = "http://www.w3.org/2003/05/soap-envelope";
        const string NsAddressing = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        const string NsWsman = "http://schemas.dmtf.org/wbem/wsman/1/wsman.xsd";
        const string NsTransfer = "http://schemas.xmlsoap.org/ws/2004/09/transfer";
        const string NsEnumeration = "http://schemas.xmlsoap.org/ws/2004/09/enumeration";
        const string Realm = "Digest:AmtDevice";

        static readonly Dictionary<string, string> Schemas = new Dictionary<string, string>
        {
            { "CIM_", "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/" },
            { "AMT_", "http://intel.com/wbem/wscim/1/amt-schema/1/" },
            { "IPS_", "http://intel.com/wbem/wscim/1/ips-schema/1/" },
        };

        // the instances at first start: class|Property=Value|...
        static readonly string[] Defaults =
        {
            "CIM_SoftwareIdentity|InstanceID=AMT|VersionString=8.1.10|IsEntity=true",
            "CIM_ComputerSystem|CreationClassName=CIM_ComputerSystem|Name=ManagedSystem|ElementName=Managed System",
            "CIM_AssociatedPowerManagementService|PowerState=2|RequestedPowerState=0",
            "CIM_PowerManagementService|CreationClassName=CIM_PowerManagementService|Name=Intel(r) AMT Power Management Service",
            "CIM_BootService|CreationClassName=CIM_BootService|Name=Intel(r) AMT Boot Service",
            "CIM_BootConfigSetting|InstanceID=Intel(r) AMT: Boot Configuration 0|BootSource=|Role=",
            "CIM_BootSourceSetting|InstanceID=Intel(r) AMT: Force Diagnostic Boot",
            "AMT_BootSettingData|InstanceID=Intel(r) AMT:BootSettingData 0|BIOSSetup=false|BIOSPause=false|BootMediaIndex=0|IDERBootDevice=0|UseIDER=false|UseSOL=false|UserPasswordBypass=false",
            "AMT_RedirectionService|Name=Intel(r) AMT Redirection Service|EnabledState=32768|ListenerEnabled=false",
            "IPS_KVMRedirectionSettingData|InstanceID=Intel(r) KVM Redirection Settings|EnabledByMEBx=true|Is5900PortEnabled=false|OptInPolicy=true|OptInPolicyTimeout=300|SessionTimeout=0|DefaultScreen=0",
            "CIM_KVMRedirectionSAP|Name=KVM Redirection Service Access Point|EnabledState=3|RequestedState=3",
            "AMT_EthernetPortSettings|InstanceID=Intel(r) AMT Ethernet Port Settings 0|LinkIsUp=true",
            "AMT_EthernetPortSettings|InstanceID=Intel(r) AMT Ethernet Port Settings 1|LinkIsUp=true|LinkPreference=2",
        };

        static XmlDocument _state = new XmlDocument();
        static string _stateFile, _user, _password;
        static readonly HashSet<string> _nonces = new HashSet<string>();
        static readonly Dictionary<string, Queue<XmlElement>> _enumerations = new Dictionary<string, Queue<XmlElement>>();

        public static int Main(string[] args)
        {
            int port = 16992;
            List<string> settings = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "-user": _user = args[++i]; break;
                    case "-pass": _password = args[++i]; break;
                    case "-port": port = int.Parse(args[++i]); break;
                    case "-state": _stateFile = args[++i]; break;
                    default: settings.Add(args[i]); break;
                }
            }
            if (_user == null || _password == null)
            {
                Console.Error.WriteLine("usage: AmtDevice -user U -pass P [-port 16992] [-state file.xml] [Class.Property=Value ...]");
                return 2;
            }
            if (_stateFile != null && File.Exists(_stateFile))
            {
                _state.Load(_stateFile);
            }
            else
            {
                _state.AppendChild(_state.CreateElement("AmtDevice"));
                foreach (string line in Defaults)
                {
                    string[] fields = line.Split('|');
                    XmlElement instance = (XmlElement)_state.DocumentElement.AppendChild(_state.CreateElement("p", fields[0], Uri(fields[0])));
                    foreach (string field in fields.Skip(1))
                    {
                        int eq = field.IndexOf('=');
                        instance.AppendChild(_state.CreateElement("p", field.Substring(0, eq), instance.NamespaceURI)).InnerText = field.Substring(eq + 1);
                    }
                }
            }
            foreach (string setting in settings)
            {
                Match m = Regex.Match(setting, @"^(\w+)\.(\w+)=(.*)$");
                if (!m.Success)
                {
                    Console.Error.WriteLine("unknown argument " + setting);
                    return 2;
                }
                List<XmlElement> instances = Instances(Uri(m.Groups[1].Value)).ToList();
                List<XmlElement> holders = instances.Where(e => Property(e, m.Groups[2].Value) != null).ToList();
                foreach (XmlElement instance in holders.Count > 0 ? holders : instances.Take(1))
                {
                    Set(instance, m.Groups[2].Value, m.Groups[3].Value);
                }
            }
            Save();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            Console.WriteLine("AMT device stand-in listening on http://127.0.0.1:{0}/wsman", port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("ERROR " + e.Message);
                    context.Response.Abort();
                }
            }
        }

        static string Uri(string className)
        {
            KeyValuePair<string, string> schema = Schemas.FirstOrDefault(s => className.StartsWith(s.Key, StringComparison.Ordinal));
            if (schema.Value == null)
            {
                throw new ArgumentException("no schema for class " + className);
            }
            return schema.Value + className;
        }

        static IEnumerable<XmlElement> Instances(string resourceUri)
        {
            return _state.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.NamespaceURI == resourceUri);
        }

        static XmlElement Property(XmlElement instance, string name)
        {
            return instance.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
        }

        static void Set(XmlElement instance, string name, string value)
        {
            XmlElement property = Property(instance, name) ?? (XmlElement)instance.AppendChild(_state.CreateElement("p", name, instance.NamespaceURI));
            if (property.InnerText != value)
            {
                Console.WriteLine("CHANGE {0}.{1}: {2} -> {3}", instance.LocalName, name, property.InnerText, value);
                property.InnerText = value;
            }
        }

        static void Save()
        {
            if (_stateFile != null)
            {
                _state.Save(_stateFile);
            }
        }

        /// <summary>the instance a resource URI and selector set name; selector values may be references themselves</summary>
        static XmlElement Find(string resourceUri, XmlElement selectorSet)
        {
            return Instances(resourceUri).FirstOrDefault(instance => selectorSet == null || selectorSet.ChildNodes.OfType<XmlElement>().All(selector =>
            {
                XmlElement reference = selector.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "EndpointReference");
                if (reference != null)
                {
                    return Resolve(reference) != null;
                }
                XmlElement property = Property(instance, selector.GetAttribute("Name"));
                return property != null && property.InnerText == selector.InnerText;
            }));
        }

        /// <summary>the instance an endpoint reference (a:Address, a:ReferenceParameters) points at</summary>
        static XmlElement Resolve(XmlElement reference)
        {
            XmlElement parameters = reference == null ? null : reference.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "ReferenceParameters");
            if (parameters == null)
            {
                return null;
            }
            XmlElement uri = parameters.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "ResourceURI");
            return uri == null ? null : Find(uri.InnerText.Trim(), parameters.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "SelectorSet"));
        }

        static void Serve(HttpListenerContext context)
        {
            if (!Authorized(context.Request))
            {
                string nonce = Guid.NewGuid().ToString("N");
                lock (_nonces)
                {
                    _nonces.Add(nonce);
                }
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", string.Format("Digest realm=\"{0}\", nonce=\"{1}\", stale=\"false\", qop=\"auth\"", Realm, nonce));
                context.Response.Close();
                return;
            }
            XmlDocument request = new XmlDocument();
            request.Load(context.Request.InputStream);
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("s", NsSoap);
            ns.AddNamespace("a", NsAddressing);
            ns.AddNamespace("w", NsWsman);
            ns.AddNamespace("n", NsEnumeration);
            string action = Text(request, "/s:Envelope/s:Header/a:Action", ns);
            string resourceUri = Text(request, "/s:Envelope/s:Header/w:ResourceURI", ns);
            XmlElement selectors = (XmlElement)request.SelectSingleNode("/s:Envelope/s:Header/w:SelectorSet", ns);
            XmlElement input = (XmlElement)request.SelectSingleNode("/s:Envelope/s:Body/*", ns);
            Console.WriteLine("REQUEST {0} {1}", action, resourceUri);

            string body;
            int status = 200;
            string responseAction = action + "Response";
            try
            {
                body = Operate(action, resourceUri, selectors, input, ns);
            }
            catch (FaultException fault)
            {
                Console.WriteLine("FAULT {0} {1}", fault.Subcode, fault.Message);
                status = fault.Subcode.StartsWith("a:") ? 400 : 500;
                responseAction = "http://schemas.dmtf.org/wbem/wsman/1/wsman/fault";
                body = string.Format("<s:Fault><s:Code><s:Value>s:{0}</s:Value><s:Subcode><s:Value>{1}</s:Value></s:Subcode></s:Code>" +
                                     "<s:Reason><s:Text xml:lang=\"en-US\">{2}</s:Text></s:Reason></s:Fault>",
                                     status == 400 ? "Sender" : "Receiver", fault.Subcode, System.Security.SecurityElement.Escape(fault.Message));
            }
            string envelope = string.Format(
                "<s:Envelope xmlns:s=\"{0}\" xmlns:a=\"{1}\" xmlns:w=\"{2}\" xmlns:n=\"{3}\"><s:Header><a:To>{4}</a:To><a:RelatesTo>{5}</a:RelatesTo>" +
                "<a:Action s:mustUnderstand=\"true\">{6}</a:Action><a:MessageID>uuid:{7}</a:MessageID><w:ResourceURI>{8}</w:ResourceURI></s:Header>" +
                "<s:Body>{9}</s:Body></s:Envelope>",
                NsSoap, NsAddressing, NsWsman, NsEnumeration, "http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous",
                Text(request, "/s:Envelope/s:Header/a:MessageID", ns), responseAction, Guid.NewGuid(), resourceUri, body);
            byte[] data = Encoding.UTF8.GetBytes(envelope);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/soap+xml;charset=UTF-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        static string Text(XmlNode node, string path, XmlNamespaceManager ns)
        {
            XmlNode found = node.SelectSingleNode(path, ns);
            return found == null ? string.Empty : found.InnerText.Trim();
        }

        static string Operate(string action, string resourceUri, XmlElement selectors, XmlElement input, XmlNamespaceManager ns)
        {
            if (action == NsEnumeration + "/Pull")
            {
                return Pull(input, ns);
            }
            if (!Instances(resourceUri).Any())
            {
                throw new FaultException("a:DestinationUnreachable", "No resource " + resourceUri);
            }
            if (action == NsEnumeration + "/Enumerate")
            {
                string id = "uuid:" + Guid.NewGuid();
                _enumerations[id] = new Queue<XmlElement>(Instances(resourceUri));
                return string.Format("<n:EnumerateResponse><n:EnumerationContext>{0}</n:EnumerationContext></n:EnumerateResponse>", id);
            }
            XmlElement instance = Find(resourceUri, selectors);
            if (instance == null)
            {
                throw new FaultException("w:InvalidSelectors", "No instance of " + resourceUri + " matches the selectors");
            }
            if (action == NsTransfer + "/Get")
            {
                return instance.OuterXml;
            }
            if (action == NsTransfer + "/Put")
            {
                if (input == null || input.NamespaceURI != resourceUri)
                {
                    throw new FaultException("w:SchemaValidationError", "The body is not an instance of " + resourceUri);
                }
                foreach (XmlElement property in input.ChildNodes.OfType<XmlElement>())
                {
                    Set(instance, property.LocalName, property.InnerText);
                }
                Save();
                return instance.OuterXml;
            }
            if (action.StartsWith(resourceUri + "/", StringComparison.Ordinal))
            {
                string method = action.Substring(resourceUri.Length + 1);
                if (input == null || input.LocalName != method + "_INPUT" || input.NamespaceURI != resourceUri)
                {
                    throw new FaultException("w:SchemaValidationError", "The body is not the input of " + method);
                }
                int returnValue = Invoke(instance, method, input);
                Save();
                return string.Format("<h:{0}_OUTPUT xmlns:h=\"{1}\"><h:ReturnValue>{2}</h:ReturnValue></h:{0}_OUTPUT>", method, resourceUri, returnValue);
            }
            throw new FaultException("a:ActionNotSupported", "The action " + action + " is not supported");
        }

        static string Pull(XmlElement input, XmlNamespaceManager ns)
        {
            string id = Text(input, "n:EnumerationContext", ns);
            Queue<XmlElement> items;
            if (!_enumerations.TryGetValue(id, out items))
            {
                throw new FaultException("n:InvalidEnumerationContext", "Unknown enumeration context " + id);
            }
            int max;
            int.TryParse(Text(input, "n:MaxElements", ns), out max);
            StringBuilder body = new StringBuilder("<n:PullResponse>");
            if (items.Count > Math.Max(max, 1))
            {
                body.AppendFormat("<n:EnumerationContext>{0}</n:EnumerationContext>", id);
            }
            body.Append("<n:Items>");
            for (int i = 0; i < Math.Max(max, 1) && items.Count > 0; i++)
            {
                body.Append(items.Dequeue().OuterXml);
            }
            body.Append("</n:Items>");
            if (items.Count == 0)
            {
                _enumerations.Remove(id);
                body.Append("<n:EndOfSequence/>");
            }
            return body.Append("</n:PullResponse>").ToString();
        }

        /// <summary>runs a method on the instance; returns the CIM return value (0 done, 1 not supported, 5 invalid parameter)</summary>
        static int Invoke(XmlElement instance, string method, XmlElement input)
        {
            Console.WriteLine("INVOKE {0}.{1} {2}", instance.LocalName, method, string.Join(" ",
                input.ChildNodes.OfType<XmlElement>().Select(e => e.LocalName + "=" + (Resolve(e) != null ? Resolve(e).LocalName + "[" + Resolve(e).FirstChild.InnerText + "]" : e.InnerText))));
            Func<string, XmlElement> argument = name => input.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
            int value;
            switch (instance.LocalName + "." + method)
            {
                case "CIM_PowerManagementService.RequestPowerStateChange":
                    if (argument("PowerState") == null || !int.TryParse(argument("PowerState").InnerText, out value) || value < 2 || value > 16
                        || (Resolve(argument("ManagedElement")) ?? instance).LocalName != "CIM_ComputerSystem")
                    {
                        return 5;
                    }
                    // cycles and resets end powered on, the power-offs end in soft-off (S5), an NMI changes nothing
                    int[] on = { 5, 9, 10, 14, 15, 16 }, off = { 6, 8, 12, 13 };
                    XmlElement power = Instances(Uri("CIM_AssociatedPowerManagementService")).First();
                    Set(power, "RequestedPowerState", value.ToString());
                    if (value != 11)
                    {
                        Set(power, "PowerState", on.Contains(value) ? "2" : off.Contains(value) ? "8" : value.ToString());
                    }
                    return 0;
                case "CIM_BootConfigSetting.ChangeBootOrder":
                    XmlElement source = Resolve(argument("Source"));
                    if (argument("Source") != null && (source == null || source.LocalName != "CIM_BootSourceSetting"))
                    {
                        return 5;
                    }
                    Set(instance, "BootSource", source == null ? string.Empty : Property(source, "InstanceID").InnerText);
                    return 0;
                case "CIM_BootService.SetBootConfigRole":
                    XmlElement setting = Resolve(argument("BootConfigSetting"));
                    if (setting == null || setting.LocalName != "CIM_BootConfigSetting" || argument("Role") == null || !int.TryParse(argument("Role").InnerText, out value))
                    {
                        return 5;
                    }
                    Set(setting, "Role", value.ToString());
                    return 0;
                case "AMT_RedirectionService.RequestStateChange":
                case "CIM_KVMRedirectionSAP.RequestStateChange":
                    if (argument("RequestedState") == null || !int.TryParse(argument("RequestedState").InnerText, out value)
                        || (instance.LocalName == "CIM_KVMRedirectionSAP" ? value != 2 && value != 3 : value < 32768 || value > 32771))
                    {
                        return 5;
                    }
                    Set(instance, "RequestedState", value.ToString());
                    Set(instance, "EnabledState", value.ToString());
                    return 0;
                case "AMT_EthernetPortSettings.SetLinkPreference":
                    if (Property(instance, "LinkPreference") == null)
                    {
                        return 1;
                    }
                    if (argument("LinkPreference") == null || !int.TryParse(argument("LinkPreference").InnerText, out value) || value < 1 || value > 2)
                    {
                        return 5;
                    }
                    Set(instance, "LinkPreference", value.ToString());
                    return 0;
            }
            throw new FaultException("a:ActionNotSupported", "The method " + method + " of " + instance.LocalName + " is not supported");
        }

        /// <summary>checks the Digest answer (RFC 2617, MD5, qop auth or none) against the user and password given at start</summary>
        static bool Authorized(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(header.Substring(7), "(\\w+)=(?:\"([^\"]*)\"|([^,\\s]*))"))
            {
                p[m.Groups[1].Value.ToLowerInvariant()] = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
            }
            string nonce, username, realm, uri, response;
            lock (_nonces)
            {
                if (!p.TryGetValue("nonce", out nonce) || !_nonces.Contains(nonce))
                {
                    return false;
                }
            }
            if (!p.TryGetValue("username", out username) || username != _user || !p.TryGetValue("realm", out realm) || realm != Realm
                || !p.TryGetValue("uri", out uri) || !p.TryGetValue("response", out response))
            {
                return false;
            }
            string ha1 = Md5(username + ":" + realm + ":" + _password), ha2 = Md5(request.HttpMethod + ":" + uri);
            string expected = p.ContainsKey("qop")
                ? Md5(string.Join(":", ha1, nonce, p.ContainsKey("nc") ? p["nc"] : "", p.ContainsKey("cnonce") ? p["cnonce"] : "", p["qop"], ha2))
                : Md5(ha1 + ":" + nonce + ":" + ha2);
            return string.Equals(expected, response, StringComparison.OrdinalIgnoreCase);
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }

    class FaultException : Exception
    {
        public readonly string Subcode;

        public FaultException(string subcode, string message) : base(message)
        {
            Subcode = subcode;
        }
    }
}
