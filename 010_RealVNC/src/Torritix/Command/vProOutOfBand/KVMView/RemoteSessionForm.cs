/*
 * Hosts one remote-desktop session in a window. After the form is first shown, a background worker
 * runs the WS-Management configuration, and its completion starts a VNC viewer control. The viewer
 * connects either straight to the host's RFB port or through a local proxy that the KVM library
 * opens. Viewer callbacks can arrive off the UI thread, so they re-post themselves with
 * BeginInvoke: ServerInitHandler marks the session connected, and any status callback ends it
 * through Stop. The handlers share state through _connected, _restoreRFB, _clearMessages,
 * _wsmanConfig and the check states of the menu items. Window bounds and view choices are read
 * from ViewerSettings on load and written back on closing.
 */
using System;
using System.IO;
using System.Drawing;
using RealVNC.VNCViewerControl;
using RealVNC.VNCViewerSDK;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.KVMView.Properties;
using System.Windows.Forms;
using System.Threading;
using Intel.Manageability.KVM;
using Intel.Manageability.IMR;
using System.Runtime.InteropServices;
using System.Net;
using System.ComponentModel;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// Intel(R) KVM viewer tool
    /// </summary>
    public class RemoteSessionForm : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Remote VNC control panel
        /// </summary>
        VNCViewerControl _viewerPanel;

        /// <summary>
        /// Indicates that viewer is connected
        /// </summary>
        bool _connected;

        /// <summary>
        /// Wsman session
        /// </summary>
        WsmanConfig _wsmanConfig;

        /// <summary>
        /// Clears the rich text box when true
        /// </summary>
        bool _clearMessages;

        /// <summary>
        /// If true, then open the port and wimp out the password
        /// </summary>
        bool _restoreRFB;

        /// <summary>
        /// Stores the client id
        /// </summary>
        UInt32 _clientId;

        /// <summary>
        /// Caches the host in the viewer settings
        /// </summary>
        bool _cacheHost;
        #endregion

        #region Form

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
            // The components container holds only the timer, which was created with it in
            // InitializeComponent. Child controls, including the viewer inside panelRemote, are
            // disposed by the base form through its Controls collection.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteSessionForm));

            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelScreen = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.colorQualityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.maxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctrlAltDelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.powerControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.powerOnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.rebootToOSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rebootToDiagnosticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rebootToBIOSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.rebootWithIDERToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endIDERSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linkPreferenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oSOwnsTheWirlessLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mEOwnsTheWirelessLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelRemote = new System.Windows.Forms.Panel();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.Black;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.ForeColor = System.Drawing.Color.White;
            this.richTextBox1.Location = new System.Drawing.Point(0, 24);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(651, 489);
            this.richTextBox1.TabIndex = 3;
            this.richTextBox1.Text = "Initializing Viewer...\n";
            // 
            // statusStrip1
            // 
            this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelScreen,
            this.toolStripTime});
            this.statusStrip1.Location = new System.Drawing.Point(0, 513);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(651, 22);
            this.statusStrip1.TabIndex = 4;
            // 
            // toolStripStatusLabelScreen
            // 
            this.toolStripStatusLabelScreen.Name = "toolStripStatusLabelScreen";
            this.toolStripStatusLabelScreen.Size = new System.Drawing.Size(0, 17);
            // 
            // toolStripTime
            // 
            this.toolStripTime.Name = "toolStripTime";
            this.toolStripTime.Size = new System.Drawing.Size(0, 17);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.connectionToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip1.Size = new System.Drawing.Size(651, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.toolStripSeparator,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openToolStripMenuItem.Image")));
            this.openToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
            this.openToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.openToolStripMenuItem.Text = "&Open";
            this.openToolStripMenuItem.Visible = false;
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(143, 6);
            this.toolStripSeparator.Visible = false;
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click_1);
            // 
            // connectionToolStripMenuItem
            // 
            this.connectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.refreshToolStripMenuItem,
            this.toolStripMenuItem1,
            this.colorQualityToolStripMenuItem,
            this.scaleToolStripMenuItem,
            this.fullScreenToolStripMenuItem});
            this.connectionToolStripMenuItem.Name = "connectionToolStripMenuItem";
            this.connectionToolStripMenuItem.Size = new System.Drawing.Size(81, 20);
            this.connectionToolStripMenuItem.Text = "Connection";
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.Enabled = false;
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.startToolStripMenuItem.Text = "Start";
            this.startToolStripMenuItem.Click += new System.EventHandler(this.startToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Enabled = false;
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Enabled = false;
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            this.refreshToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.refreshToolStripMenuItem.Text = "Refresh";
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(141, 6);
            // 
            // colorQualityToolStripMenuItem
            // 
            this.colorQualityToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.maxToolStripMenuItem,
            this.mediumToolStripMenuItem,
            this.lowToolStripMenuItem});
            this.colorQualityToolStripMenuItem.Name = "colorQualityToolStripMenuItem";
            this.colorQualityToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.colorQualityToolStripMenuItem.Text = "Color Quality";
            // 
            // maxToolStripMenuItem
            // 
            this.maxToolStripMenuItem.CheckOnClick = true;
            this.maxToolStripMenuItem.Name = "maxToolStripMenuItem";
            this.maxToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.maxToolStripMenuItem.Text = "Maximum";
            this.maxToolStripMenuItem.Click += new System.EventHandler(this.maxToolStripMenuItem_Click);
            // 
            // mediumToolStripMenuItem
            // 
            this.mediumToolStripMenuItem.CheckOnClick = true;
            this.mediumToolStripMenuItem.Name = "mediumToolStripMenuItem";
            this.mediumToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.mediumToolStripMenuItem.Text = "Medium";
            this.mediumToolStripMenuItem.Click += new System.EventHandler(this.mediumToolStripMenuItem_Click);
            // 
            // lowToolStripMenuItem
            // 
            this.lowToolStripMenuItem.CheckOnClick = true;
            this.lowToolStripMenuItem.Name = "lowToolStripMenuItem";
            this.lowToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.lowToolStripMenuItem.Text = "Low";
            this.lowToolStripMenuItem.Click += new System.EventHandler(this.lowToolStripMenuItem_Click);
            // 
            // scaleToolStripMenuItem
            // 
            this.scaleToolStripMenuItem.Name = "scaleToolStripMenuItem";
            this.scaleToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.scaleToolStripMenuItem.Text = "Scale Video";
            this.scaleToolStripMenuItem.Click += new System.EventHandler(this.scaleToolStripMenuItem_Click);
            // 
            // fullScreenToolStripMenuItem
            // 
            this.fullScreenToolStripMenuItem.Name = "fullScreenToolStripMenuItem";
            this.fullScreenToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.fullScreenToolStripMenuItem.Text = "Full Screen";
            this.fullScreenToolStripMenuItem.Click += new System.EventHandler(this.fullScreenToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.customizeToolStripMenuItem,
            this.ctrlAltDelToolStripMenuItem,
            this.powerControlToolStripMenuItem,
            this.linkPreferenceToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            this.toolsToolStripMenuItem.Click += new System.EventHandler(this.toolsToolStripMenuItem_Click);
            // 
            // customizeToolStripMenuItem
            // 
            this.customizeToolStripMenuItem.Name = "customizeToolStripMenuItem";
            this.customizeToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.customizeToolStripMenuItem.Text = "&Customize";
            this.customizeToolStripMenuItem.Visible = false;
            // 
            // ctrlAltDelToolStripMenuItem
            // 
            this.ctrlAltDelToolStripMenuItem.Name = "ctrlAltDelToolStripMenuItem";
            this.ctrlAltDelToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.ctrlAltDelToolStripMenuItem.Text = "Send Ctrl-Alt-Del";
            this.ctrlAltDelToolStripMenuItem.Click += new System.EventHandler(this.ctrlAltDelToolStripMenuItem_Click);
            // 
            // powerControlToolStripMenuItem
            // 
            this.powerControlToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.powerOnToolStripMenuItem,
            this.toolStripSeparator1,
            this.rebootToOSToolStripMenuItem,
            this.rebootToDiagnosticsToolStripMenuItem,
            this.rebootToBIOSToolStripMenuItem,
            this.toolStripMenuItem3,
            this.rebootWithIDERToolStripMenuItem,
            this.endIDERSessionToolStripMenuItem});
            this.powerControlToolStripMenuItem.Name = "powerControlToolStripMenuItem";
            this.powerControlToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.powerControlToolStripMenuItem.Text = "Power Control";
            // 
            // powerOnToolStripMenuItem
            // 
            this.powerOnToolStripMenuItem.Name = "powerOnToolStripMenuItem";
            this.powerOnToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.powerOnToolStripMenuItem.Text = "Power On";
            this.powerOnToolStripMenuItem.Click += new System.EventHandler(this.powerOnToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(190, 6);
            // 
            // rebootToOSToolStripMenuItem
            // 
            this.rebootToOSToolStripMenuItem.Name = "rebootToOSToolStripMenuItem";
            this.rebootToOSToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.rebootToOSToolStripMenuItem.Text = "Reboot To OS";
            this.rebootToOSToolStripMenuItem.Click += new System.EventHandler(this.rebootToOSToolStripMenuItem_Click);
            //
            // rebootToDiagnosticsToolStripMenuItem
            //
            this.rebootToDiagnosticsToolStripMenuItem.Name = "rebootToDiagnosticsToolStripMenuItem";
            this.rebootToDiagnosticsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.rebootToDiagnosticsToolStripMenuItem.Text = "Reboot To Diagnostics";
            this.rebootToDiagnosticsToolStripMenuItem.Click += new System.EventHandler(this.rebootToDiagnosticsToolStripMenuItem_Click);
            //
            // rebootToBIOSToolStripMenuItem
            //
            this.rebootToBIOSToolStripMenuItem.Name = "rebootToBIOSToolStripMenuItem";
            this.rebootToBIOSToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.rebootToBIOSToolStripMenuItem.Text = "Reboot To BIOS";
            this.rebootToBIOSToolStripMenuItem.Click += new System.EventHandler(this.rebootToBIOSToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(190, 6);
            // 
            // rebootWithIDERToolStripMenuItem
            // 
            this.rebootWithIDERToolStripMenuItem.Name = "rebootWithIDERToolStripMenuItem";
            this.rebootWithIDERToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.rebootWithIDERToolStripMenuItem.Text = "Reboot with IDE-R";
            this.rebootWithIDERToolStripMenuItem.Click += new System.EventHandler(this.rebootWithIDERToolStripMenuItem_Click);
            // 
            // endIDERSessionToolStripMenuItem
            // 
            this.endIDERSessionToolStripMenuItem.Enabled = false;
            this.endIDERSessionToolStripMenuItem.Name = "endIDERSessionToolStripMenuItem";
            this.endIDERSessionToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.endIDERSessionToolStripMenuItem.Text = "End IDE-R Session";
            this.endIDERSessionToolStripMenuItem.Click += new System.EventHandler(this.endIDERSessionToolStripMenuItem_Click);
            // 
            // linkPreferenceToolStripMenuItem
            // 
            this.linkPreferenceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.oSOwnsTheWirlessLinkToolStripMenuItem,
            this.mEOwnsTheWirelessLinkToolStripMenuItem});
            this.linkPreferenceToolStripMenuItem.Name = "linkPreferenceToolStripMenuItem";
            this.linkPreferenceToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            this.linkPreferenceToolStripMenuItem.Text = "Link Preference";
            // 
            // oSOwnsTheWirlessLinkToolStripMenuItem
            // 
            this.oSOwnsTheWirlessLinkToolStripMenuItem.Name = "oSOwnsTheWirlessLinkToolStripMenuItem";
            this.oSOwnsTheWirlessLinkToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.oSOwnsTheWirlessLinkToolStripMenuItem.Text = "OS owns Wireless";
            this.oSOwnsTheWirlessLinkToolStripMenuItem.Click += new System.EventHandler(this.oSOwnsTheWirlessLinkToolStripMenuItem_Click);
            // 
            // mEOwnsTheWirelessLinkToolStripMenuItem
            // 
            this.mEOwnsTheWirelessLinkToolStripMenuItem.Name = "mEOwnsTheWirelessLinkToolStripMenuItem";
            this.mEOwnsTheWirelessLinkToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
            this.mEOwnsTheWirelessLinkToolStripMenuItem.Text = "ME owns the Wireless";
            this.mEOwnsTheWirelessLinkToolStripMenuItem.Click += new System.EventHandler(this.mEOwnsTheWirelessLinkToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.indexToolStripMenuItem,
            this.toolStripSeparator5,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            this.contentsToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.contentsToolStripMenuItem.Text = "&Contents";
            this.contentsToolStripMenuItem.Visible = false;
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // indexToolStripMenuItem
            // 
            this.indexToolStripMenuItem.Name = "indexToolStripMenuItem";
            this.indexToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.indexToolStripMenuItem.Text = "&Index";
            this.indexToolStripMenuItem.Visible = false;
            this.indexToolStripMenuItem.Click += new System.EventHandler(this.indexToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(160, 6);
            this.toolStripSeparator5.Visible = false;
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
            this.aboutToolStripMenuItem.Text = "About KVM View";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // panelRemote
            // 
            this.panelRemote.AutoSize = true;
            this.panelRemote.BackColor = System.Drawing.Color.Black;
            this.panelRemote.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRemote.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRemote.Location = new System.Drawing.Point(0, 24);
            this.panelRemote.Name = "panelRemote";
            this.panelRemote.Size = new System.Drawing.Size(651, 489);
            this.panelRemote.TabIndex = 6;
            this.panelRemote.Visible = false;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // RemoteSessionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(651, 535);
            this.Controls.Add(this.panelRemote);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(399, 399);
            this.Name = "RemoteSessionForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "KVMView";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RemoteSessionForm_FormClosing);
            this.Load += new System.EventHandler(this.RemoteSessionForm_Load);
            this.Shown += new System.EventHandler(this.RemoteSessionForm_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// One worker serves the load, Start and Stop paths. RunWorkerAsync throws
        /// InvalidOperationException while a job is still running, which is why Stop checks IsBusy
        /// before it queues a job.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        /// <summary>
        /// Stop, ServerInitHandler and timer1_Tick address the status strip by item index: index 0
        /// holds the remote screen size and index 1 the elapsed time. Reordering the items added in
        /// InitializeComponent changes which label each of them writes.
        /// </summary>
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem indexToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem scaleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullScreenToolStripMenuItem;
        private System.Windows.Forms.Panel panelRemote;
        private System.Windows.Forms.ToolStripMenuItem powerControlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem powerOnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rebootWithIDERToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem ctrlAltDelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem colorQualityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem maxToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mediumToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lowToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelScreen;
        private System.Windows.Forms.ToolStripMenuItem endIDERSessionToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripTime;
        /// <summary>
        /// Ticks every 1000 ms while a session is live. Its Tag carries the UTC connect time that
        /// ServerInitHandler stores and timer1_Tick reads back.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem rebootToBIOSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rebootToDiagnosticsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rebootToOSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linkPreferenceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oSOwnsTheWirlessLinkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mEOwnsTheWirelessLinkToolStripMenuItem;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteSessionForm"/> class.
        /// </summary>
        public RemoteSessionForm()
        {
            // InitializeComponent must run first, so that backgroundWorker1 exists before it is
            // given to the new WsmanConfig.
            InitializeComponent();
            this._wsmanConfig = new WsmanConfig();
            // The configuration object is given the form's single worker, so the object and the
            // form share it.
            this._wsmanConfig.Worker = this.backgroundWorker1;
            // All four flags start false: not connected, no old messages to clear on the first
            // start, no RFB restore pending, and no host to cache.
            this._connected = false;
            this._clearMessages = false;
            this._restoreRFB = false;
            this._cacheHost = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the KVM library
        /// </summary>
        private void InitializeKVMLib()
        {
            // KVMInit is called with three empty strings. Any non-zero result throws.
            // RemoteSessionForm_Load catches that exception, shows its text and sets _wsmanConfig
            // to null.
            Log.Write(LogLevelEnum.INFO, "KVMVUE-IKL01", "Initalizing KVM library");
            int result = KVMLibSDK.KVMInit(String.Empty, String.Empty, String.Empty);
            if (result != 0)
            {
                throw new ApplicationException(Resources.KVM_LIB_INIT_ERRROR);
            }
            // Settings and Proxy are created only after a successful init. StartViewer,
            // StopViewer, SetConnectionState and Start all read KVMLibSDK.Settings, so they depend
            // on this step having completed.
            KVMLibSDK.Settings = new KVMLibSettings();
            KVMLibSDK.Proxy = new KVMLibProxy();
        }

        /// <summary>
        /// VNC viewer control
        /// </summary>
        private void InitializeVNCControl()
        {
            // The load handler runs this before InitializeKVMLib, so the viewer control exists
            // even when the library init then throws.
            Log.Write(LogLevelEnum.INFO, "KVMVUE-IVC01", "Initalizing VNC viewer control");

            //Setup the viewer control
            this._viewerPanel = new VNCViewerControl();
            this._viewerPanel.BorderStyle = BorderStyle.None;
            // Four callbacks tie the viewer to the form. Server init moves the form to the
            // connected state, status ends the session, credentials supply the RFB password, and
            // desktop resize sizes the control. Three of the handlers marshal themselves to the UI
            // thread; the credentials handler only fills its out values.
            this._viewerPanel.ViewerEvents.OnServerInitCallback += new VNCViewerServerInitCallbackHandler(this.ServerInitHandler);
            this._viewerPanel.ViewerEvents.OnStatusCallback += new VNCViewerStatusCallbackHandler(this.ViewerEvents_OnStatusCallback);
            this._viewerPanel.ViewerEvents.OnCredentialsCallback += new VNCViewerCredentialsCallbackHandler(this.CredentialsHandler);
            this._viewerPanel.ViewerEvents.OnDesktopResizeCallback += new VNCViewerDesktopResizeCallbackHandler(this.ViewerEvents_OnDesktopResizeCallback);
            // The control starts filling the panel. scaleToolStripMenuItem_Click later switches
            // Dock to None with explicit bounds for the unscaled view.
            this._viewerPanel.Dock = DockStyle.Fill;
            this._viewerPanel.Anchor = AnchorStyles.None;
            // The viewer lives inside panelRemote, which stays hidden until ServerInitHandler
            // shows it, and is hidden again by Stop.
            this.panelRemote.Controls.Add(this._viewerPanel);
        }

        /// <summary>
        /// Handles the ServerInit event
        /// </summary>
        private delegate void ServerInitHandler_D(IVNCViewerEvents sender, Size desktopSize, string desktopName, VNCPixelFormat serverNativePixelFormat);
        /// <summary>
        /// Raised when the server's init message arrives, which is the point where the session
        /// counts as up. Off the UI thread it re-posts itself with BeginInvoke and returns, so the
        /// callback thread does not wait for the UI work below.
        /// </summary>
        private void ServerInitHandler(IVNCViewerEvents sender, Size desktopSize, string desktopName, VNCPixelFormat serverNativePixelFormat)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ServerInitHandler_D(ServerInitHandler), sender, desktopSize, desktopName, serverNativePixelFormat);
                return;
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-OSC01", "Initalizing server");
            // ActivateScreen sleeps for two seconds on the UI thread, so the form does not respond
            // during that time and the connected UI appears only afterwards.
            ActivateScreen();
            // The start time must be stored before the timer is enabled. Otherwise the first tick
            // would unbox a null Tag.
            this.timer1.Tag = DateTime.UtcNow;
            this.timer1.Enabled = true;
            this.stopToolStripMenuItem.Enabled = true;
            startToolStripMenuItem.Enabled = false;
            // The title names the host from the KVM settings, not the loopback proxy address the
            // viewer may actually be using.
            this.Text = String.Format(Resources.STATUS_CONNECTED, KVMLibSDK.Settings.GetHost());
            // Shows the size the server reported, for example "1920x1080" for a 1920 by 1080
            // desktop.
            this.statusStrip1.Items[0].Text = String.Format("{0}x{1}", desktopSize.Width, desktopSize.Height);
            // ShowMessage makes the text box visible again, so the text box must be hidden after
            // this call, as the lines below do.
            this.ShowMessage(Resources.STATUS_SUCCEEDED);
            // Setting _connected here changes how later status callbacks and FormClosing behave.
            // With true, SetConnectionState also reapplies the scale, full-screen and
            // color-quality choices to the live viewer.
            this.SetConnectionState(true);
            this.panelRemote.Visible = true;
            this.richTextBox1.Visible = false;
            // When load found no host, the host picked in the connect dialog is put at the front
            // of the recent-hosts list and saved. It is added only if the list does not already
            // contain it, so repeated connects add no duplicates.
            if (this._cacheHost && !ViewerSettings.Default.Hosts.Contains(Settings.Default.Host))
            {
                ViewerSettings.Default.Hosts.Insert(0, Settings.Default.Host);
                ViewerSettings.Default.Save();
            }
        }

        /// <summary>
        /// Activate screen on up or down
        /// </summary>
        private void ActivateScreen()
        {
            // Waits two seconds, then sends Shift to the remote side. The key goes as a down and
            // up pair, so the remote side never sees Shift left held down.
            Log.Write(LogLevelEnum.INFO, "KVMVUE-ASC01", "Activating screen on up or down");
            Thread.Sleep(2000);
            _viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Down, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.ShiftKey));
            _viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Up, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.ShiftKey));
        }

        /// <summary>
        /// Request for username/password for authentication
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="usernameRequired"></param>
        /// <param name="username"></param>
        /// <param name="passwordRequired"></param>
        /// <param name="password"></param>
        private void CredentialsHandler(IVNCViewerEvents sender, bool usernameRequired, out string username, bool passwordRequired, out string password)
        {
            // Both out values start empty, so they are assigned on every path. A requested
            // username stays empty; only the password comes from settings, and only when the
            // server asks for one.
            username = String.Empty;
            password = String.Empty;

            if (passwordRequired)
            {
                password = Settings.Default.RFBPassword;
            }
        }

        /// <summary>
        /// On desktop resize callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="size"></param>
        private delegate void onDesktopResizeCallback_D(IVNCViewerEvents sender, Size size);
        private void ViewerEvents_OnDesktopResizeCallback(IVNCViewerEvents sender, Size size)
        {
            if (this.InvokeRequired)
            {
                // Re-posts itself to the UI thread like the other viewer callbacks.
                this.BeginInvoke(new onDesktopResizeCallback_D(ViewerEvents_OnDesktopResizeCallback), sender, size);
                return;
            }
            // Gives the viewer control the new desktop size reported by the server.
            this._viewerPanel.Size = size;
        }

        /// <summary>
        /// On status callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="status"></param>
        /// <param name="closeReason"></param>
        private delegate void ViewerEvents_OnStatusCallback_D(IVNCViewerEvents sender, VNCViewerStatus status, string closeReason);
        /// <summary>
        /// Every status callback is treated as the end of the session. After moving to the UI
        /// thread it restores the product title, enables Start, disables Stop, writes a message and
        /// calls Stop.
        /// </summary>
        private void ViewerEvents_OnStatusCallback(IVNCViewerEvents sender, VNCViewerStatus status, string closeReason)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ViewerEvents_OnStatusCallback_D(ViewerEvents_OnStatusCallback), sender, status, closeReason);
                return;
            }
            this.Text = Application.ProductName;
            this.stopToolStripMenuItem.Enabled = false;
            this.startToolStripMenuItem.Enabled = true;
            string message;
            Log.Write(LogLevelEnum.INFO, "KVMVUE-OSC02", String.Format("Connected = {0}; VNC Viewer Status = {1}", this._connected, status));
            // While _connected is false, ServerInit was never reached. In that state Disconnected
            // or ConnectionClosed means the connect attempt failed, so the user gets a text line
            // and a modal warning that names the host, and the close reason is logged. Any other
            // status, or any status after a successful connect, only writes its mapped text.
            if (!this._connected)
            {
                if ((status == VNCViewerStatus.Disconnected) || (status == VNCViewerStatus.ConnectionClosed))
                {
                    message = String.Format(Resources.STATUS_UNABLE_TO_CONNECT, Settings.Default.Host);
                    this.ShowMessage(message);
                    MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Log.Write(LogLevelEnum.INFO, "KVMVUE-OSC03", String.Format("Connection closing due to: {0}", closeReason));
                }                
                else
                {
                    ShowMessage(GetViewStatusText(status));
                }
            }
            else
            {
                ShowMessage(GetViewStatusText(status));
            }
            // Stop runs on every path, including after a failed first attempt, so the menus, timer
            // and proxy always return to the idle state.
            this.Stop();
        }

        /// <summary>
        /// Get the view status text as a string
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        string GetViewStatusText(VNCViewerStatus status)
        {
            // Maps the listed statuses to resource strings. Any status not in the switch returns
            // the empty string, so ShowMessage then adds only a blank line.
            string displayText=string.Empty;
            switch (status)
            {
                case VNCViewerStatus.AuthenticationFailure:
                    displayText = Resources.STATUS_AUTHENTICATION_FAILD;
                    break;
                case VNCViewerStatus.ConnectionClosed:
                    displayText = Resources.STATUS_CLOSED;
                    break;
                case VNCViewerStatus.ConnectionRefused:
                    displayText = Resources.STATUS_REFUSED;
                    break;
                case VNCViewerStatus.ConnectionTimedOut:
                    displayText = Resources.STATUS_TIMEOUT;
                    break;
                case VNCViewerStatus.Disconnected:
                    displayText = Resources.STATUS_DISCONNECTED;
                    break;
                case VNCViewerStatus.DNSFailure:
                    displayText = Resources.STATUS_DNS_FAILURE;
                    break;
                case VNCViewerStatus.Exited:
                    displayText = Resources.STATUS_EXITED;
                    break;
                case VNCViewerStatus.HostUnreachable:
                    displayText = Resources.STATUS_HOST_UNREACHABLE;
                    break;
                case VNCViewerStatus.NetworkUnreachable:
                    displayText = Resources.STATUS_NO_NETWORK;
                    break;
                case VNCViewerStatus.ServerSignatureFailure:
                    displayText = Resources.STATUS_SIGNATURE_FAILURE;
                    break;
                case VNCViewerStatus.ServerUnsupported:
                    displayText = Resources.STATUS_UNSUPPORTED;
                    break;
                case VNCViewerStatus.Stopped:
                    displayText = Resources.STATUS_STOPPED;
                    break;
            }
            return displayText;
        }

        /// <summary>
        /// Shows a message
        /// </summary>
        /// <param name="message"></param>
        private void ShowMessage(string message)
        {
            // If the text box is already disposed, only the log line is written. Otherwise the box
            // is made visible and scrolled to the end, so the newest line is on screen.
            if (!this.richTextBox1.IsDisposed)
            {
                this.richTextBox1.Visible = true;
                this.richTextBox1.AppendText(message);
                this.richTextBox1.AppendText(System.Environment.NewLine);
                this.richTextBox1.ScrollToCaret();
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-SHM01", String.Format("KVM Message: {0}", message));
        }

        /// <summary>
        /// Starts the viewer
        /// </summary>
        /// <returns></returns>
        int StartViewer()
        {
            // revcode stays 0 on the direct RFB path. Only the proxy path can return a library
            // error code.
            int revcode = 0;
            Log.Write(LogLevelEnum.INFO, "KVMVUE-SVR01", "Start VNC viewer");
            // The certificate file is set before either connect path, with the other two arguments
            // empty.
            KVMLibSDK.KVMSetCertificates(KVMSettings.CertificateFile, string.Empty, string.Empty);
            
            // If the configured port equals the RFB port, the viewer connects straight to the
            // host. Any other port starts a local proxy through KVMStart, and the viewer connects
            // to that proxy instead.
            if (KVMLibSDK.Settings.GetPort() == (int)KVMLibSDK.AMT_PORTS.RFB)
            {
                this._viewerPanel.Connect(KVMLibSDK.Settings.GetHost());
            }
            else
            {
                // Starts at 0. KVMStart writes the local port it opened back through the ref
                // argument.
                UInt16 localPortSpecified = 0;
                revcode = KVMLibSDK.KVMStart(ref localPortSpecified);
                if (revcode != 0)
                {                    
                    ShowMessage(Resources.STATUS_START_FAILED);
                }
                else
                {
                    string connectTo = IPAddress.Loopback.ToString() + @":" + localPortSpecified;
                    ShowMessage(String.Format(Resources.STATUS_PROXY_CONNECT, connectTo));
                    // Connect only begins the attempt. Success arrives later through
                    // ServerInitHandler, and failure through the status callback.
                    this._viewerPanel.Connect(connectTo);
                }
            }

            Log.Write(LogLevelEnum.INFO, "KVMVUE-SVR02", "Exiting from VNC viewer");
            return revcode;
        }

        /// <summary>
        /// Stops the viewer
        /// </summary>
        /// <returns></returns>
        int StopViewer()
        {
            int revcode = 0;
            Log.Write(LogLevelEnum.INFO, "KVMVUE-SPV01", "Stop VNC viewer");            
            // Disconnects the viewer first, then stops the proxy only when StartViewer would have
            // started one. The same port test is used, so the configured port must not change
            // between start and stop.
            this._viewerPanel.Disconnect();
            if (KVMLibSDK.Settings.GetPort() != (int)KVMLibSDK.AMT_PORTS.RFB)
            {
                revcode = KVMLibSDK.KVMStop();
            }
            return revcode;
        }

        /// <summary>
        /// Sets the connection state
        /// </summary>
        /// <param name="enabled"></param>
        private void SetConnectionState(bool enabled)
        {
            // Stores the state, then sets menu enablement. The power and reboot items also require
            // WsmanConfig.CanWsman to be true.
            Log.Write(LogLevelEnum.INFO, "KVMVUE-SCS01", String.Format("Set connection: {0}", enabled.ToString()));
            this._connected = enabled;
            
            this.maxToolStripMenuItem.Enabled = enabled;
            this.mediumToolStripMenuItem.Enabled = enabled;
            this.lowToolStripMenuItem.Enabled = enabled;
            this.refreshToolStripMenuItem.Enabled = enabled;
            // The Power Control menu becomes visible on each call. Its items stay disabled unless
            // the session is enabled and CanWsman is true.
            this.powerControlToolStripMenuItem.Visible = true;
            this.powerOnToolStripMenuItem.Enabled = enabled && WsmanConfig.CanWsman;
            this.rebootWithIDERToolStripMenuItem.Enabled = enabled && WsmanConfig.CanWsman;
            this.rebootToOSToolStripMenuItem.Enabled = enabled && WsmanConfig.CanWsman;
            this.rebootToBIOSToolStripMenuItem.Enabled = enabled && WsmanConfig.CanWsman;
            this.rebootToDiagnosticsToolStripMenuItem.Enabled = enabled && WsmanConfig.CanWsman;
            this.ctrlAltDelToolStripMenuItem.Enabled = enabled;
            // With no host in the KVM settings, Start is disabled. This overrides the Enabled =
            // true that the status callback set just before calling Stop.
            if (KVMLibSDK.Settings.GetHost().Length == 0)
            {
                this.startToolStripMenuItem.Enabled = false;
            }
            // On connect, the current view choices are reapplied by calling the click handlers
            // with null EventArgs. The scale and full-screen handlers treat null as "apply the
            // current Checked state" rather than toggling it. Only the checked quality item is
            // applied, and if none is checked no pixel format is set.
            if (enabled)
            {
                scaleToolStripMenuItem_Click(scaleToolStripMenuItem, null);
                fullScreenToolStripMenuItem_Click(fullScreenToolStripMenuItem, null);
                if (this.maxToolStripMenuItem.Checked)
                {
                    this.maxToolStripMenuItem_Click(this.maxToolStripMenuItem, null);
                }
                else if (this.mediumToolStripMenuItem.Checked)
                {
                    this.mediumToolStripMenuItem_Click(this.mediumToolStripMenuItem, null);
                }
                else if (this.lowToolStripMenuItem.Checked)
                {
                    this.lowToolStripMenuItem_Click(this.lowToolStripMenuItem, null);
                }
            }
        }

        /// <summary>
        /// Gets the display data for the settings window
        /// </summary>
        /// <param name="scaling"></param>
        /// <param name="lastUseEncoding"></param>
        /// <param name="requestedEncoding"></param>
        private void GetConnectionDataParameters(out string scaling, out string lastUseEncoding, out string requestedEncoding)
        {
            // Builds display text from viewer properties. For example, a 1920x1080 server drawn at
            // 1280x720 gives "1920x1080 scaled to 1280x720". The encoding property is cast to
            // VNCEncoding for its name, and the requested encoding is the viewer's
            // "PreferredEncoding" parameter.
            scaling = String.Format("{0}x{1} scaled to {2}x{3}", this._viewerPanel.GetProperty(VNCViewerProperty.ServerDesktopWidth), this._viewerPanel.GetProperty(VNCViewerProperty.ServerDesktopHeight), this._viewerPanel.ServerDesktopDisplaySize.Width, this._viewerPanel.ServerDesktopDisplaySize.Height);
            lastUseEncoding = ((VNCEncoding)this._viewerPanel.GetProperty(VNCViewerProperty.LastUsedEncoding)).ToString();
            requestedEncoding = this._viewerPanel.GetParameter("PreferredEncoding");
        }

        /// <summary>
        /// Initializes the link preferences
        /// </summary>
        private void InitLinkPreferenceMenuItems()
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-ILP01", "Initializing link preferences");
            // Clears both checks and sets enablement first, so a preference that cannot be read
            // leaves both items unchecked.
            EnableLinkPreferenceMenuItems();
            try
            {
                // The stored preference is read only when a wireless link is available. Any
                // exception from reading it is logged at INFO level and swallowed.
                if (Settings.Default.WirelessLinkAvailable)
                {
                    SetLinkPreferenceMenuItem(KVMSettings.GetLinkPreference(Settings.Default.LinkPreference));
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.INFO, "KVMVUE-ILP02", String.Format("An exception occurred while initializing link preferences: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Enables the link preference menu items
        /// </summary>
        private void EnableLinkPreferenceMenuItems()
        {
            // Both checks are cleared on every call, so a check from an earlier menu opening never
            // survives.
            this.oSOwnsTheWirlessLinkToolStripMenuItem.Checked = false;
            this.mEOwnsTheWirelessLinkToolStripMenuItem.Checked = false;
            this.oSOwnsTheWirlessLinkToolStripMenuItem.Enabled = Settings.Default.WirelessLinkAvailable;
            this.mEOwnsTheWirelessLinkToolStripMenuItem.Enabled = Settings.Default.WirelessLinkAvailable;
        }

        /// <summary>
        /// Sets the link preference menu item
        /// </summary>
        /// <param name="linkPreference"></param>
        private void SetLinkPreferenceMenuItem(LinkPreference linkPreference)
        {
            if (Settings.Default.WirelessLinkAvailable)
            {
                // Host checks the OS item and ME checks the ME item. Any other value leaves both
                // unchecked. Nothing changes when no wireless link is available.
                this.oSOwnsTheWirlessLinkToolStripMenuItem.Checked = (linkPreference == LinkPreference.Host);
                this.mEOwnsTheWirelessLinkToolStripMenuItem.Checked = (linkPreference == LinkPreference.ME);
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Starts the session
        /// </summary>
        public void Start()
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-STR01", "Starting KVM Session");
            // When Environment.ExitCode is non-zero, only the two log lines are written and no
            // connection is attempted.
            if (Environment.ExitCode == 0)
            {
                this.Text = String.Format(Resources.STATUS_CONNECTING, KVMLibSDK.Settings.GetHost());
                // Stop sets _clearMessages, so the first start keeps the "Initializing Viewer..."
                // text and each later start wipes the output of the previous session.
                if (this._clearMessages)
                {
                    this.richTextBox1.Clear();
                }
                // The connecting title is also echoed into the message box, and through
                // ShowMessage into the log.
                ShowMessage(this.Text);
                // The return code is not used here. A failed proxy start has already written its
                // own message, and a viewer connect failure reports through the status callback.
                StartViewer();                
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-STR02", "Exiting KVM Session");
        }

        /// <summary>
        /// Stops the session
        /// </summary>
        public void Stop()
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-STP01", "Stopping KVM Session");
            // The UI returns to the disconnected state first: flag and menus, then the panel is
            // swapped for the message box and the timer stops. Only after that are the viewer and
            // proxy torn down.
            this.SetConnectionState(false);
            this.panelRemote.Visible = false;
            this.richTextBox1.Visible = true;                       
            this.timer1.Enabled = false;
            // Clears both status labels, the elapsed time at index 1 and the screen size at index
            // 0.
            this.statusStrip1.Items[1].Text = String.Empty;
            this.statusStrip1.Items[0].Text = String.Empty;
            this.StopViewer();
            // Marks the message box to be cleared by the next Start.
            this._clearMessages = true;
            // A RandomRFBClear job is queued only when a restore is pending and the worker is
            // idle. The flag is then cleared whether or not the job was queued.
            if (this._restoreRFB && (!this.backgroundWorker1.IsBusy))
            {
                this.backgroundWorker1.RunWorkerAsync(this._wsmanConfig.CreateUserState(WsmanConfig.WsmanState.RandomRFBClear));
            }
            this._restoreRFB = false;
            Log.Write(LogLevelEnum.INFO, "KVMVUE-STP02", "Exiting KVM Session");
        }

        #endregion

        #region Events

        /// <summary>
        /// Handles the form load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoteSessionForm_Load(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RSL01", "Loading remote session");
            
            // An exception from WinRM configuration, viewer setup or KVM init is shown in the
            // message box and sets _wsmanConfig to null. RemoteSessionForm_Shown then skips the
            // background configuration. Steps after the one that threw do not run.
            try
            {
                KVMSettings.ConfigWinRm();
                InitializeVNCControl();
                InitializeKVMLib();
            }
            catch(Exception exception)
            {
                ShowMessage(exception.Message);                
                Log.Write(LogLevelEnum.INFO, "KVMVUE-RSL02", String.Format("An exception occurred while loading the remote session: {0}", exception));
                this._wsmanConfig = null;
            }

            // Credentials are loaded outside the try, so they load even after an init failure.
            KVMSettings.LoadCredentials();
            var settings = Settings.Default;
            var viewerSettings = ViewerSettings.Default;
            // Saved bounds are applied only when both width and height are positive. Otherwise the
            // designer's CenterScreen placement stays.
            if ((viewerSettings.WindowWidth > 0) && (viewerSettings.WindowHeight > 0))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.SetBounds(viewerSettings.XLocation, viewerSettings.YLocation, viewerSettings.WindowWidth, viewerSettings.WindowHeight);
            }
            // Converts the stored integer back to FormWindowState. FormClosing only ever writes
            // Normal or Maximized.
            this.WindowState = (FormWindowState)Enum.ToObject(typeof(FormWindowState), viewerSettings.WindowState);
            // Stored values 0, 1 and 2 check Maximum, Medium and Low. Any other value checks none
            // of them, so SetConnectionState later applies no pixel format.
            switch (viewerSettings.ColorQuality)
            {
                case 0:
                    this.maxToolStripMenuItem.Checked = true;
                    break;

                case 1:
                    this.mediumToolStripMenuItem.Checked = true;
                    break;

                case 2:
                    this.lowToolStripMenuItem.Checked = true;
                    break;
            }
            // Only the Checked states are restored here. The layout they imply is applied when a
            // session connects, through SetConnectionState.
            this.fullScreenToolStripMenuItem.Checked = viewerSettings.FullScreen;
            this.scaleToolStripMenuItem.Checked = viewerSettings.Scale;
            this.powerControlToolStripMenuItem.Visible = WsmanConfig.CanWsman;
            // Required to propagate the menu shortcut keys
            IntPtr windowsHandle = this.Handle;
            // Records that no host was configured on entry. ServerInitHandler then adds the host
            // chosen in the dialog below to the recent-hosts list.
            this._cacheHost = Settings.Default.Host.Equals(string.Empty);            
            if (Settings.Default.Host.Equals(String.Empty))
            {
                // With no host, a modal connect dialog with its options hidden is shown during
                // load. Cancel closes the form. Any other result resets the configuration session,
                // provided load did not clear it.
                ConnectForm connectTo = new ConnectForm();
                connectTo.HideOptions();
                if (connectTo.ShowDialog() == DialogResult.Cancel)
                {
                    this.Close();
                }
                else if (this._wsmanConfig != null)
                {
                    this._wsmanConfig.ResetSession();
                }
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RSC02", "Exiting Remote session");
        }


        /// <summary>
        /// Handles the shown event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoteSessionForm_Shown(object sender, EventArgs e)
        {
            // Queues the Enabled configuration job after the form is first shown.
            // backgroundWorker1_RunWorkerCompleted then calls Start if a host is set. Nothing is
            // queued when load failed and cleared _wsmanConfig.
            if (_wsmanConfig != null)
            {
                this.backgroundWorker1.RunWorkerAsync(this._wsmanConfig.CreateUserState(WsmanConfig.WsmanState.Enabled));
            }
        }


        /// <summary>
        /// Handles the form closing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoteSessionForm_FormClosing(object sender, FormClosingEventArgs e)
        {            
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RSC01", "Closing remote session");

            // Only a connected session asks for confirmation. Answering No cancels the close, so
            // nothing is stopped or saved.
            if (this._connected)
            {
                if (MessageBox.Show(Resources.EXIT_PROMPT, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }

                if (this._restoreRFB)
                {
                    this.backgroundWorker1_DoWork(this, new DoWorkEventArgs(null));
                }
                this._restoreRFB = false;

                // Stop runs before the IDE-R session is closed. The End IDE-R handler also shuts
                // down the IMR library.
                this.Stop();
               
                // The Enabled state of the End IDE-R item is the only record of an open IDE-R
                // session. rebootWithIDERToolStripMenuItem_Click sets it once a session opens.
                if (this.endIDERSessionToolStripMenuItem.Enabled)
                {
                    this.endIDERSessionToolStripMenuItem_Click(this, new EventArgs());
                }
            }

            // Settings are saved on every close, connected or not.
            ViewerSettings settings = ViewerSettings.Default;
            // Bounds are stored only in the Normal state, so a maximized or minimized size never
            // replaces the normal-window bounds.
            if (this.WindowState == FormWindowState.Normal)
            {
                settings.XLocation = this.Location.X;
                settings.YLocation = this.Location.Y;
                settings.WindowWidth = this.Width;
                settings.WindowHeight = this.Height;                
            }
            // Minimized is saved as Normal, so the form is never restored minimized by
            // RemoteSessionForm_Load.
            if (this.WindowState == FormWindowState.Maximized)
            {
                settings.WindowState = (int)FormWindowState.Maximized;
            }
            else
            {
                settings.WindowState = (int)FormWindowState.Normal;
            }

            settings.FullScreen = this.fullScreenToolStripMenuItem.Checked;
            settings.Scale = this.scaleToolStripMenuItem.Checked;

            // Encodes the quality back to 0, 1 or 2. With no item checked, the previously saved
            // value stays.
            if (this.maxToolStripMenuItem.Checked)
            {
                settings.ColorQuality = 0;
            }
            else if (this.mediumToolStripMenuItem.Checked)
            {
                settings.ColorQuality = 1;
            }
            else if (this.lowToolStripMenuItem.Checked)
            {
                settings.ColorQuality = 2;
            }            
            settings.Save();
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RSC02", "Exiting Remote session");
        }

        /// <summary>
        /// Handles the background worker runer completed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread. Logging is set up again before the first log write here.
            Program.SetupLogging();
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RWK01", "Background worker completed");
            // Only the job that enabled KVM sets a Result. Its state is copied into the form's own
            // _wsmanConfig instance, which the menu handlers use, so that reference never changes.
            if (e.Result != null)
            {
                ((WsmanConfig)e.Result).CopyTo(this._wsmanConfig);
            }
            // Every completed job, including a RandomRFBClear job or one whose configuration
            // threw, then starts the viewer when a host is set.
            if (Settings.Default.Host.Length > 0)
            {
                this.Start();
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RWK02", "Exiting");
        }

        /// <summary>
        /// Handles the progress changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress value 1 means "set the window title"; DoWork reports 1 with the connecting
            // text. Any other value appends UserState to the message box.
            if (e.ProgressPercentage == 1)
            {
                this.Text = e.UserState.ToString();
            }
            else
            {
                this.ShowMessage(e.UserState.ToString());
            }
        }

        /// <summary>
        /// performs the configuration work
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread with a WsmanConfig built by CreateUserState. Any other
            // argument, including null, only logs and returns.
            WsmanConfig config = e.Argument as WsmanConfig;

            if (config == null)
            {
                Log.Write(LogLevelEnum.INFO, "KVMVUE-BWD09", "WsmanConfig is null");
                return;
            }

            var settings = Settings.Default;
            Log.Write(LogLevelEnum.INFO, "KVMVUE-BWD01", "Start background worker");
            try
            {
                // For an Enabled job with TLS on, an empty certificate file (length 0) is filled
                // by exporting certificates through CertForm. FileInfo.Length throws if the file
                // does not exist, and the catch below only logs a warning.
                if ((config.State == WsmanConfig.WsmanState.Enabled) && settings.UseTLS)
                {
                    config.LogMessage(Resources.STATUS_USING_TLS, "KVMVUE-BWD02");
                    FileInfo certFile = new FileInfo(KVMSettings.CertificateFile);
                    if (certFile.Length == 0)
                    {
                        config.LogMessage(Resources.STATUS_LOADING_CERTS, "KVMVUE-BWD03");
                        CertForm form = new CertForm();
                        form.CertFile = certFile.FullName;
                        form.LoadStore();
                        form.SaveCerts();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.WARNING, "KVMVUE-BWD04", String.Format("An exception with wsman: {0}", ex));
            }
            
            // A separate try means a failure in the certificate step does not stop the
            // configuration below.
            try
            {
                if (config.State == WsmanConfig.WsmanState.Enabled)
                {
                    config.ResolveDNS();
                    // An empty host means configuration mode and only logs a message. Otherwise
                    // the connecting text goes to the title through progress and to the log.
                    if (settings.Host.Equals(String.Empty))
                    {
                        config.LogMessage(Resources.CONFIG_MODE, "KVMVUE-BWD05");
                    }
                    else
                    {
                        string value = String.Format(Resources.STATUS_CONNECTING, settings.Host);
                        // ReportProgress throws when the worker is not running, for example when
                        // DoWork is called directly. IsBusy guards the title update for that case.
                        if (this.backgroundWorker1.IsBusy)
                        {
                            this.backgroundWorker1.ReportProgress(1, value);
                        }
                        config.LogMessage(value, "KVMVUE-BWD06");
                    }
                    if (settings.UseRFB)
                    {
                        config.LogMessage(Resources.STATUS_USING_RFB, "KVMVUE-BWD07");
                    }
                }
                // KVM is enabled only for an Enabled job when redirection is enabled in settings
                // and WS-Management is available. The session is created, KVM enabled, then the
                // session reset, and only this path sets e.Result.
                if ((config.State == WsmanConfig.WsmanState.Enabled) && Settings.Default.EnableRedirection && WsmanConfig.CanWsman)
                {
                    config.CreateSession();
                    config.EnableKVM();
                    config.ResetSession();
                    e.Result = config;
                }
                // A RandomRFBClear job only calls DisableRFB and never sets a result.
                if (config.State == WsmanConfig.WsmanState.RandomRFBClear)
                {
                    config.DisableRFB();
                }
            }
            catch (Exception ex)
            {
                // Any exception here is logged as a warning. e.Result stays unset, so
                // RunWorkerCompleted copies nothing back but still starts the viewer if a host is
                // set.
                Log.Write(LogLevelEnum.WARNING, "KVMVUE-BWD08", String.Format("An exception with wsman: {0}", ex));
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-BWD09", "Exiting WSman configuration");
        }

        /// <summary>
        /// optionsToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-OTS01", "Initializing tool strip menu");
            Cursor.Current = Cursors.WaitCursor;
            ConnectForm connectForm = null;
            // Accepts a prepared ConnectForm as sender, as rebootWithIDERToolStripMenuItem_Click
            // passes one set to IDE-R mode. Any other sender gets a fresh dialog.
            if (sender is ConnectForm)
            {
                connectForm = (ConnectForm)sender;
            }
            else
            {
                connectForm = new ConnectForm();
            }
            // Only OK starts a session. It enables Start when a host is set, resets the
            // configuration session and calls Start directly, without the background job. Any
            // other result, such as the Retry that the IDE-R flow tests, is left for the caller to
            // read from DialogResult.
            if (connectForm.ShowDialog() == DialogResult.OK)
            {
                this.startToolStripMenuItem.Enabled = Settings.Default.Host.Length > 0;
                if (this._wsmanConfig != null)
                {
                    this._wsmanConfig.ResetSession();
                }
                Start();
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-OTS02", "Exiting tool strip menu");
        }

        /// <summary>
        /// aboutToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }

        /// <summary>
        /// startToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void startToolStripMenuItem_Click(object sender, EventArgs e)
        {           
            // Trim makes a host of only spaces count as missing. Cancelling the dialog aborts the
            // start.
            if (Settings.Default.Host.Trim().Equals(String.Empty))
            {
                ConnectForm connectTo = new ConnectForm();
                connectTo.HideOptions();
                if (connectTo.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
            }
            // This does not call Start itself. It queues a configuration job, and
            // RunWorkerCompleted calls Start once a host is set. RunWorkerAsync throws if a job is
            // still running.
            if (this._restoreRFB)
            {
                this.backgroundWorker1.RunWorkerAsync(this._wsmanConfig.CreateUserState(WsmanConfig.WsmanState.RandomRFBClear));
            }
            else
            {
                this.backgroundWorker1.RunWorkerAsync(this._wsmanConfig.CreateUserState(WsmanConfig.WsmanState.Enabled));
            }
        }

        /// <summary>
        /// stopToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            this.Stop();
        }

        /// <summary>
        /// maxToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void maxToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The three quality items act as a radio group. CheckOnClick sets the clicked item,
            // and each handler clears the other two before setting the pixel format: Maximum is
            // 16-bit RGB 565, Medium 16-bit RGB 555 and Low 8-bit indexed.
            this.lowToolStripMenuItem.Checked = false;
            this.mediumToolStripMenuItem.Checked = false;
            this._viewerPanel.SetPixelFormat(ViewerPixelFormat.Format16bppRgb565);            
        }

        /// <summary>
        /// mediumToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mediumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Medium clears Low and Maximum, then selects 16-bit RGB 555.
            this.lowToolStripMenuItem.Checked = false;
            this.maxToolStripMenuItem.Checked = false;
            this._viewerPanel.SetPixelFormat(ViewerPixelFormat.Format16bppRgb555);            
        }

        /// <summary>
        /// lowToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void lowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Low clears Medium and Maximum, then selects the 8-bit indexed format.
            this.mediumToolStripMenuItem.Checked = false;
            this.maxToolStripMenuItem.Checked = false;
            this._viewerPanel.SetPixelFormat(ViewerPixelFormat.Format8bppIndexed);            
        }

        /// <summary>
        /// ctrlAltDelToolStrip_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ctrlAltDelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Presses Ctrl, Alt (Keys.Menu) and Delete in that order, then releases them in the
            // same order. The remote side sees all three held together between the two groups.
            this._viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Down, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.ControlKey));
            this._viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Down, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.Menu));
            this._viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Down, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.Delete));
            this._viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Up, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.ControlKey));
            this._viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Up, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.Menu));
            this._viewerPanel.Viewer.SendKeyEvent(VNCKeyEventType.Up, VNCViewerSDK.SpecialKeyToXKeySymbol((int)Keys.Delete));
        }

        /// <summary>
        /// scaleToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        void scaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Null EventArgs, as passed by SetConnectionState, reapplies the current choice. A
            // real click toggles it first.
            if (e != null)
            {
                this.scaleToolStripMenuItem.Checked = !this.scaleToolStripMenuItem.Checked;
            }
            // Scaled mode fills the panel without scrollbars. The status strip is shown unless the
            // window is maximized.
            if (this.scaleToolStripMenuItem.Checked)
            {                
                this._viewerPanel.Dock = DockStyle.Fill;
                this.panelRemote.AutoScroll = false;
                if (this.WindowState != FormWindowState.Maximized)
                {
                    this.statusStrip1.Visible = true;
                }
            }
            else
            {
                // Unscaled mode hides the status strip and lets the panel scroll. The viewer is
                // placed at the origin at the full server desktop size, so a 1920x1080 desktop in
                // a 1280x720 panel scrolls both ways.
                this.statusStrip1.Visible = false;
                this.panelRemote.AutoScroll = true;
                this._viewerPanel.Dock = DockStyle.Fill; //causes it to resize
                // Undocking after the refill leaves the control free to take the explicit bounds
                // set below.
                this._viewerPanel.Dock = DockStyle.None;
                this._viewerPanel.SetBounds(0, 0,
                    this._viewerPanel.GetProperty(VNCViewerProperty.ServerDesktopWidth),
                    this._viewerPanel.GetProperty(VNCViewerProperty.ServerDesktopHeight));                
            }
            this.panelRemote.Refresh();
        }

        /// <summary>
        /// fullScreenToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void fullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same convention as scaling: null EventArgs reapplies the current state, and a real
            // click toggles it.
            if (e != null)
            {
                this.fullScreenToolStripMenuItem.Checked = !this.fullScreenToolStripMenuItem.Checked;
            }
            // Full screen hides the status strip, removes the border and maximizes. The checked
            // state is then also set on the sender item.
            if (this.fullScreenToolStripMenuItem.Checked)
            {
                this.statusStrip1.Visible = false;
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
                ((ToolStripMenuItem)sender).Checked = true;                
            }
            else
            {
                // Leaving full screen restores a sizable Normal window. The status strip returns
                // only in scaled mode, where AutoScroll is false.
                this.FormBorderStyle = FormBorderStyle.Sizable;
                this.WindowState = FormWindowState.Normal;
                if (!this.panelRemote.AutoScroll)
                {
                    this.statusStrip1.Visible = true;
                }
            }
            this.panelRemote.Refresh();
        }

        /// <summary>
        /// exitToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// refreshToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this._viewerPanel.RefreshScreen();
        }

        /// <summary>
        /// contentsToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, KVMSettings.HelpFile, HelpNavigator.TableOfContents);
        }

        /// <summary>
        /// indexToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void indexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, KVMSettings.HelpFile, HelpNavigator.Index);
        }

        /// <summary>
        /// searchToolStrip_Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void searchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, KVMSettings.HelpFile, HelpNavigator.Find, "Menu bar");
        }

        /// <summary>
        /// Connection timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Shows the time elapsed since the Tag start time. The first eight characters of the
            // TimeSpan text are hh:mm:ss: 1 h 2 min 3.5 s prints "01:02:03.5000000", which becomes
            // "01:02:03".
            DateTime startTime = (DateTime)this.timer1.Tag;
            TimeSpan currentTime = DateTime.UtcNow.Subtract(startTime);
            this.statusStrip1.Items[1].Text = currentTime.ToString().Substring(0, 8);
        }
       
        /// <summary>
        /// Handles the tools tool strip event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The link-preference items are rebuilt each time Tools is clicked, so they follow the
            // current settings.
            this.InitLinkPreferenceMenuItems();
        }

        /// <summary>
        /// Handles the os owns link preferences tool strip
        /// event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void oSOwnsTheWirlessLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-OWC01", "OS wireless link tool strip");
            // Each WS-Management action is bracketed by StartWSManSession and EndWSManSession.
            // Here the host is given the wireless link, with LPTimeoutMax from settings.
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.SetLinkPreference(LinkPreference.Host, Settings.Default.LPTimeoutMax);
            this._wsmanConfig.EndWSManSession();
        }

        /// <summary>
        /// Handles the me owns link preference tool strip event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mEOwnsTheWirelessLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-MWC01", "ME wireless link tool strip");
            // Same bracket, giving the wireless link to ME with the same timeout setting.
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.SetLinkPreference(LinkPreference.ME, Settings.Default.LPTimeoutMax);
            this._wsmanConfig.EndWSManSession();
        }

        /// <summary>
        /// Power On intel machine
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void powerOnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-POC01", "Power on  tool strip");
            // Opens a session, sends power-on through WsmanConfig, then ends the session.
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.PowerOn();
            this._wsmanConfig.EndWSManSession();
        }

        void shutdownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-SDC01", "Shut down tool strip");
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.ShutdownOS();
            this._wsmanConfig.EndWSManSession();
        }

        /// <summary>
        /// Initiates a reboot
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rebootToOSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-ROC01", "Reboot tool strip");
            // Same session bracket around the reboot request to the OS.
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.RebootToOS();
            this._wsmanConfig.EndWSManSession();
        }

        /// <summary>
        /// Initiates a reboot, going to diagnostics first
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rebootToDiagnosticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RDC01", "Reboot diagnostics tool strip");
            // Same session bracket, asking WsmanConfig for a reboot to diagnostics.
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.RebootToDiagnostics();
            this._wsmanConfig.EndWSManSession();
        }

        /// <summary>
        /// Initiates a reboot, going to BIOS first
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rebootToBIOSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RBC01", "Reboot to bios tool strip");
            // Same session bracket, asking WsmanConfig for a reboot into BIOS.
            this._wsmanConfig.StartWSManSession();
            this._wsmanConfig.RebootToBIOS();
            this._wsmanConfig.EndWSManSession();
        }

        /// <summary>
        /// Handles the reboot with ide tool strip event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rebootWithIDERToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RIC01", "IDER tool strip");
            try
            {                
                // The dialog is shown in IDE-R mode first, and the flow goes on only when it
                // returns Retry. It then initializes IMR, adds a client for the host, opens an
                // IDE-R session with the image, enables the device at once and reboots through
                // WS-Management.
                IMRLibSDK.IMRVersion version = new IMRLibSDK.IMRVersion();
                ConnectForm connectForm = new ConnectForm();
                connectForm.SetIderMode();
                this.optionsToolStripMenuItem_Click(connectForm, new EventArgs());
                if (connectForm.DialogResult != DialogResult.Retry)
                {
                    return;
                }

                IMRLibSDK.IMRResult result = IMRLibSDK.IMR_Init(ref version, KVMSettings.IniFile);

                Guid clientGuid = Guid.Empty;
                IMRLibSDK.ClientType clientType = IMRLibSDK.ClientType.CLI_TCP;
                // TLS is used when UseTLS is set; otherwise the client uses plain TCP.
                if (Settings.Default.UseTLS)
                {
                    clientType = IMRLibSDK.ClientType.CLI_TLS;
                }
                // The client id stored here is reused by endIDERSessionToolStripMenuItem_Click to
                // close the session.
                result = IMRLibSDK.IMR_AddClient(clientType, Settings.Default.Host, ref clientGuid, out this._clientId);
                result = IMRLibSDK.IMR_SetCertificateInfo(KVMSettings.CertificateFile, string.Empty, string.Empty);


                IMRLibSDK.TCPSessionParamsEx sessionParams = new IMRLibSDK.TCPSessionParamsEx();
                // Credentials come from settings. The proxy type is none and every proxy field is
                // empty, so the session connects directly.
                sessionParams.version = 2;
                sessionParams.user_name = Settings.Default.UserName;
                sessionParams.user_pswd = Settings.Default.Password;                
                sessionParams.proxy_type = IMRLibSDK.ProxyType.PROXY_NO_PROXY;
                sessionParams.proxy_server = null;
                sessionParams.proxy_user = null;
                sessionParams.proxy_pswd = null;
                sessionParams.proxy_port = 0;

                IMRLibSDK.IDERTout beforeOpenSessionTimeout = new IMRLibSDK.IDERTout();
                beforeOpenSessionTimeout.rx_timeout = 10000;
                beforeOpenSessionTimeout.tx_timeout = 0;
                beforeOpenSessionTimeout.hb_timeout = 5000;
                string bootOption = "0";
                string imageFile = KVMSettings.IniFile;
                string altImageFile = KVMSettings.IniFile;
                // An image ending in ".iso" goes in the alternate slot with boot option "1". Any
                // other image goes in the primary slot with boot option "0". The unused slot gets
                // the INI file path. The test ignores case, so ".ISO" also takes the alternate path.
                if (Settings.Default.IDERImage.EndsWith(".iso", StringComparison.OrdinalIgnoreCase))
                {
                    altImageFile = Settings.Default.IDERImage;
                    bootOption = "1";
                }
                else
                {
                    imageFile = Settings.Default.IDERImage;
                }
                result = IMRLibSDK.IMR_IDEROpenTCPSessionEx(this._clientId, ref sessionParams, ref beforeOpenSessionTimeout, imageFile, altImageFile);
                // A failed open throws with the IDE-R error text. The catch below logs it and
                // shows it to the user.
                if (result != IMRLibSDK.IMRResult.IMR_RES_OK)
                {
                    throw new ApplicationException(Resources.IDER_ERROR);
                }

                // End IDE-R is enabled as soon as the session opens, before the device enable and
                // reboot. A later failure therefore still leaves the session closable, and
                // FormClosing reads this item too.
                this.endIDERSessionToolStripMenuItem.Enabled = true;
                IMRLibSDK.IDERDeviceState deviceState = new IMRLibSDK.IDERDeviceState();
                result = IMRLibSDK.IMR_IDERGetDeviceState(this._clientId, ref deviceState);

                IMRLibSDK.IDERDeviceCmd deviceCommand = new IMRLibSDK.IDERDeviceCmd();
                // The primary device is set to enable immediately.
                deviceCommand.pri_op = IMRLibSDK.SetOperation.IDER_ENABLE;
                deviceCommand.pri_timing = IMRLibSDK.SetOption.IDER_SET_IMMEDIATELY;

                IMRLibSDK.IDERDeviceResult setResult = new IMRLibSDK.IDERDeviceResult();
                result = IMRLibSDK.IMR_IDERSetDeviceState(this._clientId, ref deviceCommand, ref setResult);

                IMRLibSDK.IDERStatistics statistics = new IMRLibSDK.IDERStatistics();
                result = IMRLibSDK.IMR_IDERGetSessionStatistics(this._clientId, ref statistics);
                
                this._wsmanConfig.StartWSManSession();
                // The boot option passed here was chosen by the image-extension test above.
                this._wsmanConfig.RebootWithIDER(bootOption);
                this._wsmanConfig.EndWSManSession();
            }
            catch (Exception ex)
            {
                // Any exception in the flow is logged as a warning and shown in a message box. The
                // handler then returns normally.
                Log.Write(LogLevelEnum.WARNING, "KVMVUE-RIC02", String.Format("An exception occurred: {0}",ex));
                MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK);
            }
            Log.Write(LogLevelEnum.INFO, "KVMVUE-RIC03", "Exiting from IDER tool");
        }

        /// <summary>
        /// Initiates an end ide session
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void endIDERSessionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log.Write(LogLevelEnum.INFO, "KVMVUE-EIC01", "IDER Session tool strip");
            // Closes the session for the stored client id, shuts down the IMR library, and swaps
            // the two IDE-R menu items back. FormClosing also calls this when the End item is
            // enabled.
            IMRLibSDK.IMR_IDERCloseSession(this._clientId);
            IMRLibSDK.IMR_Close();
            this.rebootWithIDERToolStripMenuItem.Enabled = true;
            this.endIDERSessionToolStripMenuItem.Enabled = false;
        }


        #endregion

        #endregion



    }
}
