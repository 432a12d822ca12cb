using System;
using System.IO; 
using System.Configuration;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Management;

using WSManAutomation;

using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    public class KVMSettings
    {
        /// <summary>
        /// Builds an 8-character password: one letter from rand[0] % 25 offset from 'A', a '+', one
        /// digit from rand[1] % 9, one letter from rand[2] % 25 offset from 'a', then base64 text
        /// of 8 random bytes. For example, rand = {200, 13, 27} gives "A+4c" followed by the first
        /// four base64 characters.
        /// </summary>
        public static string GenerateRFB() 
        {
            // A cryptographic generator is used for both the 8 token bytes and the 3 prefix bytes.
            RandomNumberGenerator rng = RandomNumberGenerator.Create ();
            byte[] tokenData = new byte[8];
            rng.GetBytes(tokenData);
            string buffer = System.Convert.ToBase64String(tokenData);
            buffer = buffer.Replace('=', '!');
            byte[] rand = new byte[3];
            rng.GetBytes(rand);
            StringBuilder password = new StringBuilder();
            int range = 'Z' - 'A';
            password.Append(((char)(rand[0] % range + 'A')));
            password.Append('+');
            password.Append((char)(rand[1] % 9 + '0'));
            range = 'z' - 'a';
            password.Append((char)(rand[2] % range + 'a'));
            password.Append(buffer);
            // The 4 prefix characters plus the first 4 base64 characters make exactly 8.
            return password.ToString().Substring(0, 8);
        }

		/// <summary>
		/// Reads the WinRM client configuration as XML from a local session, forces Digest auth on,
		/// sets AllowUnencrypted and TrustedHosts from settings, and writes the whole document back
		/// with Put. If a node is missing, SelectSingleNode returns null and setting InnerText
		/// throws; the -winrm switch catches this and shows the failure message.
		/// </summary>
		public static void ConfigWinRm() 
		{
            WSManClass wsman = new WSManClass();
            IWSManSession session = (IWSManSession) wsman.CreateSession(null, 0, null);
            string resource = session.Get ("winrm/config/client", 0);
            XmlDocument doc = new XmlDocument ();
            doc.LoadXml (resource);
            XmlNamespaceManager nsm = new XmlNamespaceManager (doc.NameTable);
            // XPath does not apply a document's default namespace, so every step needs this prefix
            // to match the config elements.
            nsm.AddNamespace ("cfg", "http://schemas.microsoft.com/wbem/wsman/1/config/client");
            XmlNode config = doc.DocumentElement.SelectSingleNode ("cfg:Auth/cfg:Digest", nsm);
            config.InnerText = "true";
            config = doc.DocumentElement.SelectSingleNode ("cfg:AllowUnencrypted", nsm);
            config.InnerText = Properties.Settings.Default.AllowUnencrypted ? "true" : "false";
            config = doc.DocumentElement.SelectSingleNode ("cfg:TrustedHosts", nsm);
            config.InnerText = Properties.Settings.Default.TrustedHosts;
            resource = session.Put ("winrm/config/client", doc.InnerXml, 0);
        }

        /// <summary>
        /// Returns CommonApplicationData\CompanyNameFolder\ProductNameFolder and creates each level
        /// that is missing, so callers can write files there without checking. The directories are
        /// checked on every read.
        /// </summary>
        public static string CommonAppData
		{
            get
			{
				string strCommonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				strCommonAppData = Path.Combine(strCommonAppData, Properties.Settings.Default.CompanyNameFolder);
                if (!Directory.Exists(strCommonAppData))
                {
                    Directory.CreateDirectory(strCommonAppData);
                }
				strCommonAppData = Path.Combine(strCommonAppData, Properties.Settings.Default.ProductNameFolder);
                if (!Directory.Exists(strCommonAppData))
                {
                    Directory.CreateDirectory(strCommonAppData);
                }
				
				return strCommonAppData;
            }
        }

        public static string CertificateFile
        {
            get
            {
                // The file is created empty if absent. If creation fails, the error is logged and
                // the path is still returned, so the file may not exist.
                string certFile = Path.Combine(KVMSettings.CommonAppData, "KVMCerts.PEM");
                if (!File.Exists(certFile))
                {
                    try
                    {
                        StreamWriter outFile = File.CreateText(certFile);
                        outFile.Close();
                    }
                    catch (Exception ex)
                    {
                        Log.Write(LogLevelEnum.Error, ex, "KVMVUE-CRT1: ");
                    }
                }

                return certFile;
            }
        }

        //
        // Config file handlers
        //
        public static bool GetAccount(string db, out string user, out string password)
        {
            // Reads "user" and "password" for one named entry. It unprotects the section, takes
            // its raw XML and finds the add element by name, falling back to the parsed entry.
            // Both are stored as ",user=U,pass=P". Any exception, including a null or locked
            // section that leaves rawXML null, is logged and yields false with both outputs null.
            bool bFound = false;
            user = null;
            password = null;
            string rawXML = null;

            try
            {
                var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                ConnectionStringsSection connStringsSection = config.ConnectionStrings;
                if (connStringsSection != null && !connStringsSection.ElementInformation.IsLocked)
                {
                    connStringsSection.SectionInformation.UnprotectSection();
                    rawXML = connStringsSection.SectionInformation.GetRawXml();
                }

                var doc = new XmlDocument();
                if (rawXML == null)
                {
                    throw new ApplicationException("Missing credentials in file");
                }
                doc.LoadXml(rawXML);
                // db is placed inside the XPath predicate as given, so a name with a double quote
                // changes the query.
                var node = (XmlElement)doc.DocumentElement.SelectSingleNode("add[@name=\"" + db + "\"]");
                // Mono hands back the raw XML still protected: its entry holds the plain value.
                ConnectionStringSettings entry = connStringsSection.ConnectionStrings[db];
                if (node != null || entry != null)
                {
                    // Splitting ",user=alice,pass=secret" on both delimiters with empty entries
                    // removed gives ["alice", "secret"]. The placeholder "user=,pass=" from
                    // GetConnectionString has no leading comma, so it gives ["user="] and is not
                    // treated as found.
                    string[] delimiters = { ",user=", ",pass=" };
                    string[] creds = (node != null ? node.GetAttribute("connectionString") : entry.ConnectionString).Split(
                            delimiters, StringSplitOptions.RemoveEmptyEntries);
                    // Only the first two parts are used; fewer than two means nothing was stored.
                    if (creds.Length > 1)
                    {
                        user = creds[0];
                        password = creds[1];
                        bFound = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, ex, "KVMVUE-GAT1");
            }

            return bFound;
        }


        /// <summary>
        /// Returns connectionStrings XML with the named entry's connectionString set to
        /// ",user=U,pass=P". When xml is null, a template with amtadmin and amtuser placeholders is
        /// used. A name not present, such as "rfbuser" with the template, leaves the XML unchanged.
        /// </summary>
        public static string GetConnectionString(string xml, string db, string user, string password)
        {
            XmlDocument doc = new XmlDocument();
            StringBuilder strXML = new StringBuilder();

            if (xml != null)
            {
                strXML.Append(xml);
            }
            else
            {
                strXML.Append("<connectionStrings>");
                strXML.Append("<add name=\"amtadmin\" connectionString=\"user=,pass=\" />");
                strXML.Append("<add name=\"amtuser\" connectionString=\"user=,pass=\" />");
                strXML.Append("</connectionStrings>");
            }
            doc.LoadXml(strXML.ToString());

            var node = (XmlElement)doc.DocumentElement.SelectSingleNode("add[@name=\"" + db + "\"]");
            if (node != null)
            {
                node.SetAttribute("connectionString", ",user=" + user + ",pass=" + password);
            }
            
            return doc.InnerXml;
        }

        /// <summary>
        /// Saves one account into the executable's configuration. The raw XML and the parsed entry
        /// are both updated, the section is encrypted with the DPAPI provider, and a full save is
        /// forced. If the section is null or locked, nothing is written and no error is raised.
        /// </summary>
        public static void SetAccount(string db, string user, string password)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            ConnectionStringsSection connStringsSection = config.ConnectionStrings;
            if (connStringsSection != null && !connStringsSection.ElementInformation.IsLocked)
            {
                string strXML = GetConnectionString(connStringsSection.SectionInformation.GetRawXml(), db, user, password);
                connStringsSection.SectionInformation.SetRawXml(strXML);
                // Mono saves the entries, not the raw XML: the entry is set as well.
                connStringsSection.ConnectionStrings.Remove(db);
                connStringsSection.ConnectionStrings.Add(new ConnectionStringSettings(db, ",user=" + user + ",pass=" + password));
                // Protection is applied after the values are set so the saved section holds them
                // encrypted.
                connStringsSection.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                // ForceSave makes Save write the section even when it would otherwise count as
                // unchanged.
                connStringsSection.SectionInformation.ForceSave = true;
                config.Save(ConfigurationSaveMode.Full);
            }
        }


        //
        // Configuration loader
        //
        public static string VerboseLogging
        {
            get
            {
                return "Verbose";
            }
        }
        public static string NormalLogging
        {
            get
            {
                return "Normal";
            }
        }
        /// <summary>
        /// Returns MC.ini in the product folder. On first access it writes a [COMMON] section with
        /// storage disabled and debug level 1. Write errors are logged, and the finally block
        /// closes the writer even after a partial write; the path is returned either way.
        /// </summary>
        public static string IniFile
        {
            get
            {
                string iniFile = Path.Combine(KVMSettings.CommonAppData, "MC.ini");
                if (!File.Exists(iniFile))
                {
					StreamWriter outFile = null;
					try
					{
						outFile = File.CreateText(iniFile);
						outFile.WriteLine("[COMMON]");
						outFile.WriteLine("Storage_Enabled = 0");
						outFile.WriteLine("Debug_Level = 1");
					}
					catch (Exception ex)
					{
						Log.Write(LogLevelEnum.Error, ex, "KVMVUE-INI1: ");
					}
					finally
					{
						if (outFile != null)
						{
							outFile.Close();
						}
					}
                }

                return iniFile;
            }
        }

        public static string HelpFile 
        {
            get 
            {
                // The help file is looked up beside the executing assembly, not in the common data
                // folder.
                return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location ), "KVMView_Help.chm");
            }
        }

        /// <summary>
        /// Copies the saved amtadmin, amtuser and rfbuser accounts into settings. A missing account
        /// leaves its settings untouched. Only the rfbuser password is used, because -setrfb stores
        /// the user as "na". The return value reflects the rfbuser lookup alone.
        /// </summary>
        public static bool LoadCredentials()
        {
            string user = string.Empty;
            string pass = string.Empty;
            bool bFound = GetAccount("amtadmin", out user, out pass);
            if (bFound)
            {
                Properties.Settings.Default.AdminUser = user;
                Properties.Settings.Default.AdminPassword = pass;
            }
            bFound = GetAccount("amtuser", out user, out pass);
            if (bFound)
            {
                Properties.Settings.Default.UserName = user;
                Properties.Settings.Default.Password = pass;
            }
            bFound = GetAccount("rfbuser", out user, out pass);
            if (bFound)
            {
                Properties.Settings.Default.RFBPassword = pass;
            }
            return bFound;
        }

        public static bool ParseCommandLine()
        {
            bool bEnable = true;
            string[] args = {""};

            List<string> ls = new List<string>();
            int i = Environment.CommandLine.IndexOf("ikvm://");
            // Position 0 is not accepted; the URI is expected after the program path.
            if (i > 0)
            {
                string cmdLine = Environment.CommandLine.Substring(i).Trim();
                i = cmdLine.IndexOf('@');
                if (i > 0)
                {
                    string login = cmdLine.Substring("ikvm://".Length, i - "ikvm://".Length);
                    char[] delim = {':'};
                    string[] creds = login.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                    if (creds.Length > 0)
                    {
                        ls.Add("-user");
                        ls.Add(creds[0]);
                    }
                    if (creds.Length > 1)
                    {
                        ls.Add("-pass");
                        ls.Add(creds[1]);
                    }

                    login = login + "@";
                    cmdLine = cmdLine.Replace(login, string.Empty);
                }

                // A command line that does not parse as a URI throws UriFormatException here,
                // since nothing in this method catches it.
                var uri = new Uri(cmdLine);
                Properties.Settings.Default.Host = uri.Host;
                ls.Add("-host");
                ls.Add(uri.Host);

                if (uri.Query.Length > 0)
                {
                    string ourl = uri.Query;
                    if (ourl.EndsWith("%22")) // Unescape Chrome Uri ending character
                    {
                        ourl = ourl.Substring(0, ourl.Length - 3);
                    }
                    
                    // Keys and values become alternating items, so "?dns=true&nows=true" gives
                    // [dns, true, nows, true]. A flag is added only when the item after its key is
                    // exactly "true".
                    char[] delim = {'&', '=', '?', '+'};
                    string[] line = ourl.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < line.Length; j++)
                    {
                        if (j + 1 < line.Length)
                        {
                            if (line[j].Equals("dns") && line[j + 1].Equals("true"))
                            {
                                ls.Add("-dns");
                            }
                            else if (line[j].Equals("nows") && line[j + 1].Equals("true"))
                            {
                                ls.Add("-nows");
                            }
                            else if (line[j].Equals("noptn") && line[j + 1].Equals("true"))
                            {
                                ls.Add("-noptn");
                            }
                        }
                    }
                }
                args = ls.ToArray();

            }
            else
            {
                char[] delim = { ' ' };
                args = Environment.CommandLine.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            }
                
            // The value after a switch is read as args[x + 1], but the loop still visits that
            // value as a switch of its own.
            for (int x = 0; x < args.Length; x++)
            {
                switch (args[x])
                {
                    case "-host":
                        if (x + 1 < args.Length)
                        {
                            Properties.Settings.Default.Host = args[x + 1];
                        }
                        break;
                    case "-noui":
                        // -noui turns redirection on in settings while also making the method
                        // return false.
                        Properties.Settings.Default.EnableRedirection = true;
                        bEnable = false;
                        break;
                    case "-nows":
                        Properties.Settings.Default.UseWsman = false;
                        break;
                    case "-user":
                        if (args.Length > x + 1)
                        {
                            Properties.Settings.Default.UserName = args[x + 1];
                        }
                        break;
                    case "-pass":
                        if (x + 1 < args.Length)
                        {
                            Properties.Settings.Default.Password = args[x + 1];
                        }
                        break;
                    case "-rfbpass":
                        if (x + 1 < args.Length)
                        {
                            Properties.Settings.Default.RFBPassword = args[x + 1];
                            Properties.Settings.Default.UseRFB = true;
                            Properties.Settings.Default.RandomRFB = false;
                        }
                        break;
                    case "-dns":
                        Properties.Settings.Default.ResolveDNS = true;
                        break;
                    case "-noptn":
                        Properties.Settings.Default.OptInPolicy = false;
                        break;
                    case "-lnkprf":
                        if (x + 1 < args.Length)
                        {
                            Properties.Settings.Default.LinkPreference = (uint)GetLinkPreference(args[x + 1]);
                        }
                        break;
                    case "-setadmin":
                        bEnable = false;
                        // Even without both values, -setadmin makes the method return false;
                        // redirection is turned off only once an account is saved.
                        if (x + 2 < args.Length)
                        {
							SetAccount("amtadmin", args[x + 1], args[x + 2]);
                            Properties.Settings.Default.EnableRedirection = false;
                        }
                        break;
                    case "-setuser":
                        bEnable = false;
                        if (x + 2 < args.Length)
                        {
                            SetAccount("amtuser", args[x + 1], args[x + 2]);
                            Properties.Settings.Default.EnableRedirection = false;
                        }
                        break;
                    case "-setrfb":
                        if (x + 1 < args.Length)
                        {
                            // The RFB account has no user, so "na" fills that part of the stored
                            // string.
                            SetAccount("rfbuser", "na", args[x + 1]);
                        }
                        // Unlike -setadmin and -setuser, redirection is turned off here even when
                        // no password follows.
                        bEnable = false;
                        Properties.Settings.Default.EnableRedirection = false;
                        break;
					case "-winrm":  //configure the local WinRM client
						bEnable = false;
						Properties.Settings.Default.EnableRedirection = false;
						try
						{
							KVMSettings.ConfigWinRm();
							MessageBox.Show(Properties.Resources.WINRM_CONFIG_OK, Application.ProductName);
						}
						catch (Exception ex)
						{
							MessageBox.Show(string.Format(Properties.Resources.WINRM_CONFIG_FAILED, ex.Message), Application.ProductName);
						}
						break;
                    case "-winusername":
                        if (args.Length > x + 1)
                        {
                            Properties.Settings.Default.WinUsername = args[x + 1];
                        }
                        break;
                    case "-winpassword":
                        if (args.Length > x + 1)
                        {
                            Properties.Settings.Default.WinPassword = args[x + 1];
                        }
                        break;
                    case "-tls":
                        Properties.Settings.Default.UseTLS = true;
                        break;
                    case "-kerberos":
                        Properties.Settings.Default.UseKerberos = true;
                        break;
                    case "-defaultscreen":
                        if (args.Length > x + 1)
                        {
                            int iScreen = 0;
                            if (int.TryParse(args[x + 1], out iScreen))
                            {
                                Properties.Settings.Default.DefaultScreen = iScreen;
                            }
                        }
                        break;
                    case "-optintimeout":
                        if (args.Length > x + 1)
                        {
                            int iTimeout = 0;
                            if (int.TryParse(args[x + 1], out iTimeout))
                            {
                                // A negative number wraps when cast in an unchecked context, so -1
                                // becomes 4294967295.
                                Properties.Settings.Default.OptInPolicyTimeout = (uint)iTimeout;
                            }
                        }
                        break;
                    case "-sessiontimeout":
                         if (args.Length > x + 1)
                         {
                             int iTimeout = 0;
                             if (int.TryParse(args[x + 1], out iTimeout))
                             {
                                 Properties.Settings.Default.SessionTimeout = (uint)iTimeout;
                             }
                         }
                         break;
                }
            }
            return bEnable;
        }
        public static LinkPreference GetLinkPreference(uint uiLinkPref)
        {
            try
            {
                // Enum.ToObject accepts values the enum does not define, so 99 gives a
                // LinkPreference holding 99 rather than None.
                return (LinkPreference)Enum.ToObject(typeof(LinkPreference), uiLinkPref);
            }
            catch
            {
                return LinkPreference.None;
            }
        }

        public static LinkPreference GetLinkPreference(string strLinkPref)
        {
            // A failed parse leaves 0, so "abc" maps to value 0; "-1" becomes 4294967295 after the
            // uint cast.
            int iLinkPref;
            Int32.TryParse(strLinkPref, out iLinkPref);
            return KVMSettings.GetLinkPreference((uint)iLinkPref);
        }
    }
}
