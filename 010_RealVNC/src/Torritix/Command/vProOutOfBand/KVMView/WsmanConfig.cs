/*
 * Drives a remote management controller over WS-Management and, for graceful operating-system
 * actions, over WMI. It opens one shared IWSManSession from application settings, then uses it to
 * read and change power state, set one-time boot options before rebooting, turn on KVM redirection
 * and adjust the wireless link preference. CreateSession must run before any other remote call,
 * because every method reads the _session field it fills, and ResetSession clears it again. The
 * power helpers build on each other: SystemWakeUp and the reboot methods call GetPowerState,
 * ChangePowerState and WaitForPowerState, and the boot-option methods finish through
 * GracefulReboot. Most failures are logged and turned into false, an empty string or
 * Environment.ExitCode 1 rather than thrown, and progress text reaches the UI through an optional
 * BackgroundWorker.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using System.ComponentModel;
using System.Net;
using System.Management;
using System.Threading;
using System.Net.NetworkInformation;
using WSManAutomation;
using Intel.Manageability.WSMan;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// WsmanConfig class has all the configuration settings for the agent
    /// </summary>
    internal class WsmanConfig
    {
        /// <summary>
        /// constants
        /// </summary>
        private const string KEY_INSTANCE_ID = "InstanceID";
        /// <summary>
        /// Selector value that picks the single boot-settings instance, which the three boot-option
        /// methods read and write before they reboot.
        /// </summary>
        private const string ID_BOOT_SETTING_DATA = "Intel(r) AMT:BootSettingData 0";
        /// <summary>
        /// Selector value naming the boot configuration that SetBootConfigRole is pointed at in
        /// each boot-option method.
        /// </summary>
        private const string ID_BOOT_CONFIG_SETTING = "Intel(r) AMT: Boot Configuration 0";
        /// <summary>
        /// Selector value for the boot source that RebootToDiagnostics passes to its second
        /// ChangeBootOrder call.
        /// </summary>
        private const string ID_BOOT_DIAGNOSTIC = "Intel(r) AMT: Force Diagnostic Boot";
        /// <summary>
        /// InstanceID of the Ethernet port settings entry treated as the wireless link;
        /// QueryLinkPreference searches for it and SetLinkPreference targets it with a selector.
        /// </summary>
        private const string ID_WIRELESS_PORT = "Intel(r) AMT Ethernet Port Settings 1";
        /// <summary>
        /// Output property checked after method calls; each caller treats only the exact string "0"
        /// as success.
        /// </summary>
        private const string RETURN_VALUE = "ReturnValue";
        /// <summary>
        /// Lowest firmware version accepted by EnableKVMInterface, compared through System.Version,
        /// so "6.0" stands for major 6, minor 0.
        /// </summary>
        private const string MIN_FIRMWARE_VERSION = "6.0";
        private const string BOOTSETTING_BIOSSETUP = "BIOSSetup";
        private const string BOOTSETTING_USESOL = "UseSOL";
        private const string BOOTSETTING_USEIDER = "UseIDER";
        private const string BOOTSETTING_IDERBOOTDEVICE = "IDERBootDevice";
        private const string BOOTSETTING_BOOTMEDIAINDEX = "BootMediaIndex";
        private const string BOOTSETTING_USEPASSWORDBYPASS = "UserPasswordBypass";
        /// <summary>
        /// Passed as the Role argument of SetBootConfigRole in every boot-option method.
        /// </summary>
        private const string IS_NEXT_SINGLE_USE = "1";
        private const int MAX_LINK_PREFERENCE_TIMEOUT = 3600;
        /// <summary>
        /// Resource URI that GetKVMCaps uses directly, with no selectors, to fetch the KVM
        /// redirection setting data.
        /// </summary>
        private const string URI_KVM_REDIRECTION_SETTING_DATA = "http://intel.com/wbem/wscim/1/ips-schema/1/IPS_KVMRedirectionSettingData";

        /// <summary>
        /// Instance variables
        /// </summary>
        private BackgroundWorker _worker = null;
        /// <summary>
        /// COM automation root; needed to build the connection options, the session flags and the
        /// resource locator used by SetLinkPreference.
        /// </summary>
        private WSManClass _wsman = null;
        /// <summary>
        /// Single session shared by every remote call in the class; it is null until CreateSession
        /// succeeds and again after ResetSession.
        /// </summary>
        private IWSManSession _session = null;
        /// <summary>
        /// Read by CreateSession to choose credentials and written by EnableKVMInterface; it must
        /// be set before CreateSession if admin credentials are wanted.
        /// </summary>
        private WsmanState _state;

        /// <summary>
        /// Enumeration for power state
        /// </summary>
        public enum PowerState
        {
            /// <summary>
            /// Other, Unknown, or Vendor specific.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// On. Full power, the system is running.
            /// </summary>
            PowerOn = 2,

            /// <summary>
            /// Suspend to RAM. CPU context not saved, power
            // still applied to RAM, and context refresh may be required.
            /// </summary>
            SleepLight = 3,

            /// <summary>
            /// Suspend to Disk. Context saved to non-volatile media,power may be removed from RAM. 
            /// </summary>
            SleepDeep = 4,

            /// <summary>
            /// Power Cycle Soft. Off-Soft and then On after some
            /// ‘Soft-off’ interval that assures a full CPU reset (e.g.no juggling of clocks allowed).
            /// </summary>
            PowerCycleSoft = 5,

            /// <summary>
            /// Power off Hard. System Power removed; only “Power
            // available on [Standby] line” is retained.
            /// </summary>
            PowerOffHard = 6,

            /// <summary>
            /// Hibernate (S4).
            /// </summary>
            Hibernate = 7,

            /// <summary>
            /// Power off-Soft  Off-Soft (system standby). Not dependent on the OS
            // gracefully shutting down e.g. a hardware/lights-out/IPMI shut down to the 
            // low power state.System and device context is maintained until power is 
            //dropped for Power On. Power button pushed for less than 4 seconds.
            /// </summary>
            PowerOffSoft = 8,


            /// <summary>
            /// Power Cycle Hard. Off-Hard and then On after some
            //  ‘Hard-off’ interval (>5 seconds) that assures a full System Hard
            //  Reset (including all RAM) and maybe a power supply.
            /// </summary>
            PowerCycleHard = 9,

            /// <summary>
            /// Master Bus Reset. Only processor and host bus reset (not normally used).
            /// </summary>
            MasterBusReset = 10,

            /// <summary>
            /// Interrupt. System receives diagnostic interrupt (e.g. NMI) 
            /// </summary>
            DiagnosticInterrupt = 11,

            /// <summary>
            /// Power Off-Soft-Graceful. Shutdown Soft-Graceful (CIM-standard power conservation mode).
            //  Prompts the OS to perform prior power off processing. Typically an OS level command
            //  that gracefully shuts down the system
            //  to a low power mode.Advanced capabilities to preemptively 
            //  shutdown applications may be available. System and device context is maintained until 
            //  power is dropped for Power On.
            /// </summary>
            PowerOffSoftGraceful = 12,

            /// <summary>
            /// Power Off Hard-Graceful. Hard-Graceful power off. An OS level command that 
            /// gracefully shuts down the system to DC-Off (no power). Advanced capabilities to 
            /// preemptively shutdown applications may be available. System and device context 
            /// is not maintained and they are set to their power on defaults.
            /// </summary>
            PowerOffHardGraceful,      

            /// <summary>
            /// Master Bus Reset Graceful. Gracefully reset the processor and host bus (not normally used).
            /// </summary>
            MasterBusResetGraceful,

            /// <summary>
            /// Power Cycle Soft-Graceful. Off-Soft-Graceful and then On after some
            /// ‘Soft-off’ interval that assures a full CPU reset (e.g.no juggling of clocks allowed).
            /// </summary>
            PowerCycleSoftGraceful,

            /// <summary>
            /// Power Cycle Hard-Graceful. Off-Hard-Graceful and then On after some
            /// ‘Hard-off’ interval.
            /// </summary>
            PowerCycleHardGraceful
        } ;

        /// <summary>
        /// WSMAN state
        /// </summary>
        public enum WsmanState
        {
            /// <summary>
            /// Together with a non-empty AdminUser setting, makes CreateSession log in with the
            /// admin credentials instead of UserName and Password.
            /// </summary>
            Enabled,
            /// <summary>
            /// Set by EnableKVMInterface when RFB use is requested and the remote port was found
            /// disabled.
            /// </summary>
            RandomRFBSet,
            RandomRFBClear,
            /// <summary>
            /// Value left by ResetSession, so every new instance starts here.
            /// </summary>
            None
        }

        /// <summary>
        /// constructor 
        /// </summary>
        public WsmanConfig()
        {
            // Starts from a clean state with no automation object, no session and state None; a
            // session only exists after CreateSession.
            ResetSession();
            _worker = null;
        }

        /// <summary>
        /// Logs the message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="prefix"></param>
        public void LogMessage(string message, string prefix = "")
        {
            // Progress is reported only while the worker is running, with percent 0 and the text
            // as user state. Reporting happens before the prefix is added, so the UI gets the bare
            // message while the log gets the prefixed one.
            if (_worker != null && _worker.IsBusy)
            {
                _worker.ReportProgress(0, message);
            }
            // Example: message "Done" with prefix "KVMVUE-CSN04" is logged as "KVMVUE-CSN04:
            // Done"; the prefix is also passed as the log entry's code.
            if (prefix != "")
            {
                message = prefix + ": " + message;
            }
            Log.Write(LogLevelEnum.Verbose, prefix, message);
        }

        /// <summary>
        /// Starts the WSMAN session
        /// </summary>
        public void StartWSManSession()
        {
            // The wait cursor stays until EndWSManSession restores it, so the two calls bracket a
            // block of remote work.
            Cursor.Current = Cursors.WaitCursor;
            CreateSession();
        }

        /// <summary>
        /// Ending the WSMAN session
        /// </summary>
        public void EndWSManSession() 
        {
            // Drops the session before restoring the cursor; later remote calls need CreateSession
            // again.
            ResetSession();
            Cursor.Current = Cursors.Default;
        }
      
        /// <summary>
        /// reset the wsman session
        /// </summary>
        public void ResetSession() 
        {
            // Only the references are cleared; the session object is not closed here. State
            // returns to None, so a following CreateSession uses the normal credentials.
            _state = WsmanState.None;
            _wsman = null;
            _session = null;
        }

        /// <summary>
        /// Create the WSMAN session
        /// </summary>
        public void CreateSession()
        {
            // Both objects are built lazily and an existing one is reused, so changed settings or
            // a changed State have no effect until ResetSession clears them.
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-CSN01", "Creating Wsman session");

            if (_wsman == null)
            {
                try
                {
                    // If construction fails, the method returns with both fields still null, and
                    // later calls that use _session fail inside their own try blocks.
                    _wsman = new WSManClass();
                }
                catch (Exception e)
                {
                    LogMessage(Properties.Resources.WINRM_LIB_FAILED, "KVMVUE-CSN02");
                    Log.Write(LogLevelEnum.Error, "KVMVUE-CSN03", string.Format("An exception occurred while creating Wsman session: {0}", e));
                    return;
                }
            }
            if (_session == null)
            {
                IWSManConnectionOptions options = null;
                // Flags start with UTF-8 and are OR-ed together below; only which flags are
                // included matters, not the order of the OR steps.
                int flags = _wsman.SessionFlagUTF8();
                string host = Properties.Settings.Default.Host;
                string username = Properties.Settings.Default.UserName;
                string password = Properties.Settings.Default.Password;
                
                // Admin credentials replace the normal ones only when an AdminUser is configured
                // and State is Enabled, so State must be set before this call for that to happen.
                if ((Properties.Settings.Default.AdminUser != string.Empty) && (_state == WsmanState.Enabled))
                {
                    username = Properties.Settings.Default.AdminUser;
                    password = Properties.Settings.Default.AdminPassword;
                }

                if (Properties.Settings.Default.UseTLS)
                {
                    host = "https://" + host + ":16993/wsman";
                }
                else
                {
                    host = "http://" + host + ":16992/wsman";
                    flags |= _wsman.SessionFlagNoEncryption();
                }   
                // Explicit credentials are attached only for a non-empty user name; otherwise
                // options stays null and no credentials are passed.
                if (username != string.Empty)
                {
                    options = (IWSManConnectionOptions)_wsman.CreateConnectionOptions();
                    options.UserName = username;
                    options.Password = password;
                    flags |= _wsman.SessionFlagCredUsernamePassword();
                }
                // Kerberos is chosen when it is already configured, when no user name is given, or
                // when the name contains a backslash after its first character; otherwise digest
                // is used. The setting is written back as true, so once chosen, Kerberos stays on
                // for later sessions in this run.
                if (Properties.Settings.Default.UseKerberos || username == string.Empty || username.IndexOf('\x5c') > 0)
                {
                    Properties.Settings.Default.UseKerberos = true;
                    flags |= _wsman.SessionFlagUseKerberos();
                    flags |= _wsman.SessionFlagEnableSPNServerPort();
                    LogMessage(Properties.Resources.STATUS_USING_KERBEROS, "KVMVUE-CSN04");
                }
                else
                {
                    flags |= _wsman.SessionFlagUseDigest();
                    LogMessage(Properties.Resources.STATUS_USING_DIGEST, "KVMVUE-CSN05");
                }
                // The session is cast to the interface the rest of the class calls through and
                // stays in _session until ResetSession.
                _session = (IWSManSession)_wsman.CreateSession(host, flags, options);
            }
        }

        /// <summary>
        /// Resolving DNS
        /// </summary>
        public void ResolveDNS()
        {
            // Runs only while the ResolveDNS setting is on. On success Host is replaced by the
            // resolved host name and the flag is cleared, so the lookup happens once. On failure
            // the flag stays set and Host is unchanged, so a later call retries.
            if (Properties.Settings.Default.ResolveDNS)
            {
                try
                {
                    IPHostEntry ihe = Dns.GetHostEntry(Properties.Settings.Default.Host);
                    Properties.Settings.Default.Host = ihe.HostName;
                    Properties.Settings.Default.ResolveDNS = false;
                }
                catch (Exception e)
                {
                    Log.Write(LogLevelEnum.Error, "KVMVUE-DNS01", string.Format("An exception occurred: {0}", e));
                }
            }
        }

        /// <summary>
        /// WSMAN property to get or set the state
        /// </summary>
        public WsmanState State
        {
            get
            {
                return _state;
            }
            // Setting State does not rebuild an existing session; ResetSession and then
            // CreateSession are needed for a credential change to take effect.
            set
            {
                _state = value;
            }
        }

        /// <summary>
        /// WSMAN property to get the session
        /// </summary>
        public IWSManSession Session
        {
            get 
            {
                return _session;
            }
            // Replacing the session here is how CopyTo shares one connection between instances.
            set 
            {
                _session = value;
            }
        }

        /// <summary>
        /// WSMAN property to get the WSMANClass object
        /// </summary>
        public WSManClass Wsman
        {
            get 
            { 
                return _wsman;
            }
            set
            {
                _wsman = value;
            }
        }

        /// <summary>
        /// WSMAN property to get the background worker's object
        /// </summary>
        public BackgroundWorker Worker
        {
            get 
            { 
                return _worker;
            }
            set
            {
                _worker = value;
            }
        }

        /// <summary>
        /// WSMAN property for checking a NULL host
        /// </summary>
        public static bool CanWsman
        {
            get 
            {
                // True only when WS-Management use is enabled and a host is configured; an empty
                // Host gives false.
                return (Properties.Settings.Default.UseWsman && Properties.Settings.Default.Host.Length > 0);
            }    
        }

        /// <summary>
        /// Getting the firmware version
        /// </summary>
        /// <returns></returns>
        public string GetFirmwareVersion() 
        {
            string firmwareVersion = string.Empty;
            Log.Write(LogLevelEnum.Error, "KVMVUE-GFV01", "Getting firmware version");
            try 
            {
                // Reads the software identity instance selected by InstanceID "AMT" and returns
                // its VersionString. Any failure, including a missing session, yields the empty
                // string, which EnableKVMInterface treats as unsupported firmware.
                WsmanItem.Epr epr = new WsmanItem.Epr("CIM_SoftwareIdentity");
                epr.Selectors.Add(KEY_INSTANCE_ID, "AMT");
                WsmanItem properties = new WsmanItem();
                properties.Xml = _session.Get(epr.ToString(), 0);
                firmwareVersion = properties.GetProperty("VersionString");
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, "KVMVUE-GFV02", string.Format("An exception occurred while getting the firmware version: {0}", e));
            }
            return firmwareVersion;
        }

        /// <summary>
        /// Wakes up the system and powers it on if needed
        /// </summary>
        /// <returns></returns>
        public bool SystemWakeUp()
        {
            bool awake = false;
            // Polls up to 5 times and sleeps 10 seconds after each Unknown reading, so the wait
            // lasts at most about 50 seconds before a power-on is tried anyway.
            int attempts = 5;
            PowerState currentPowerState = PowerState.Unknown;
            int s3Pause = Properties.Settings.Default.PowerOnFromS3PausePeriodInSeconds;
            int s4Pause = Properties.Settings.Default.PowerOnFromS4PausePeriodInSeconds;
            int s5Pause = Properties.Settings.Default.PowerOnFromS5PausePeriodInSeconds;
            int currentPowerStatePause = 0;

            Log.Write(LogLevelEnum.Verbose, "KVMVUE-SWU01", "Attempting to wake up the Intel AMT system");

            // Any reading other than Unknown ends the loop, including off or hibernate states;
            // those still go through the power-on branch below, where awake is recalculated.
            while (attempts > 0 && currentPowerState == PowerState.Unknown )
            {
                LogMessage(Properties.Resources.STATUS_ATTEMPTING_TO_WAKE_SYSTEM, "KVMVUE-SWU2");
                attempts--;

                currentPowerState = GetPowerState();
                if (currentPowerState == PowerState.Unknown)
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-SWU03", string.Format("System not awake yet. Pause for {0} seconds...", 10));
                    System.Threading.Thread.Sleep(10 * 1000);
                }
                else
                {
                    LogMessage(Properties.Resources.STATUS_SYSTEM_AWAKE, "KVMVUE-SWU04");
                    awake = true;
                    break;
                }
            }
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-SWU05", string.Format("Current power state: {0}", currentPowerState));
            // PowerOn and SleepLight count as usable, so nothing is changed and awake keeps its
            // true value from the loop. Every other state, including Unknown after all attempts,
            // triggers a power-on request and a wait.
            if (currentPowerState != PowerState.PowerOn && currentPowerState != PowerState.SleepLight)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-SWU06", "Need to power on the system");
                LogMessage(Properties.Resources.STATUS_POWERING_ON_SYSTEM, "KVMVUE-SWU07");
                // The result of ChangePowerState is not used here; WaitForPowerState decides
                // success by polling until the system reports PowerOn or its timeout passes.
                ChangePowerState(PowerState.PowerOn);
                awake = WaitForPowerState(PowerState.PowerOn);
                if (awake)
                {
                    LogMessage(Properties.Resources.STATUS_SYSTEM_IS_POWERED_ON, "KVMVUE-SWU08");
                    // The extra pause depends on the state seen before power-on: SleepDeep uses
                    // the S3 setting, Hibernate the S4 setting and PowerOffSoft the S5 setting,
                    // while any other state leaves the pause at 0. Example: Hibernate with an S4
                    // setting of 30 pauses 30 seconds.
                    if (currentPowerState == PowerState.SleepDeep)
                    {
                        currentPowerStatePause = s3Pause;
                    }
                    else if (currentPowerState == PowerState.Hibernate)
                    {
                        currentPowerStatePause = s4Pause;
                    }
                    else if (currentPowerState == PowerState.PowerOffSoft)
                    {
                        currentPowerStatePause = s5Pause;
                    }

                    // Pauses longer than 5 seconds are also shown to the user through LogMessage;
                    // shorter ones go only to the verbose log.
                    if (currentPowerStatePause > 5)
                    {
                        LogMessage(string.Format(Properties.Resources.STATUS_PAUSING_N_SECONDS, currentPowerStatePause), "KVMVUE-SWU09");
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-SWU10", string.Format("Pausing for {0} seconds", currentPowerStatePause));
                    }
                    // Blocks the calling thread for the chosen pause; with 0 it returns at once.
                    System.Threading.Thread.Sleep(currentPowerStatePause * 1000);
                }
                else
                {
                    LogMessage(Properties.Resources.STATUS_POWERING_ON_SYSTEM_FAILED, "KVMVUE-SWU11");
                }
             }
             return awake;    
     }

        /// <summary>
        /// Waits until the system reaches the target power state
        /// </summary>
        /// <param name="targetPowerState"></param>
        /// <returns></returns>
        private bool WaitForPowerState(PowerState targetPowerState)
        {
            bool waitForPowerState = false;
            PowerState powerState = PowerState.Unknown;
            int tempPowerState = 0;
            // Both periods come from settings. Each loop pass first pauses and then polls once,
            // and polling stops once the elapsed time passes the timeout.
            int powerStateCheckPausePeriodPerAttemptInSeconds = Properties.Settings.Default.PowerStateCheckPausePeriodPerAttemptInSeconds;
            int powerStateCheckPausePeriodPerAttemptInMilliSeconds = powerStateCheckPausePeriodPerAttemptInSeconds * 1000;
            int powerStateCheckTimeOutPeriodInSeconds = Properties.Settings.Default.PowerStateCheckTimeoutPeriodInSeconds;
            TimeSpan powerStateCheckTimeOutPeriodSpan = TimeSpan.FromSeconds(powerStateCheckTimeOutPeriodInSeconds);

            Log.Write(LogLevelEnum.Verbose, "KVMVUE-WPS01", string.Format("Power state: {0}", targetPowerState));
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-WPS02", string.Format("MAx polling time periods in seconds: {0}", powerStateCheckTimeOutPeriodInSeconds));

            try
            {
                WsmanItem properties = new WsmanItem();
                // The power state is read from the CIM_AssociatedPowerManagementService
                // association whose UserOfService selector is the managed computer-system
                // reference; GetPowerState builds the same reference.
                WsmanItem.Epr computerSystemRef = new WsmanItem.Epr("CIM_ComputerSystem");
                WsmanItem.Epr apmse = new WsmanItem.Epr("CIM_AssociatedPowerManagementService");
                computerSystemRef.Selectors.Add("Name", "ManagedSystem");
                apmse.Selectors.Add("UserOfService", computerSystemRef.ToString());
                DateTime startTime = DateTime.Now;
                // A do-while loop, so at least one pause and one poll happen even with a zero
                // timeout. Example: a 5 s pause and a 30 s timeout give about six polls, the last
                // one after roughly 30 seconds, before false is returned.
                do
                {
                    Log.Write(LogLevelEnum.Verbose, "EXECUT-WPS03", string.Format("Pausing for seconds: {0}", powerStateCheckPausePeriodPerAttemptInSeconds));
                    // The event is never set, so WaitOne always runs for the full period and acts
                    // as a pause.
                    new ManualResetEvent(false).WaitOne(powerStateCheckPausePeriodPerAttemptInMilliSeconds);
                    // Errors from a single poll are logged and the loop continues, so a controller
                    // that is briefly unreachable during a power change does not end the wait.
                    try
                    {
                        properties.Xml = _session.Get(apmse.ToString(), 0);
                        tempPowerState = 0;
                        // A missing or non-numeric PowerState leaves 0, which maps to Unknown.
                        // Enum.ToObject also accepts numbers outside the enum, and those simply
                        // never match the target.
                        int.TryParse(properties.GetProperty("PowerState"), out tempPowerState);
                        powerState = (PowerState)Enum.ToObject(typeof(PowerState), tempPowerState);
                        if (powerState == targetPowerState)
                        {
                            Log.Write(LogLevelEnum.Verbose, "KVMVUE-WPS04", string.Format("Current power state: {0}", targetPowerState));
                            waitForPowerState = true;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Write(LogLevelEnum.Error, "KVMVUE-WPS05", string.Format("An exception occurred in getting the power state: {0}", e));
                    }
                }
                while (DateTime.Now - startTime <= powerStateCheckTimeOutPeriodSpan);
                // Reaching here without a match means the timeout passed; the method returns false
                // rather than throwing.
                if (!waitForPowerState)
                {
                    Log.Write(LogLevelEnum.Error, "KVMVUE-WPS06", string.Format("Exceeded max polling time period of {0} seconds; system failed to transition to the [{1}] state in a timely fashion: returning false", 
                                                                                powerStateCheckTimeOutPeriodInSeconds, targetPowerState));
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, "KVMVUE-WPS07", string.Format("An exception occurred for power state wait: {0}", e));
            }
            return waitForPowerState;
        }

        /// <summary>
        /// Returns the prevailing power state
        /// </summary>
        /// <returns></returns>
        public PowerState GetPowerState()
        {
            PowerState powerState = PowerState.Unknown;
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-GPS01", "Getting power state");

            try 
            {
                WsmanItem properties = new WsmanItem();
                WsmanItem.Epr computerSystemRef = new WsmanItem.Epr("CIM_ComputerSystem");
                WsmanItem.Epr apmse = new WsmanItem.Epr("CIM_AssociatedPowerManagementService");
                computerSystemRef.Selectors.Add("Name", "ManagedSystem");
                apmse.Selectors.Add("UserOfService", computerSystemRef.ToString());
                // Any failure, including a missing session, is caught and reported as Unknown, so
                // callers cannot tell an unreachable controller from an unknown state.
                properties.Xml = _session.Get(apmse.ToString(), 0);
                int tempPowerState = 0;
                // Same parsing as WaitForPowerState: text that does not parse gives 0, which is
                // Unknown.
                int.TryParse(properties.GetProperty("PowerState"), out tempPowerState);
                powerState = (PowerState)Enum.ToObject(typeof(PowerState), tempPowerState);
                           
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, "KVMVUE-GPS02", string.Format("An exception occurred for getting the power state: {0}", e.Message));
            }
            return powerState;
        }

        /// <summary>
        /// Changes the power state
        /// </summary>
        /// <param name="powerState"></param>
        /// <returns></returns>
        public bool ChangePowerState(PowerState powerState)
        {
            bool changePowerState = true;
            // GetPowerState is called here only for logging, which adds a remote round trip before
            // each change.
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-CPS01", string.Format("Current power state : {0}", GetPowerState()));
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-CPS01", string.Format("Requested power state : {0}", powerState));
            try
            {
                // Invokes RequestPowerStateChange on the power-management service with the numeric
                // PowerState value and a reference to the managed computer system. Example:
                // PowerState.PowerOn is sent as "2".
                string method = "RequestPowerStateChange";
                string Uri = "http://schemas.dmtf.org/wbem/wscim/1/cim-schema/2/CIM_PowerManagementService";
                WsmanItem properties = WsmanItem.CreateMethodInput(method, Uri);
                WsmanItem.Epr computerSystemRef = new WsmanItem.Epr("CIM_ComputerSystem");
                computerSystemRef.Selectors.Add("Name", "ManagedSystem");
                properties.SetProperty("PowerState", ((int)powerState).ToString());
                properties.SetProperty("ManagedElement", computerSystemRef);
                // Success means only that Invoke did not throw; the ReturnValue in the response is
                // not examined, and callers such as SystemWakeUp confirm the result by polling
                // instead.
                properties.Xml = _session.Invoke(method, Uri, properties.Xml, 0);
            }
            catch (Exception e)
            {
                changePowerState = false;
                Log.Write(LogLevelEnum.Error, "KVMVUE-CPS02", string.Format("An exception occurred for changing the power state: {0}", e));
            }
            return changePowerState;
        }

        /// <summary>
        /// Uses WMI to change the power state for a specified user 
        /// </summary>
        /// <param name="networkAddress"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="powerState"></param>
        /// <returns></returns>
        public static bool PowerStateChange(string networkAddress, string username, string password, string powerState)
        {
            bool returnValue = false;
            uint returnCode = 0;
            ManagementScope ms = null;
            ConnectionOptions co = new ConnectionOptions();
            ObjectQuery objectQuery = null;
            ManagementObjectSearcher searcher = null;

            Log.Write(LogLevelEnum.Verbose, "KVMVUE-PCS01", string.Format("Change power state: {0}", powerState));

            try
            {
                // EnablePrivileges is set so that privileges needed by methods such as Shutdown
                // and Reboot can be used; the supplied Windows credentials are used for the
                // connection.
                co.EnablePrivileges = true;
                co.Username = username;
                co.Password = password;

                // Example: networkAddress "pc1" gives the scope path \\pc1\ROOT\CIMV2.
                ms = new ManagementScope("\\\\" + networkAddress + "\\ROOT\\CIMV2", co);
                ms.Connect();

                objectQuery = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
                searcher = new ManagementObjectSearcher(ms, objectQuery);
                // powerState is a WMI method name such as "Shutdown" or "Reboot", called with no
                // arguments on every operating-system instance found. The result is true if any
                // call returns 0, and it stays false when the query finds nothing or an exception
                // occurs.
                foreach (ManagementObject mgmtObject in searcher.Get())
                {
                    // The method's return value is unboxed as uint, and only a return code of 0
                    // counts as success.
                    returnCode = (uint)mgmtObject.InvokeMethod(powerState, new object[] { });
                    if (returnCode == 0)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.Error, "KVMVUE-PSC02", "Failed to change the power state");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Error, "KVMVUE-PSC03", string.Format("An exception occurred while changing the power state: {0}", e));
            }
            Log.Write(LogLevelEnum.Error, "KVMVUE-PSC04", "Successfully changed power state");
            return returnValue;
        }

        /// <summary>
        /// Performs a graceful shutdown on the target machine; via WMI
        /// </summary>
        /// <returns></returns>
        public bool GracefulShutdown(uint lpTimeout)
        {
            bool shutdown = false;
            // The state is read once at the start; the branches below act on this snapshot, not on
            // the state after any power-on.
            PowerState powerState = GetPowerState();

            Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD01", string.Format("Shutdown with power state: {0}", powerState));

            // A system in SleepDeep is first powered on and given the S3 pause so the operating
            // system can take the WMI call; it is then handled like a running system below. The
            // results of the power-on and the wait are not checked.
            if (powerState == PowerState.SleepDeep)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD02", "Special handling when power state is sleep deep (S3)");
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD03", string.Format("Changing power state: {0}", PowerState.PowerOn));
                ChangePowerState(PowerState.PowerOn);
                WaitForPowerState(PowerState.PowerOn);
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD04", string.Format("Pause for seconds: {0}", Properties.Settings.Default.PowerOnFromS3PausePeriodInSeconds));
                new ManualResetEvent(false).WaitOne(Properties.Settings.Default.PowerOnFromS3PausePeriodInSeconds * 1000);
            }

            // Running or sleeping systems get a graceful OS shutdown through WMI, using the
            // Windows credentials from settings.
            if (powerState == PowerState.PowerOn ||
                powerState == PowerState.SleepLight ||
                powerState == PowerState.SleepDeep)
            {   
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD05", "Handling case where power state is power on (S0), sleep light (S0), or was sleep deep (S3)");
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD06", "Executing a graceful OS shutdown via WMI");
                bool powerStateChange  = PowerStateChange(Properties.Settings.Default.Host,
                                                          Properties.Settings.Default.WinUsername,
                                                          Properties.Settings.Default.WinPassword,
                                                          "Shutdown");
                if (!powerStateChange)
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD07", "Graceful shutdown failed; resort to hard shutdown");
                }
                else
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD08", "Graceful shutdown succeeded");
                    shutdown = true;
                }
            }
            else if (powerState == PowerState.PowerOffSoft)
            {
                // PowerOffSoft counts as already done and returns true without any remote action.
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GSD09", "Already powered off, so no shutdown will be attempted");
                shutdown = true;
            }
            // When a wireless link is present, control of the link is handed to ME with the
            // caller's timeout before any hard power-off, whether or not the graceful call worked.
            if (Properties.Settings.Default.WirelessLinkAvailable)
            {
                SetLinkPreference(LinkPreference.ME, lpTimeout);
            }
            // Every case without success, including Unknown, Hibernate or a failed WMI shutdown,
            // falls back to a soft power-off through the controller, and the method still returns
            // false then.
            if (!shutdown)
            {
                ChangePowerState(PowerState.PowerOffSoft);
            }
            return shutdown;
        }

        /// <summary>
        /// Performs a graceful reboot on the target machine; via WMI
        /// </summary>
        /// <returns></returns>
        public bool GracefulReboot(uint lpTimeOut)
        {
            bool reboot              = false;
            // gracefulState starts as Unknown, which here means no controller power action is
            // needed; the branches below replace it when one is.
            PowerState currentState  = GetPowerState(); 
            PowerState gracefulState = PowerState.Unknown;

            Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB01", string.Format("Reboot with current power state: {0}", currentState));

            // As in GracefulShutdown, SleepDeep is powered on and paused first, then handled like
            // a running system; the power-on results are not checked.
            if (currentState == PowerState.SleepDeep)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB02", "Special handling when power state is sleep deep (S3)");
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB03", string.Format("Changing power state to: {0}", PowerState.PowerOn));
                ChangePowerState(PowerState.PowerOn);
                WaitForPowerState(PowerState.PowerOn);
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB04", string.Format("Pausing for {0} seconds", Properties.Settings.Default.PowerOnFromS3PausePeriodInSeconds));
                new ManualResetEvent(false).WaitOne(Properties.Settings.Default.PowerOnFromS3PausePeriodInSeconds * 1000);
            }

            if (currentState == PowerState.PowerOn ||
                currentState == PowerState.SleepLight ||
                currentState == PowerState.SleepDeep)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB05", "Handling case where power state is power on (S0), sleep light (S0), or was sleep deep (S3)");
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB06", "Executing a graceful OS reboot via WMI");
                bool powerStateChange = PowerStateChange(Properties.Settings.Default.Host,
                                                         Properties.Settings.Default.WinUsername,
                                                         Properties.Settings.Default.WinPassword,
                                                         "Reboot");
                if (!powerStateChange)
                {
                    Log.Write(LogLevelEnum.Error, "KVMVUE-GRB07", string.Format("Graceful reboot failed; reset to: {0}", PowerState.MasterBusReset));
                    // A failed WMI reboot falls back to a MasterBusReset request through the
                    // controller.
                    gracefulState = PowerState.MasterBusReset;
                }
                else
                {
                    Log.Write(LogLevelEnum.Error, "KVMVUE-GRB08", "Graceful reboot succeeded");
                    reboot = true;
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Error, "KVMVUE-GRB09", "Handling case where power state is hibernate (S4) or off (S5) and need to execute a power on");
                // Every other state, including Unknown, gets a plain power-on instead of a reboot.
                gracefulState = PowerState.PowerOn;
            }
            if (Properties.Settings.Default.WirelessLinkAvailable)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB10", "Giving control of the wireless link to ME");
                SetLinkPreference(LinkPreference.ME, lpTimeOut);
            }
            // The chosen controller action is sent only when no graceful reboot happened; the
            // returned value still reports only the WMI result.
            if (!reboot && gracefulState != PowerState.Unknown)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB11", string.Format("Changing power state to: {0}", gracefulState));
                ChangePowerState(gracefulState);
            }
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-GRB12", string.Format("Result: {0}", reboot));
            return reboot;
        }

        /// <summary>
        /// Power on
        /// </summary>
        public void PowerOn()
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-PON01", "Power On");
            PowerState powerState = GetPowerState();
            // A system that is already on or in SleepLight is left alone; every other state,
            // Unknown included, gets a power-on request whose result is not checked.
            if (powerState != PowerState.PowerOn && powerState != PowerState.SleepLight)
            {
                ChangePowerState(PowerState.PowerOn);
            }
        }

        /// <summary>
        /// Shutdown the OS
        /// </summary>
        public void ShutdownOS()
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-SOS01", "Shutdown OS");
            // Uses the shutdown-specific link-preference timeout from settings.
            GracefulShutdown(Properties.Settings.Default.LPTimeoutShutdown);
        }

        /// <summary>
        /// Powers the system on if it is at S3.
        /// </summary>
        /// <returns></returns>
        private bool PowerOnSystemIfS3()
        {
            // Starts true, so any state other than SleepDeep returns true without action.
            bool success = true;
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-POI01", "Power on system if s3");
            PowerState powerState = GetPowerState();
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-POI02", string.Format("Current power state: {0}", powerState));
            if (powerState == PowerState.SleepDeep)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-POI03", string.Format("Changing power state to: {0}", PowerState.PowerOn));
                // The wait runs only if the request did not throw, and the extra S3 pause only if
                // the system reached PowerOn. A false result makes the boot-option methods stop
                // before they change boot settings.
                success = ChangePowerState(PowerState.PowerOn);
                if (success)
                {
                    success = WaitForPowerState(PowerState.PowerOn);
                    if (success)
                    {
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-POI04", string.Format("Pausing for {0} seconds: ", Properties.Settings.Default.PowerOnIfS3ExtraPausePeriodInSeconds));
                        new ManualResetEvent(false).WaitOne(Properties.Settings.Default.PowerOnIfS3ExtraPausePeriodInSeconds * 1000);
                    }
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-POI5", "No need to change the power state");
            }
            return success;
        }

        /// <summary>
        /// Reboot to OS
        /// </summary>
        public void RebootToOS()
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTO01", "Reboot to OS");
            // Graceful reboot with the reboot-to-OS link-preference timeout; no boot settings are
            // changed first.
            GracefulReboot(Properties.Settings.Default.LPTimeoutRebootToOS);
        }

        /// <summary>
        /// Rebooting to BIOS
        /// </summary>
        public void RebootToBIOS()
        {
           Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTB01", "Reboot to BIOS");

           try
           {   
                // ChangeBootOrder is first invoked with no Source, and only a ReturnValue of "0"
                // lets the sequence continue to the S3 check and the boot settings.
                WsmanItem properties = WsmanItem.CreateMethodInput("ChangeBootOrder", "CIM_BootConfigSetting");
                WsmanItem output = new WsmanItem();
                output.Xml = _session.Invoke(properties.Name, properties.ResourceUri, properties.Xml, 0);
                if (output.GetProperty(RETURN_VALUE) != "0")
                {
                    LogMessage(Properties.Resources.REBOOT_BIOS_ERROR, "KVMVUE-RTB02");
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTB03", string.Format("Call change boot order: {0}", output.ToString()));
                }
                else if (!PowerOnSystemIfS3())
                {
                     Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTB04", "Attempt to power on the system failed");
                     LogMessage(Properties.Resources.REBOOT_BIOS_ERROR, "KVMVUE-RTB05");
                }
                else
                {
                    //SetOneTimeBootSettings
                    WsmanItem value = new WsmanItem();
                    // Read-modify-write of the boot-settings instance: the current values are
                    // fetched, only the listed properties are changed and the whole document is
                    // put back, so other properties keep their values.
                    WsmanItem.Epr bootSettingDataRef = new WsmanItem.Epr("AMT_BootSettingData");
                    bootSettingDataRef.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_SETTING_DATA);
                    value.Xml = _session.Get(bootSettingDataRef.ToString(), 0);
                    // BIOSSetup is true with SOL and IDE-R off; this is stored before the reboot
                    // below so that it is in place for the next boot.
                    value.SetProperty(BOOTSETTING_BIOSSETUP, "true");
                    value.SetProperty(BOOTSETTING_USESOL, "false");
                    value.SetProperty(BOOTSETTING_USEIDER, "false");
                    value.SetProperty(BOOTSETTING_BOOTMEDIAINDEX, "0");
                    value.SetProperty(BOOTSETTING_USEPASSWORDBYPASS, "false");
                    value.Xml = _session.Put(bootSettingDataRef.ToString(), value.Xml, 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTB06", string.Format("AMT Boot settings data: {0}", value.ToString()));

                    //SetBootConfigRoleBIOSSetup
                    WsmanItem call = WsmanItem.CreateMethodInput("SetBootConfigRole", "CIM_BootService");
                    WsmanItem response = new WsmanItem();
                    // SetBootConfigRole binds the boot configuration instance with the Role value
                    // IS_NEXT_SINGLE_USE, and only a "0" return leads to the reboot.
                    WsmanItem.Epr configRef = new WsmanItem.Epr("CIM_BootConfigSetting");
                    configRef.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_CONFIG_SETTING);
                    call.SetProperty("BootConfigSetting", configRef);
                    call.SetProperty("Role", IS_NEXT_SINGLE_USE);
                    response.Xml = _session.Invoke(call.Name, call.ResourceUri, call.Xml, 0);
                    if (response.GetProperty(RETURN_VALUE) != "0")
                    {
                        LogMessage(Properties.Resources.REBOOT_BIOS_ERROR, "KVMVUE-RTB07");
                    }
                    else
                    {
                        // The reboot is the last step, so the boot settings above are stored
                        // before it starts; it uses the BIOS-specific link-preference timeout.
                        GracefulReboot(Properties.Settings.Default.LPTimeoutRebootToBIOS);
                    }
                }
            }
            catch (Exception e)
            {
                LogMessage(Properties.Resources.REBOOT_BIOS_ERROR, "KVMVUE-RTB08");
                Log.Write(LogLevelEnum.Error, "KVMVUE-RTB09", string.Format("An exception occurred while rebooting to BIOS: {0}", e));
            }
            Log.Write(LogLevelEnum.Error, "KVMVUE-RTB11", "Successfully rebooted to BIOS");
            
        }

        /// <summary>
        /// Rebooting to diagnostics
        /// </summary>
        public void RebootToDiagnostics()
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTD01", "Reboot To Diagnostics");
            
            try
            {
                // Same opening check as RebootToBIOS: ChangeBootOrder with no Source must return
                // "0".
                WsmanItem properties = WsmanItem.CreateMethodInput("ChangeBootOrder", "CIM_BootConfigSetting");
                WsmanItem output = new WsmanItem();
                output.Xml = _session.Invoke(properties.Name, properties.ResourceUri, properties.Xml, 0);

                if (output.GetProperty(RETURN_VALUE) != "0")
                {
                    LogMessage(Properties.Resources.REBOOT_DIAGNOSTICS_ERROR, "KVMVUE-RTD02");
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTD03", string.Format("Change Boot order: {0}", output.ToString()));
                }
                else if (!PowerOnSystemIfS3())
                {
                    LogMessage(Properties.Resources.REBOOT_DIAGNOSTICS_ERROR, "KVMVUE-RTD03");
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTD04", "Attempt to power on the system failed");
                }
                else
                {
                    // A second ChangeBootOrder call, this time with Source set to the diagnostic
                    // boot source reference; its result gates the boot-settings step.
                    properties = WsmanItem.CreateMethodInput("ChangeBootOrder", "CIM_BootConfigSetting");
                    output = new WsmanItem();
                    WsmanItem.Epr bootsrcstngRef = new WsmanItem.Epr("CIM_BootSourceSetting");
                    bootsrcstngRef.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_DIAGNOSTIC);
                    properties.SetProperty("Source", bootsrcstngRef);
                    output.Xml = _session.Invoke(properties.Name, properties.ResourceUri, properties.Xml, 0);
                    if (output.GetProperty(RETURN_VALUE) != "0")
                    {
                        LogMessage(Properties.Resources.REBOOT_DIAGNOSTICS_ERROR, "KVMVUE-RTD05");
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTD06", string.Format("Diagnostic boot source: {0}", output.ToString()));
                    }
                    else
                    {
                        //SetOneTimeBootSettings
                        WsmanItem value = new WsmanItem();
                        WsmanItem.Epr booSettingStngRef = new WsmanItem.Epr("AMT_BootSettingData");
                        booSettingStngRef.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_SETTING_DATA);
                        value.Xml = _session.Get(booSettingStngRef.ToString(), 0);
                        // Unlike RebootToBIOS, BIOSSetup stays false here, so the boot source set
                        // above is what the settings leave in place.
                        value.SetProperty(BOOTSETTING_BIOSSETUP, "false");
                        value.SetProperty(BOOTSETTING_USESOL, "false");
                        value.SetProperty(BOOTSETTING_USEIDER, "false");
                        value.SetProperty(BOOTSETTING_BOOTMEDIAINDEX, "0");
                        value.SetProperty(BOOTSETTING_USEPASSWORDBYPASS, "false");
                        value.Xml = _session.Put(booSettingStngRef.ToString(), value.Xml, 0);
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-RTD07", string.Format("AMT Boot settings data: {0}", value.ToString()));

                        //SetBootConfigRole
                        WsmanItem call = WsmanItem.CreateMethodInput("SetBootConfigRole", "CIM_BootService");
                        WsmanItem response = new WsmanItem();
                        WsmanItem.Epr bootconfigRef = new WsmanItem.Epr("CIM_BootConfigSetting");
                        bootconfigRef.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_CONFIG_SETTING);
                        call.SetProperty("BootConfigSetting", bootconfigRef);
                        call.SetProperty("Role", IS_NEXT_SINGLE_USE);
                        response.Xml = _session.Invoke(call.Name, call.ResourceUri, call.Xml, 0);
                        if (response.GetProperty(RETURN_VALUE) != "0")
                        {
                            LogMessage(Properties.Resources.REBOOT_DIAGNOSTICS_ERROR, "KVMVUE-RTD08");
                        }
                        else
                        {
                            // Reboot with the diagnostics-specific link-preference timeout once
                            // the boot role is set.
                            GracefulReboot(Properties.Settings.Default.LPTimeoutRebootToDiagnostics);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogMessage(Properties.Resources.REBOOT_DIAGNOSTICS_ERROR, "KVMVUE-RTD09");
                Log.Write(LogLevelEnum.Error, "KVMVUE-RTD10", string.Format("An exception occurred while rebooting to Diagnostics: {0}", e));
            }
            Log.Write(LogLevelEnum.Error, "KVMVUE-RTD11", "Successfully rebooted to Diagnostics");
            
        }

        /// <summary>
        /// Rebooting with the IDE-R
        /// </summary>
        /// <param name="index"></param>
        public void RebootWithIDER(string index)
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-RWI01", string.Format("Reboot with IDE-R with index: {0}", index));

            try
            {
                // Same opening ChangeBootOrder check and S3 power-on as the other boot-option
                // methods.
                WsmanItem properties = WsmanItem.CreateMethodInput("ChangeBootOrder", "CIM_BootConfigSetting");
                WsmanItem output = new WsmanItem();
                output.Xml = _session.Invoke(properties.Name, properties.ResourceUri, properties.Xml, 0);
                
                if (output.GetProperty(RETURN_VALUE) != "0")
                {
                    LogMessage(Properties.Resources.IDER_ERROR, "KVMVUE-RWI02");
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RWI03", string.Format("Change Boot order: {0}", output.ToString()));
                }
                else if (!PowerOnSystemIfS3())
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RWI04", "Attempt to power on the system failed");
                    LogMessage(Properties.Resources.IDER_ERROR, "KVMVUE-RWI05");
                }
                else
                {
                    WsmanItem value = new WsmanItem();
                    WsmanItem.Epr bootsetdata = new WsmanItem.Epr("AMT_BootSettingData");
                    bootsetdata.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_SETTING_DATA);
                    value.Xml = _session.Get(bootsetdata.ToString(), 0);
                    value.SetProperty(BOOTSETTING_BIOSSETUP, "false");
                    value.SetProperty(BOOTSETTING_USESOL, "false");
                    // UseIDER is turned on and index is written unchanged as IDERBootDevice; it is
                    // not checked here, so the caller must pass a value the controller accepts.
                    value.SetProperty(BOOTSETTING_USEIDER, "true");
                    value.SetProperty(BOOTSETTING_IDERBOOTDEVICE, index);
                    value.SetProperty(BOOTSETTING_BOOTMEDIAINDEX, "0");
                    value.SetProperty(BOOTSETTING_USEPASSWORDBYPASS, "false");
                    value.Xml = _session.Put(bootsetdata.ToString(), value.Xml, 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-RWI06", string.Format("AMT Boot settings data: {0}", value.ToString()));
                    
                    WsmanItem call = WsmanItem.CreateMethodInput("SetBootConfigRole", "CIM_BootService");
                    WsmanItem response = new WsmanItem();
                    WsmanItem.Epr configref = new WsmanItem.Epr("CIM_BootConfigSetting");
                    configref.Selectors.Add(KEY_INSTANCE_ID, ID_BOOT_CONFIG_SETTING);
                    call.SetProperty("BootConfigSetting", configref);
                    call.SetProperty("Role", IS_NEXT_SINGLE_USE);
                    response.Xml = _session.Invoke(call.Name, call.ResourceUri, call.Xml, 0);
                    if (response.GetProperty(RETURN_VALUE) != "0")
                    {
                        LogMessage(Properties.Resources.IDER_ERROR, "KVMVUE-RWI07");
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-RWI08", string.Format("Failed to open IDE-R session: {0}", response.ToString()));
                    }
                    else
                    {
                        // Reboot with the IDE-R link-preference timeout once the settings are
                        // stored.
                        GracefulReboot(Properties.Settings.Default.LPTimeoutRebootWithIDER);
                    }
                }
            }
            catch (Exception e)
            {
                LogMessage(Properties.Resources.IDER_ERROR, "KVMVUE-RWI09");
                Log.Write(LogLevelEnum.Error, "KVMVUE-RWI10", string.Format("An exception occurred while rebooting with IDE-R: {0}", e));
            }
            Log.Write(LogLevelEnum.Error, "KVMVUE-RWI11", "Successfully rebooted with IDE-R");
        }

        /// <summary>
        /// Disabling the RFB
        /// </summary>
        public void DisableRFB()
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-DRF01", "Checking 5900 port");
            try
            {
                // Reads the KVM redirection setting data, clears Is5900PortEnabled and writes the
                // whole document back to the same resource URI.
                WsmanItem properties = GetKVMCaps();
                properties.SetProperty("Is5900PortEnabled", "false");
                _session.Put(properties.ResourceUri, properties.Xml, 0);
            }
            catch
            {
                // On failure the session's error text is sent to the progress handler while the
                // worker runs.
                if (_worker.IsBusy)
                {
                    _worker.ReportProgress(0, Session.Error);
                }
            }
        }

        /// <summary>
        /// Enabling the KVM interface
        /// </summary>
        /// <param name="maxNumberOfAttempts"></param>
        /// <param name="currentAttempt"></param>
        public void EnableKVMInterface(int maxNumberOfAttempts, int currentAttempt)
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI01", "Enable KVM");
            LogMessage(Properties.Resources.STATUS_ATTEMPTING_TO_ENABLE_KVM, "KVMVUE-EKV02");

            try
            {
                // The outcome is reported through Environment.ExitCode, which EnableKVM resets to
                // 0 before each attempt. Any failure sets it to 1, and a dialog appears only when
                // currentAttempt equals maxNumberOfAttempts.
                string firmwareVersion = GetFirmwareVersion();
                // An empty version (GetFirmwareVersion failed) or one below MIN_FIRMWARE_VERSION
                // counts as unsupported. Example: "5.2" compares below "6.0" and fails, while
                // "6.0.1" compares above it and passes. A string System.Version cannot parse
                // throws and goes to the catch below as a connection failure.
                if (string.IsNullOrEmpty(firmwareVersion) || new Version(firmwareVersion).CompareTo(new Version(MIN_FIRMWARE_VERSION)) < 0)
                {
                    Environment.ExitCode = 1;
                    if (currentAttempt == maxNumberOfAttempts)
                    {
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI03", string.Format("Reached max number of attempts to make a KVM connection: {0}", maxNumberOfAttempts));
                        PostKVMUnsupported();
                        return;
                    }
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI04", Properties.Resources.KVM_UNSUPPORTED);
                    return;
                }

                if (!string.IsNullOrEmpty(firmwareVersion))
                {
                    LogMessage(String.Format(Properties.Resources.STATUS_AMT_VERSION, firmwareVersion), "KVMVUE-EKI05");
                }

                Properties.Settings settings = Properties.Settings.Default;
                WsmanItem properties = new WsmanItem();
                WsmanItem call = new WsmanItem();
                WsmanItem response = new WsmanItem();
                // The redirection service is read first. If its EnabledState differs from the
                // required value, a RequestStateChange is sent and the service is read again, so
                // the checks below see the new state.
                properties.Xml = _session.Get(WsmanItem.Namespaces.LookupNamespace("AMT_RedirectionService"), 0);

                if (properties.GetProperty("EnabledState") != "32771")
                {
                    call = WsmanItem.CreateMethodInput("RequestStateChange", "AMT_RedirectionService");
                    call.SetProperty("RequestedState", "32771");
                    response.Xml = _session.Invoke(call.Name, call.ResourceUri, call.Xml, 0);
                    properties.Xml = _session.Get(WsmanItem.Namespaces.LookupNamespace("AMT_RedirectionService"), 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI06", string.Format("New state information: {0}", properties.ToString()));
                }
                // A disabled listener is switched on by writing the whole re-read document back
                // with ListenerEnabled set to true.
                if (properties.GetProperty("ListenerEnabled") == "false")
                {
                    properties.SetProperty("ListenerEnabled", "true");
                    if (properties.GetProperty("EnabledState") != "32771")
                    {
                        LogMessage(Properties.Resources.IDER_DISABLED, "KVMVUE-EKI6");
                    }
                    else
                    {
                        LogMessage(Properties.Resources.LISTENER_ENABLED, "KVMVUE-EKI7");
                    }
                    response.Xml = _session.Put(properties.ResourceUri, properties.Xml, 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI07", string.Format("Enable the KVM listner: {0}", response.ToString()));
                }
                // From here on, properties holds the KVM redirection setting data, and all changes
                // made below go out in one Put near the end.
                properties.Xml = _session.Get(WsmanItem.Namespaces.LookupNamespace("IPS_KVMRedirectionSettingData"), 0);
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI08", string.Format("IPS_KVM redirection settings data: {0}", properties.ToString()));

                // If the setting data reports EnabledByMEBx as false, the thrown exception ends
                // this attempt through the catch, which counts it as a failure.
                if (properties.GetProperty("EnabledByMEBx").Equals("false"))
                {
                    throw new ApplicationException(Properties.Resources.KVM_DISABLED);
                }
                // Optional step: the KVM redirection SAP is read for logging, then asked to change
                // to RequestedState "2"; its response is only logged.
                if (settings.EnableRedirection)
                {
                    LogMessage(Properties.Resources.STATUS_ENABLING_SAP, "KVMVUE-EKI10");
                    response.Xml = _session.Get(WsmanItem.Namespaces.LookupNamespace("CIM_KVMRedirectionSAP"), 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI11", string.Format("CIM_KVM redirection SAP: {0}", response.ToString()));
                    call = WsmanItem.CreateMethodInput("RequestStateChange", "CIM_KVMRedirectionSAP");
                    call.SetProperty("RequestedState", "2");
                    response.Xml = _session.Invoke(call.Name, call.ResourceUri, call.Xml, 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI12", string.Format("Data: {0}", response.ToString()));
                }
                // Screen and timeout come straight from settings and are written together with the
                // other KVM settings in the Put below.
                properties.SetProperty("DefaultScreen", settings.DefaultScreen.ToString());
                properties.SetProperty("SessionTimeout", settings.SessionTimeout.ToString());
             
                // With RFB in use, the port is enabled and the RFB password is sent, and if the
                // port had been off, State becomes RandomRFBSet. RandomRFB makes
                // KVMSettings.GenerateRFB produce a fresh password, which is also stored in
                // settings.
                if (Properties.Settings.Default.UseRFB)
                {
                    if (properties.GetProperty("Is5900PortEnabled").Equals("false"))
                    {
                        _state = WsmanState.RandomRFBSet;
                    }
                    if (settings.RandomRFB)
                    {
                        settings.RFBPassword = KVMSettings.GenerateRFB();
                    }
                    properties.SetProperty("Is5900PortEnabled", "true");
                    properties.SetProperty("RFBPassword", settings.RFBPassword);
                }
                else
                {
                    properties.SetProperty("Is5900PortEnabled", "false");
                }
                // A warning is shown when the remote side has opt-in on but settings ask for it
                // off; the settings value then overwrites the remote one.
                if (properties.GetProperty("OptInPolicy").Equals("true") && !settings.OptInPolicy)
                {
                    LogMessage(Properties.Resources.OPT_IN_WARNING, "KVMVUE-EKI13");
                }
                // With opt-in on, the timeout from settings is sent along with it.
                if (settings.OptInPolicy)
                {
                    properties.SetProperty("OptInPolicy", "true");
                    properties.SetProperty("OptInPolicyTimeout", settings.OptInPolicyTimeout.ToString());
                    response.SetProperty("OptInPolicy", "true");
                }
                else
                {
                    properties.SetProperty("OptInPolicy", "false");
                }
                LogMessage(Properties.Resources.STATUS_APPLYING_KVM_SETTINGS, "KVMVUE-EKI14");
                // Single write of all KVM setting changes made above; a rejected write throws and
                // fails the attempt.
                response.Xml = _session.Put(properties.ResourceUri, properties.Xml, 0);
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI15", string.Format("Applying KVM settings: {0}", response.ToString()));

                // The current wireless link preference is read from the controller; None means no
                // wireless port entry was found.
                LinkPreference linkPreference = QueryLinkPreference();
                // The requested value is read from settings before the statements below overwrite
                // that setting with the current remote value.
                LinkPreference requestedLP    = KVMSettings.GetLinkPreference(Properties.Settings.Default.LinkPreference);

                // enable or disable wireless link availability flag
                Properties.Settings.Default.WirelessLinkAvailable = (linkPreference != LinkPreference.None) ? true : false;

                // Stores the current remote value before SetLinkPreference runs, because
                // SetLinkPreference skips the call when the requested value equals the stored one
                // and updates the stored one on success.
                Properties.Settings.Default.LinkPreference = (uint)linkPreference;
                // A change is requested only when settings ask for a specific link preference that
                // differs from the current one, and it uses the LPTimeoutMax setting as the
                // timeout.
                if (requestedLP != LinkPreference.None && linkPreference != requestedLP) 
                {
                    SetLinkPreference(requestedLP, Properties.Settings.Default.LPTimeoutMax);
                }

                // This extra read runs only at verbose log level, to log the settings as stored
                // after the Put.
                if (Utils.Settings.ProgramConfigData.LogLevel == LogLevelEnum.Verbose)
                {
                    properties.Xml = _session.Get(WsmanItem.Namespaces.LookupNamespace("IPS_KVMRedirectionSettingData"), 0);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI16", string.Format("IPS_KVM redirection setting data: {0}", properties.ToString()));
                }
            }
            catch (Exception e)
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI17", string.Format("An exception occurred while enabling the KVM interface: {0}", e.Message));
                // If the session holds an error document, it is wrapped in a WsmanItem and logged
                // for detail.
                if (!_session.Error.Equals(string.Empty))
                {
                    WsmanItem errordata = new WsmanItem(_session.Error);
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI18", errordata.ToString());
                }
                // Marks the attempt as failed; on the final attempt the user also gets the
                // unable-to-connect dialog.
                Environment.ExitCode = 1;
                if (currentAttempt == maxNumberOfAttempts)
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI19", string.Format("Reached max number of attempts to make a KVM connection: {0}", maxNumberOfAttempts));
                    PostUnableToConnect();
                }
                else
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI20", "Unable to connect the KVM interface");
                }
            }
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKI21", string.Format("Exit code: {0}", Environment.ExitCode));
        }

        /// <summary>
        /// Enabling the KVM
        /// </summary>
        public void EnableKVM()
        {
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKV01", "Enable KVM");
            // Nothing more is tried if the system cannot be woken or powered on: the user gets a
            // dialog and the exit code is 1.
            if (!SystemWakeUp())
            {
                PostUnableToConnect();
                Environment.ExitCode = 1;
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKV02", string.Format("Exit code: {0}", Environment.ExitCode));
                return;
            }
            // Up to 3 attempts with 10-second pauses between them. Example: attempt 1 fails, 10
            // seconds pass, attempt 2 succeeds and the loop ends with exit code 0; if all three
            // fail, the exit code stays 1 after about 20 seconds of pauses.
            int pauseInSeconds          = 10;
            int maxNumberOfAttempts     = 3;
            int currentAttempt          = 1;
            
            while (true)
            {
                // Reset before each attempt because EnableKVMInterface only sets 1 on failure and
                // never sets 0 itself.
                Environment.ExitCode = 0;
                EnableKVMInterface(maxNumberOfAttempts, currentAttempt);
                if (Environment.ExitCode == 0)
                {
                    Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKV03", "Enable KVM was successful");
                    break;
                }
                // Stops after the last attempt without a further pause; EnableKVMInterface has
                // already shown the dialog for it.
                if (currentAttempt == maxNumberOfAttempts)
                {
                    break;
                }
                currentAttempt++;
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKV04", string.Format("Pausing {0} seconds...", pauseInSeconds));
                Thread.Sleep(pauseInSeconds * 1000);
            }
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-EKV05", string.Format("Enable KVM with exit code = " + Environment.ExitCode));
        }

        /// <summary>
        /// Post KVM unsupported
        /// </summary>
        private void PostKVMUnsupported()
        {
            // string.Format with no arguments returns the resource text as it is. The message is
            // logged and then shown in a modal warning box, which blocks the calling thread until
            // it is dismissed.
            string message = string.Format(Properties.Resources.KVM_UNSUPPORTED);
            LogMessage(message, "KVMVUE-PKU01");
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Posts the unable to connect message
        /// </summary>
        private void PostUnableToConnect()
        {          
            // The resource text receives the configured Host as its first argument before it is
            // logged and shown.
            string message = string.Format(Properties.Resources.STATUS_UNABLE_TO_CONNECT, Properties.Settings.Default.Host);
            LogMessage(message, "KVMVUE-PUC01");
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Indicates whether wireless link is available.
        /// </summary>
        /// <returns>linkPreference</returns>
        public LinkPreference QueryLinkPreference()
        {
            WsmanItem properties = new WsmanItem();
            // Enumerates every Ethernet port settings instance and returns the link preference of
            // the first one whose InstanceID is the wireless port. No match returns None, which
            // EnableKVMInterface reads as no wireless link.
            IWSManEnumerator iterator = (IWSManEnumerator)_session.Enumerate(WsmanItem.Namespaces.LookupNamespace("AMT_EthernetPortSettings"), null, null, 0);
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-QLP01", "checking link preference");
            while (!iterator.AtEndOfStream)
            {
                properties.Xml = iterator.ReadItem();
                if (properties.GetProperty(KEY_INSTANCE_ID).Equals(ID_WIRELESS_PORT))
                {
                    // The property text is converted through KVMSettings.GetLinkPreference.
                    return KVMSettings.GetLinkPreference(properties.GetProperty("LinkPreference"));
                }
            }
            return LinkPreference.None;
        }

        /// <summary>
        /// Setting the link preference
        /// </summary>
        /// <param name="linkPreference"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public bool SetLinkPreference(LinkPreference linkPreference, uint timeout)
        {
            bool status = true;
            Log.Write(LogLevelEnum.Verbose, "KVMVUE-SLP01", string.Format("Current link preference of [{0}] and requested of [{1}]",
                                                                          Properties.Settings.Default.LinkPreference, (uint)linkPreference));
            // Acts only when a wireless link was detected and the requested value differs from the
            // one stored in settings. Otherwise nothing is sent and the method returns false, so
            // false does not always mean an error.
            if (Properties.Settings.Default.WirelessLinkAvailable &&  (uint)linkPreference != Properties.Settings.Default.LinkPreference)
            {
                try
                {
                    WsmanItem.Epr epr = new WsmanItem.Epr("AMT_EthernetPortSettings");
                    WsmanItem properties = WsmanItem.CreateMethodInput("SetLinkPreference", epr.ResourceUri);
                    WsmanItem response = new WsmanItem();
                    // The resource locator with the wireless port selector targets that one
                    // instance, since the method input alone carries only the resource URI.
                    IWSManResourceLocator wsmanResourceLocator = (IWSManResourceLocator)_wsman.CreateResourceLocator(epr.ResourceUri);
                    wsmanResourceLocator.AddSelector(KEY_INSTANCE_ID, ID_WIRELESS_PORT);
                    properties.SetProperty("LinkPreference", ((uint)linkPreference).ToString());
                    properties.SetProperty("Timeout", timeout.ToString());
                    response.Xml = _session.Invoke(properties.Name, wsmanResourceLocator, properties.Xml, 0);
                    // Only a ReturnValue of "0" updates the stored preference, which keeps
                    // settings in line with the remote side; any other value is logged and returns
                    // false.
                    if (response.GetProperty(RETURN_VALUE) != "0")
                    {
                        status = false;
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-SLP02", response.ToString());
                    }
                    else
                    {
                        Properties.Settings.Default.LinkPreference = (uint)linkPreference;
                        Log.Write(LogLevelEnum.Verbose, "KVMVUE-SLP03", string.Format("Set link preference to: {0}", Properties.Settings.Default.LinkPreference));
                    }
                }
                catch (Exception e)
                {
                    status = false;
                    Log.Write(LogLevelEnum.Error, "KVMVUE-SLP04", string.Format("An exception occurred: {0}", e));
                }
            }
            else
            {
                Log.Write(LogLevelEnum.Verbose, "KVMVUE-SLP05", string.Format("Not setting link preference because either wireless link not available or specified link preference is already set"));
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Gets the KVM capabilities
        /// </summary>
        private WsmanItem GetKVMCaps()
        {
            WsmanItem properties = new WsmanItem();
            // The Get uses the URI constant alone, and any failure propagates to the caller, such
            // as DisableRFB's catch.
            properties.Xml = _session.Get(URI_KVM_REDIRECTION_SETTING_DATA, 0);
            return properties;
        }

        /// <summary>
        /// Copy to instance function
        /// </summary>
        /// <param name="config"></param>
        public void CopyTo(WsmanConfig config)
        {
            // Copies references, so both instances share the same automation object, session and
            // worker; ResetSession on one clears only its own fields, not the shared session.
            config.Wsman   = Wsman;
            config.Session = Session;
            config.State   = State;
            config.Worker  = Worker;
        }

        /// <summary>
        /// Creates the thread state
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public WsmanConfig CreateUserState(WsmanState state)
        {
            // The new instance starts reset, then takes this instance's references, and then the
            // given state replaces the copied one. Because the shared session is already set,
            // CreateSession on the copy does nothing, so the new state does not change that
            // session's credentials.
            WsmanConfig config = new WsmanConfig();
            CopyTo(config);
            config._state = state;
            return config;
        }
    }
}
