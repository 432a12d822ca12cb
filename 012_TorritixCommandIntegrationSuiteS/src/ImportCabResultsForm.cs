using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.SccmUtils;

namespace Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Dialogs
{
    /// <summary>
    /// Creates the driver packages chosen in ImportCabForm on a background worker and shows its
    /// progress and the details of the result.
    /// </summary>
    public class ImportCabResultsForm : ProgressResultsForm
    {
        private CabInformation _CabInformation;
        private List<DriverPackage> _DriverPackageList;
        private List<CabDriverInformation> _SelectedCabDrivers;
        private WqlConnectionManager _Connection;
        private List<string> _DistributionPoints;

        public ImportCabResultsForm()
        {
            this.Text = "Torritix Command | Deploy (System) Driver Library Import Results";
            this.FailureStatus = "Failed to create the driver packages.";
            this.LogPrefix = "SDLI-RES01";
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
            ResetResults();
        }

        protected override void DoWork(BackgroundWorker worker)
        {
            new CabUtils(_Connection).CreateDriverPackages(_CabInformation, _DriverPackageList, _SelectedCabDrivers, _DistributionPoints, worker);
        }
    }
}
