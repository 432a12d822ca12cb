using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.SccmUtils;
using Torritix.CommonFramework.Logging;

namespace Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Dialogs
{
    /// <summary>
    /// Creates the driver packages chosen in ImportCabForm on a background worker and shows its
    /// progress and the details of the result.
    /// </summary>
    public partial class ImportCabResultsForm : Form
    {
        private CabInformation _CabInformation;
        private List<DriverPackage> _DriverPackageList;
        private List<CabDriverInformation> _SelectedCabDrivers;
        private WqlConnectionManager _Connection;
        private List<string> _DistributionPoints;

        /// <summary>
        /// Detail sections and detail lines in the order reported. Sections are kept as objects,
        /// because CabUtils may fill a section's content after reporting it.
        /// </summary>
        private readonly List<object> _Details = new List<object>();

        public ImportCabResultsForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets what the next showing of the dialog creates.
        /// </summary>
        public void InitializeFormData(Form owner, CabInformation cabInformation, List<DriverPackage> driverPackageList, List<CabDriverInformation> selectedCabDrivers, WqlConnectionManager connection, List<string> distributionPoints)
        {
            this.Icon = owner.Icon;
            _CabInformation = cabInformation;
            _DriverPackageList = driverPackageList;
            _SelectedCabDrivers = selectedCabDrivers;
            _Connection = connection;
            _DistributionPoints = distributionPoints;
            _Details.Clear();
            labelStatus.Text = string.Empty;
            labelStatusDetail.Text = string.Empty;
            textBoxDetails.Text = string.Empty;
            progressBar.Value = 0;
            buttonClose.Enabled = false;
        }

        private void ImportCabResultsForm_Shown(object sender, EventArgs e)
        {
            backgroundWorker.RunWorkerAsync();
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            new CabUtils(_Connection).CreateDriverPackages(_CabInformation, _DriverPackageList, _SelectedCabDrivers, _DistributionPoints, (BackgroundWorker)sender);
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
                Log.Write(LogLevelEnum.Error, "SDLI-RES01", string.Format("Failed to create the driver packages: {0} ", e.Error.Message));
                labelStatus.Text = "Failed to create the driver packages.";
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
