using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.Wizard;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.OemDeployment;
using System.Security.Principal;
using System.Management;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties;

namespace Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs
{
   /// <summary>
   /// This CustomRebootAction class was put in place to enable SCCM OSD additions for Dell. The custom
   /// properties override enables us to customize a lot of the dialogs for the plugin.
   /// </summary>
   public class DellCustomRebootAction_Extension : CustomRebootAction
   {
      private IContainer components = null;

      public DellCustomRebootAction_Extension() : base()
      {
      }

      public DellCustomRebootAction_Extension(SmsPageData pageData) : base(pageData)
      {
      }

      protected override void SetupCustomProperties()
      {
         this.BaseRegistryKey = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.Registry_BaseVendorRegKey;
         this.BaseRegistryKey64 = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.Registry_BaseVendorRegKey64bit;
         this.OemName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OEMName;
         this.OemShortName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OEMShortName;
         this.TaskStepName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.DefaultDisplay_TorritixCustomRebootAction_Extension;
         this.DeploymentWmiClassName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.DeploymentWmiClassName;
         this.RebootWmiClassName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.RebootWmiClassName;
      }

      protected override void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         DellAbout about_box = new DellAbout();
         about_box.Show();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DellCustomRebootAction_Extension));
         this.SuspendLayout();
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "DellCustomRebootAction_Extension";
         this.ResumeLayout(false);
      }
   }

   [ToolboxItem(false)]
   public class DellCustomRebootActionOptions : CustomRebootOptions
   {
      public DellCustomRebootActionOptions() : base()
      {
      }

      public DellCustomRebootActionOptions(SmsPageData pageData) : base(pageData)
      {
         this.Title = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OptionPageTitle;
      }
   }
}

namespace Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties
{
   [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
   internal sealed class Settings : System.Configuration.ApplicationSettingsBase
   {
      private static Settings defaultInstance = ((Settings)(System.Configuration.SettingsBase.Synchronized(new Settings())));

      public static Settings Default
      {
         get
         {
            return defaultInstance;
         }
      }
   }
}
