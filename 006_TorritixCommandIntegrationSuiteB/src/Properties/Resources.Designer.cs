namespace Torritix.CommandIntegrationSuite.BelneVo.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Torritix.CommandIntegrationSuite.BelneVo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Help_Caption
        {
            get
            {
                return ResourceManager.GetString("Help_Caption", resourceCulture);
            }
        }

        internal static string OMCI_Import_Close
        {
            get
            {
                return ResourceManager.GetString("OMCI_Import_Close", resourceCulture);
            }
        }

        internal static string OMCI_Package_Import_Help
        {
            get
            {
                return ResourceManager.GetString("OMCI_Package_Import_Help", resourceCulture);
            }
        }

        internal static string Registry_LastDir
        {
            get
            {
                return ResourceManager.GetString("Registry_LastDir", resourceCulture);
            }
        }

        internal static string Registry_LastPath
        {
            get
            {
                return ResourceManager.GetString("Registry_LastPath", resourceCulture);
            }
        }

        internal static System.Drawing.Icon SccmIcon
        {
            get
            {
                object obj = ResourceManager.GetObject("SccmIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string Text_Warning
        {
            get
            {
                return ResourceManager.GetString("Text_Warning", resourceCulture);
            }
        }
    }
}
