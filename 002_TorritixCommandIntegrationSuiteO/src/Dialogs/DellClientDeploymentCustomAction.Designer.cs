using System.Windows.Forms;
using Microsoft.ConfigurationManagement.OemDeployment;

namespace Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs
{
    partial class DellClientDeploymentCustomAction
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOEMLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // DellClientDeploymentCustomAction
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DellClientDeploymentCustomAction";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOEMLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }


   [System.ComponentModel.ToolboxItem(false)]
   public partial class DellClientDeploymentCustomAction : ServerDeploymentCustomAction
   {
      public DellClientDeploymentCustomAction() : base()
      {
         InitializeComponent();
         SetupCustomProperties();
      }

      public DellClientDeploymentCustomAction(Microsoft.ConfigurationManagement.AdminConsole.SmsPageData pageData) : base(pageData)
      {
         InitializeComponent();
         SetupCustomProperties();
      }

      protected override void PersonalizeForm()
      {
         this.pictureBoxOEMLogo.Image = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OEMLogo;
         this.textBoxFormHeader.Text = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.CTS_textBoxFormHeader;
         this.textBoxFormHeader.SelectAll();
         this.textBoxFormHeader.SelectionAlignment = HorizontalAlignment.Center;
      }

      public void AssignProperties()
      {
         this.strTSA_AddNewOemActionText = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.TSA_AddNewOemActionText;
         this.strTSA_AddNewOemActionTitle = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.TSA_AddNewOemActionTitle;
         this.strNotify_RebootActionIssue = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.Notify_RebootActionIssue;
         this.strNotify_RebootActionIssueTitle = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.Notify_RebootActionIssueTitle;
         this.strTaskSequenceDialog = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.DialogName;
         this.strTaskSequenceName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.SelectedTaskSequenceName;
      }

      protected override void SetupCustomProperties()
      {
         this.BaseRegistryKey = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.Registry_BaseVendorRegKey;
         this.BaseRegistryKey64 = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.Registry_BaseVendorRegKey64bit;
         this.InitializeTraceLog(this.BaseRegistryKey64, Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.LogFileName);
         this.OemName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OEMName;
         this.OemShortName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OEMShortName;
         this.TaskStepName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.TorritixClientDeploymentCustomAction;
         this.DeploymentWmiClassName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.DeploymentWmiClassName;
         this.RebootWmiClassName = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.RebootWmiClassName;
         this.overrideClass = "Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs.TaskSequenceForm,Torritix.CommandIntegrationSuite.OsdTaskSequence";
         AssignProperties();
      }

      protected override void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         DellAbout about_box = new DellAbout();
         about_box.Show();
      }
   }

   [System.ComponentModel.ToolboxItem(false)]
   public class DellClientDeploymentCustomActionOptions : ServerDeploymentCustomActionOptions
   {
      public DellClientDeploymentCustomActionOptions() : base()
      {
      }

      public DellClientDeploymentCustomActionOptions(Microsoft.ConfigurationManagement.AdminConsole.SmsPageData pageData) : base(pageData)
      {
         this.Title = Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties.Resources.OptionPageTitle;
      }

   }
}
