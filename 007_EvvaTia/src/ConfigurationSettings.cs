/*
 * Gathers, loads and stores the program's settings as a flat string-to-string dictionary, kept
 * either in a key=value text file or under one per-user registry key. GetConfigurationSettings
 * picks the source: a non-empty file path means the file, otherwise the registry.
 * UpdateConfigurationSettings uses the same rule when saving, so a load and a later save with the
 * same path argument round-trip. QueryUserAndSaveSettings drives the interactive flow: it loads
 * the current values, prompts for each setting on the console through PromptUser and
 * PromptUserYesNo, and then saves. Any key whose name contains "password", in any case, is read
 * without echo, encrypted before storing and kept out of the logs.
 */
using Torritix.CommonFramework.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvvaTia
{
    public static class ConfigurationSettings
    {
        #region Constants

        /// <summary>
        /// These setting names serve as registry value names, as file keys and as keys of the
        /// prompt table.
        /// </summary>
        public const String SETUP_CONFIG_PROXY_USER_DOMAIN             = "ProxyUserDomain";
        public const String SETUP_CONFIG_PROXY_USER_NAME               = "ProxyUserName";
        public const String SETUP_CONFIG_PROXY_USER_ENCRYPTED_PASSWORD = "ProxyEncryptedPassword";
        public const String SETUP_CONFIG_PROXY_SERVER                  = "ProxyServer";
        public const String SETUP_CONFIG_DATABASE_SERVER               = "DatabaseServer";
        public const String SETUP_CONFIG_DATABASE_CATALOG              = "DatabaseCatalog";
        public const String SETUP_CONFIG_DATABASE_INTEGRATED_SECURITY  = "DatabaseIntegratedSecurity";
        public const String SETUP_CONFIG_DATABASE_USER_ID              = "DatabaseUserID";
        public const String SETUP_CONFIG_DATABASE_ENCRYPTED_PASSWORD   = "DatabaseEncryptedPassword";
        /// <summary>
        /// This substring, compared case-insensitively against key names, marks a key as secret;
        /// such keys are read without echo, encrypted and never logged.
        /// </summary>
        public const String SETUP_CONFIG_CONSTANT_PASSWORD             = "Password";
        /// <summary>
        /// PromptUserYesNo accepts and stores only the lower-case forms of Yes and No.
        /// </summary>
        public const String SETUP_CONFIG_CONSTANT_YES                  = "Yes";
        public const String SETUP_CONFIG_CONSTANT_NO                   = "No";

        /// <summary>
        /// Maps each known setting to its console prompt. Its keys are also the exact set of names
        /// the registry reader looks up, and PromptUser can only be called with one of them.
        /// </summary>
        private static Dictionary<String, String> _userPromptDictionary = 
            new Dictionary<String, String>()
            {
                { SETUP_CONFIG_PROXY_USER_DOMAIN, "Proxy User Domain: " },
                { SETUP_CONFIG_PROXY_USER_NAME, "Proxy User Name: " },
                { SETUP_CONFIG_PROXY_USER_ENCRYPTED_PASSWORD, "Proxy User Password: " },
                { SETUP_CONFIG_PROXY_SERVER, "Proxy Server (e.g., http://proxy.domain.com[:port]): " },
                { SETUP_CONFIG_DATABASE_SERVER, "SCCM Database Server FQDN or IP address: " },
                { SETUP_CONFIG_DATABASE_CATALOG, "SCCM Database Name: " },
                { SETUP_CONFIG_DATABASE_INTEGRATED_SECURITY,  "Use Integrated Security (yes/no): "},
                { SETUP_CONFIG_DATABASE_USER_ID, "SCCM Database User ID: " },
                { SETUP_CONFIG_DATABASE_ENCRYPTED_PASSWORD, "SCCM Database User Password: " }
            };

        /// <summary>
        /// Written at the top of every saved file. Each %n becomes Environment.NewLine, giving
        /// three lines that start with the comment character, so the file reader skips them.
        /// </summary>
        private const String SETUP_CONFIG_FILE_HEADER = "#%n# BeltaRix Configuration Information%n#%n";

        private const String SETUP_CONFIG_NEW_LINE_PATTERN = "%n";

        private const String SETUP_CONFIG_COMMENT_CHARACTER = "#";

        private const String SETUP_CONFIG_KEY_VALUE_SEPARATOR = "=";

        #endregion

        #region Methods - Private

        /// <summary>
        /// Returns null, not an empty dictionary, when none of the known settings has a non-empty
        /// value, so callers must handle null. Values stored as empty strings count as absent.
        /// </summary>
        private static Dictionary<String, String> ReadConfigurationInformationFromRegistry()
        {
            Dictionary<String, String> settingsDictionary = null;

            Log.Write(LogLevelEnum.Verbose, "CONSETT-RCR01", "Reading configuration information from registry");

            foreach (String settingName in _userPromptDictionary.Keys)
            {
                String value = String.Empty;

                value = ProgramConfigData.GetStringFromRegistryOrDefault(@"HKCU\Software\Torritix\Warranty", settingName, String.Empty);
                if (!String.IsNullOrEmpty(value))
                {
                    // The dictionary is created lazily so that a null result signals that nothing
                    // was found.
                    if (settingsDictionary == null)
                    {
                        settingsDictionary = new Dictionary<String, String>();
                    }

                    settingsDictionary[settingName] = value;

                    // A key such as ProxyEncryptedPassword contains "password" once lower-cased,
                    // so its value is not logged.
                    if (!settingName.ToLowerInvariant().Contains(SETUP_CONFIG_CONSTANT_PASSWORD.ToLowerInvariant()))
                    {
                        Log.Write(LogLevelEnum.Verbose, "CONSETT-RCR02", String.Format("Configuration setting from registry: {0}={1}", settingName, value));
                    }
                }
            }

            return settingsDictionary;
        }

        /// <summary>
        /// Returns null when the path is empty or the file does not exist. A file with only
        /// comments and blank lines gives an empty dictionary. Any other line without a separator
        /// makes the method throw.
        /// </summary>
        private static Dictionary<String, String> ReadConfigurationInformationFromFile(String filePath)
        {
            String[]                         configurationFileKeyValueSeparator = { SETUP_CONFIG_KEY_VALUE_SEPARATOR };
            Boolean                          isConfigurationFileValid           = true;
            Dictionary<String, String>       settingsDictionary                 = null;

            if (!String.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                Log.Write(LogLevelEnum.Verbose, "CONSETT-RCI01", String.Format("Reading configuration file: {0}", filePath));
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader streamReader = new StreamReader(fileStream))
                    {
                        settingsDictionary = new Dictionary<String, String>();

                        while (!streamReader.EndOfStream)
                        {
                            String lineOfText = streamReader.ReadLine();

                            // Blank lines and lines whose first non-space character is # are
                            // skipped. The comment test trims the line, but the key and value
                            // below stay untrimmed, so "Key = v" yields key "Key " and value " v".
                            if (!String.IsNullOrWhiteSpace(lineOfText) && !lineOfText.Trim().StartsWith(SETUP_CONFIG_COMMENT_CHARACTER))
                            {
                                String[] configurationPair = null;
                                String   keyString         = String.Empty;
                                String   valueString       = String.Empty;
                                String[] valuesFromLine    = null;

                                // A line without = invalidates the whole file: the partial
                                // dictionary is discarded and reading stops. The exception is
                                // thrown only after the using blocks have closed the file.
                                if (!lineOfText.Contains(SETUP_CONFIG_KEY_VALUE_SEPARATOR))
                                {
                                    isConfigurationFileValid = false;
                                    settingsDictionary = null;
                                    break;
                                }

                                // Splitting into at most two parts keeps any further separators in
                                // the value; for example, "a=b=c" gives key "a" and value "b=c".
                                valuesFromLine = lineOfText.Split(configurationFileKeyValueSeparator, 2, StringSplitOptions.None);
                                if (valuesFromLine.Length != 2)
                                {
                                    isConfigurationFileValid = false;
                                    settingsDictionary = null;
                                    break;
                                }

                                keyString = valuesFromLine[0];
                                valueString = valuesFromLine[1];

                                // A repeated key overwrites the earlier value, so the last
                                // occurrence in the file wins.
                                settingsDictionary[keyString] = valueString;

                                if (!keyString.ToLowerInvariant().Contains(SETUP_CONFIG_CONSTANT_PASSWORD.ToLowerInvariant()))
                                {
                                    Log.Write(LogLevelEnum.Verbose, "CONSETT-RCI02", String.Format("Configuration setting from file: {0}={1}", keyString, valueString));
                                }
                            }
                        }
                    }
                }

                if (!isConfigurationFileValid)
                {
                    throw new Exception(String.Format("The specified file is not a valid configuration file:{0}    {1}", Environment.NewLine, filePath));
                }
            }

            return settingsDictionary;
        }

        /// <summary>
        /// When echo is disabled, the console is restored afterwards to the mode ConsoleTools
        /// captured, and a newline is written because the user's Enter was not echoed and the
        /// cursor would otherwise stay on the prompt line.
        /// </summary>
        private static String ReadLineFromConsole(Boolean disableEchoing = false)
        {
            ConsoleTools consoleTools = ConsoleTools.GetInstance();

            if (disableEchoing)
            {
                consoleTools.DisableInputEchoing();
            }
            String line = Console.ReadLine();
            if (disableEchoing)
            {
                consoleTools.ResetConsole();
                Console.WriteLine();
            }

            return line;
        }

        /// <summary>
        /// Does nothing for a null dictionary or an empty key. An empty answer leaves any existing
        /// value unchanged, which is how pressing Enter skips an option.
        /// </summary>
        private static void PromptUser(Dictionary<String, String> dictionary, String dictionaryKey)
        {
            if (dictionary != null && !String.IsNullOrEmpty(dictionaryKey))
            {
                Boolean disableEchoing = dictionaryKey.ToLowerInvariant().Contains(SETUP_CONFIG_CONSTANT_PASSWORD.ToLowerInvariant());

                // Throws KeyNotFoundException if the key is not in the prompt table.
                Console.Write(_userPromptDictionary[dictionaryKey]);

                String input = ReadLineFromConsole(disableEchoing);
                if (!String.IsNullOrEmpty(input))
                {
                    if (disableEchoing)
                    {
                        // Secret answers are stored in the form StringUtilities.Encrypt returns,
                        // not as typed.
                        dictionary[dictionaryKey] = StringUtilities.Encrypt(input);
                    }
                    else
                    {
                        dictionary[dictionaryKey] = input;
                    }
                }

                // Non-secret answers are logged as typed, including an empty answer that left the
                // stored value unchanged.
                if (!disableEchoing)
                {
                    Log.Write(LogLevelEnum.Verbose, "WARRCLI-PU01", String.Format("{0}: \"{1}\"", dictionaryKey, input));
                }
            }
        }


        /// <summary>
        /// Repeats the prompt until the stored value for the key is yes or no in any case, then
        /// stores it lower-cased. Pressing Enter accepts an existing valid value, so a stored "Yes"
        /// becomes "yes". With no existing value, Enter only shows the error and prompts again.
        /// </summary>
        public static void PromptUserYesNo(Dictionary<String, String> settingsDictionary, String dictionaryKey)
        {
            if (settingsDictionary != null && !String.IsNullOrEmpty(dictionaryKey))
            {
                String yesValue = SETUP_CONFIG_CONSTANT_YES.ToLowerInvariant();
                String noValue = SETUP_CONFIG_CONSTANT_NO.ToLowerInvariant();
                Boolean validAnswerReceived = false;

                while(!validAnswerReceived)
                {
                    PromptUser(settingsDictionary, dictionaryKey);

                    if (settingsDictionary.Keys.Contains(dictionaryKey))
                    {
                        String tempValue = settingsDictionary[dictionaryKey].ToLowerInvariant();
                        if (tempValue.Equals(yesValue) || tempValue.Equals(noValue))
                        {
                            settingsDictionary[dictionaryKey] = tempValue;
                            validAnswerReceived = true;
                        }
                    }
                    if (!validAnswerReceived)
                    {
                        Console.WriteLine();
                        Console.WriteLine("Invalid value! Enter either {0} or {1}.", yesValue, noValue);
                        Console.WriteLine();
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without touching the file when the path is empty or the dictionary is null
        /// or empty. FileMode.Create overwrites an existing file, and I/O exceptions are not caught
        /// here.
        /// </summary>
        private static Boolean SaveSettingsToFile(Dictionary<String, String> configurationDictionary, String filePath)
        {
            Boolean isSettingsSaved = false;

            if (!String.IsNullOrEmpty(filePath) && (configurationDictionary != null) && (configurationDictionary.Count > 0))
            {
                Log.Write(LogLevelEnum.Verbose, "CONSETT-SSF01", String.Format("Saving configuration settings to: {0}", filePath));

                using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter streamWriter = new StreamWriter(fileStream))
                    {
                        streamWriter.Write(SETUP_CONFIG_FILE_HEADER.Replace(SETUP_CONFIG_NEW_LINE_PATTERN, Environment.NewLine));

                        foreach (String key in configurationDictionary.Keys)
                        {
                            // Each pair is written as key=value on its own line, the format the
                            // file reader splits at the first =.
                            streamWriter.WriteLine(String.Format("{0}={1}", key, configurationDictionary[key]));
                        }

                        isSettingsSaved = true;
                    }
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Verbose, "CONSETT-SSF02", String.Format("Unable to save configuration settings to: {0}", filePath));
                isSettingsSaved = false;
            }

            return isSettingsSaved;
        }

        /// <summary>
        /// Writes every pair in the dictionary, not only the known settings, as a string value
        /// under the same per-user key the registry reader uses. Any exception is logged and turned
        /// into a false result, so values written before the failure stay written.
        /// </summary>
        private static Boolean SaveSettingsToRegistry(Dictionary<String, String> configurationDictionary)
        {
            Boolean isSettingsSaved = false;

            try
            {
                if ((configurationDictionary != null) && (configurationDictionary.Count > 0))
                {
                    Log.Write(LogLevelEnum.Verbose, "CONSETT-SSR01", String.Format("Saving configuration settings to the system registry"));
                    Log.Write(LogLevelEnum.Verbose, "CONSETT-SSR01", String.Format("Configuration setting count: {0}", configurationDictionary.Count));

                    foreach (String key in configurationDictionary.Keys)
                    {
                        ProgramConfigData.SetStringValueInRegistry(@"HKCU\Software\Torritix\Warranty", key, configurationDictionary[key]);
                    }

                    isSettingsSaved = true;
                }
                else
                {
                    Log.Write(LogLevelEnum.Verbose, "CONSETT-SSR02", String.Format("Unable to save configuration settings to the system registry"));
                    isSettingsSaved = false;
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Normal, "CONSETT-SSR03", "An exception was caught while saving configuration settings to the system registry");
                Log.Write(LogLevelEnum.Normal, ex, "CONSETT-SSR03");
                isSettingsSaved = false;
            }

            return isSettingsSaved;
        }

        #endregion

        #region Methods - Public

        /// <summary>
        /// A non-empty path selects the file reader; otherwise the registry reader is used. Either
        /// reader may return null, and the file reader throws on a malformed file.
        /// </summary>
        public static Dictionary<String, String> GetConfigurationSettings(String filePath = null)
        {
            Dictionary<String, String> settingsDictionary = null;

            if (!String.IsNullOrEmpty(filePath))
            {
                settingsDictionary = ReadConfigurationInformationFromFile(filePath);
            }
            else
            {
                settingsDictionary = ReadConfigurationInformationFromRegistry();
            }

            return settingsDictionary;
        }

        /// <summary>
        /// Chooses the destination by the same path rule as GetConfigurationSettings. A
        /// confirmation is printed only when the save succeeds; a null or empty dictionary only
        /// produces a message.
        /// </summary>
        private static void UpdateConfigurationSettings(Dictionary<String, String> settingsDictionary, String filePath = null)
        {
            Log.Write(LogLevelEnum.Verbose, "CONSETT-UCS01", String.Format("Updating configuration settings"));

            if (settingsDictionary != null)
            {
                Log.Write(LogLevelEnum.Verbose, "CONSETT-UCS02", String.Format("Setting count: {0}", settingsDictionary.Count));

                if (settingsDictionary.Count > 0)
                {
                    if (!String.IsNullOrEmpty(filePath))
                    {
                        Log.Write(LogLevelEnum.Verbose, "CONSETT-UCS03", String.Format("Saving configuration settings to a file"));

                        if (SaveSettingsToFile(settingsDictionary, filePath))
                        {
                            Console.WriteLine();
                            Console.WriteLine("Configuration settings saved to:");
                            Console.WriteLine("    {0}", filePath);
                            Console.WriteLine();
                        }
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.Verbose, "CONSETT-UCS04", String.Format("Saving configuration settings to the registry"));

                        if (SaveSettingsToRegistry(settingsDictionary))
                        {
                            Console.WriteLine();
                            Console.WriteLine("Configuration settings saved to the system registry");
                            Console.WriteLine();
                        }
                    }
                }
                else
                {
                    Console.WriteLine("Configuration settings not saved: no settings entered");
                }
            }
            else
            {
                Console.WriteLine("Configuration settings not saved: no settings entered");
            }
        }

        public static void QueryUserAndSaveSettings(String filePath = null)
        {
            Log.Write(LogLevelEnum.Normal, "CONSETT-SC01", "Setup configuration");

            // Get current settings
            Dictionary<String, String> configurationDictionary = GetConfigurationSettings(filePath);
            // A missing source yields an empty dictionary here so the prompts can still fill it.
            // Loaded values act as defaults that Enter keeps.
            if (configurationDictionary == null)
            {
                configurationDictionary = new Dictionary<String, String>();
            }

            ConsoleTools consoleTools = ConsoleTools.GetInstance();


            // Proxy Configuration
            //      Username
            //      Domain
            //      Password
            Console.WriteLine();
            Console.WriteLine("Enter Proxy Configuration Information");
            Console.WriteLine();
            Console.WriteLine("    Note: Press enter to skip an option and leave it unchanged");
            Console.WriteLine();

            PromptUser(configurationDictionary, SETUP_CONFIG_PROXY_USER_NAME);
            // The domain and password are asked for only when a user name exists, whether it was
            // loaded or just entered.
            if (configurationDictionary.Keys.Contains(SETUP_CONFIG_PROXY_USER_NAME))
            {
                PromptUser(configurationDictionary, SETUP_CONFIG_PROXY_USER_DOMAIN);
                PromptUser(configurationDictionary, SETUP_CONFIG_PROXY_USER_ENCRYPTED_PASSWORD);
            }

            PromptUser(configurationDictionary, SETUP_CONFIG_PROXY_SERVER);


            // Database Configuration
            //      Data source
            //      Integrated security
            //      Username
            //      Password
            PromptUser(configurationDictionary, SETUP_CONFIG_DATABASE_SERVER);
            PromptUser(configurationDictionary, SETUP_CONFIG_DATABASE_CATALOG);

            // PromptUserYesNo loops until it stores yes or no, so afterwards this key is present
            // and lower-case.
            PromptUserYesNo(configurationDictionary, SETUP_CONFIG_DATABASE_INTEGRATED_SECURITY);

            String noValue = SETUP_CONFIG_CONSTANT_NO.ToLowerInvariant();
            // Database credentials are prompted for only when integrated security is no. With yes,
            // any loaded user ID or password is not prompted for but is kept and saved again.
            if (configurationDictionary.Keys.Contains(SETUP_CONFIG_DATABASE_INTEGRATED_SECURITY) &&
                (configurationDictionary[SETUP_CONFIG_DATABASE_INTEGRATED_SECURITY].Equals(noValue)))
            {
                PromptUser(configurationDictionary, SETUP_CONFIG_DATABASE_USER_ID);
                PromptUser(configurationDictionary, SETUP_CONFIG_DATABASE_ENCRYPTED_PASSWORD);
            }

            // Passing the same filePath saves the settings to the same place they were loaded
            // from.
            UpdateConfigurationSettings(configurationDictionary, filePath);

        }

        #endregion
    }
}
