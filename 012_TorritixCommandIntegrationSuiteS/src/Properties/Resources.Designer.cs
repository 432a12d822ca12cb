namespace Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Properties
{
    /// <summary>
    /// A strongly-typed resource class for the strings ImportCabForm reads (Properties/Resources.resx).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to To import a driver library, follow the steps below:....
        /// </summary>
        internal static string Driver_Package_Import_Help
        {
            get { return ResourceManager.GetString("Driver_Package_Import_Help", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Help: Import Driver Library.
        /// </summary>
        internal static string Help_Caption
        {
            get { return ResourceManager.GetString("Help_Caption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to LastCabDir.
        /// </summary>
        internal static string Registry_LastDir
        {
            get { return ResourceManager.GetString("Registry_LastDir", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to LastPackageSource.
        /// </summary>
        internal static string Registry_LastPackageSource
        {
            get { return ResourceManager.GetString("Registry_LastPackageSource", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to OSD\lib\Drivers.
        /// </summary>
        internal static string SharePath_PluginDefault
        {
            get { return ResourceManager.GetString("SharePath_PluginDefault", resourceCulture); }
        }
    }
}
