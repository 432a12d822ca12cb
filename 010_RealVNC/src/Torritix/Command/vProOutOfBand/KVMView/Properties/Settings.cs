/*
 * Holds the per-user configuration as typed properties over the ApplicationSettingsBase
 * string-keyed store, reached through the single shared Default instance. Each getter reads the
 * entry of the same name and unboxes it to the property's type, and each setter writes it back;
 * the attributes supply the per-user scope and a text default, such as "60" becoming a uint of 60.
 * Password and RFBPassword differ: they route values through Cryptor, so the store keeps the
 * protected form while callers see plain text. Changes reach the store only when Save is called,
 * and Save first reassigns every entry.
 */
namespace Torritix.Command.vProOutOfBand.KVMView.Properties {
    /// <summary>
    /// Internal and sealed, so only this assembly uses it and no subclass can add further entries;
    /// the generator attributes mark the class as produced code for tools.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized marks the new instance as synchronized and returns that same object, which
        /// is why the cast back to Settings succeeds; from then on each indexer read and write
        /// takes a lock. The static initializer runs once, so one instance serves the whole
        /// process.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        /// <summary>
        /// Every caller shares this object, so a value set anywhere is visible everywhere and one
        /// Save call persists all pending changes.
        /// </summary>
        public static Settings Default {
            get {
                // Returns the field set at type initialization; the property has no setter, so
                // callers cannot swap in another instance.
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Every value is set before it is saved: Mono's settings provider writes a value still at its default as empty.
        /// </summary>
        public override void Save() {
            // The loop uses the raw indexer rather than the typed properties, so Password and
            // RFBPassword are copied in their stored protected form and do not pass through
            // ProtectPassword a second time.
            foreach (global::System.Configuration.SettingsProperty property in this.Properties) {
                // Assigning a value to itself leaves it unchanged but marks the entry dirty and no
                // longer default, and it raises SettingChanging and PropertyChanged for every
                // property, so listeners see one change per setting on each save.
                this[property.Name] = this[property.Name];
            }
            // Runs after the loop so every entry is already flagged when the provider writes; if a
            // SettingChanging handler cancels an assignment, that entry stays as it was.
            base.Save();
        }
        
        /// <summary>
        /// Plain string setting with an empty default; each plain property below follows the same
        /// pattern of one attribute set, a cast on read and a direct indexer write.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Host {
            get {
                // The key must equal the property name: the base class registers one entry per
                // attributed property, and an unknown key throws
                // SettingsPropertyNotFoundException. Casting a null object to string does not
                // throw.
                return ((string)(this["Host"]));
            }
            set {
                // Writes straight to the store with no validation; the change stays in memory
                // until Save is called.
                this["Host"] = value;
            }
        }
        
        /// <summary>
        /// Unlike Password, this value is stored exactly as given, and writing one of the two never
        /// touches the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
            set {
                this["UserName"] = value;
            }
        }
        
