namespace Torritix.Command.Warranty.Properties {
    
    
    /// <summary>
    /// The address of the warranty web service, as its Web Reference keeps it: the applicationSettings
    /// section of the host program's .config overrides the default below.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://xserv.torritix.com/services/assetservice.asmx")]
        public string Torritix_Command_Warranty_com_torritix_xserv_AssetService {
            get {
                return ((string)(this["Torritix_Command_Warranty_com_torritix_xserv_AssetService"]));
            }
        }
    }
}
