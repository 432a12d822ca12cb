using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace Torritix.Command.vProOutOfBand.KVMView
{
    /// <summary>
    /// Picks the trusted root certificates (machine and user stores) that TLS connections to the managed
    /// PC accept, and keeps them in a PEM file (CertFile). Those already in the file are ticked; with an
    /// empty file all of them are.
    /// </summary>
    public class CertForm : System.Windows.Forms.Form
    {
        private readonly CheckedListBox certList = new CheckedListBox();
        private readonly List<X509Certificate2> certs = new List<X509Certificate2>();
        private string certFile;

        public CertForm()
        {
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 35;
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            certList.Dock = DockStyle.Fill;
            certList.CheckOnClick = true;
            this.Controls.Add(certList);
            this.Controls.Add(buttons);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Text = "Trusted Root Certificates";
            this.ClientSize = new Size(480, 320);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += delegate { LoadStore(); };
        }

        public string CertFile
        {
            set { certFile = value; }
        }

        /// <summary>
        /// Lists the trusted root certificates.
        /// </summary>
        public void LoadStore()
        {
            string chosen = (certFile != null && File.Exists(certFile)) ? File.ReadAllText(certFile) : String.Empty;
            foreach (StoreLocation location in new[] { StoreLocation.LocalMachine, StoreLocation.CurrentUser })
            {
                X509Store store = new X509Store(StoreName.Root, location);
                store.Open(OpenFlags.ReadOnly);
                foreach (X509Certificate2 cert in store.Certificates)
                {
                    if (certs.Exists(c => c.Thumbprint == cert.Thumbprint))
                    {
                        continue;
                    }
                    certs.Add(cert);
                    string name = cert.GetNameInfo(X509NameType.SimpleName, false);
                    certList.Items.Add(String.Format("{0} ({1:d})", name, cert.NotAfter),
                        chosen.Length == 0 || chosen.Contains(Pem(cert)));
                }
                store.Close();
            }
        }

        /// <summary>
        /// Writes the ticked certificates to CertFile.
        /// </summary>
        public void SaveCerts()
        {
            StringBuilder pem = new StringBuilder();
            foreach (int index in certList.CheckedIndices)
            {
                pem.Append(Pem(certs[index]));
            }
            File.WriteAllText(certFile, pem.ToString());
        }

        private static string Pem(X509Certificate2 cert)
        {
            string base64 = Convert.ToBase64String(cert.RawData);
            StringBuilder pem = new StringBuilder("-----BEGIN CERTIFICATE-----\n");
            for (int i = 0; i < base64.Length; i += 64)
            {
                pem.Append(base64, i, Math.Min(64, base64.Length - i)).Append('\n');
            }
            return pem.Append("-----END CERTIFICATE-----\n").ToString();
        }
    }
}