        /// <summary>
        /// This value is kept in the user settings store protected as Cryptor protects passwords; a
        /// value stored as plain text is read as it stands.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Password {
            // Reads the protected form from the indexer and hands it to Unprotect; code that reads
            // this["Password"] directly, as Save does, gets the protected form instead.
            get {
                return Unprotect((string)(this["Password"]));
            }
            set {
                // Every write is protected, so assigning text that is already protected protects
                // it again; round trips must go through this property, not the indexer.
                this["Password"] = global::Torritix.Command.vProOutOfBand.Utils.Encryption.Cryptor.ProtectPassword(value);
            }
        }
        
        /// <summary>
        /// Same pairing as Password under its own entry: ProtectPassword on write, Unprotect on
        /// read.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string RFBPassword {
            get {
                return Unprotect((string)(this["RFBPassword"]));
            }
            set {
                this["RFBPassword"] = global::Torritix.Command.vProOutOfBand.Utils.Encryption.Cryptor.ProtectPassword(value);
            }
        }
        
        /// <summary>
        /// Only FormatException and CryptographicException fall back to the input; any other
        /// exception thrown by UnprotectPassword propagates out of the Password or RFBPassword
        /// getter.
        /// </summary>
        private static string Unprotect(string value) {
            try {
                return global::Torritix.Command.vProOutOfBand.Utils.Encryption.Cryptor.UnprotectPassword(value);
            }
            catch (global::System.FormatException) {
                // Gives back the stored text as it stands, so the getter returns a value instead
                // of throwing.
                return value;
            }
            catch (global::System.Security.Cryptography.CryptographicException) {
                // Same fallback as the format case; the returned string alone does not show
                // whether unprotecting succeeded or fell back.
                return value;
            }
        }
        
        /// <summary>
        /// The text default "False" is converted to the property's bool type, so an unsaved entry
        /// reads as false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool RandomRFB {
            get {
                // Unboxing needs the stored object to be exactly a bool; the settings system
                // builds values from the property's declared type, so this holds while the type
                // and the cast agree.
                return ((bool)(this["RandomRFB"]));
            }
            set {
                this["RandomRFB"] = value;
            }
        }
        
        /// <summary>
        /// Held as uint with a text default of "60", so a negative value cannot be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint SessionTimeout {
            get {
                // Changing the property's type needs this cast changed with it: unboxing a boxed
                // uint as int, or the reverse, throws InvalidCastException.
                return ((uint)(this["SessionTimeout"]));
            }
            set {
                this["SessionTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool OptInPolicy {
            get {
                return ((bool)(this["OptInPolicy"]));
            }
            set {
                this["OptInPolicy"] = value;
            }
        }
        
        /// <summary>
        /// Default 300 is five times the 60 that SessionTimeout defaults to; the two are separate
        /// entries and nothing here ties one to the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint OptInPolicyTimeout {
            get {
                return ((uint)(this["OptInPolicyTimeout"]));
            }
            set {
                this["OptInPolicyTimeout"] = value;
            }
        }
        
        /// <summary>
        /// Signed int defaulting to 0, so negative values are accepted; this property applies no
        /// range check.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int DefaultScreen {
            get {
                return ((int)(this["DefaultScreen"]));
            }
            set {
                this["DefaultScreen"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool EnableRedirection {
            get {
                return ((bool)(this["EnableRedirection"]));
            }
            set {
                this["EnableRedirection"] = value;
            }
        }
        
        /// <summary>
        /// Stored as uint with default 0, the value of the LinkPreference enum's None. Inside this
        /// class the bare name LinkPreference means this property, so the enum must be named with
        /// its namespace here, and casting a uint such as 5 to that enum yields an unnamed value
        /// without error.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LinkPreference {
            get {
                return ((uint)(this["LinkPreference"]));
            }
            set {
                this["LinkPreference"] = value;
            }
        }
        
        /// <summary>
        /// Empty by default; stored apart from IDERLastPath, and setting one leaves the other
        /// unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string IDERImage {
            get {
                return ((string)(this["IDERImage"]));
            }
            set {
                this["IDERImage"] = value;
            }
        }
        
        /// <summary>
        /// Signed int defaulting to 8090; the property accepts any int, including values outside
        /// the 0 to 65535 port range, with no check.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8090")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int ProxyPort {
            get {
                return ((int)(this["ProxyPort"]));
            }
            set {
                this["ProxyPort"] = value;
            }
        }
        
        /// <summary>
        /// ProxyHost, ProxyPort, ProxyUser and ProxyPassword are independent entries: writing one
        /// neither checks nor changes the others.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ProxyUser {
            get {
                return ((string)(this["ProxyUser"]));
            }
            set {
                this["ProxyUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ProxyPassword {
            get {
                return ((string)(this["ProxyPassword"]));
            }
            set {
                this["ProxyPassword"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ProxyHost {
            get {
                return ((string)(this["ProxyHost"]));
            }
            set {
                this["ProxyHost"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool ResolveDNS {
            get {
                return ((bool)(this["ResolveDNS"]));
            }
            set {
                this["ResolveDNS"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to true while UseTLS defaults to false; the two are separate entries with no
        /// check between them here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AllowUnencrypted {
            get {
                return ((bool)(this["AllowUnencrypted"]));
            }
            set {
                this["AllowUnencrypted"] = value;
            }
        }
        
        /// <summary>
        /// Unlike the other text settings, its default is a single asterisk rather than empty text.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("*")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string TrustedHosts {
            get {
                return ((string)(this["TrustedHosts"]));
            }
            set {
                this["TrustedHosts"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UseWsman {
            get {
                return ((bool)(this["UseWsman"]));
            }
            set {
                this["UseWsman"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool AutoGeneratePEM {
            get {
                return ((bool)(this["AutoGeneratePEM"]));
            }
            set {
                this["AutoGeneratePEM"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false and is stored apart from RFBPassword and RandomRFB; writing it changes
        /// neither.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UseRFB {
            get {
                return ((bool)(this["UseRFB"]));
            }
            set {
                this["UseRFB"] = value;
            }
        }
        
        /// <summary>
        /// A plain flag: setting it does not itself clear or keep UserName, Password or any other
        /// entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool SaveCredentials {
            get {
                return ((bool)(this["SaveCredentials"]));
            }
            set {
                this["SaveCredentials"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool CreateSetupAccount {
            get {
                return ((bool)(this["CreateSetupAccount"]));
            }
            set {
                this["CreateSetupAccount"] = value;
            }
        }
        
        /// <summary>
        /// Path text stored as given; nothing here checks that the path exists.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string IDERLastPath {
            get {
                return ((string)(this["IDERLastPath"]));
            }
            set {
                this["IDERLastPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AdminUser {
            get {
                return ((string)(this["AdminUser"]));
            }
            set {
                this["AdminUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string AdminPassword {
            get {
                return ((string)(this["AdminPassword"]));
            }
            set {
                this["AdminPassword"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to true; this entry holds only the flag and does not change how Password or
        /// RFBPassword are stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool HidePasswordChars {
            get {
                return ((bool)(this["HidePasswordChars"]));
            }
            set {
                this["HidePasswordChars"] = value;
            }
        }
        
        /// <summary>
        /// Free text rather than an enum, so any string can be stored; the default is the word
        /// Normal.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string LogLevel {
            get {
                return ((string)(this["LogLevel"]));
            }
            set {
                this["LogLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UseTLS {
            get {
                return ((bool)(this["UseTLS"]));
            }
            set {
                this["UseTLS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool UseKerberos {
            get {
                return ((bool)(this["UseKerberos"]));
            }
            set {
                this["UseKerberos"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string WinPassword {
            get {
                return ((string)(this["WinPassword"]));
            }
            set {
                this["WinPassword"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string WinUsername {
            get {
                return ((string)(this["WinUsername"]));
            }
            set {
                this["WinUsername"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to false and is user scoped like the rest, so one user's saved value does not
        /// carry over to another user's store.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool WirelessLinkAvailable {
            get {
                return ((bool)(this["WirelessLinkAvailable"]));
            }
            set {
                this["WirelessLinkAvailable"] = value;
            }
        }

        /// <summary>
        /// Timeout defaults form a ladder: 300 here, 600 for BIOS, 900 for diagnostics and 3600
        /// with IDER, that is one, two, three and twelve times this value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LPTimeoutRebootToOS {
            get {
                return ((uint)(this["LPTimeoutRebootToOS"]));
            }
            set {
                this["LPTimeoutRebootToOS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LPTimeoutRebootToBIOS {
            get {
                return ((uint)(this["LPTimeoutRebootToBIOS"]));
            }
            set {
                this["LPTimeoutRebootToBIOS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LPTimeoutRebootToDiagnostics {
            get {
                return ((uint)(this["LPTimeoutRebootToDiagnostics"]));
            }
            set {
                this["LPTimeoutRebootToDiagnostics"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3600")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LPTimeoutRebootWithIDER {
            get {
                return ((uint)(this["LPTimeoutRebootWithIDER"]));
            }
            set {
                this["LPTimeoutRebootWithIDER"] = value;
            }
        }
        
        /// <summary>
        /// Shares its 300 default with LPTimeoutRebootToOS but is a separate entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("300")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LPTimeoutShutdown {
            get {
                return ((uint)(this["LPTimeoutShutdown"]));
            }
            set {
                this["LPTimeoutShutdown"] = value;
            }
        }
        
        /// <summary>
        /// Default 65535 is the largest 16-bit unsigned value and lies above every other LP timeout
        /// default; the property is a uint, so larger values can still be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("65535")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public uint LPTimeoutMax {
            get {
                return ((uint)(this["LPTimeoutMax"]));
            }
            set {
                this["LPTimeoutMax"] = value;
            }
        }

        /// <summary>
        /// The pause and wait settings below are signed ints, unlike the uint LP timeouts, so
        /// negative values are accepted.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PowerStateCheckPausePeriodPerAttemptInSeconds {
            get {
                return ((int)(this["PowerStateCheckPausePeriodPerAttemptInSeconds"]));
            }
            set {
                this["PowerStateCheckPausePeriodPerAttemptInSeconds"] = value;
            }
        }

        /// <summary>
        /// Default 120 is 40 times the 3 of PowerStateCheckPausePeriodPerAttemptInSeconds.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PowerStateCheckTimeoutPeriodInSeconds {
            get {
                return ((int)(this["PowerStateCheckTimeoutPeriodInSeconds"]));
            }
            set {
                this["PowerStateCheckTimeoutPeriodInSeconds"] = value;
            }
        }
        
        /// <summary>
        /// Default 3, the same as the per-attempt pause, yet its own entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int RebootExtraPausePeriodInSeconds {
            get {
                return ((int)(this["RebootExtraPausePeriodInSeconds"]));
            }
            set {
                this["RebootExtraPausePeriodInSeconds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PowerOnFromS3PausePeriodInSeconds {
            get {
                return ((int)(this["PowerOnFromS3PausePeriodInSeconds"]));
            }
            set {
                this["PowerOnFromS3PausePeriodInSeconds"] = value;
            }
        }
        
        /// <summary>
        /// Default 30 is ten times the 3 that PowerOnFromS3PausePeriodInSeconds and
        /// PowerOnFromS5PausePeriodInSeconds default to.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PowerOnFromS4PausePeriodInSeconds {
            get {
                return ((int)(this["PowerOnFromS4PausePeriodInSeconds"]));
            }
            set {
                this["PowerOnFromS4PausePeriodInSeconds"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PowerOnFromS5PausePeriodInSeconds {
            get {
                return ((int)(this["PowerOnFromS5PausePeriodInSeconds"]));
            }
            set {
                this["PowerOnFromS5PausePeriodInSeconds"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 3, matching PowerOnFromS3PausePeriodInSeconds, but is its own entry.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int PowerOnIfS3ExtraPausePeriodInSeconds {
            get {
                return ((int)(this["PowerOnIfS3ExtraPausePeriodInSeconds"]));
            }
            set {
                this["PowerOnIfS3ExtraPausePeriodInSeconds"] = value;
            }
        }
        
        /// <summary>
        /// Together with ProductNameFolder this names a folder, by default Torritix then KVMView;
        /// changing either moves where that data is looked for.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Torritix")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string CompanyNameFolder {
            get {
                return ((string)(this["CompanyNameFolder"]));
            }
            set {
                this["CompanyNameFolder"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("KVMView")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ProductNameFolder {
            get {
                return ((string)(this["ProductNameFolder"]));
            }
            set {
                this["ProductNameFolder"] = value;
            }
        }
    }
}
