using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// Help > About KVM View: the program's name, version and copyright.
    /// </summary>
    public class AboutForm : System.Windows.Forms.Form
    {
        public AboutForm()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            object[] copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = String.Format("{0}{1}Version {2}{1}{3}", Application.ProductName, Environment.NewLine,
                Application.ProductVersion, copyright.Length > 0 ? ((AssemblyCopyrightAttribute)copyright[0]).Copyright : String.Empty);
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
