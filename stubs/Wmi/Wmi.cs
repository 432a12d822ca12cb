// Stand-in for the framework's System.Management (WMI), which Mono answers with "not implemented": the WMI
// provider of a Configuration Manager site server, with only the members 009 calls. SELECT * FROM <class> gives
// that class's rows from the site file of the console stand-in (stubs/ConfigMgrConsole's Site form), named by the
// environment variable SMS_SITE_FILE; true and false come as booleans, as WMI gives them. A server other than the
// site's ServerName can't be reached.
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace System.Management
{
    public class ManagementScope
    {
        public ManagementScope(string path) { Path = path; }
        public string Path { get; }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query) { QueryString = query; }
        public string QueryString { get; }
    }

    public class ManagementObject
    {
        readonly SiteRow row;
        internal ManagementObject(SiteRow row) { this.row = row; }

        public object this[string propertyName]
        {
            get
            {
                string value = row.Get(propertyName);
                bool flag;
                return bool.TryParse(value, out flag) ? (object)flag : value;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly ManagementObject[] objects;
        internal ManagementObjectCollection(ManagementObject[] objects) { this.objects = objects; }
        public IEnumerator GetEnumerator() { return objects.GetEnumerator(); }
    }

    public class ManagementObjectSearcher
    {
        readonly ManagementScope scope;
        readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            Site site = Site.Load(Environment.GetEnvironmentVariable("SMS_SITE_FILE"));
            string server = Regex.Match(scope.Path, @"^\\\\([^\\]+)\\").Groups[1].Value;
            if (!string.Equals(server, site.ServerName, StringComparison.OrdinalIgnoreCase))
                throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
            string className = Regex.Match(query.QueryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase).Groups[1].Value;
            return new ManagementObjectCollection(site.Of(className).Select(row => new ManagementObject(row)).ToArray());
        }
    }
}
