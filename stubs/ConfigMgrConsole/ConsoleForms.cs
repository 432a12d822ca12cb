// Stand-in for the Configuration Manager admin console's UI base classes (Microsoft.ConfigurationManagement.AdminConsole,
// ...AdminConsole.TaskSequenceEditor, ...OemDeployment, ...IntegrationDevelopmentKit[.CustomReboot], AdminUI.DialogFoundation):
// plain forms and controls with the members the plug-ins use and override, calling their overrides as the plug-ins expect.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.AdminConsole
{
    /// <summary>What the console hands a task sequence step page.</summary>
    public class SmsPageData
    {
    }

    /// <summary>A console dialog: the console creates it, calls Initialize, sets ConnectionManager and shows it.</summary>
    public class SmsCustomDialog : Form
    {
        public ConnectionManagerBase ConnectionManager { get; set; }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public virtual void Initialize()
        {
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}

namespace Microsoft.ConfigurationManagement.AdminConsole.Wizard { internal class NamespaceMarker { } }
namespace AdminUI.DialogFoundation { internal class NamespaceMarker { } }

namespace Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor
{
    /// <summary>The options tab of a task sequence step.</summary>
    public class TaskSequenceOptionControl : UserControl
    {
        public TaskSequenceOptionControl()
        {
            Size = new Size(420, 300);
        }

        public TaskSequenceOptionControl(SmsPageData pageData) : this()
        {
        }

        public string Title { get; set; }
    }
}

namespace Microsoft.ConfigurationManagement.OemDeployment
{
    using Microsoft.ConfigurationManagement.AdminConsole;
    using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;

    /// <summary>The OEM About box.</summary>
    public class About : Form
    {
        protected PictureBox pictureBoxLogo = new PictureBox { Location = new Point(12, 12), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
        protected RichTextBox textBoxFormHeader = new RichTextBox { Location = new Point(88, 12), Size = new Size(290, 40), ReadOnly = true, BorderStyle = BorderStyle.None };
        protected RichTextBox richTextBoxCenterContent = new RichTextBox { Location = new Point(12, 88), Size = new Size(366, 110), ReadOnly = true };
        protected LinkLabel linkCopyright = new LinkLabel { Location = new Point(12, 208), AutoSize = true };
        protected LinkLabel linkSupport = new LinkLabel { Location = new Point(12, 230), AutoSize = true };
        protected Button buttonOK = new Button { Text = "OK", Location = new Point(303, 226), DialogResult = DialogResult.OK };

        public About()
        {
            ClientSize = new Size(390, 262);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            AcceptButton = buttonOK;
            buttonOK.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { pictureBoxLogo, textBoxFormHeader, richTextBoxCenterContent, linkCopyright, linkSupport, buttonOK });
        }
    }

    /// <summary>
    /// A task sequence step page for an OEM deployment action. The constructor builds the controls and calls
    /// PersonalizeForm; the subclass calls SetupCustomProperties itself; the texts are applied when the page loads.
    /// </summary>
    public class ServerDeploymentCustomAction : UserControl
    {
        protected PictureBox pictureBoxOEMLogo = new PictureBox { Location = new Point(12, 12), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
        protected RichTextBox textBoxFormHeader = new RichTextBox { Location = new Point(70, 12), Size = new Size(340, 48), ReadOnly = true, BorderStyle = BorderStyle.None };
        protected Label labelName = new Label { Text = "Name:", Location = new Point(12, 76), AutoSize = true };
        protected TextBox textBoxName = new TextBox { Location = new Point(110, 73), Width = 300 };
        protected LinkLabel linkSupport = new LinkLabel { Location = new Point(12, 110), AutoSize = true };

        public string strTSA_AddNewOemActionText, strTSA_AddNewOemActionTitle, strNotify_RebootActionIssue, strNotify_RebootActionIssueTitle;
        public string strTaskSequenceDialog, strTaskSequenceName;
        public string BaseRegistryKey, BaseRegistryKey64, OemName, OemShortName, TaskStepName, DeploymentWmiClassName, RebootWmiClassName;
        /// <summary>Type name ("Type, Assembly") of the create-task-sequence dialog this step opens.</summary>
        public string overrideClass;

        public ServerDeploymentCustomAction()
        {
            Size = new Size(420, 300);
            Controls.AddRange(new Control[] { pictureBoxOEMLogo, textBoxFormHeader, labelName, textBoxName, linkSupport });
            linkSupport.LinkClicked += linkSupport_LinkClicked;
            PersonalizeForm();
        }

        public ServerDeploymentCustomAction(SmsPageData pageData) : this()
        {
        }

        protected virtual void PersonalizeForm() { }
        protected virtual void SetupCustomProperties() { }
        protected virtual void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { }

        /// <summary>Starts the step's trace log, logFileName in the temp folder.</summary>
        public void InitializeTraceLog(string regKey, string logFileName)
        {
            File.AppendAllText(Path.Combine(Path.GetTempPath(), logFileName), DateTime.Now.ToString("s") + " Trace log started (" + regKey + ")" + Environment.NewLine);
        }

        protected override void OnLoad(EventArgs e)
        {
            textBoxName.Text = TaskStepName;
            linkSupport.Text = "About " + OemName;
            base.OnLoad(e);
        }
    }

    /// <summary>The options tab of an OEM deployment step.</summary>
    public class ServerDeploymentCustomActionOptions : TaskSequenceOptionControl
    {
        public ServerDeploymentCustomActionOptions() { }
        public ServerDeploymentCustomActionOptions(SmsPageData pageData) : base(pageData) { }
    }
}

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    using Microsoft.ConfigurationManagement.AdminConsole;

    /// <summary>
    /// The task sequence step page of a custom reboot. The constructor builds the controls and calls
    /// SetupCustomProperties; the texts are applied when the page loads.
    /// </summary>
    public class CustomRebootAction : UserControl
    {
        protected Label labelHeader = new Label { Location = new Point(12, 12), AutoSize = true, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold) };
        protected Label labelName = new Label { Text = "Name:", Location = new Point(12, 46), AutoSize = true };
        protected TextBox textBoxName = new TextBox { Location = new Point(110, 43), Width = 300 };
        protected LinkLabel linkSupport = new LinkLabel { Location = new Point(12, 80), AutoSize = true };

        public string BaseRegistryKey, BaseRegistryKey64, OemName, OemShortName, TaskStepName, DeploymentWmiClassName, RebootWmiClassName;

        public CustomRebootAction()
        {
            Size = new Size(420, 300);
            Controls.AddRange(new Control[] { labelHeader, labelName, textBoxName, linkSupport });
            linkSupport.LinkClicked += linkSupport_LinkClicked;
            SetupCustomProperties();
        }

        public CustomRebootAction(SmsPageData pageData) : this()
        {
        }

        protected virtual void SetupCustomProperties() { }
        protected virtual void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) { }

        protected override void OnLoad(EventArgs e)
        {
            labelHeader.Text = OemName + " reboot";
            textBoxName.Text = TaskStepName;
            linkSupport.Text = "About " + OemName;
            base.OnLoad(e);
        }
    }
}

namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit
{
    /// <summary>
    /// Creates a task sequence from a template file. configXml is the configuration document the console hands in
    /// (it must come from a file, as the plug-in saves it back). The constructor calls SetupCustomProperties, whose
    /// texts it then shows; Create stores the template as a task sequence package on the site.
    /// </summary>
    public class CreateTaskSequenceDialog : Form
    {
        protected Label labelHeader = new Label { Location = new Point(12, 12), AutoSize = true, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold) };
        protected Label labelName = new Label { Text = "Task sequence name:", Location = new Point(12, 46), AutoSize = true };
        protected TextBox textBoxName = new TextBox { Location = new Point(150, 43), Width = 290 };
        protected RichTextBox rtbSelectThe = new RichTextBox { Location = new Point(12, 76), Size = new Size(428, 40), ReadOnly = true, BorderStyle = BorderStyle.None };
        protected GroupBox groupHardware = new GroupBox { Location = new Point(12, 122), Size = new Size(428, 84) };
        protected CheckBox checkBoxConfigureBIOS = new CheckBox { Text = "Configure BIOS", Location = new Point(12, 22), AutoSize = true };
        protected CheckBox checkBoxSysprepPackage = new CheckBox { Text = "Use a sysprep package", Location = new Point(12, 50), AutoSize = true };
        protected Button btnCreate = new Button { Text = "Create", Location = new Point(284, 218) };
        protected Button btnCancel = new Button { Text = "Cancel", Location = new Point(365, 218), DialogResult = DialogResult.Cancel };

        public XmlDocument templateXml;
        public XmlDocument configXml;
        public WqlConnectionManager Connection;
        public string BaseRegistryKey, BaseRegistryKey64, OemName, OemShortName, DeploymentWmiClassName, RebootWmiClassName;
        public string SelectedTaskSequenceName, strDialogName, groupHardwareText, strRtbSelectThe;
        public bool boolSysprepPackage = true, boolcmbSysprepPackage = true;

        public CreateTaskSequenceDialog()
        {
            Build();
        }

        public CreateTaskSequenceDialog(ConnectionManagerBase connectionManager, XmlDocument currentTaskSequenceXml, string baseRegKey, string templateFile)
        {
            Connection = (WqlConnectionManager)connectionManager;
            configXml = currentTaskSequenceXml;
            BaseRegistryKey = baseRegKey;
            templateXml = new XmlDocument();
            templateXml.Load(templateFile);
            Build();
        }

        void Build()
        {
            ClientSize = new Size(452, 252);
            StartPosition = FormStartPosition.CenterScreen;
            groupHardware.Controls.AddRange(new Control[] { checkBoxConfigureBIOS, checkBoxSysprepPackage });
            Controls.AddRange(new Control[] { labelHeader, labelName, textBoxName, rtbSelectThe, groupHardware, btnCreate, btnCancel });
            btnCreate.Click += btnCreate_Click;
            CancelButton = btnCancel;
            SetupCustomProperties();
        }

        public bool ConfigureBIOS
        {
            get { return checkBoxConfigureBIOS.Checked; }
            set { checkBoxConfigureBIOS.Checked = value; }
        }

        /// <summary>A name is given and the template is loaded.</summary>
        public bool IsPageValid() => !string.IsNullOrWhiteSpace(textBoxName.Text) && templateXml?.DocumentElement != null;

        /// <summary>Shows the texts the subclass set.</summary>
        protected virtual void SetupCustomProperties()
        {
            labelHeader.Text = strDialogName;
            groupHardware.Text = groupHardwareText;
            rtbSelectThe.Text = strRtbSelectThe;
            textBoxName.Text = SelectedTaskSequenceName;
            checkBoxSysprepPackage.Visible = boolSysprepPackage;
            checkBoxSysprepPackage.Enabled = boolcmbSysprepPackage;
        }

        /// <summary>Adds the task sequence package (Name, Description, Sequence = the template) to the site and closes.</summary>
        protected virtual void btnCreate_Click(object sender, EventArgs e)
        {
            if (!IsPageValid())
            {
                MessageBox.Show(this, "Enter a task sequence name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            IResultObject package = Connection.CreateInstance("SMS_TaskSequencePackage");
            package["Name"].StringValue = textBoxName.Text;
            package["Description"].StringValue = OemName + " task sequence";
            package["Sequence"].StringValue = templateXml.OuterXml;
            package.Put();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
