using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Torritix.CommonFramework.Logging;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// The results dialog of the import plug-ins: runs the import of its subclass on a background
    /// worker and shows its progress and the details of the result.
    /// </summary>
    public partial class ProgressResultsForm : Form
    {
        /// <summary>
        /// Detail sections and detail lines in the order reported. Sections are kept as objects,
        /// because the import may fill a section's content after reporting it.
        /// </summary>
        private readonly List<object> _Details = new List<object>();

        /// <summary>
        /// The status shown, and logged under LogPrefix, when the import throws.
        /// </summary>
        protected string FailureStatus = "Failed to create the packages.";
        protected string LogPrefix = "SCCMU-RES01";

        public ProgressResultsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears what the last showing of the dialog reported.
        /// </summary>
        protected void ResetResults()
        {
            _Details.Clear();
            labelStatus.Text = string.Empty;
            labelStatusDetail.Text = string.Empty;
            textBoxDetails.Text = string.Empty;
            progressBar.Value = 0;
            buttonClose.Enabled = false;
        }

        /// <summary>
        /// The import, run on the background worker, which reports its progress through it.
        /// </summary>
        protected virtual void DoWork(BackgroundWorker worker)
        {
        }

        private void ProgressResultsForm_Shown(object sender, EventArgs e)
        {
            backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            DoWork((BackgroundWorker)sender);
        }
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressInformation progressInformation = e.UserState as ProgressInformation;
            progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            if (progressInformation == null)
            {
                return;
            }
            labelStatus.Text = progressInformation.Status;
            labelStatusDetail.Text = progressInformation.StatusDetail;
            if (progressInformation.DetailsSectionList != null)
            {
                _Details.AddRange(progressInformation.DetailsSectionList);
            }
            else if (!string.IsNullOrEmpty(progressInformation.DetailsSectionString))
            {
                _Details.Add(progressInformation.DetailsSectionString);
            }
            ShowDetails();
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Write(LogLevelEnum.Error, LogPrefix, FailureStatus + " " + e.Error.Message);
                labelStatus.Text = FailureStatus;
                labelStatusDetail.Text = e.Error.Message;
                _Details.Add("Error: " + e.Error.Message);
            }
            ShowDetails();
            buttonClose.Enabled = true;
        }

        private void ShowDetails()
        {
            List<string> lines = new List<string>();
            foreach (object detail in _Details)
            {
                DetailsSection section = detail as DetailsSection;
                if (section == null)
                {
                    lines.Add((string)detail);
                    continue;
                }
                lines.Add(section.SectionTitle);
                if (!string.IsNullOrEmpty(section.SectionContent))
                {
                    lines.Add(section.SectionContent.TrimStart('\n'));
                }
            }
            textBoxDetails.Text = string.Join("\n", lines).Replace("\n", Environment.NewLine);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
