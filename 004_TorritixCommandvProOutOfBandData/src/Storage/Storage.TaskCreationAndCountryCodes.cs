/*
 * Stores and reads the plugin's out-of-band data through data contexts obtained from
 * CreateDataContext. It records discovered systems and returns them sorted, reads the country-code
 * table and rebuilds it from a built-in delimited list, gets and sets per-system information, and
 * creates, reruns and prunes tasks. Task creation has two stages: CreateTask picks a type-specific
 * private creator, which writes the task, its client rows and its configuration rows in one
 * submit. Only a nonzero ID returned by that creator is passed to the scheduler. Most public
 * methods report an unavailable context by returning null, false or 0 rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using Torritix.CommonFramework.Logging;
using Tasks = Torritix.Command.vProOutOfBand.Data.Tasks;
using Scheduler = Torritix.Command.vProOutOfBand.Utils.Scheduler;
using Defs = Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.Utils.Settings;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    public partial class Storage : IStorage
    {
        #region Public Methods (from IStorage interface)

        /// <summary>
        /// Returns a list of systems suitable for display in the drop down for SCCM task systems
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Tasks.SccmSystem> SetSbsSystems(List<Defs.DiscoveredSystem> DiscoveredClients)
        {
            // Build the Discovered Systems List
            TorritixAMTPlugin dc = CreateDataContext();
            // Returns null, not an empty sequence, when no data context can be created, so callers
            // must check before enumerating.
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Info, "STORG-SSS1", "Unable to get dc");
                return null;
            }
            try
            {
                // Each discovered system becomes a new row queued on the context. This loop does
                // not look for an existing row with the same host, so repeated calls with the same
                // list queue further rows.
                foreach (Defs.DiscoveredSystem system in DiscoveredClients)
                {
                    Torritix_OOBSystems newSys = new Torritix_OOBSystems();
                    dc.Torritix_OOBSystems.InsertOnSubmit(newSys);
                    // The host name is split at its first dot only. Example: "pc1.sales.corp"
                    // gives Host "pc1" and Domain "sales.corp", and a name with no dot gives Host
                    // equal to the whole name and an empty Domain.
                    string[] NameParts = system.HostName.Split(new char[] { '.' }, 2);
                    newSys.Domain = (NameParts.Length > 1) ? NameParts[1].ToString() : "";
                    newSys.Host = NameParts[0].ToString();
                    // Only HostName and AmtVersion are read from the discovered system. The other
                    // descriptive columns are filled with empty strings, and the last-updated time
                    // is the local clock.
                    newSys.Machine_model = "";
                    newSys.Last_updated = DateTime.Now;
                    newSys.Network_address = system.HostName.ToString();
                    newSys.Asset_tag = "";
                    newSys.Bios_version = "";
                    newSys.Fw_version = system.AmtVersion.ToString();
                    newSys.Service_tag = "";
                    newSys.Initialized = 0;
                }
                Log.Write(LogLevelEnum.Info, "STORG-SSS3", "submitting changes");
                // All rows queued by the loop are written by this single SubmitChanges call. Any
                // exception from it or from the loop is logged by the catch below and then
                // rethrown to the caller.
                dc.SubmitChanges();
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, e, "STORG-SSS2: ");
                throw (e);
            }

            // Sort sccm systems by domain then host    
            var systems = from s in dc.Torritix_OOBSystems
                          orderby s.Domain, s.Host
                          select new Tasks.SccmSystem(s.Host, s.Domain, s.Machine_model, s.Service_tag, "N/A");

            Log.Write(LogLevelEnum.Info, "STORG-SSS3", "Returning systems ");

            // The returned query covers the whole table, not only the rows added by this call,
            // ordered by Domain and then Host. It is deferred, so it runs against this context
            // only when the caller enumerates it, and again on each enumeration.
            return systems;
        }

        public Torritix_OOBCountryCode getCountryCode(int ID)
        {
            // Returns null when no context can be created or when no row has this ID. If several
            // rows share the ID, the first one the query returns is used.
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                if (EnableLogging)
                {
                    Log.Write(LogLevelEnum.Info, "STORG-GCC1: DC is null ID: {0}", ID);
                }
                return null;
            }

            var q = (from a in dc.Torritix_OOBCountryCode
                     where a.ID == ID
                     select a);
            // ToList runs the query once, so the emptiness check and the returned element come
            // from the same result.
            List<Torritix_OOBCountryCode> l = q.ToList();

            if (l.Count == 0)
            {
                if (EnableLogging)
                {
                    Log.Write(LogLevelEnum.Info, "STORG-GCC2: Country code list is empty");
                }
                return null;
            }
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.Info, "STORG-GCC3: returning countrycode list");
            }
            return l[0];
        }

        public List<Torritix_OOBCountryCode> getCountryCodeList()
        {
            // Rows come back ordered by their code string. An empty table yields null rather than
            // an empty list, so callers must treat null as "no codes".
            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                if (EnableLogging)
                {
                    Log.Write(LogLevelEnum.Info, "STORG-GCM1: DC is null");
                }
                return null;
            }

            var q = (from c in dc.Torritix_OOBCountryCode
                     orderby c.CountryCode
                     select c);
            List<Torritix_OOBCountryCode> l = q.ToList();

            if (l.Count == 0)
            {
                // This empty-table message is written whether or not EnableLogging is set, unlike
                // the other messages in this method.
                Log.Write(LogLevelEnum.Info, "STORG-GCM2: country code list is null");
                return null;
            }
            if (EnableLogging)
            {
                Log.Write(LogLevelEnum.Info, "STORG-GCM3: returning countrycode list");
            }
            return l;

        }

        /// <summary>
        /// Returns the characters before the first comma, or the whole string when it has no comma.
        /// Once a comma is seen, foundcomma never resets, so everything after it is skipped.
        /// Example: "BQ,~Bonaire, Saint Eustatius and Saba~" gives "BQ", and "" gives "".
        /// </summary>
        private string beforecomma(string s)
        {
            bool foundcomma = false;
            string res = "";
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == ',')
                {
                    foundcomma = true;
                }
                if (!foundcomma)
                {
                    res = res + s[i];
                }
            }
            return res;
        }

        /// <summary>
        /// Collects the characters that lie between pairs of tildes and drops the tildes
        /// themselves. Text outside a pair is ignored, several pairs are concatenated, and an
        /// unclosed tilde collects everything to the end. Example: "BQ,~Bonaire, Saint Eustatius
        /// and Saba~" gives "Bonaire, Saint Eustatius and Saba", keeping the inner commas that a
        /// comma split would cut.
        /// </summary>
        private string inquotes(string s)
        {
            bool wewantthisdata = false;
            string res = "";
            for (int i = 0; i < s.Length; i++)
            {
                // The flag is toggled before the append test below. The opening tilde is excluded
                // by the s[i] != '~' check, and the closing tilde clears the flag before it could
                // be appended.
                if (s[i] == '~' && !wewantthisdata)
                {
                    wewantthisdata = true;
                }
                else if (s[i] == '~')
                {
                    if (wewantthisdata)
                    {
                        wewantthisdata = false;
                    }
                }
                if (wewantthisdata && s[i] != '~')
                {
                    res = res + s[i];
                }
            }
            return res;
        }

        /// <summary>
        /// Returns true unconditionally, so while this stays as written addCountryCodeTable issues
        /// no CREATE TABLE.
        /// </summary>
        private Boolean CountryCodeTableExists()
        {
            return true;
        }

        public void addCountryCodeTable()
        {
            // add table 
            if (!CountryCodeTableExists())
            {
                TorritixAMTPlugin dc = CreateDataContext();
                // Creates the table with nullable ID, code and name columns and no key, the same
                // three columns that populateCountryCodeTable inserts into.
                dc.ExecuteCommand("CREATE TABLE [dbo].[Torritix_OOBCountryCode]([ID] [int] NULL,[CountryCode] [varchar](255) NULL, [CountryName] [varchar](500) NULL ) ON [PRIMARY]");
            }
        }

        public void populateCountryCodeTable()
        {
            // Rebuilds the table from scratch: every existing row is deleted, then each list entry
            // is inserted with IDs 1, 2, 3 and so on in list order. After a rebuild,
            // getCountryCode(1) therefore returns the first entry of getCountryListString.
            string l = getCountryListString();
            // Entries are separated by '|' and each has the form code,~name~. Names are wrapped in
            // tildes because some names, such as "Congo, The Democratic Republic of the", contain
            // commas.
            string[] codenames = l.Split(new char[] { '|' });
            int i = 1;
            string code;
            string countryseg;

            TorritixAMTPlugin dc = CreateDataContext();
            dc.ExecuteCommand("delete from Torritix_OOBCountryCode");
            // Visits every element of the split array from first to last, so the ID counter i
            // follows the list order exactly.
            for (int MyLoop = codenames.GetLowerBound(0); MyLoop <= codenames.GetUpperBound(0); MyLoop++)
            {
                code = beforecomma(codenames[MyLoop]);
                countryseg = inquotes(codenames[MyLoop]);

                // Each row stores the running counter as its ID, the text before the first comma
                // as its code, and the text between the tildes as its name.
                dc.ExecuteCommand("insert into Torritix_OOBCountryCode(id,countrycode,countryname) values({0},{1},{2})", i, code, countryseg);
                i++;
            }
        }

        private string getCountryListString()
        {
            // The order in which entries are appended here becomes the ID order when
            // populateCountryCodeTable inserts them. Inserting, removing or moving an entry shifts
            // the IDs of every entry after it.
            string cl = "";
            cl = cl + "AD,~Andorra~|";
            cl = cl + "AE,~United Arab Emirates~|";
            cl = cl + "AF,~Afghanistan~|";
            cl = cl + "AG,~Antigua and Barbuda~|";
            cl = cl + "AI,~Anguilla~|";
            cl = cl + "AL,~Albania~|";
            cl = cl + "AM,~Armenia~|";
            cl = cl + "AO,~Angola~|";
            cl = cl + "AP,~Asia/Pacific Region~|";
            cl = cl + "AQ,~Antarctica~|";
            cl = cl + "AR,~Argentina~|";
            cl = cl + "AS,~American Samoa~|";
            cl = cl + "AT,~Austria~|";
            cl = cl + "AU,~Australia~|";
            cl = cl + "AW,~Aruba~|";
            cl = cl + "AX,~Aland Islands~|";
            cl = cl + "AZ,~Azerbaijan~|";
            cl = cl + "BA,~Bosnia and Herzegovina~|";
            cl = cl + "BB,~Barbados~|";
            cl = cl + "BD,~Bangladesh~|";
            cl = cl + "BE,~Belgium~|";
            cl = cl + "BF,~Burkina Faso~|";
            cl = cl + "BG,~Bulgaria~|";
            cl = cl + "BH,~Bahrain~|";
            cl = cl + "BI,~Burundi~|";
            cl = cl + "BJ,~Benin~|";
            cl = cl + "BL,~Saint Bartelemey~|";
            cl = cl + "BM,~Bermuda~|";
            cl = cl + "BN,~Brunei Darussalam~|";
            cl = cl + "BO,~Bolivia~|";
            cl = cl + "BQ,~Bonaire, Saint Eustatius and Saba~|";
            cl = cl + "BR,~Brazil~|";
            cl = cl + "BS,~Bahamas~|";
            cl = cl + "BT,~Bhutan~|";
            cl = cl + "BV,~Bouvet Island~|";
            cl = cl + "BW,~Botswana~|";
            cl = cl + "BY,~Belarus~|";
            cl = cl + "BZ,~Belize~|";
            cl = cl + "CA,~Canada~|";
            cl = cl + "CC,~Cocos (Keeling) Islands~|";
            cl = cl + "CD,~Congo, The Democratic Republic of the~|";
            cl = cl + "CF,~Central African Republic~|";
            cl = cl + "CG,~Congo~|";
            cl = cl + "CH,~Switzerland~|";
            cl = cl + "CI,~Cote d'Ivoire~|";
            cl = cl + "CK,~Cook Islands~|";
            cl = cl + "CL,~Chile~|";
            cl = cl + "CM,~Cameroon~|";
            cl = cl + "CN,~China~|";
            cl = cl + "CO,~Colombia~|";
            cl = cl + "CR,~Costa Rica~|";
            cl = cl + "CU,~Cuba~|";
            cl = cl + "CV,~Cape Verde~|";
            cl = cl + "CW,~Curacao~|";
            cl = cl + "CX,~Christmas Island~|";
            cl = cl + "CY,~Cyprus~|";
            cl = cl + "CZ,~Czech Republic~|";
            cl = cl + "DE,~Germany~|";
            cl = cl + "DJ,~Djibouti~|";
            cl = cl + "DK,~Denmark~|";
            cl = cl + "DM,~Dominica~|";
            cl = cl + "DO,~Dominican Republic~|";
            cl = cl + "DZ,~Algeria~|";
            cl = cl + "EC,~Ecuador~|";
            cl = cl + "EE,~Estonia~|";
            cl = cl + "EG,~Egypt~|";
            cl = cl + "EH,~Western Sahara~|";
            cl = cl + "ER,~Eritrea~|";
            cl = cl + "ES,~Spain~|";
            cl = cl + "ET,~Ethiopia~|";
            cl = cl + "EU,~Europe~|";
            cl = cl + "FI,~Finland~|";
            cl = cl + "FJ,~Fiji~|";
            cl = cl + "FK,~Falkland Islands (Malvinas)~|";
            cl = cl + "FM,~Micronesia, Federated States of~|";
            cl = cl + "FO,~Faroe Islands~|";
            cl = cl + "FR,~France~|";
            cl = cl + "GA,~Gabon~|";
            cl = cl + "GB,~United Kingdom~|";
            cl = cl + "GD,~Grenada~|";
            cl = cl + "GE,~Georgia~|";
            cl = cl + "GF,~French Guiana~|";
            cl = cl + "GG,~Guernsey~|";
            cl = cl + "GH,~Ghana~|";
            cl = cl + "GI,~Gibraltar~|";
            cl = cl + "GL,~Greenland~|";
            cl = cl + "GM,~Gambia~|";
            cl = cl + "GN,~Guinea~|";
            cl = cl + "GP,~Guadeloupe~|";
            cl = cl + "GQ,~Equatorial Guinea~|";
            cl = cl + "GR,~Greece~|";
            cl = cl + "GS,~South Georgia and the South Sandwich Islands~|";
            cl = cl + "GT,~Guatemala~|";
            cl = cl + "GU,~Guam~|";
            cl = cl + "GW,~Guinea-Bissau~|";
            cl = cl + "GY,~Guyana~|";
            cl = cl + "HK,~Hong Kong~|";
            cl = cl + "HM,~Heard Island and McDonald Islands~|";
            cl = cl + "HN,~Honduras~|";
            cl = cl + "HR,~Croatia~|";
            cl = cl + "HT,~Haiti~|";
            cl = cl + "HU,~Hungary~|";
            cl = cl + "ID,~Indonesia~|";
            cl = cl + "IE,~Ireland~|";
            cl = cl + "IL,~Israel~|";
            cl = cl + "IM,~Isle of Man~|";
            cl = cl + "IN,~India~|";
            cl = cl + "IO,~British Indian Ocean Territory~|";
            cl = cl + "IQ,~Iraq~|";
            cl = cl + "IR,~Iran, Islamic Republic of~|";
            cl = cl + "IS,~Iceland~|";
            cl = cl + "IT,~Italy~|";
            cl = cl + "JE,~Jersey~|";
            cl = cl + "JM,~Jamaica~|";
            cl = cl + "JO,~Jordan~|";
            cl = cl + "JP,~Japan~|";
            cl = cl + "KE,~Kenya~|";
            cl = cl + "KG,~Kyrgyzstan~|";
            cl = cl + "KH,~Cambodia~|";
            cl = cl + "KI,~Kiribati~|";
            cl = cl + "KM,~Comoros~|";
            cl = cl + "KN,~Saint Kitts and Nevis~|";
            cl = cl + "KP,~Korea, Democratic People's Republic of~|";
            cl = cl + "KR,~Korea, Republic of~|";
            cl = cl + "KW,~Kuwait~|";
            cl = cl + "KY,~Cayman Islands~|";
            cl = cl + "KZ,~Kazakhstan~|";
            cl = cl + "LA,~Lao People's Democratic Republic~|";
            cl = cl + "LB,~Lebanon~|";
            cl = cl + "LC,~Saint Lucia~|";
            cl = cl + "LI,~Liechtenstein~|";
            cl = cl + "LK,~Sri Lanka~|";
            cl = cl + "LR,~Liberia~|";
            cl = cl + "LS,~Lesotho~|";
            cl = cl + "LT,~Lithuania~|";
            cl = cl + "LU,~Luxembourg~|";
            cl = cl + "LV,~Latvia~|";
            cl = cl + "LY,~Libyan Arab Jamahiriya~|";
            cl = cl + "MA,~Morocco~|";
            cl = cl + "MC,~Monaco~|";
            cl = cl + "MD,~Moldova, Republic of~|";
            cl = cl + "ME,~Montenegro~|";
            cl = cl + "MF,~Saint Martin~|";
            cl = cl + "MG,~Madagascar~|";
            cl = cl + "MH,~Marshall Islands~|";
            cl = cl + "MK,~Macedonia~|";
            cl = cl + "ML,~Mali~|";
            cl = cl + "MM,~Myanmar~|";
            cl = cl + "MN,~Mongolia~|";
            cl = cl + "MO,~Macao~|";
            cl = cl + "MP,~Northern Mariana Islands~|";
            cl = cl + "MQ,~Martinique~|";
            cl = cl + "MR,~Mauritania~|";
            cl = cl + "MS,~Montserrat~|";
            cl = cl + "MT,~Malta~|";
            cl = cl + "MU,~Mauritius~|";
            cl = cl + "MV,~Maldives~|";
            cl = cl + "MW,~Malawi~|";
            cl = cl + "MX,~Mexico~|";
            cl = cl + "MY,~Malaysia~|";
            cl = cl + "MZ,~Mozambique~|";
            cl = cl + "NA,~Namibia~|";
            cl = cl + "NC,~New Caledonia~|";
            cl = cl + "NE,~Niger~|";
            cl = cl + "NF,~Norfolk Island~|";
            cl = cl + "NG,~Nigeria~|";
            cl = cl + "NI,~Nicaragua~|";
            cl = cl + "NL,~Netherlands~|";
            cl = cl + "NO,~Norway~|";
            cl = cl + "NP,~Nepal~|";
            cl = cl + "NR,~Nauru~|";
            cl = cl + "NU,~Niue~|";
            cl = cl + "NZ,~New Zealand~|";
            cl = cl + "OM,~Oman~|";
            cl = cl + "PA,~Panama~|";
            cl = cl + "PE,~Peru~|";
            cl = cl + "PF,~French Polynesia~|";
            cl = cl + "PG,~Papua New Guinea~|";
            cl = cl + "PH,~Philippines~|";
            cl = cl + "PK,~Pakistan~|";
            cl = cl + "PL,~Poland~|";
            cl = cl + "PM,~Saint Pierre and Miquelon~|";
            cl = cl + "PN,~Pitcairn~|";
            cl = cl + "PR,~Puerto Rico~|";
            cl = cl + "PS,~Palestinian Territory~|";
            cl = cl + "PT,~Portugal~|";
            cl = cl + "PW,~Palau~|";
            cl = cl + "PY,~Paraguay~|";
            cl = cl + "QA,~Qatar~|";
            cl = cl + "RE,~Reunion~|";
            cl = cl + "RO,~Romania~|";
            cl = cl + "RS,~Serbia~|";
            cl = cl + "RU,~Russian Federation~|";
            cl = cl + "RW,~Rwanda~|";
            cl = cl + "SA,~Saudi Arabia~|";
            cl = cl + "SB,~Solomon Islands~|";
            cl = cl + "SC,~Seychelles~|";
            cl = cl + "SD,~Sudan~|";
            cl = cl + "SE,~Sweden~|";
            cl = cl + "SG,~Singapore~|";
            cl = cl + "SH,~Saint Helena~|";
            cl = cl + "SI,~Slovenia~|";
            cl = cl + "SJ,~Svalbard and Jan Mayen~|";
            cl = cl + "SK,~Slovakia~|";
            cl = cl + "SL,~Sierra Leone~|";
            cl = cl + "SM,~San Marino~|";
            cl = cl + "SN,~Senegal~|";
            cl = cl + "SO,~Somalia~|";
            cl = cl + "SR,~Suriname~|";
            cl = cl + "ST,~Sao Tome and Principe~|";
            cl = cl + "SV,~El Salvador~|";
            cl = cl + "SX,~Sint Maarten~|";
            cl = cl + "SY,~Syrian Arab Republic~|";
            cl = cl + "SZ,~Swaziland~|";
            cl = cl + "TC,~Turks and Caicos Islands~|";
            cl = cl + "TD,~Chad~|";
            cl = cl + "TF,~French Southern Territories~|";
            cl = cl + "TG,~Togo~|";
            cl = cl + "TH,~Thailand~|";
            cl = cl + "TJ,~Tajikistan~|";
            cl = cl + "TK,~Tokelau~|";
            cl = cl + "TL,~Timor-Leste~|";
            cl = cl + "TM,~Turkmenistan~|";
            cl = cl + "TN,~Tunisia~|";
            cl = cl + "TO,~Tonga~|";
            cl = cl + "TR,~Turkey~|";
            cl = cl + "TT,~Trinidad and Tobago~|";
            cl = cl + "TV,~Tuvalu~|";
            cl = cl + "TW,~Taiwan~|";
            cl = cl + "TZ,~Tanzania, United Republic of~|";
            cl = cl + "UA,~Ukraine~|";
            cl = cl + "UG,~Uganda~|";
            cl = cl + "UM,~United States Minor Outlying Islands~|";
            cl = cl + "US,~United States~|";
            cl = cl + "UY,~Uruguay~|";
            cl = cl + "UZ,~Uzbekistan~|";
            cl = cl + "VA,~Holy See (Vatican City State)~|";
            cl = cl + "VC,~Saint Vincent and the Grenadines~|";
            cl = cl + "VE,~Venezuela~|";
            cl = cl + "VG,~Virgin Islands, British~|";
            cl = cl + "VI,~Virgin Islands, U.S.~|";
            cl = cl + "VN,~Vietnam~|";
            cl = cl + "VU,~Vanuatu~|";
            cl = cl + "WF,~Wallis and Futuna~|";
            cl = cl + "WS,~Samoa~|";
            cl = cl + "YE,~Yemen~|";
            cl = cl + "YT,~Mayotte~|";
            cl = cl + "ZA,~South Africa~|";
            cl = cl + "ZM,~Zambia~|";
            // The final entry has no trailing '|'. Splitting therefore yields no empty last
            // element, which would otherwise be inserted as a row with an empty code and an empty
            // name.
            cl = cl + "ZW,~Zimbabwe~";

            return cl;
        }


        public Tasks.SystemInfo GetSystemInfo(string networkAddress)
        {
            // Returns null when no context can be created, when getSystemRecord finds no row for
            // this address, or when getSystemInfo returns null. Only a non-null result is logged.
            Log.Write(LogLevelEnum.Info, "STORG-GSI1: networkAddress: " + networkAddress);
            Tasks.SystemInfo systemInfo = null;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return null;
            }

            Torritix_OOBSystems system = getSystemRecord(dc, networkAddress);
            if (system != null)
            {
                systemInfo = getSystemInfo(system);
            }

            if (systemInfo != null)
            {
                Log.Write(LogLevelEnum.Info, "STORG-GSI2: systemInfo: " + systemInfo.ToString());
            }
            return systemInfo;
        }

        public bool SetSystemInfo(Tasks.SystemInfo systemInfo)
        {
            // systemInfo must not be null, because it is dereferenced for this log line before
            // anything else runs.
            Log.Write(LogLevelEnum.Info, "STORG-SSI1: systemInfo: " + systemInfo.ToString());

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            Torritix_OOBSystems rec = setSystemInfo(dc, systemInfo);

            // Success means only that setSystemInfo returned a record. The record's contents are
            // not inspected here.
            bool result = (rec != null);
            Log.Write(LogLevelEnum.Info, "STORG-SSI2: result: " + result);

            return result;
        }

        public int CreateTask(Tasks.Task task)
        {
            // Zero is the failure value throughout this method. It is returned for a missing
            // context, an unsupported task type, or a creator that could not store the task, and
            // nothing is scheduled for it.
            int taskID = 0;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                Log.Write(LogLevelEnum.Error, "STORG-CTK1", "dc is null: ");
                return 0;
            }
            // Each case casts task to the subclass that matches its TaskType. If TaskType
            // disagrees with the object's runtime type, the cast throws InvalidCastException
            // instead of returning 0.
            switch (task.TaskType)
            {
                case Tasks.TaskType.ConfigureIntelManageability:
                    taskID = createTaskConfigureIntelManageability(dc, (Tasks.ConfigureIntelManageability)task);
                    break;

                case Tasks.TaskType.ConfigureBoot:
                    taskID = createTaskConfigureBoot(dc, (Tasks.ConfigureBoot)task);
                    break;

                case Tasks.TaskType.ConfigureBIOS:
                    taskID = createTaskConfigureBIOS(dc, (Tasks.ConfigureBIOS)task);
                    break;

                case Tasks.TaskType.ConfigureBIOSPassword:
                    taskID = createTaskConfigureBIOSPassword(dc, (Tasks.ConfigureBIOSPassword)task);
                    break;

                case Tasks.TaskType.ManagePower:
                    taskID = createTaskManagePower(dc, (Tasks.ManagePower)task);
                    break;

                case Tasks.TaskType.WipeHDD:
                    taskID = createTaskWipeHdd(dc, (Tasks.WipeHdd)task);
                    break;

                case Tasks.TaskType.QueryIntelManageability:
                    taskID = createTaskQueryIntelManageability(dc, (Tasks.QueryIntelManageability)task);
                    break;

                case Tasks.TaskType.QueryProvisioning:
                    taskID = createTaskQueryProvisioning(dc, (Tasks.QueryProvisioning)task);
                    break;

                case Tasks.TaskType.QueryBatteryHealth:
                    taskID = createTaskQueryBatteryHealth(dc, (Tasks.QueryBatteryHealth)task);
                    break;

                case Tasks.TaskType.QueryHardwareInventory:
                    taskID = createTaskQueryHardwareInventory(dc, (Tasks.QueryHardwareInventory)task);
                    break;

                case Tasks.TaskType.RetrieveHDD:
                    taskID = createTaskRetrieveWipeHdd(dc, (Tasks.RetrieveHdd)task);
                    break;

                default:
                    Log.Write(LogLevelEnum.Error, "STORG-CTK2", "Unsupported task type: " + task.TaskType);
                    break;
            }
            // On success, the caller's task object is updated in memory with its new ID, Pending
            // status and zero execution time. These assignments are not submitted to the data
            // context in this method.
            if (taskID != 0)
            {
                // schedule the task
                task.TaskID = taskID;
                Log.Write(LogLevelEnum.Info, "STORG-CTK3", "Task {0}", task.TaskID.ToString());
                task.Status = Tasks.TaskStatus.Pending;
                task.ExecutionTime = 0;

                // The client count comes from task.Clients, the same collection the creator wrote
                // client rows from.
                Scheduler.Scheduler.ScheduleTask(taskID, task.RunNow, task.ScheduledTime, task.Clients.Count, task.Description);
            }

            Log.Write(LogLevelEnum.Error, "STORG-CTK3", "Returning TaskID {0}", taskID.ToString());
            return taskID;
        }

        public bool RerunTask(int taskID, DateTime? scheduledTime)
        {
            // This overload reruns with rerunAll false, so crashed tasks stay ineligible and
            // clients that already succeeded keep their results.
            return RerunTask(taskID, scheduledTime, false);
        }

        public bool RerunTask(int taskID, DateTime? scheduledTime, bool rerunAll)
        {
            bool result = false;

            TorritixAMTPlugin dc = CreateDataContext();
            if (dc == null)
            {
                return false;
            }

            Torritix_OOBTasks task = getTaskRecord(dc, taskID);
            int clientCt = (task != null) ? task.Torritix_OOBClients.Count : 0; // for task scheduling, must get client record count before it is modified below
            if (task != null)
            {
                // A task is eligible when its status is Complete, PostrunCrash or PostrunError, or
                // Crash when rerunAll is set. Any other status, or a missing task, returns false
                // with nothing changed.
                if (((task.Status == (byte)Tasks.TaskStatus.Complete) ||
                      (task.Status == (byte)Tasks.TaskStatus.PostrunCrash) ||
                      (task.Status == (byte)Tasks.TaskStatus.PostrunError)) ||
                    ((task.Status == (byte)Tasks.TaskStatus.Crash) && (rerunAll == true)))
                {
                    // scheduledTime must have a value for an eligible task, because .Value on an
                    // empty nullable throws InvalidOperationException.
                    task.Scheduled_time = scheduledTime.Value;
                    task.Status = (byte)Tasks.TaskStatus.Scheduled;
                    task.Execution_time = 0;

                    // Affected clients get a Pending result code and empty result texts. When
                    // rerunAll is false, clients whose Result_code equals Success are left
                    // untouched, so only the unsuccessful clients run again.
                    IEnumerable<Torritix_OOBClients> clients = getClientRecords(dc, taskID);
                    foreach (Torritix_OOBClients client in clients)
                    {
                        // only reset the status of clients that are not Success; if rerunAll then process all clients
                        if ((rerunAll == true) || (client.Result_code != (byte)Constants.StatusEnum.Success))
                        {
                            client.Result_code = (byte)Tasks.TaskStatus.Pending;
                            client.Result_description = String.Empty;
                            client.Result_unavailable_attributes = String.Empty;
                        }
                    }
                    // The scheduler is called only after the task and client changes are stored. A
                    // failed submit returns false and schedules nothing.
                    result = submitChanges(dc);
                    if (result)
                    {
                        // Run_now is stored as a number; only 1 counts as true, and any other
                        // value is treated as false.
                        bool runNow = (task.Run_now == 1) ? true : false;
                        // schedule the task
                        Scheduler.Scheduler.ScheduleTask(taskID, runNow, scheduledTime, clientCt, task.Description);
                    }
                }
            }
            return result;
        }

        public void ManageTaskHistory()
        {
            TorritixAMTPlugin dc = CreateDataContext();

            IEnumerable<int> taskIDs = null;
            try
            {
                // Selects the IDs of tasks whose status is at or past PostrunMin, ordered oldest
                // Scheduled_time first, so the loop below removes the oldest finished tasks before
                // newer ones.
                taskIDs = (from t in dc.Torritix_OOBTasks
                           orderby t.Scheduled_time
                           where t.Status >= (byte)Tasks.Task.PostrunMin
                           select t.Pk_id);
            }
            catch
            {
                Log.Write(LogLevelEnum.Error, "STORG-MTH1", "Error selecting task records");
                return;
            }

            if (taskIDs != null)
            {
                int histLim = ProgramConfigData.TaskHistoryLimit;
                // Example: with 105 finished tasks and a TaskHistoryLimit of 100, deleteCt is 5
                // and the five oldest are deleted. A limit of 0 deletes them all, and 100 or fewer
                // finished tasks delete none. Count() runs the query here, and the foreach below
                // enumerates it again.
                int deleteCt = taskIDs.Count() - histLim;
                if (deleteCt > 0)
                {
                    // delete oldest tasks to maintain history limit
                    foreach (int taskID in taskIDs)
                    {
                        if (deleteCt <= 0)
                        {
                            break;
                        }
                        // A failed delete is logged but still counts toward deleteCt. The loop
                        // never deletes more than the excess, but when deletes fail the history
                        // can stay above the limit.
                        if (!DeleteTask(taskID))
                        {
                            Log.Write(LogLevelEnum.Error, "STORG-MTH2", "Error occurred deleting task: " + taskID);
                        }
                        deleteCt--;
                    }
                }
            }
        }
        #endregion

        #region Module Private Methods
        private int createTaskConfigureIntelManageability(TorritixAMTPlugin dc, Tasks.ConfigureIntelManageability task)
        {
            int taskID = 0;
            // Client rows are attached first. When addClientRecords reports failure, neither the
            // task row nor its configuration row is queued, and 0 is returned.
            Torritix_OOBTasks rec = createTaskRecord(task);
            if (addClientRecords(dc, rec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(rec);

                Torritix_OOBIntelManageabilityConfigs configRec = createIntelManageabilityConfigRecord(task);
                dc.Torritix_OOBIntelManageabilityConfigs.InsertOnSubmit(configRec);
                // The configuration row is queued on the context and also added to the task's
                // child collection, so one submit stores it linked to this task.
                rec.Torritix_OOBIntelManageabilityConfigs.Add(configRec);

                if (submitChanges(dc))
                {
                    // Pk_id is read only after a successful submit, so a failed submit leaves
                    // taskID at 0 and CreateTask schedules nothing.
                    taskID = rec.Pk_id;
                }
            }
            return taskID;
        }

        private int createTaskConfigureBoot(TorritixAMTPlugin dc, Tasks.ConfigureBoot task)
        {
            int taskID = 0;
            // Follows the same sequence as the Intel manageability creator, with boot-device rows
            // added under the configuration before the single submit.
            Torritix_OOBTasks rec = createTaskRecord(task);
            if (addClientRecords(dc, rec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(rec);

                Torritix_OOBBootConfigs configRec = createBootConfigRecord(task);
                dc.Torritix_OOBBootConfigs.InsertOnSubmit(configRec);
                rec.Torritix_OOBBootConfigs.Add(configRec);

                // Each BootOrder entry becomes one device row under this boot configuration,
                // storing the device together with its dictionary value.
                foreach (Tasks.BootDevice device in task.BootOrder.Keys)
                {
                    addBootDeviceRecord(dc, configRec, device, task.BootOrder[device]);
                }

                if (submitChanges(dc))
                {
                    taskID = rec.Pk_id;
                }
            }
            return taskID;
        }

        private int createTaskConfigureBIOS(TorritixAMTPlugin dc, Tasks.ConfigureBIOS task)
        {
            int taskID = 0;
            // Follows the same sequence as the other creators: client rows, task row,
            // configuration row, child rows, then one submit.
            Torritix_OOBTasks rec = createTaskRecord(task);

            if (addClientRecords(dc, rec, task.Clients))
            {
                dc.Torritix_OOBTasks.InsertOnSubmit(rec);

                Torritix_OOBBIOSConfigs configRec = createBIOSConfigRecord(task);
                dc.Torritix_OOBBIOSConfigs.InsertOnSubmit(configRec);
                rec.Torritix_OOBBIOSConfigs.Add(configRec);

                // Each selected BIOS attribute becomes one row holding its name and value, tied to
                // this BIOS configuration, so an empty selection stores the configuration with no
                // attribute rows.
                foreach (KeyValuePair<string, string> item in task.SelectedBIOSAttributes)
                {
                    addBIOSAttributeRecord(dc, configRec, item.Key, item.Value);
                }

                if (submitChanges(dc))
                {
                    taskID = rec.Pk_id;
                }
            }
            return taskID;
        }
        #endregion
    }
}
