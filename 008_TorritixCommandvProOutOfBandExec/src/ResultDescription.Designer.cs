namespace Torritix.Command.vProOutOfBand.Execution.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class ResultDescription : global::System.Configuration.ApplicationSettingsBase {
        
        private static ResultDescription defaultInstance = ((ResultDescription)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ResultDescription())));
        
        public static ResultDescription Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Connection to client system lost")]
        public string LOST_CONNECTION {
            get {
                return ((string)(this["LOST_CONNECTION"]));
            }
            set {
                this["LOST_CONNECTION"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to change power state")]
        public string POWER_STATE_CHANGE_ERROR {
            get {
                return ((string)(this["POWER_STATE_CHANGE_ERROR"]));
            }
            set {
                this["POWER_STATE_CHANGE_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting graceful OS shutdown")]
        public string OS_SHUTDOWN_ERROR {
            get {
                return ((string)(this["OS_SHUTDOWN_ERROR"]));
            }
            set {
                this["OS_SHUTDOWN_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting graceful OS restart")]
        public string OS_RESTART_ERROR {
            get {
                return ((string)(this["OS_RESTART_ERROR"]));
            }
            set {
                this["OS_RESTART_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error attempting to retrieve BIOS information")]
        public string BIOS_ENUMERATION_ERROR {
            get {
                return ((string)(this["BIOS_ENUMERATION_ERROR"]));
            }
            set {
                this["BIOS_ENUMERATION_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BIOS password was rejected")]
        public string BIOS_PASSWORD_REJECTED {
            get {
                return ((string)(this["BIOS_PASSWORD_REJECTED"]));
            }
            set {
                this["BIOS_PASSWORD_REJECTED"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to clear a BIOS password")]
        public string CLEAR_BIOS_PASSWORD_ERROR {
            get {
                return ((string)(this["CLEAR_BIOS_PASSWORD_ERROR"]));
            }
            set {
                this["CLEAR_BIOS_PASSWORD_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Failed to clear BIOS password")]
        public string CLEAR_BIOS_PASSWORD_FAILURE {
            get {
                return ((string)(this["CLEAR_BIOS_PASSWORD_FAILURE"]));
            }
            set {
                this["CLEAR_BIOS_PASSWORD_FAILURE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to set BIOS attribute")]
        public string SET_BIOS_ERROR {
            get {
                return ((string)(this["SET_BIOS_ERROR"]));
            }
            set {
                this["SET_BIOS_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Set BIOS attribute verification failed")]
        public string BIOS_VERIFICATION_FAILURE {
            get {
                return ((string)(this["BIOS_VERIFICATION_FAILURE"]));
            }
            set {
                this["BIOS_VERIFICATION_FAILURE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No trust relationship between ME and BIOS")]
        public string NO_BIOS_TRUST {
            get {
                return ((string)(this["NO_BIOS_TRUST"]));
            }
            set {
                this["NO_BIOS_TRUST"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BIOS password did not match locally set password")]
        public string BIOS_PASSWORD_LOCAL_MISMATCH {
            get {
                return ((string)(this["BIOS_PASSWORD_LOCAL_MISMATCH"]));
            }
            set {
                this["BIOS_PASSWORD_LOCAL_MISMATCH"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to create temporary BIOS script file")]
        public string BIOS_SCRIPTFILE_ERROR {
            get {
                return ((string)(this["BIOS_SCRIPTFILE_ERROR"]));
            }
            set {
                this["BIOS_SCRIPTFILE_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Intel AMT client unavailable")]
        public string CLIENT_UNAVAILABLE {
            get {
                return ((string)(this["CLIENT_UNAVAILABLE"]));
            }
            set {
                this["CLIENT_UNAVAILABLE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to set a BIOS password")]
        public string SET_BIOS_PASSWORD_ERROR {
            get {
                return ((string)(this["SET_BIOS_PASSWORD_ERROR"]));
            }
            set {
                this["SET_BIOS_PASSWORD_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unsupported feature")]
        public string UNSUPPORTED_FEATURE {
            get {
                return ((string)(this["UNSUPPORTED_FEATURE"]));
            }
            set {
                this["UNSUPPORTED_FEATURE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unsupported BIOS attribute")]
        public string UNSUPPORTED_BIOS_ATTRIBUTE {
            get {
                return ((string)(this["UNSUPPORTED_BIOS_ATTRIBUTE"]));
            }
            set {
                this["UNSUPPORTED_BIOS_ATTRIBUTE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No change to configuration")]
        public string NO_CONFIGURATION_CHANGE {
            get {
                return ((string)(this["NO_CONFIGURATION_CHANGE"]));
            }
            set {
                this["NO_CONFIGURATION_CHANGE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Invalid password length")]
        public string INVALID_PASSWORD_LENGTH {
            get {
                return ((string)(this["INVALID_PASSWORD_LENGTH"]));
            }
            set {
                this["INVALID_PASSWORD_LENGTH"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while retrieving system information")]
        public string SYSTEMINFO_ACCESS_ERROR {
            get {
                return ((string)(this["SYSTEMINFO_ACCESS_ERROR"]));
            }
            set {
                this["SYSTEMINFO_ACCESS_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to retrieve manageability settings")]
        public string MANAGEABILITY_ACCESS_ERROR {
            get {
                return ((string)(this["MANAGEABILITY_ACCESS_ERROR"]));
            }
            set {
                this["MANAGEABILITY_ACCESS_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to access one or more manageability settings")]
        public string MANAGEABILITY_ACCESS_WARNING {
            get {
                return ((string)(this["MANAGEABILITY_ACCESS_WARNING"]));
            }
            set {
                this["MANAGEABILITY_ACCESS_WARNING"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while retrieving provisioning record")]
        public string PROVISIONING_ACCESS_ERROR {
            get {
                return ((string)(this["PROVISIONING_ACCESS_ERROR"]));
            }
            set {
                this["PROVISIONING_ACCESS_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No battery information available")]
        public string NO_BATTERY_INFORMATION {
            get {
                return ((string)(this["NO_BATTERY_INFORMATION"]));
            }
            set {
                this["NO_BATTERY_INFORMATION"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Supported only on notebook/laptop computers")]
        public string NOTEBOOK_ONLY_SUPPORT {
            get {
                return ((string)(this["NOTEBOOK_ONLY_SUPPORT"]));
            }
            set {
                this["NOTEBOOK_ONLY_SUPPORT"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No CD/DVD or hard disk drive information")]
        public string NO_MEDIA_DEVICE_INFO {
            get {
                return ((string)(this["NO_MEDIA_DEVICE_INFO"]));
            }
            set {
                this["NO_MEDIA_DEVICE_INFO"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No memory module information")]
        public string NO_MEMORY_INFO {
            get {
                return ((string)(this["NO_MEMORY_INFO"]));
            }
            set {
                this["NO_MEMORY_INFO"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No network device information")]
        public string NO_NETWORK_INFO {
            get {
                return ((string)(this["NO_NETWORK_INFO"]));
            }
            set {
                this["NO_NETWORK_INFO"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No processor information")]
        public string NO_PROCESSOR_INFO {
            get {
                return ((string)(this["NO_PROCESSOR_INFO"]));
            }
            set {
                this["NO_PROCESSOR_INFO"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bad configuration parameter")]
        public string BAD_CONFIGURATION {
            get {
                return ((string)(this["BAD_CONFIGURATION"]));
            }
            set {
                this["BAD_CONFIGURATION"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System does not support this power package")]
        public string UNSUPPORTED_POWER_PACKAGE {
            get {
                return ((string)(this["UNSUPPORTED_POWER_PACKAGE"]));
            }
            set {
                this["UNSUPPORTED_POWER_PACKAGE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to identify machine type")]
        public string UNIDENTIFIED_MACHINE_TYPE {
            get {
                return ((string)(this["UNIDENTIFIED_MACHINE_TYPE"]));
            }
            set {
                this["UNIDENTIFIED_MACHINE_TYPE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to set boot order")]
        public string SET_BOOTORDER_ERROR {
            get {
                return ((string)(this["SET_BOOTORDER_ERROR"]));
            }
            set {
                this["SET_BOOTORDER_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to enable boot configuration")]
        public string ENABLE_BOOTCONFIG_ERROR {
            get {
                return ((string)(this["ENABLE_BOOTCONFIG_ERROR"]));
            }
            set {
                this["ENABLE_BOOTCONFIG_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("No power package information")]
        public string NO_POWER_PACKAGES {
            get {
                return ((string)(this["NO_POWER_PACKAGES"]));
            }
            set {
                this["NO_POWER_PACKAGES"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to locate system information")]
        public string NO_SYSTEMINFO_RECORD {
            get {
                return ((string)(this["NO_SYSTEMINFO_RECORD"]));
            }
            set {
                this["NO_SYSTEMINFO_RECORD"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System does not support BIOS configuration")]
        public string BIOS_CONFIGURATION_UNSUPPORTED {
            get {
                return ((string)(this["BIOS_CONFIGURATION_UNSUPPORTED"]));
            }
            set {
                this["BIOS_CONFIGURATION_UNSUPPORTED"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System does not support boot configuration")]
        public string BOOT_CONFIGURATION_UNSUPPORTED {
            get {
                return ((string)(this["BOOT_CONFIGURATION_UNSUPPORTED"]));
            }
            set {
                this["BOOT_CONFIGURATION_UNSUPPORTED"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to access boot source information")]
        public string NO_BOOT_SOURCES {
            get {
                return ((string)(this["NO_BOOT_SOURCES"]));
            }
            set {
                this["NO_BOOT_SOURCES"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unsupported boot device detected in the boot list, operation aborted")]
        public string UNIDENTIFIED_BOOT_SOURCE {
            get {
                return ((string)(this["UNIDENTIFIED_BOOT_SOURCE"]));
            }
            set {
                this["UNIDENTIFIED_BOOT_SOURCE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unable to configure BIOS attributes as Admin and/or System password has been locall" +
            "y set on the remote system")]
        public string UNSUCCESSFUL_BIOS_PASSWORD_SET {
            get {
                return ((string)(this["UNSUCCESSFUL_BIOS_PASSWORD_SET"]));
            }
            set {
                this["UNSUCCESSFUL_BIOS_PASSWORD_SET"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Armed State")]
        public string SYSTEM_ARMEDSTATE {
            get {
                return ((string)(this["SYSTEM_ARMEDSTATE"]));
            }
            set {
                this["SYSTEM_ARMEDSTATE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System failed to transition to the PowerOn state in a timely fashion")]
        public string TRANSITION_TO_POWERON_STATE_ERROR {
            get {
                return ((string)(this["TRANSITION_TO_POWERON_STATE_ERROR"]));
            }
            set {
                this["TRANSITION_TO_POWERON_STATE_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("System failed to transition to the PowerOff state in a timely fashion")]
        public string TRANSITION_TO_POWEROFF_STATE_ERROR {
            get {
                return ((string)(this["TRANSITION_TO_POWEROFF_STATE_ERROR"]));
            }
            set {
                this["TRANSITION_TO_POWEROFF_STATE_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Error encountered while attempting to get the system power state")]
        public string GET_SYSTEM_POWER_STATE_COMMAND_ERROR {
            get {
                return ((string)(this["GET_SYSTEM_POWER_STATE_COMMAND_ERROR"]));
            }
            set {
                this["GET_SYSTEM_POWER_STATE_COMMAND_ERROR"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Unknown")]
        public string POWER_STATE_UNKNOWN {
            get {
                return ((string)(this["POWER_STATE_UNKNOWN"]));
            }
            set {
                this["POWER_STATE_UNKNOWN"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Power On (S0)")]
        public string POWER_STATE_S0_POWER_ON {
            get {
                return ((string)(this["POWER_STATE_S0_POWER_ON"]));
            }
            set {
                this["POWER_STATE_S0_POWER_ON"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sleep - Light (S0)")]
        public string POWER_STATE_S0_SLEEP_LIGHT {
            get {
                return ((string)(this["POWER_STATE_S0_SLEEP_LIGHT"]));
            }
            set {
                this["POWER_STATE_S0_SLEEP_LIGHT"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sleep - Deep (S3)")]
        public string POWER_STATE_S3_SLEEP_DEEP {
            get {
                return ((string)(this["POWER_STATE_S3_SLEEP_DEEP"]));
            }
            set {
                this["POWER_STATE_S3_SLEEP_DEEP"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Hibernate (S4)")]
        public string POWER_STATE_S4_HIBERNATE {
            get {
                return ((string)(this["POWER_STATE_S4_HIBERNATE"]));
            }
            set {
                this["POWER_STATE_S4_HIBERNATE"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Power Off - Soft (S5)")]
        public string POWER_STATE_S5_POWER_OFF_SOFT {
            get {
                return ((string)(this["POWER_STATE_S5_POWER_OFF_SOFT"]));
            }
            set {
                this["POWER_STATE_S5_POWER_OFF_SOFT"] = value;
            }
        }
    }
}
