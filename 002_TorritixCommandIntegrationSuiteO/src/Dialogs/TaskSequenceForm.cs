/*
 * A task sequence creation dialog that fills its base with vendor strings from resources and, on
 * Create, rewrites the template and configuration XML before the base handler runs. When the page
 * is valid, result codes from the newest configuration package are merged into both documents, and
 * both are then written back to the files they were loaded from. After that, the package reference
 * is fixed in memory, but only when BIOS configuration is selected. The base Create handler runs
 * in every case.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.AdminConsole.Wizard;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using System.ComponentModel;
using Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties;


namespace Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs
{
   public class TaskSequenceForm :  CreateTaskSequenceDialog
   {
      private IContainer components = null;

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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskSequenceForm));
         this.SuspendLayout();
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "TaskSequenceForm";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      public TaskSequenceForm(Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connectionManager, XmlDocument currentTaskSequenceXml, string baseRegKey, string templateFile) : base(connectionManager, currentTaskSequenceXml, baseRegKey, templateFile)
      {
      }

      public TaskSequenceForm()
      {
      }

      public TaskSequenceForm(Microsoft.ConfigurationManagement.ManagementProvider.ConnectionManagerBase connectionManager)
      {
      }

      /// <summary>
      /// Writes the document to the local file path taken from its BaseURI, so the document must
      /// have been loaded from a file; an empty BaseURI makes the Uri constructor throw.
      /// </summary>
      public void SaveXmlInURI(XmlDocument XmlDoc) // Save the XML to a Uri
      {
         string uri = XmlDoc.BaseURI;
         string fileName = new Uri(uri).LocalPath;
         System.IO.FileInfo file = new System.IO.FileInfo(fileName);
         if (file.IsReadOnly)
         {
            // The read-only flag is cleared first so that Save can overwrite the file.
            file.Attributes -= System.IO.FileAttributes.ReadOnly;
         }
         XmlDoc.Save(fileName);
      }

      protected override void btnCreate_Click(object sender, EventArgs e)
      {
         if (IsPageValid())
         {
            //Refresh the result codes and, when BIOS configuration is selected, the package reference from the most recent configuration package.
            CreateTaskSequenceDialog_ExtensionsUtils createScheduleTaskUtils = new CreateTaskSequenceDialog_ExtensionsUtils();
            templateXml = createScheduleTaskUtils.AddResultCodesFromCCTK(Connection, templateXml, configXml);
            SaveXmlInURI(templateXml);
            SaveXmlInURI(configXml);
            if (ConfigureBIOS)
            {
               // This runs after both saves, so its changes reach templateXml in memory but are
               // not written to the files.
               templateXml = createScheduleTaskUtils.FixCCTKPackageReference(Connection, templateXml, configXml);
            }
         }
         // Reached whether or not the page is valid, so the base Create logic always runs.
         base.btnCreate_Click(sender, e);
      }

      
      protected override void SetupCustomProperties()
      {
         this.BaseRegistryKey = Properties.Resources.Registry_BaseVendorRegKey;
         this.BaseRegistryKey64 = Properties.Resources.Registry_BaseVendorRegKey64bit;
         this.OemName = Properties.Resources.OEMName;
         this.OemShortName = Properties.Resources.OEMShortName;
         this.DeploymentWmiClassName = Properties.Resources.DeploymentWmiClassName;
         this.RebootWmiClassName = Properties.Resources.RebootWmiClassName;
         this.SelectedTaskSequenceName = Properties.Resources.SelectedTaskSequenceName;
         this.strDialogName = Properties.Resources.DialogName;
         this.groupHardwareText = Properties.Resources.GroupHardwareText;
         this.strRtbSelectThe = "Select the client hardware items to configure in this task sequence";
         this.Text = Properties.Resources.SelectedTaskSequenceName;
      
         //Update Windows section
         this.boolSysprepPackage = false;
         this.boolcmbSysprepPackage = false;
         // Called after every field above is assigned, so the base runs with these values already
         // in place.
         base.SetupCustomProperties();
      }

   }

}
