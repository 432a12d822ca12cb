using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.OemDeployment;

namespace Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs
{

   public class DellAbout : About
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private IContainer components = null;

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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DellAbout));
         ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
         this.SuspendLayout();
         // 
         // pictureBoxLogo
         // 
         resources.ApplyResources(this.pictureBoxLogo, "pictureBoxLogo");
         this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
         // 
         // textBoxFormHeader
         // 
         resources.ApplyResources(this.textBoxFormHeader, "textBoxFormHeader");
         this.textBoxFormHeader.Click += new System.EventHandler(this.textBoxFormHeader_Click);
         // 
         // buttonOK
         // 
         this.buttonOK.BackColor = System.Drawing.SystemColors.ButtonFace;
         this.buttonOK.UseVisualStyleBackColor = false;
         // 
         // linkCopyright
         // 
         resources.ApplyResources(this.linkCopyright, "linkCopyright");
         this.linkCopyright.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkCopyright_LinkClicked);
         // 
         // linkSupport
         // 
         resources.ApplyResources(this.linkSupport, "linkSupport");
         this.linkSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked);
         // 
         // DellAbout
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.White;
         this.Name = "DellAbout";
         ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #endregion

      public DellAbout() : base()
      {
         InitializeComponent();
         SetupCustomProperties();
      }

      private void SetupCustomProperties()
      {
         this.pictureBoxLogo.Image = Properties.Resources.OEMLogo;
         this.textBoxFormHeader.Text = Properties.Resources.About_Header;
         this.Text = Properties.Resources.About_Title;
         this.textBoxFormHeader.SelectAll();
         this.textBoxFormHeader.SelectionAlignment = HorizontalAlignment.Center;

         this.linkCopyright.Text = Properties.Resources.About_CopyrightLinkText;
         this.richTextBoxCenterContent.Text = Properties.Resources.About_CenterText;
      }

      private void linkCopyright_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         System.Diagnostics.Process.Start(Properties.Resources.About_CopyrightLink);
      }

      private void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
         System.Diagnostics.Process.Start(Properties.Resources.About_SupportLink);
      }

      private void pictureBoxLogo_Click(object sender, EventArgs e)
      {
         System.Diagnostics.Process.Start(Properties.Resources.About_LogoLink);
      }

      private void textBoxFormHeader_Click(object sender, EventArgs e)
      {
         System.Diagnostics.Process.Start(Properties.Resources.About_ProductLink);
      }



   }

}
