using System;
using System.Drawing;
using System.Windows.Forms;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// Help > About KVM View: the program's name and version.
    /// </summary>
    public class AboutForm : System.Windows.Forms.Form
    {
        public AboutForm()
        {
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = Application.ProductName + Environment.NewLine + "Version " + Application.ProductVersion;
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Dock = DockStyle.Bottom;
            this.Controls.Add(label);
            this.Controls.Add(okButton);
            this.AcceptButton = okButton;
            this.Text = "About " + Application.ProductName;
            this.ClientSize = new Size(320, 140);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
