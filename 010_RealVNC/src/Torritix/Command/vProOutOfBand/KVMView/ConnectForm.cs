/*
 * Presents the connection dialog for a remote KVM session. On Load it copies the stored
 * application settings into the controls. The CheckedChanged handlers keep the credential, port
 * and password fields consistent with each other. Apply, which Connect also runs, writes the
 * controls back and saves them. The dialog switches between a compact view with one host box and a
 * tabbed view with a second host box, copying the host text across on each switch. SetIderMode
 * cuts the dialog down to the media-redirection tab and makes Connect return Retry and only record
 * the chosen image. The WinRM button relaunches the running executable with a -winrm argument,
 * asking for elevation when the user is not an administrator.
 */
using Torritix.Command.vProOutOfBand.KVMView.Properties;
using Intel.Manageability.KVM;

using System;
using System.Security.Principal;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Reflection;
using System.Security;
using System.IO;
using System.Runtime.InteropServices;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    public class ConnectForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Win32 SendMessage import. Its one call in this form puts the elevation shield icon on
        /// the WinRM button.
        /// </summary>
        [DllImport("user32", EntryPoint = "SendMessage")]
        public static extern uint SendMessage(
        IntPtr hWnd, uint msg, uint wParam, uint lParam);

        internal const int BCM_FIRST = 0x1600; //Normal button

        /// <summary>
        /// Button message that shows or hides the administrator shield icon. The button must use
        /// FlatStyle.System for it to take effect, so ConnectForm_Load sets that style before
        /// sending it.
        /// </summary>
        internal const int BCM_SETSHIELD = (BCM_FIRST + 0x000C);
        /// <summary>
        /// Designer component container; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Host box of the compact view. HostComboBox2 on the General tab holds the same host, and
        /// the two are copied into each other only when the options are shown or hidden.
        /// </summary>
        private System.Windows.Forms.ComboBox HostComboBox;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button MyOkButton;
        private System.Windows.Forms.Button MyCancelButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label UserLabel1;
        private System.Windows.Forms.Button MyHelpButton;
        private System.Windows.Forms.Button HideOptionsButton;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox PasswordTextBox;
        private System.Windows.Forms.TextBox UserNameTextBox;
        private System.Windows.Forms.Label PassLabel;
        private System.Windows.Forms.Label UserLable;
        /// <summary>
        /// Host box on the General tab. SaveButton_Click reads it instead of HostComboBox while the
        /// tabbed view is open.
        /// </summary>
        private System.Windows.Forms.ComboBox HostComboBox2;
        private System.Windows.Forms.CheckBox UseTlsCheckBox;
        private System.Windows.Forms.CheckBox RandomRFBCheckBox;
        private System.Windows.Forms.CheckBox UseRFBCheckBox;
        private System.Windows.Forms.Label RfbLabel;
        private System.Windows.Forms.CheckBox UseLogonCheckBox;
        /// <summary>
        /// RFB password entry. It is visible only when the standard port is checked and the random
        /// RFB password is not.
        /// </summary>
        private System.Windows.Forms.TextBox RFBtextBox;
        private System.Windows.Forms.Label ConsentLabel;
        private System.Windows.Forms.CheckBox UseOptInCheckBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label ConsentSecondsLabel;
        /// <summary>
        /// Consent timeout in seconds: the designer sets a range of 10 to 4096, a step of 60 and a
        /// default of 300.
        /// </summary>
        private System.Windows.Forms.NumericUpDown OptinNumericUpDown;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// Session idle timeout in minutes, from 0 to 255, with a default of 60.
        /// </summary>
        private System.Windows.Forms.NumericUpDown IdleNumericUpDown;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox ScreenComboBox;
        private System.Windows.Forms.Label label15;
        /// <summary>
        /// Two entries. Index 0 or 1 is stored as LinkPreference 1 or 2.
        /// </summary>
        private System.Windows.Forms.ComboBox LinkPrefComboBox;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Button CertsButton;
        private System.Windows.Forms.CheckBox AllowSaveCheckBox;
        private System.Windows.Forms.Label labelShow;
        private System.Windows.Forms.Button ShowOptionsButton;
        private System.Windows.Forms.Label UsernameLabel;
        private System.Windows.Forms.Label AuthLabel;
        private System.Windows.Forms.Label SessionLabel;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Shows the chosen image path. Its Tag holds the same path, and a non-null Tag is how the
        /// handlers tell that a file has been chosen or loaded.
        /// </summary>
        private System.Windows.Forms.Label IderFileLabel;
        private System.Windows.Forms.Button IderButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label RedirectionLabel;
        private System.Windows.Forms.Label KerberosLabel;
        private System.Windows.Forms.Label KerberosAllLabel;
        /// <summary>
        /// Child process started by the WinRM button. WinRMbutton_Click replaces the designer's
        /// batch file name with the path of the running assembly.
        /// </summary>
        private System.Diagnostics.Process process1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button WinRMbutton;
        private System.Windows.Forms.CheckBox UseDnsCheckBox;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.CheckBox HidePassCheckbox;
        /// <summary>
        /// Index 0 maps to KVMSettings.NormalLogging and index 1 to VerboseLogging, both on load
        /// and on save.
        /// </summary>
        private System.Windows.Forms.ComboBox LogComboBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox ConfigKVMCheckbox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. The tabs are ordered General, Session Settings, Media Redirection,
        /// Advanced. MyHelpButton sits at the same spot as MyCancelButton but starts hidden. Layout
        /// is suspended on the containers first and resumed at the end, so the controls are placed
        /// in one pass.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.HostComboBox = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.UseDnsCheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.HidePassCheckbox = new System.Windows.Forms.CheckBox();
            this.KerberosAllLabel = new System.Windows.Forms.Label();
            this.KerberosLabel = new System.Windows.Forms.Label();
            this.RedirectionLabel = new System.Windows.Forms.Label();
            this.AllowSaveCheckBox = new System.Windows.Forms.CheckBox();
            this.UseTlsCheckBox = new System.Windows.Forms.CheckBox();
            this.RFBtextBox = new System.Windows.Forms.TextBox();
            this.UseLogonCheckBox = new System.Windows.Forms.CheckBox();
            this.RfbLabel = new System.Windows.Forms.Label();
            this.UserNameTextBox = new System.Windows.Forms.TextBox();
            this.RandomRFBCheckBox = new System.Windows.Forms.CheckBox();
            this.UserLable = new System.Windows.Forms.Label();
            this.UseRFBCheckBox = new System.Windows.Forms.CheckBox();
            this.PassLabel = new System.Windows.Forms.Label();
            this.PasswordTextBox = new System.Windows.Forms.TextBox();
            this.HostComboBox2 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.LinkPrefComboBox = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.ScreenComboBox = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.IdleNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ConsentLabel = new System.Windows.Forms.Label();
            this.OptinNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.UseOptInCheckBox = new System.Windows.Forms.CheckBox();
            this.ConsentSecondsLabel = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.IderFileLabel = new System.Windows.Forms.Label();
            this.IderButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.ConfigKVMCheckbox = new System.Windows.Forms.CheckBox();
            this.LogComboBox = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.WinRMbutton = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label17 = new System.Windows.Forms.Label();
            this.CertsButton = new System.Windows.Forms.Button();
            this.MyOkButton = new System.Windows.Forms.Button();
            this.MyCancelButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.UserLabel1 = new System.Windows.Forms.Label();
            this.MyHelpButton = new System.Windows.Forms.Button();
            this.HideOptionsButton = new System.Windows.Forms.Button();
            this.labelShow = new System.Windows.Forms.Label();
            this.ShowOptionsButton = new System.Windows.Forms.Button();
            this.UsernameLabel = new System.Windows.Forms.Label();
            this.AuthLabel = new System.Windows.Forms.Label();
            this.SessionLabel = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.process1 = new System.Diagnostics.Process();
            this.SaveButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IdleNumericUpDown)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OptinNumericUpDown)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(1, -3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(425, 77);
            this.panel1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(103, 34);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(131, 25);
            this.label2.TabIndex = 1;
            this.label2.Text = "Connection";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(104, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(185, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "KVM Remote Control";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "&Computer:";
            // 
            // HostComboBox
            // 
            this.HostComboBox.FormattingEnabled = true;
            this.HostComboBox.Location = new System.Drawing.Point(73, 101);
            this.HostComboBox.Name = "HostComboBox";
            this.HostComboBox.Size = new System.Drawing.Size(226, 21);
            this.HostComboBox.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(15, 89);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(400, 375);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.UseDnsCheckBox);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Controls.Add(this.HostComboBox2);
            this.tabPage1.Controls.Add(this.label7);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(392, 349);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "General";
            this.tabPage1.UseVisualStyleBackColor = true;
            this.tabPage1.CausesValidationChanged += new System.EventHandler(this.tabPage1_CausesValidationChanged);
            // 
            // UseDnsCheckBox
            // 
            this.UseDnsCheckBox.AutoSize = true;
            this.UseDnsCheckBox.Location = new System.Drawing.Point(93, 51);
            this.UseDnsCheckBox.Name = "UseDnsCheckBox";
            this.UseDnsCheckBox.Size = new System.Drawing.Size(177, 17);
            this.UseDnsCheckBox.TabIndex = 13;
            this.UseDnsCheckBox.Text = "Use DNS to resolve host names";
            this.UseDnsCheckBox.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.HidePassCheckbox);
            this.groupBox2.Controls.Add(this.KerberosAllLabel);
            this.groupBox2.Controls.Add(this.KerberosLabel);
            this.groupBox2.Controls.Add(this.RedirectionLabel);
            this.groupBox2.Controls.Add(this.AllowSaveCheckBox);
            this.groupBox2.Controls.Add(this.UseTlsCheckBox);
            this.groupBox2.Controls.Add(this.RFBtextBox);
            this.groupBox2.Controls.Add(this.UseLogonCheckBox);
            this.groupBox2.Controls.Add(this.RfbLabel);
            this.groupBox2.Controls.Add(this.UserNameTextBox);
            this.groupBox2.Controls.Add(this.RandomRFBCheckBox);
            this.groupBox2.Controls.Add(this.UserLable);
            this.groupBox2.Controls.Add(this.UseRFBCheckBox);
            this.groupBox2.Controls.Add(this.PassLabel);
            this.groupBox2.Controls.Add(this.PasswordTextBox);
            this.groupBox2.Location = new System.Drawing.Point(19, 74);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(360, 264);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Authentication settings";
            // 
            // HidePassCheckbox
            // 
            this.HidePassCheckbox.AutoSize = true;
            this.HidePassCheckbox.Location = new System.Drawing.Point(9, 120);
            this.HidePassCheckbox.Name = "HidePassCheckbox";
            this.HidePassCheckbox.Size = new System.Drawing.Size(116, 17);
            this.HidePassCheckbox.TabIndex = 15;
            this.HidePassCheckbox.Text = "Hide password text";
            this.HidePassCheckbox.UseVisualStyleBackColor = true;
            this.HidePassCheckbox.CheckedChanged += new System.EventHandler(this.HidePassCheckbox_CheckedChanged);
            // 
            // KerberosAllLabel
            // 
            this.KerberosAllLabel.Location = new System.Drawing.Point(11, 55);
            this.KerberosAllLabel.Name = "KerberosAllLabel";
            this.KerberosAllLabel.Size = new System.Drawing.Size(305, 41);
            this.KerberosAllLabel.TabIndex = 14;
            this.KerberosAllLabel.Text = "Kerberos authentication will be used for configuration and the redirection ports." +
    "";
            this.KerberosAllLabel.Visible = false;
            // 
            // KerberosLabel
            // 
            this.KerberosLabel.Location = new System.Drawing.Point(11, 52);
            this.KerberosLabel.Name = "KerberosLabel";
            this.KerberosLabel.Size = new System.Drawing.Size(305, 41);
            this.KerberosLabel.TabIndex = 13;
            this.KerberosLabel.Text = "Kerberos authentication will be used for configuration.";
            this.KerberosLabel.Visible = false;
            // 
            // RedirectionLabel
            // 
            this.RedirectionLabel.AutoSize = true;
            this.RedirectionLabel.Location = new System.Drawing.Point(6, 219);
            this.RedirectionLabel.Name = "RedirectionLabel";
            this.RedirectionLabel.Size = new System.Drawing.Size(163, 13);
            this.RedirectionLabel.TabIndex = 12;
            this.RedirectionLabel.Text = "The  redirection port will be used.";
            // 
            // AllowSaveCheckBox
            // 
            this.AllowSaveCheckBox.AutoSize = true;
            this.AllowSaveCheckBox.Location = new System.Drawing.Point(9, 143);
            this.AllowSaveCheckBox.Name = "AllowSaveCheckBox";
            this.AllowSaveCheckBox.Size = new System.Drawing.Size(164, 17);
            this.AllowSaveCheckBox.TabIndex = 11;
            this.AllowSaveCheckBox.Text = "Allow credentials to be saved";
            this.AllowSaveCheckBox.UseVisualStyleBackColor = true;
            // 
            // UseTlsCheckBox
            // 
            this.UseTlsCheckBox.AutoSize = true;
            this.UseTlsCheckBox.Location = new System.Drawing.Point(9, 166);
            this.UseTlsCheckBox.Name = "UseTlsCheckBox";
            this.UseTlsCheckBox.Size = new System.Drawing.Size(170, 17);
            this.UseTlsCheckBox.TabIndex = 2;
            this.UseTlsCheckBox.Text = "Use TLS server authentication";
            this.UseTlsCheckBox.UseVisualStyleBackColor = true;
            // 
            // RFBtextBox
            // 
            this.RFBtextBox.Location = new System.Drawing.Point(115, 235);
            this.RFBtextBox.Name = "RFBtextBox";
            this.RFBtextBox.Size = new System.Drawing.Size(215, 20);
            this.RFBtextBox.TabIndex = 8;
            this.RFBtextBox.Visible = false;
            // 
            // UseLogonCheckBox
            // 
            this.UseLogonCheckBox.AutoSize = true;
            this.UseLogonCheckBox.Location = new System.Drawing.Point(14, 22);
            this.UseLogonCheckBox.Name = "UseLogonCheckBox";
            this.UseLogonCheckBox.Size = new System.Drawing.Size(192, 17);
            this.UseLogonCheckBox.TabIndex = 3;
            this.UseLogonCheckBox.Text = "Use currently logged on credentials";
            this.UseLogonCheckBox.UseVisualStyleBackColor = true;
            this.UseLogonCheckBox.CheckedChanged += new System.EventHandler(this.UseLogonCheckBox_CheckedChanged);
            // 
            // RfbLabel
            // 
            this.RfbLabel.AutoSize = true;
            this.RfbLabel.Location = new System.Drawing.Point(32, 238);
            this.RfbLabel.Name = "RfbLabel";
            this.RfbLabel.Size = new System.Drawing.Size(77, 13);
            this.RfbLabel.TabIndex = 10;
            this.RfbLabel.Text = "&RFBPassword:";
            this.RfbLabel.Visible = false;
            // 
            // UserNameTextBox
            // 
            this.UserNameTextBox.Location = new System.Drawing.Point(99, 52);
            this.UserNameTextBox.Name = "UserNameTextBox";
            this.UserNameTextBox.Size = new System.Drawing.Size(190, 20);
            this.UserNameTextBox.TabIndex = 4;
            // 
            // RandomRFBCheckBox
            // 
            this.RandomRFBCheckBox.AutoSize = true;
            this.RandomRFBCheckBox.Location = new System.Drawing.Point(33, 212);
            this.RandomRFBCheckBox.Name = "RandomRFBCheckBox";
            this.RandomRFBCheckBox.Size = new System.Drawing.Size(158, 17);
            this.RandomRFBCheckBox.TabIndex = 7;
            this.RandomRFBCheckBox.Text = "Use random RFB password ";
            this.RandomRFBCheckBox.UseVisualStyleBackColor = true;
            this.RandomRFBCheckBox.Visible = false;
            this.RandomRFBCheckBox.CheckedChanged += new System.EventHandler(this.RandomRFBCheckBox_CheckedChanged);
            // 
            // UserLable
            // 
            this.UserLable.AutoSize = true;
            this.UserLable.Location = new System.Drawing.Point(19, 55);
            this.UserLable.Name = "UserLable";
            this.UserLable.Size = new System.Drawing.Size(65, 13);
            this.UserLable.TabIndex = 2;
            this.UserLable.Text = "&Digest User:";
            // 
            // UseRFBCheckBox
            // 
            this.UseRFBCheckBox.AutoSize = true;
            this.UseRFBCheckBox.Location = new System.Drawing.Point(9, 189);
            this.UseRFBCheckBox.Name = "UseRFBCheckBox";
            this.UseRFBCheckBox.Size = new System.Drawing.Size(110, 17);
            this.UseRFBCheckBox.TabIndex = 6;
            this.UseRFBCheckBox.Text = "Use st&andard port";
            this.UseRFBCheckBox.UseVisualStyleBackColor = true;
            this.UseRFBCheckBox.CheckedChanged += new System.EventHandler(this.UseRFBCheckBox_CheckedChanged);
            // 
            // PassLabel
            // 
            this.PassLabel.AutoSize = true;
            this.PassLabel.Location = new System.Drawing.Point(19, 83);
            this.PassLabel.Name = "PassLabel";
            this.PassLabel.Size = new System.Drawing.Size(56, 13);
            this.PassLabel.TabIndex = 3;
            this.PassLabel.Text = "&Password:";
            // 
            // PasswordTextBox
            // 
            this.PasswordTextBox.Location = new System.Drawing.Point(99, 80);
            this.PasswordTextBox.Name = "PasswordTextBox";
            this.PasswordTextBox.Size = new System.Drawing.Size(190, 20);
            this.PasswordTextBox.TabIndex = 5;
            // 
            // HostComboBox2
            // 
            this.HostComboBox2.FormattingEnabled = true;
            this.HostComboBox2.Location = new System.Drawing.Point(93, 22);
            this.HostComboBox2.Name = "HostComboBox2";
            this.HostComboBox2.Size = new System.Drawing.Size(261, 21);
            this.HostComboBox2.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(16, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(55, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "&Computer:";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.LinkPrefComboBox);
            this.tabPage2.Controls.Add(this.label16);
            this.tabPage2.Controls.Add(this.ScreenComboBox);
            this.tabPage2.Controls.Add(this.label15);
            this.tabPage2.Controls.Add(this.label14);
            this.tabPage2.Controls.Add(this.IdleNumericUpDown);
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.label13);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(392, 349);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Session Settings";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // LinkPrefComboBox
            // 
            this.LinkPrefComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LinkPrefComboBox.FormattingEnabled = true;
            this.LinkPrefComboBox.Items.AddRange(new object[] {
            "ME owns Wireless",
            "OS owns Wireless"});
            this.LinkPrefComboBox.Location = new System.Drawing.Point(133, 207);
            this.LinkPrefComboBox.Name = "LinkPrefComboBox";
            this.LinkPrefComboBox.Size = new System.Drawing.Size(121, 21);
            this.LinkPrefComboBox.TabIndex = 11;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(21, 207);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(84, 13);
            this.label16.TabIndex = 10;
            this.label16.Text = "Link preference:";
            // 
            // ScreenComboBox
            // 
            this.ScreenComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScreenComboBox.FormattingEnabled = true;
            this.ScreenComboBox.Items.AddRange(new object[] {
            "Primary",
            "Secondary"});
            this.ScreenComboBox.Location = new System.Drawing.Point(133, 175);
            this.ScreenComboBox.Name = "ScreenComboBox";
            this.ScreenComboBox.Size = new System.Drawing.Size(121, 21);
            this.ScreenComboBox.TabIndex = 9;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(21, 178);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(79, 13);
            this.label15.TabIndex = 8;
            this.label15.Text = "Default screen:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(200, 142);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(43, 13);
            this.label14.TabIndex = 7;
            this.label14.Text = "minutes";
            // 
            // IdleNumericUpDown
            // 
            this.IdleNumericUpDown.Location = new System.Drawing.Point(133, 140);
            this.IdleNumericUpDown.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.IdleNumericUpDown.Name = "IdleNumericUpDown";
            this.IdleNumericUpDown.Size = new System.Drawing.Size(61, 20);
            this.IdleNumericUpDown.TabIndex = 6;
            this.IdleNumericUpDown.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ConsentLabel);
            this.groupBox1.Controls.Add(this.OptinNumericUpDown);
            this.groupBox1.Controls.Add(this.UseOptInCheckBox);
            this.groupBox1.Controls.Add(this.ConsentSecondsLabel);
            this.groupBox1.Location = new System.Drawing.Point(15, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(362, 107);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "User consent policy";
            // 
            // ConsentLabel
            // 
            this.ConsentLabel.AutoSize = true;
            this.ConsentLabel.Location = new System.Drawing.Point(6, 71);
            this.ConsentLabel.Name = "ConsentLabel";
            this.ConsentLabel.Size = new System.Drawing.Size(86, 13);
            this.ConsentLabel.TabIndex = 1;
            this.ConsentLabel.Text = "Consent timeout:";
            // 
            // OptinNumericUpDown
            // 
            this.OptinNumericUpDown.Increment = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.OptinNumericUpDown.Location = new System.Drawing.Point(98, 69);
            this.OptinNumericUpDown.Maximum = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this.OptinNumericUpDown.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.OptinNumericUpDown.Name = "OptinNumericUpDown";
            this.OptinNumericUpDown.Size = new System.Drawing.Size(50, 20);
            this.OptinNumericUpDown.TabIndex = 2;
            this.OptinNumericUpDown.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            // 
            // UseOptInCheckBox
            // 
            this.UseOptInCheckBox.AutoSize = true;
            this.UseOptInCheckBox.Location = new System.Drawing.Point(9, 35);
            this.UseOptInCheckBox.Name = "UseOptInCheckBox";
            this.UseOptInCheckBox.Size = new System.Drawing.Size(127, 17);
            this.UseOptInCheckBox.TabIndex = 0;
            this.UseOptInCheckBox.Text = "Require user consent";
            this.UseOptInCheckBox.UseVisualStyleBackColor = true;
            this.UseOptInCheckBox.CheckedChanged += new System.EventHandler(this.UseOptInCheckBox_CheckedChanged);
            // 
            // ConsentSecondsLabel
            // 
            this.ConsentSecondsLabel.AutoSize = true;
            this.ConsentSecondsLabel.Location = new System.Drawing.Point(154, 71);
            this.ConsentSecondsLabel.Name = "ConsentSecondsLabel";
            this.ConsentSecondsLabel.Size = new System.Drawing.Size(47, 13);
            this.ConsentSecondsLabel.TabIndex = 3;
            this.ConsentSecondsLabel.Text = "seconds";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(21, 142);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(106, 13);
            this.label13.TabIndex = 4;
            this.label13.Text = "Session idle timeout: ";
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.groupBox4);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(392, 349);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "Media Redirection";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.IderFileLabel);
            this.groupBox4.Controls.Add(this.IderButton);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Location = new System.Drawing.Point(17, 9);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(363, 134);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "IDER image";
            // 
            // IderFileLabel
            // 
            this.IderFileLabel.AutoEllipsis = true;
            this.IderFileLabel.Location = new System.Drawing.Point(12, 53);
            this.IderFileLabel.Name = "IderFileLabel";
            this.IderFileLabel.Size = new System.Drawing.Size(334, 23);
            this.IderFileLabel.TabIndex = 2;
            this.IderFileLabel.Text = "No file selected";
            // 
            // IderButton
            // 
            this.IderButton.Location = new System.Drawing.Point(271, 97);
            this.IderButton.Name = "IderButton";
            this.IderButton.Size = new System.Drawing.Size(75, 23);
            this.IderButton.TabIndex = 1;
            this.IderButton.Text = "Browse...";
            this.IderButton.UseVisualStyleBackColor = true;
            this.IderButton.Click += new System.EventHandler(this.IderButton_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 27);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(237, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Image file to use for media redirection operations:";
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.ConfigKVMCheckbox);
            this.tabPage3.Controls.Add(this.LogComboBox);
            this.tabPage3.Controls.Add(this.label9);
            this.tabPage3.Controls.Add(this.groupBox5);
            this.tabPage3.Controls.Add(this.groupBox3);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(392, 349);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Advanced";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // ConfigKVMCheckbox
            // 
            this.ConfigKVMCheckbox.AutoSize = true;
            this.ConfigKVMCheckbox.Location = new System.Drawing.Point(14, 234);
            this.ConfigKVMCheckbox.Name = "ConfigKVMCheckbox";
            this.ConfigKVMCheckbox.Size = new System.Drawing.Size(238, 17);
            this.ConfigKVMCheckbox.TabIndex = 5;
            this.ConfigKVMCheckbox.Text = "Configure KVM Access Point on session start";
            this.ConfigKVMCheckbox.UseVisualStyleBackColor = true;
            // 
            // LogComboBox
            // 
            this.LogComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LogComboBox.FormattingEnabled = true;
            this.LogComboBox.Items.AddRange(new object[] {
            "Normal",
            "Verbose"});
            this.LogComboBox.Location = new System.Drawing.Point(65, 268);
            this.LogComboBox.Name = "LogComboBox";
            this.LogComboBox.Size = new System.Drawing.Size(121, 21);
            this.LogComboBox.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(11, 271);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(48, 13);
            this.label9.TabIndex = 3;
            this.label9.Text = "Logging:";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label8);
            this.groupBox5.Controls.Add(this.WinRMbutton);
            this.groupBox5.Location = new System.Drawing.Point(14, 121);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(368, 98);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Windows Remote Management";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(23, 26);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(320, 26);
            this.label8.TabIndex = 1;
            this.label8.Text = "Enable configuration of  unencrypted clients. ";
            // 
            // WinRMbutton
            // 
            this.WinRMbutton.Location = new System.Drawing.Point(26, 55);
            this.WinRMbutton.Name = "WinRMbutton";
            this.WinRMbutton.Size = new System.Drawing.Size(85, 23);
            this.WinRMbutton.TabIndex = 0;
            this.WinRMbutton.Text = "Enable";
            this.WinRMbutton.UseVisualStyleBackColor = true;
            this.WinRMbutton.Click += new System.EventHandler(this.WinRMbutton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this.CertsButton);
            this.groupBox3.Location = new System.Drawing.Point(14, 15);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(368, 100);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "TLS Server Authentication";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(24, 23);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(276, 22);
            this.label17.TabIndex = 1;
            this.label17.Text = "Configure the TLS certificates used to verify the session.";
            // 
            // CertsButton
            // 
            this.CertsButton.Location = new System.Drawing.Point(27, 54);
            this.CertsButton.Name = "CertsButton";
            this.CertsButton.Size = new System.Drawing.Size(84, 23);
            this.CertsButton.TabIndex = 0;
            this.CertsButton.Text = "Certificates...";
            this.CertsButton.UseVisualStyleBackColor = true;
            this.CertsButton.Click += new System.EventHandler(this.CertsButton_Click);
            // 
            // MyOkButton
            // 
            this.MyOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.MyOkButton.Location = new System.Drawing.Point(97, 470);
            this.MyOkButton.Name = "MyOkButton";
            this.MyOkButton.Size = new System.Drawing.Size(75, 23);
            this.MyOkButton.TabIndex = 4;
            this.MyOkButton.Text = "&Connect";
            this.MyOkButton.UseVisualStyleBackColor = true;
            this.MyOkButton.Click += new System.EventHandler(this.MyOkButton_Click);
            // 
            // MyCancelButton
            // 
            this.MyCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.MyCancelButton.Location = new System.Drawing.Point(259, 470);
            this.MyCancelButton.Name = "MyCancelButton";
            this.MyCancelButton.Size = new System.Drawing.Size(75, 23);
            this.MyCancelButton.TabIndex = 5;
            this.MyCancelButton.Text = "Cancel";
            this.MyCancelButton.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 182);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Session port:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 160);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Authentication:";
            // 
            // UserLabel1
            // 
            this.UserLabel1.AutoSize = true;
            this.UserLabel1.Location = new System.Drawing.Point(12, 138);
            this.UserLabel1.Name = "UserLabel1";
            this.UserLabel1.Size = new System.Drawing.Size(61, 13);
            this.UserLabel1.TabIndex = 8;
            this.UserLabel1.Text = "User name:";
            // 
            // MyHelpButton
            // 
            this.MyHelpButton.Location = new System.Drawing.Point(259, 470);
            this.MyHelpButton.Name = "MyHelpButton";
            this.MyHelpButton.Size = new System.Drawing.Size(75, 23);
            this.MyHelpButton.TabIndex = 9;
            this.MyHelpButton.Text = "&Help";
            this.MyHelpButton.UseVisualStyleBackColor = true;
            this.MyHelpButton.Visible = false;
            this.MyHelpButton.Click += new System.EventHandler(this.MyHelpButton_Click);
            // 
            // HideOptionsButton
            // 
            this.HideOptionsButton.Location = new System.Drawing.Point(340, 470);
            this.HideOptionsButton.Name = "HideOptionsButton";
            this.HideOptionsButton.Size = new System.Drawing.Size(75, 23);
            this.HideOptionsButton.TabIndex = 10;
            this.HideOptionsButton.Text = "&Options <<";
            this.HideOptionsButton.UseVisualStyleBackColor = true;
            this.HideOptionsButton.Click += new System.EventHandler(this.HideOptionsButton_Click);
            // 
            // labelShow
            // 
            this.labelShow.AutoSize = true;
            this.labelShow.Location = new System.Drawing.Point(4, 470);
            this.labelShow.Name = "labelShow";
            this.labelShow.Size = new System.Drawing.Size(103, 13);
            this.labelShow.TabIndex = 11;
            this.labelShow.Text = "Controls Behind Tab";
            this.labelShow.Visible = false;
            // 
            // ShowOptionsButton
            // 
            this.ShowOptionsButton.Location = new System.Drawing.Point(340, 217);
            this.ShowOptionsButton.Name = "ShowOptionsButton";
            this.ShowOptionsButton.Size = new System.Drawing.Size(75, 23);
            this.ShowOptionsButton.TabIndex = 12;
            this.ShowOptionsButton.Text = "&Options >>";
            this.ShowOptionsButton.UseVisualStyleBackColor = true;
            this.ShowOptionsButton.Click += new System.EventHandler(this.ShowOptionsButton_Click);
            // 
            // UsernameLabel
            // 
            this.UsernameLabel.AutoSize = true;
            this.UsernameLabel.Location = new System.Drawing.Point(96, 138);
            this.UsernameLabel.Name = "UsernameLabel";
            this.UsernameLabel.Size = new System.Drawing.Size(53, 13);
            this.UsernameLabel.TabIndex = 13;
            this.UsernameLabel.Text = "Unknown";
            // 
            // AuthLabel
            // 
            this.AuthLabel.AutoSize = true;
            this.AuthLabel.Location = new System.Drawing.Point(96, 160);
            this.AuthLabel.Name = "AuthLabel";
            this.AuthLabel.Size = new System.Drawing.Size(53, 13);
            this.AuthLabel.TabIndex = 14;
            this.AuthLabel.Text = "Unknown";
            // 
            // SessionLabel
            // 
            this.SessionLabel.AutoSize = true;
            this.SessionLabel.Location = new System.Drawing.Point(96, 182);
            this.SessionLabel.Name = "SessionLabel";
            this.SessionLabel.Size = new System.Drawing.Size(53, 13);
            this.SessionLabel.TabIndex = 15;
            this.SessionLabel.Text = "Unknown";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "ISO Image Files (*.iso)|*.iso|ISO Image Files (*.img)|*.img";
            this.openFileDialog1.Title = "Open ISO File";
            // 
            // process1
            // 
            this.process1.StartInfo.Domain = "";
            this.process1.StartInfo.FileName = "WinRMConfig.bat";
            this.process1.StartInfo.LoadUserProfile = false;
            this.process1.StartInfo.Password = null;
            this.process1.StartInfo.StandardErrorEncoding = null;
            this.process1.StartInfo.StandardOutputEncoding = null;
            this.process1.StartInfo.UserName = "";
            this.process1.SynchronizingObject = this;
            this.process1.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(this.process1_OutputDataReceived);
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(178, 470);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(75, 23);
            this.SaveButton.TabIndex = 16;
            this.SaveButton.Text = "&Apply";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // ConnectForm
            // 
            this.AcceptButton = this.MyOkButton;
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Cursor;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.MyCancelButton;
            this.ClientSize = new System.Drawing.Size(427, 505);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.labelShow);
            this.Controls.Add(this.HideOptionsButton);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.UserLabel1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.MyCancelButton);
            this.Controls.Add(this.MyOkButton);
            this.Controls.Add(this.HostComboBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ShowOptionsButton);
            this.Controls.Add(this.UsernameLabel);
            this.Controls.Add(this.AuthLabel);
            this.Controls.Add(this.SessionLabel);
            this.Controls.Add(this.MyHelpButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ConnectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "KVMView Connection";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConnectForm_FormClosing);
            this.Load += new System.EventHandler(this.ConnectForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IdleNumericUpDown)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OptinNumericUpDown)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// StartPosition is Manual, so the CenterToParent call is what places the form. HideOptions
        /// centres it on the screen instead.
        /// </summary>
        public ConnectForm()
        {
            InitializeComponent();
            this.CenterToParent();
        }
        private void ConnectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Dispose of the form's own font when the form is closed; the shared default font stays.
            if (this.Font != Control.DefaultFont)
            {
                this.Font.Dispose();
            }
        }
        /// <summary>
        /// Opens the dialog in its compact form. It centres the form on the screen, then reuses the
        /// Options &lt;&lt; handler, which copies the General-tab host into the compact box, moves
        /// the buttons up and shrinks the form.
        /// </summary>
        public void HideOptions()
        {
            this.CenterToScreen();
            this.HideOptionsButton_Click(this, new EventArgs());
        }

        #region SetIderMode
        /// <summary>
        /// Turns the dialog into an image picker. The Retry result on Connect lets MyOkButton_Click
        /// and the caller tell this mode apart from a normal connection.
        /// </summary>
        public void SetIderMode()
        {
            //Manipulate the Connect Dialog for IDER 
            this.tabControl1.SelectTab("tabPage4");
            // Keeps only the Media Redirection tab, so that tab's controls are the only options
            // left.
            foreach (TabPage page in this.tabControl1.TabPages)
            {
                if (!page.Name.Equals("tabPage4"))
                    this.tabControl1.TabPages.Remove(page);
            }

            this.MyOkButton.DialogResult = DialogResult.Retry;
            // Switching views and applying settings are turned off in this mode.
            this.HideOptionsButton.Enabled = false;
            this.SaveButton.Enabled = false;
            // Connect stays disabled until the stored image path names an existing file.
            // IderButton_Click checks this again after each file is picked in Retry mode.
            this.MyOkButton.Enabled = File.Exists(Properties.Settings.Default.IDERImage);
        }

        #endregion

        /// <summary>
        /// Fills the three summary labels of the compact view from the current check boxes. The
        /// user name shown comes from the saved UserName setting, not from the text box, so unsaved
        /// edits do not appear there.
        /// </summary>
        public void UpdateStatus()
        {
            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new WindowsPrincipal(wi);
            string strAuthType = vProOutOfBand.KVMView.Properties.Resources.STATUS_USING_DIGEST;

            if (UseLogonCheckBox.Checked)
            {
                // Logged-on credentials mean Kerberos, and the Windows account name is shown.
                // Otherwise the Digest text is used.
                strAuthType = vProOutOfBand.KVMView.Properties.Resources.STATUS_USING_KERBEROS;
                this.UsernameLabel.Text = wi.Name;
            }
            else
            {
                this.UsernameLabel.Text = Properties.Settings.Default.UserName;
            }
            if (UseTlsCheckBox.Checked)
            {
                // The Kerberos or Digest text chosen above is passed as the format argument of the
                // TLS resource string.
                strAuthType = string.Format(vProOutOfBand.KVMView.Properties.Resources.STATUS_AUTH_WITH_TLS, strAuthType);
            }
            this.AuthLabel.Text = string.Format(strAuthType);

            // The session label names either the standard RFB port or the redirection port.
            if (UseRFBCheckBox.Checked)
            {
                this.SessionLabel.Text = vProOutOfBand.KVMView.Properties.Resources.STATUS_USING_RFB;
            }
            else
            {
                this.SessionLabel.Text = vProOutOfBand.KVMView.Properties.Resources.STATUS_USING_REDIRECTION;
            }
        }

        #region form event handlers

        /// <summary>
        /// Copies the settings into the controls. Each check box starts unchecked, so a Checked =
        /// true assignment fires its CheckedChanged handler, which works from the state of the
        /// boxes already set. A box left false fires nothing and keeps its designer visibility.
        /// UpdateStatus runs last so the summary reflects every loaded value.
        /// </summary>
        private void ConnectForm_Load(object sender, EventArgs e)
        {
            HostComboBox.Text = Properties.Settings.Default.Host;
            this.HostComboBox2.Text = HostComboBox.Text;
            // When the Hosts setting has no value, an empty collection is created so the foreach
            // below has something to walk.
            if (ViewerSettings.Default.Hosts == null)
            {
                ViewerSettings.Default.Hosts = new StringCollection();
            }

            WindowsIdentity wi = WindowsIdentity.GetCurrent();
            WindowsPrincipal wp = new WindowsPrincipal(wi);
            // For a user without the Administrator role, the button gets the shield icon and the
            // runas verb. Starting the process then shows an elevation prompt.
            if (!wp.IsInRole(WindowsBuiltInRole.Administrator))
            {
                WinRMbutton.FlatStyle = FlatStyle.System;
                // An lParam of 0xFFFFFFFF is non-zero, which asks for the shield to be shown.
                SendMessage(this.WinRMbutton.Handle, BCM_SETSHIELD, 0, 0xFFFFFFFF);

                process1.StartInfo.Verb = @"runas";
            }

            foreach (string host in ViewerSettings.Default.Hosts)
            {
                this.HostComboBox.Items.Add(host);
                this.HostComboBox2.Items.Add(host);
            }

            // When both the stored user name and password are blank (Trim makes whitespace-only
            // count as blank), logged-on credentials are selected by default.
            if (Properties.Settings.Default.Password.Trim().Equals(string.Empty)
                && Properties.Settings.Default.UserName.Trim().Equals(string.Empty))
            {
                this.UseLogonCheckBox.Checked = true;
            }

            this.UserNameTextBox.Text = Properties.Settings.Default.UserName;
            this.PasswordTextBox.Text = Properties.Settings.Default.Password;

            if (Properties.Settings.Default.SaveCredentials)
                this.AllowSaveCheckBox.Checked = true;

            if (Properties.Settings.Default.UseTLS)
                this.UseTlsCheckBox.Checked = true;

            if (Properties.Settings.Default.UseRFB)
                this.UseRFBCheckBox.Checked = true;

            if (Properties.Settings.Default.RandomRFB)
                this.RandomRFBCheckBox.Checked = true;

            this.RFBtextBox.Text = Properties.Settings.Default.RFBPassword;

            if (Properties.Settings.Default.OptInPolicy)
                this.UseOptInCheckBox.Checked = true;

            this.OptinNumericUpDown.Value = Properties.Settings.Default.OptInPolicyTimeout;
            this.IdleNumericUpDown.Value = Properties.Settings.Default.SessionTimeout;
            // DefaultScreen must be 0 or 1 to match the two screen items. Any other value makes
            // the SelectedIndex setter throw.
            this.ScreenComboBox.SelectedIndex = Properties.Settings.Default.DefaultScreen;
            // LinkPreference is stored one-based. A value of 0 or less is replaced by 2 in the
            // in-memory settings. Example: a stored 0 becomes 2, which maps to index 1, "OS owns
            // Wireless"; a stored 1 maps to index 0.
            if (Properties.Settings.Default.LinkPreference <= 0)
                Properties.Settings.Default.LinkPreference = 2;
            this.LinkPrefComboBox.SelectedIndex = (int)Properties.Settings.Default.LinkPreference - 1;

            if (Properties.Settings.Default.ResolveDNS)
                this.UseDnsCheckBox.Checked = true;

            // An empty IDERImage leaves the label at "No file selected" with a null Tag, which the
            // browse and save handlers read as no file chosen.
            if (!Properties.Settings.Default.IDERImage.Equals(string.Empty))
            {
                this.IderFileLabel.Text = Properties.Settings.Default.IDERImage;
                this.IderFileLabel.Tag = Properties.Settings.Default.IDERImage;
            }

            if (Properties.Settings.Default.HidePasswordChars)
                this.HidePassCheckbox.Checked = true;

            // A LogLevel that is neither known value leaves no logging entry selected, and
            // SaveButton_Click then writes no ini file.
            if (Properties.Settings.Default.LogLevel.Equals(KVMSettings.NormalLogging))
            {
                this.LogComboBox.SelectedIndex = 0;
            }
            else if (Properties.Settings.Default.LogLevel.Equals(KVMSettings.VerboseLogging))
            {
                this.LogComboBox.SelectedIndex = 1;
            }

            if (Properties.Settings.Default.EnableRedirection)
                this.ConfigKVMCheckbox.Checked = true;

            UpdateStatus();

        }

        /// <summary>
        /// Collapses the dialog to the compact view. The host typed on the General tab is copied
        /// into the compact box first. The four bottom buttons then move up to the Y of Options
        /// &gt;&gt;. The form height keeps the same gap below the buttons. Example: a height of 540
        /// with Options &lt;&lt; at Y 470 gives a border of 70, and with Options &gt;&gt; at Y 217
        /// the new height is 287.
        /// </summary>
        private void HideOptionsButton_Click(object sender, EventArgs e)
        {
            this.HostComboBox.Text = this.HostComboBox2.Text;

            // Adjust controls and show/hide buttons
            this.ShowOptionsButton.Visible = true;
            this.HideOptionsButton.Visible = false;
            // BoundsSpecified.Y changes only the vertical position, so the zero x, width and
            // height arguments are ignored.
            this.MyOkButton.SetBounds(0, this.ShowOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);
            this.MyCancelButton.SetBounds(0, this.ShowOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);
            this.MyHelpButton.SetBounds(0, this.ShowOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);
            this.SaveButton.SetBounds(0, this.ShowOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);

            // Refreshes the summary labels that become the only status shown in the compact view.
            this.UpdateStatus();
            // Resize the dialog 
            this.tabControl1.Visible = false;
            // The gap is measured from Options <<, which stays at its lower position even when
            // hidden.
            int bottomBorder = this.Size.Height - this.HideOptionsButton.Location.Y;
            // Only the height is changed; the zero position and width are ignored.
            this.SetBounds(0, 0, 0, this.ShowOptionsButton.Location.Y + bottomBorder, BoundsSpecified.Height);

        }

        /// <summary>
        /// Expands back to the tabbed view. The compact host text goes into the General tab box,
        /// the buttons move down to the Y of Options &lt;&lt;, and the height grows by the same gap
        /// rule run in reverse.
        /// </summary>
        private void ShowOptionsButton_Click(object sender, EventArgs e)
        {
            this.HostComboBox2.Text = this.HostComboBox.Text;

            this.tabControl1.Visible = true;

            this.ShowOptionsButton.Visible = false;
            this.HideOptionsButton.Visible = true;
            this.MyOkButton.SetBounds(0, this.HideOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);
            this.MyCancelButton.SetBounds(0, this.HideOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);
            this.MyHelpButton.SetBounds(0, this.HideOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);
            this.SaveButton.SetBounds(0, this.HideOptionsButton.Location.Y, 0, 0, BoundsSpecified.Y);

            int bottomBorder = this.Size.Height - this.ShowOptionsButton.Location.Y;
            this.SetBounds(0, 0, 0, this.HideOptionsButton.Location.Y + bottomBorder, BoundsSpecified.Height);
        }
        /// <summary>
        /// Logged-on credentials hide the digest user and password fields and the save box.
        /// KerberosLabel (configuration only) is shown when the standard port is also checked;
        /// otherwise KerberosAllLabel (configuration and redirection) is shown.
        /// </summary>
        private void UseLogonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.UserLable.Visible = !this.UseLogonCheckBox.Checked;
            this.UserNameTextBox.Visible = !this.UseLogonCheckBox.Checked;
            this.PasswordTextBox.Visible = !this.UseLogonCheckBox.Checked;
            this.PassLabel.Visible = !this.UseLogonCheckBox.Checked;
            this.KerberosLabel.Visible = false;
            this.KerberosAllLabel.Visible = false;

            if (this.UseRFBCheckBox.Checked && this.UseLogonCheckBox.Checked)
            {
                this.KerberosLabel.Visible = this.UseLogonCheckBox.Checked;
            }
            else if (this.UseLogonCheckBox.Checked)
            {
                this.KerberosAllLabel.Visible = true;
            }
            this.AllowSaveCheckBox.Visible = !this.UseLogonCheckBox.Checked;

            // Without logged-on credentials the hide-password box is always offered. With them, it
            // is hidden when there is no RFB password to type, meaning no standard port or a
            // random RFB password. With a manual RFB password its visibility is left as it was.
            if (!this.UseLogonCheckBox.Checked)
            {
                this.HidePassCheckbox.Visible = true;
            }
            else if ((!this.UseRFBCheckBox.Checked) || (this.UseRFBCheckBox.Checked && this.RandomRFBCheckBox.Checked))
            {
                this.HidePassCheckbox.Visible = false;
            }
        }

        /// <summary>
        /// Shows the random-password box only for the standard port, hides the redirection note
        /// when the standard port is on, and picks the Kerberos note by the same rule as the logon
        /// handler.
        /// </summary>
        private void UseRFBCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.RandomRFBCheckBox.Visible = this.UseRFBCheckBox.Checked;
            this.RedirectionLabel.Visible = !this.UseRFBCheckBox.Checked;
            this.RandomRFBCheckBox.Visible = this.UseRFBCheckBox.Checked;
            this.KerberosLabel.Visible = false;
            this.KerberosAllLabel.Visible = false;

            if (this.UseRFBCheckBox.Checked && this.UseLogonCheckBox.Checked)
            {
                this.KerberosLabel.Visible = this.UseLogonCheckBox.Checked;
            }
            else if (this.UseLogonCheckBox.Checked)
            {
                this.KerberosAllLabel.Visible = true;
            }

            // Passes the work to the random-RFB handler so that the RFB field, the hide-password
            // box and the save box follow the new port choice.
            this.RandomRFBCheckBox_CheckedChanged(this.RandomRFBCheckBox, new EventArgs());
        }

        /// <summary>
        /// With the standard port on, the RFB entry is shown only for a manual password. The hide
        /// and save boxes are hidden only when a random RFB password and logged-on credentials
        /// leave nothing to type. With the port off, the RFB controls are hidden, and so are the
        /// hide and save boxes when logged-on credentials are used.
        /// </summary>
        private void RandomRFBCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.UseRFBCheckBox.Checked)
            {
                this.RFBtextBox.Visible = !this.RandomRFBCheckBox.Checked;
                this.RfbLabel.Visible = !this.RandomRFBCheckBox.Checked;
                if (this.RandomRFBCheckBox.Checked && this.UseLogonCheckBox.Checked)
                {
                    this.HidePassCheckbox.Visible = false;
                    this.AllowSaveCheckBox.Visible = false;
                }
                else
                {
                    this.HidePassCheckbox.Visible = true;
                    this.AllowSaveCheckBox.Visible = true;
                }
            }
            else
            {
                this.RFBtextBox.Visible = false;
                this.RfbLabel.Visible = false;
                this.RandomRFBCheckBox.Visible = false;

                if (this.UseLogonCheckBox.Checked)
                {
                    this.HidePassCheckbox.Visible = false;
                    this.AllowSaveCheckBox.Visible = false;
                }
            }
        }

        /// <summary>
        /// Opens the certificate dialog on the file path from KVMSettings. The certificates are
        /// written only when the dialog returns OK.
        /// </summary>
        private void CertsButton_Click(object sender, EventArgs e)
        {
            // Show the Certificate Selection Dialog
            CertForm dialog = new CertForm();
            dialog.CertFile = KVMSettings.CertificateFile;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                dialog.SaveCerts();
            }
        }

        private void IderButton_Click(object sender, EventArgs e)
        {
            // When a file is already chosen, the browse dialog opens at its folder with its name
            // filled in.
            if (this.IderFileLabel.Tag != null)
            {
                this.openFileDialog1.InitialDirectory = Path.GetDirectoryName(this.IderFileLabel.Text);
                this.openFileDialog1.FileName = Path.GetFileName(this.IderFileLabel.Text);
                this.openFileDialog1.DefaultExt = "." + Path.GetExtension(this.IderFileLabel.Text);
            }
            this.openFileDialog1.RestoreDirectory = false;
            // The filter and title from the resources replace the values set in the designer.
            this.openFileDialog1.Filter = Resources.IDER_FILTERS;
            this.openFileDialog1.Title = Resources.IDER_OPEN;
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.IderFileLabel.Text = this.openFileDialog1.FileName;
                this.IderFileLabel.Tag = this.openFileDialog1.FileName;

                // Connect is re-enabled only in image-picker mode, and only when the picked file
                // exists.
                if (this.MyOkButton.DialogResult == DialogResult.Retry)
                {
                    this.MyOkButton.Enabled = File.Exists(this.openFileDialog1.FileName);
                }
            }

        }
        #endregion

        /// <summary>
        /// The timeout label, box and unit are enabled only while user consent is required.
        /// </summary>
        private void UseOptInCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.ConsentLabel.Enabled = this.UseOptInCheckBox.Checked;
            this.OptinNumericUpDown.Enabled = this.UseOptInCheckBox.Checked;
            this.ConsentSecondsLabel.Enabled = this.UseOptInCheckBox.Checked;
        }

        /// <summary>
        /// The button's DialogResult closes the form after this runs. In Retry mode only the image
        /// path is set in the in-memory settings and nothing is saved. Otherwise the full Apply
        /// runs first.
        /// </summary>
        private void MyOkButton_Click(object sender, EventArgs e)
        {
            if (this.MyOkButton.DialogResult == DialogResult.Retry)
            {
                Properties.Settings.Default.IDERImage = this.IderFileLabel.Text;
            }
            else
            {
                this.SaveButton_Click(this.SaveButton, new EventArgs());
            }
        }

        private void process1_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            string s = e.Data;
        }

        /// <summary>
        /// Starts the running executable again with -winrm and blocks the UI thread until it exits.
        /// Any start failure, such as a cancelled elevation prompt, is shown as a message.
        /// </summary>
        private void WinRMbutton_Click(object sender, EventArgs e)
        {
            try
            {
                process1.StartInfo.FileName = Assembly.GetExecutingAssembly().Location;

                process1.StartInfo.Arguments = "-winrm";
                process1.Start();
                process1.WaitForExit();
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Copies the secure string into an unmanaged Unicode buffer and builds a managed string
        /// from it. The finally block zeroes and frees the buffer on both the success and the
        /// exception path.
        /// </summary>
        public string SecureStringToString(SecureString stringValue)
        {
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(stringValue);
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }

        }

        /// <summary>
        /// Writes every control to the settings and saves them. The host, the admin credentials
        /// and, unless saving is allowed, the user credentials and RFB password are blanked just
        /// for the Save call. Afterwards they are restored in memory so the session about to start
        /// can still use them.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                string host = this.HostComboBox.Text;
                string user = this.UserNameTextBox.Text;
                SecureString password = new SecureString();

                // Copies the typed password character by character into the secure string.
                foreach (char c in this.PasswordTextBox.Text.ToCharArray())
                {
                    password.AppendChar(c);
                }

                string rfb = this.RFBtextBox.Text;
                //temporary admin credentials
                string tmpAdminUser = Properties.Settings.Default.AdminUser;
                string tmpAdminPass = Properties.Settings.Default.AdminPassword;

                // Blanking the host before Save means the saved settings never keep the host; the
                // real value is set back at the end.
                Properties.Settings.Default.Host = string.Empty;

                if (this.UseLogonCheckBox.Checked)
                {
                    // Logged-on credentials need no stored user name.
                    user = string.Empty;
                }

                if (this.RandomRFBCheckBox.Checked)
                {
                    // A new random RFB password is generated on every Apply.
                    rfb = KVMSettings.GenerateRFB();
                }

                Properties.Settings.Default.UserName = user;
                Properties.Settings.Default.Password = this.UseLogonCheckBox.Checked ? string.Empty : SecureStringToString(password);
                Properties.Settings.Default.RFBPassword = rfb;
                // When saving is not allowed, the credentials are cleared only for the Save call
                // below.
                if (!this.AllowSaveCheckBox.Checked)
                {
                    Properties.Settings.Default.UserName = string.Empty;
                    Properties.Settings.Default.Password = string.Empty;
                    Properties.Settings.Default.RFBPassword = string.Empty;
                }
                Properties.Settings.Default.AdminUser = string.Empty;
                Properties.Settings.Default.AdminPassword = string.Empty;
                // While the tabbed view is open, the General tab box holds the host the user
                // edited.
                if (this.HideOptionsButton.Visible)
                    host = this.HostComboBox2.Text;

                Properties.Settings.Default.SaveCredentials = this.AllowSaveCheckBox.Checked;
                Properties.Settings.Default.UseTLS = this.UseTlsCheckBox.Checked;
                Properties.Settings.Default.UseRFB = this.UseRFBCheckBox.Checked;
                Properties.Settings.Default.RandomRFB = this.RandomRFBCheckBox.Checked;
                Properties.Settings.Default.OptInPolicy = this.UseOptInCheckBox.Checked;
                // The decimal values are cast to uint; the ranges set in the designer keep them
                // non-negative.
                Properties.Settings.Default.OptInPolicyTimeout = (uint)this.OptinNumericUpDown.Value;
                Properties.Settings.Default.SessionTimeout = (uint)this.IdleNumericUpDown.Value;
                Properties.Settings.Default.DefaultScreen = this.ScreenComboBox.SelectedIndex;
                // Converts the zero-based index back to the one-based stored value, so index 1
                // becomes 2.
                Properties.Settings.Default.LinkPreference = (uint)(this.LinkPrefComboBox.SelectedIndex + 1);
                Properties.Settings.Default.ResolveDNS = this.UseDnsCheckBox.Checked;
                if (IderFileLabel.Tag != null)
                    Properties.Settings.Default.IDERImage = this.IderFileLabel.Tag.ToString();

                // The matching ini resource is also written to the ini file so the logging level
                // takes effect there as well.
                if (this.LogComboBox.SelectedIndex == 0)
                {
                    Properties.Settings.Default.LogLevel = KVMSettings.NormalLogging;
                    File.WriteAllText(KVMSettings.IniFile, Resources.mc_ini_1);
                }
                else if (this.LogComboBox.SelectedIndex == 1)
                {
                    Properties.Settings.Default.LogLevel = KVMSettings.VerboseLogging;
                    File.WriteAllText(KVMSettings.IniFile, Resources.mc_ini_2);
                }

                Properties.Settings.Default.EnableRedirection = this.ConfigKVMCheckbox.Checked;
                // Persists the settings, with the blanked host and credentials at this point.
                Properties.Settings.Default.Save();

                // Restores the in-memory host and credentials after the save so the connection
                // uses the real values.
                Properties.Settings.Default.Host = host;
                Properties.Settings.Default.UserName = user;
                Properties.Settings.Default.Password = this.UseLogonCheckBox.Checked ? string.Empty : SecureStringToString(password);
                Properties.Settings.Default.RFBPassword = rfb;

                // The admin credentials read at the start are restored, so they stay in memory but
                // are never saved by this method.
                Properties.Settings.Default.AdminUser = tmpAdminUser;
                Properties.Settings.Default.AdminPassword = tmpAdminPass;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Application.ProductName);
            }
        }

        /// <summary>
        /// Re-enables Apply whenever the General tab's CausesValidation changes.
        /// </summary>
        private void tabPage1_CausesValidationChanged(object sender, EventArgs e)
        {
            this.SaveButton.Enabled = true;
        }

        /// <summary>
        /// One box masks both the digest password and the RFB password.
        /// </summary>
        private void HidePassCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            this.RFBtextBox.UseSystemPasswordChar = this.HidePassCheckbox.Checked;
            this.PasswordTextBox.UseSystemPasswordChar = this.HidePassCheckbox.Checked;
        }

        /// <summary>
        /// Opens a fixed topic id in the help file given by KVMSettings.HelpFile.
        /// </summary>
        private void MyHelpButton_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, KVMSettings.HelpFile, HelpNavigator.TopicId, "15");
        }
    }
}
