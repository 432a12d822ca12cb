using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.BelneVo.Properties;
using Torritix.CommandIntegrationSuite.SccmUtils;
using Torritix.CommonFramework.Logging;

namespace Torritix.CommandIntegrationSuite.BelneVo.Dialogs
{
    /// <summary>
    /// Creates (or replaces) the Torritix Command | Monitor package chosen in ImportPackageForm on a
    /// background worker and shows its progress and the details of the result.
    /// </summary>
    public partial class ResultsForm : Form
    {
        private SoftwarePackage _package;
        private bool _isDelete;
        private WqlConnectionManager _connection;
        private List<string> _distributionPoints;

        /// <summary>
        /// Detail sections and detail lines in the order reported.
        /// </summary>
        private readonly List<object> _details = new List<object>();

        public ResultsForm()
        {
            InitializeComponent();
            Icon = Resources.SccmIcon;
            buttonClose.Text = Resources.OMCI_Import_Close;
        }

        /// <summary>
        /// Sets what the next showing of the dialog creates; isDelete replaces the existing package.
        /// </summary>
        public void InitializeFormData(SoftwarePackage package, bool isDelete, Form owner, WqlConnectionManager connection, List<string> distributionPoints)
        {
            _package = package;
            _isDelete = isDelete;
            _connection = connection;
            _distributionPoints = distributionPoints;
            _details.Clear();
            labelStatus.Text = string.Empty;
            labelStatusDetail.Text = string.Empty;
            textBoxDetails.Text = string.Empty;
            progressBar.Value = 0;
            buttonClose.Enabled = false;
        }

        private void ResultsForm_Shown(object sender, EventArgs e)
        {
            backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            new OMCIPackageUtils(_connection).Work(_package, _isDelete, _distributionPoints, (BackgroundWorker)sender);
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var progressInformation = e.UserState as ProgressInformation;
            progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
            if (progressInformation == null)
            {
                return;
            }
            labelStatus.Text = progressInformation.Status;
            labelStatusDetail.Text = progressInformation.StatusDetail;
            if (progressInformation.DetailsSectionList != null)
            {
                _details.AddRange(progressInformation.DetailsSectionList);
            }
            else if (!string.IsNullOrEmpty(progressInformation.DetailsSectionString))
            {
                _details.Add(progressInformation.DetailsSectionString);
            }
            ShowDetails();
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Log.Write(LogLevelEnum.Error, @"DCMPI-RES01", string.Format(@"Failed to create the Torritix Command | Monitor package: {0}", e.Error.Message));
                labelStatus.Text = @"Failed to create the Torritix Command | Monitor package.";
                labelStatusDetail.Text = e.Error.Message;
                _details.Add(@"Error: " + e.Error.Message);
            }
            ShowDetails();
            buttonClose.Enabled = true;
        }

        private void ShowDetails()
        {
            var lines = new List<string>();
            foreach (var detail in _details)
            {
                var section = detail as DetailsSection;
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
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
