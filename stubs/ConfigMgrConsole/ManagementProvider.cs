// Stand-in for the Configuration Manager SDK assemblies Microsoft.ConfigurationManagement.ManagementProvider and
// ...ManagementProvider.WqlQueryEngine: a connection to an in-memory site (Site) instead of a site server's WMI provider.
// Only the members the plug-ins call, plus Site, which the console example and tests use to fill and inspect the site.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>One object of the site: a class name and its properties, all kept as strings.</summary>
    public class SiteRow : Dictionary<string, string>
    {
        public SiteRow(string className) : base(StringComparer.OrdinalIgnoreCase) { ClassName = className; }
        public string ClassName { get; }
        public string Get(string name) { string v; return TryGetValue(name, out v) ? v : null; }
    }

    /// <summary>
    /// The in-memory site a connection works on: rows of WMI-like classes (SMS_Package, SMS_DriverPackage,
    /// SMS_BootImagePackage, SMS_Program, SMS_Driver, SMS_CategoryInstance, SMS_ObjectContainerNode/Item,
    /// SMS_DistributionPointInfo, SMS_DistributionPoint, SMS_TaskSequencePackage). The data file is
    /// &lt;Site ServerName=".." SiteCode=".." Version=".."&gt; with one element per row, named after its class,
    /// whose attributes are the properties. Save writes the same form, so a run can be inspected afterwards.
    /// </summary>
    public class Site
    {
        public string ServerName = "tmp";
        public string SiteCode = "ABC";
        public string Version = "5.00.9106.1000";
        public readonly List<SiteRow> Rows = new List<SiteRow>();

        public static Site Load(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            var root = doc.DocumentElement;
            var site = new Site();
            if (root.HasAttribute("ServerName")) site.ServerName = root.GetAttribute("ServerName");
            if (root.HasAttribute("SiteCode")) site.SiteCode = root.GetAttribute("SiteCode");
            if (root.HasAttribute("Version")) site.Version = root.GetAttribute("Version");
            foreach (XmlElement e in root.ChildNodes.OfType<XmlElement>())
            {
                var row = new SiteRow(e.Name);
                foreach (XmlAttribute a in e.Attributes) row[a.Name] = a.Value;
                site.Add(row);
            }
            return site;
        }

        public void Save(string path)
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("Site");
            root.SetAttribute("ServerName", ServerName);
            root.SetAttribute("SiteCode", SiteCode);
            root.SetAttribute("Version", Version);
            doc.AppendChild(root);
            lock (this)
                foreach (var row in Rows)
                {
                    var e = doc.CreateElement(row.ClassName);
                    foreach (var p in row) e.SetAttribute(p.Key, p.Value ?? "");
                    root.AppendChild(e);
                }
            doc.Save(path);
        }

        /// <summary>Rows of a class, a snapshot safe to enumerate while the site changes.</summary>
        public List<SiteRow> Of(string className)
        {
            lock (this) return Rows.Where(r => string.Equals(r.ClassName, className, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>Adds a row; a package row without PackageID gets the next free one (site code + 5 hex digits).</summary>
        public SiteRow Add(SiteRow row)
        {
            lock (this)
            {
                if (row.ClassName.EndsWith("Package", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(row.Get("PackageID")))
                    row["PackageID"] = NextId("PackageID", SiteCode);
                Rows.Add(row);
            }
            return row;
        }

        readonly Dictionary<string, int> lastIds = new Dictionary<string, int>();

        /// <summary>Next identifier: prefix plus a hex counter above every value of that property there is or was (none is reused).</summary>
        public string NextId(string property, string prefix)
        {
            lock (this)
            {
                int max;
                lastIds.TryGetValue(property + "|" + prefix, out max);
                foreach (var r in Rows)
                {
                    string v = r.Get(property), hex = v != null && v.StartsWith(prefix) ? v.Substring(prefix.Length) : null;
                    int n;
                    if (hex != null && int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out n)) max = Math.Max(max, n);
                }
                lastIds[property + "|" + prefix] = max + 1;
                return prefix + (max + 1).ToString("X5");
            }
        }
    }

    /// <summary>A site object, one of its properties, or a query's result list (enumerate it for the rows).</summary>
    public interface IResultObject : IEnumerable
    {
        IResultObject this[string propertyName] { get; }
        IResultObject Properties { get; }
        string[] PropertyNames { get; }
        string StringValue { get; set; }
        void Put();
    }

    /// <summary>A working copy of a site row; Put writes it back (or adds it, for a new instance).</summary>
    public class ResultObject : IResultObject
    {
        readonly Site site;
        SiteRow stored;
        readonly SiteRow values;

        public ResultObject(Site site, SiteRow stored, string className = null)
        {
            this.site = site;
            this.stored = stored;
            values = new SiteRow(stored != null ? stored.ClassName : className);
            if (stored != null) lock (site) foreach (var p in stored) values[p.Key] = p.Value;
        }

        public string ClassName => values.ClassName;

        public IResultObject this[string propertyName]
        {
            get
            {
                if (stored != null && !values.ContainsKey(propertyName))
                    throw new ArgumentException("Property not found: " + ClassName + "." + propertyName);
                return new Property(values, propertyName);
            }
        }

        public IResultObject Properties => this;
        public string[] PropertyNames => values.Keys.ToArray();
        public string StringValue { get { throw new InvalidOperationException(ClassName + " is an object, not a property"); } set { throw new InvalidOperationException(); } }

        public void Put()
        {
            lock (site)
            {
                if (stored == null) { stored = new SiteRow(ClassName); foreach (var p in values) stored[p.Key] = p.Value; site.Add(stored); }
                else foreach (var p in values) stored[p.Key] = p.Value;
                foreach (var p in stored) values[p.Key] = p.Value;
            }
        }

        public IEnumerator GetEnumerator() { yield return this; }

        public override string ToString()
        {
            string key = values.Get("PackageID") ?? values.Get("Name");
            return key == null ? ClassName : ClassName + "=\"" + key + "\"";
        }

        class Property : IResultObject
        {
            readonly SiteRow values; readonly string name;
            public Property(SiteRow values, string name) { this.values = values; this.name = name; }
            public string StringValue { get { return values.Get(name); } set { values[name] = value; } }
            public IResultObject this[string propertyName] { get { throw new InvalidOperationException(name + " is a property"); } }
            public IResultObject Properties => this;
            public string[] PropertyNames => new string[0];
            public void Put() { throw new InvalidOperationException("Put is called on the object, not on a property"); }
            public IEnumerator GetEnumerator() { yield break; }
            public override string ToString() => StringValue;
        }
    }

    /// <summary>The rows a query returned.</summary>
    public class ResultObjectList : IResultObject
    {
        readonly List<IResultObject> rows;
        public ResultObjectList(List<IResultObject> rows) { this.rows = rows; }
        public IEnumerator GetEnumerator() => rows.GetEnumerator();
        public IResultObject this[string propertyName] { get { throw new InvalidOperationException("A query result is a list; enumerate it"); } }
        public IResultObject Properties => this;
        public string[] PropertyNames => new string[0];
        public string StringValue { get { throw new InvalidOperationException(); } set { throw new InvalidOperationException(); } }
        public void Put() { foreach (IResultObject r in rows) r.Put(); }
    }

    public abstract class QueryProcessorBase
    {
        public abstract IResultObject ExecuteQuery(string query);
    }

    /// <summary>Named values of a connection; a missing name reads as null.</summary>
    public class SmsNamedValuesDictionary : Dictionary<string, object>
    {
        public new object this[string name]
        {
            get { object v; return TryGetValue(name, out v) ? v : null; }
            set { base[name] = value; }
        }
    }

    public abstract class ConnectionManagerBase
    {
        public SmsNamedValuesDictionary NamedValueDictionary { get; } = new SmsNamedValuesDictionary();
        public abstract QueryProcessorBase QueryProcessor { get; }
        /// <summary>A new, unsaved object of the class; Put adds it to the site.</summary>
        public abstract IResultObject CreateInstance(string className);
    }
}

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    /// <summary>Connection to an in-memory site. ServerName and ConnectedSiteCode come from the site.</summary>
    public class WqlConnectionManager : ConnectionManagerBase
    {
        readonly WqlQueryProcessor queryProcessor;

        public WqlConnectionManager(Site site)
        {
            Site = site;
            queryProcessor = new WqlQueryProcessor(site);
            NamedValueDictionary["ServerName"] = site.ServerName;
            NamedValueDictionary["ConnectedSiteCode"] = site.SiteCode;
        }

        public Site Site { get; }
        public override QueryProcessorBase QueryProcessor => queryProcessor;
        public override IResultObject CreateInstance(string className) => new ResultObject(Site, null, className);
    }

    /// <summary>
    /// WQL over the site: SELECT ... FROM Class [WHERE Property = 'value'], the value with backslash escapes, compared
    /// without case. Each result is the whole object.
    /// </summary>
    public class WqlQueryProcessor : QueryProcessorBase
    {
        static readonly Regex Select = new Regex(@"^\s*select\s+.+?\s+from\s+(?<cls>\w+)(\s+where\s+(?<p>\w+)\s*=\s*'(?<v>(?:\\.|[^'\\])*)')?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        readonly Site site;

        public WqlQueryProcessor(Site site) { this.site = site; }

        public override IResultObject ExecuteQuery(string query)
        {
            Match m = Select.Match(query);
            if (!m.Success) throw new ArgumentException("Unsupported WQL: " + query);
            string p = m.Groups["p"].Value, v = Regex.Replace(m.Groups["v"].Value, @"\\(.)", "$1");
            var rows = site.Of(m.Groups["cls"].Value).Where(r => p == "" || string.Equals(r.Get(p), v, StringComparison.OrdinalIgnoreCase))
                .Select(r => (IResultObject)new ResultObject(site, r)).ToList();
            return new ResultObjectList(rows);
        }
    }
}
