using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.BelneVo.Properties;
using Torritix.CommandIntegrationSuite.SccmUtils;

namespace Torritix.CommandIntegrationSuite.BelneVo.Dialogs
{
    /// <summary>
    /// Creates (or replaces) the Torritix Command | Monitor package chosen in ImportPackageForm on a
    /// background worker and shows its progress and the details of the result.
    /// </summary>
    public class ResultsForm : ProgressResultsForm
    {
        private SoftwarePackage _package;
        private bool _isDelete;
        private WqlConnectionManager _connection;
        private List<string> _distributionPoints;

        public ResultsForm()
        {
            Text = "Torritix Command | Monitor Package Import Results";
            Icon = Resources.SccmIcon;
            buttonClose.Text = Resources.OMCI_Import_Close;
            FailureStatus = "Failed to create the Torritix Command | Monitor package.";
            LogPrefix = "DCMPI-RES01";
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
            ResetResults();
        }

        protected override void DoWork(BackgroundWorker worker)
        {
            new OMCIPackageUtils(_connection).Work(_package, _isDelete, _distributionPoints, worker);
        }
    }
}
