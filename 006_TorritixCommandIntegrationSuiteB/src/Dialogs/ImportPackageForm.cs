/*
 * Lets the user pick an installer executable, checks it as a Command | Monitor DUP and passes it,
 * along with the checked distribution points, to a ResultsForm that carries out the package work.
 * The read-only path box is filled from the registry's last accepted path, and the browse handler
 * can start in the last browsed folder, which is kept under a separate key. On load, program
 * configuration is set up first, and the distribution point list is filled only if that succeeds.
 * After OK, this form hides while the results dialog runs modally, then closes itself.
 */
using System;
using System.Windows.Forms;

// -------------------
// Program's namespaces
// -------------------

using System.IO;
using Torritix.CommandIntegrationSuite.BelneVo.Properties;
using Torritix.CommandIntegrationSuite.SccmUtils;
using Torritix.CommonFramework.Logging;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Torritix.CommandIntegrationSuite.BelneVo.Dialogs
{
    public partial class ImportPackageForm : TorritixSmsCustomDialog
    {

        public ImportPackageForm()
        {
            InitializeComponent();

            // An empty default means a first run shows an empty box, which the OK handler rejects
            // until a file is browsed.
            textBoxOMCIFile.Text = Registry.GetValue<string>(RegSettingType.LocalMachine, Resources.Registry_LastPath, string.Empty);
        }

        private ResultsForm _resultsForm;

        /// <summary>
        /// Event handler for the OK button click event.  Validates the user's input and, if 
        /// everything is okay, populates the various objects with user-provided values.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The box is read-only, so this text comes only from the registry value or the browse
            // dialog.
            var OMCIFile = textBoxOMCIFile.Text;

            if (string.IsNullOrEmpty(OMCIFile))
            {
                const string messageWT = "No File specified\nPlease select a valid Torritix Command | Monitor DUP file to proceed";
                MessageBox.Show(messageWT, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Log.Write(LogLevelEnum.MessageBoxString, @"DCMPI-BOC01", string.Format(@"Selected Torritix Command | Monitor file: {0}", OMCIFile));

            var omciPkgUtils = new OMCIPackageUtils(ConnectionManager);
            var omciPkg = new SoftwarePackage(OMCIFile);
            // The file is validated before anything is saved, so an invalid choice never becomes
            // the remembered path.
            if (omciPkgUtils.isInvalidOMCIDUP(omciPkg))
            {
                Log.Write(LogLevelEnum.MessageBoxString, @"DCMPI-BOC02", string.Format(@"Invalid Torritix Command | Monitor DUP: {0}", omciPkg));
                const string messageWT = "Invalid Torritix Command | Monitor DUP selected\nSelect another EXE";
                MessageBox.Show(messageWT, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            omciPkgUtils.PopulateInformation(omciPkg);
            // The full file path is stored here, apart from the directory-only key written by the
            // browse handler.
            Registry.SetValue<string>(RegSettingType.LocalMachine, Resources.Registry_LastPath, OMCIFile);

            // Answering No to the prompt below returns with this form still open; Yes only sets
            // this flag, which ResultsForm receives, and no package is deleted in this method.
            var isDeletePackage = false;
            if (omciPkgUtils.IsPackagePresent(omciPkg.PackageName, omciPkgUtils.GetOMCIPacakges()))
            {
                Log.Write(LogLevelEnum.InfoString, @"DCMPI-BOC03", @"Torritix Command | Monitor Package is already present in SCCM");
                const string messageWT = "The Torritix Command | Monitor Package is already present in SCCM.\n Do you wish to delete the existing package and recreate it ?\n";

                var dialogResult = MessageBox.Show(messageWT, @"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult == DialogResult.Yes)
                {
                    isDeletePackage = true;
                    Log.Write(LogLevelEnum.InfoString, @"DCMPI-BOC04", @"Successfully deleted existing Torritix Command | Monitor package and recreate new Torritix Command | Monitor package");
                }
                else
                {
                    return;
                }
            }

            // Read right before handing off, so the checks as they stand when OK is clicked are
            // used.
            var dpListToManage = GetSelectedDP(checkedListBoxDPNames);

            // Created once and kept in a field, so a later OK click reuses the same results form.
            if (_resultsForm == null)
                _resultsForm = new ResultsForm();

            _resultsForm.InitializeFormData(omciPkg, isDeletePackage, this, (WqlConnectionManager)ConnectionManager, dpListToManage);
            // Hiding first and passing this form as owner keeps a single window in front; Close
            // runs after the results dialog returns, whatever its result.
            Hide();

            _resultsForm.ShowDialog(this);

            Close();

        }

        public void InitializeFormData()
        {
            populateCheckedListBoxWithDistributionPoints(checkedListBoxDPNames);
        }

        /// <summary>
        /// Event handler for the Cancel button click event.  Closes the form with a cancel result.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            MessageBox.Show(Resources.OMCI_Package_Import_Help, Resources.Help_Caption);
        }

        /// <summary>
        /// Shows the file-open dialog box to enable the user to select the installer file.
        /// </summary>
        private void buttonBrowseOMCI_Click(object sender, EventArgs e)
        {
            // Start point: an existing file is preselected; otherwise its folder is used if that
            // exists; an empty box falls back to the registry's last folder, and a non-empty box
            // with neither a file nor a folder on disk sets no start point.
            var fileDialog = new OpenFileDialog();
            {
                fileDialog.Multiselect = false;
                if (!string.IsNullOrEmpty(textBoxOMCIFile.Text))
                {
                    if (File.Exists(textBoxOMCIFile.Text))
                    {
                        fileDialog.FileName = textBoxOMCIFile.Text;
                    }
                    else if (Directory.Exists(Path.GetDirectoryName(textBoxOMCIFile.Text)))
                    {
                        fileDialog.InitialDirectory = Path.GetDirectoryName(textBoxOMCIFile.Text);
                    }
                }
                else
                {
                    var lastDir = Registry.GetValue<string>(RegSettingType.LocalMachine, Resources.Registry_LastDir, null);
                    if (lastDir != null && Directory.Exists(lastDir))
                    {
                        fileDialog.InitialDirectory = lastDir;
                    }
                }

                fileDialog.Filter = @"Torritix Command Monitor install|*.exe";

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    textBoxOMCIFile.Text = fileDialog.FileName;
                    // Only the folder is kept here, so the next browse can start there even if the
                    // box is emptied.
                    Registry.SetValue<string>(RegSettingType.LocalMachine, Resources.Registry_LastDir, Path.GetDirectoryName(fileDialog.FileName));
                }
            }
        }

        // Called when the Form_Loads
        private void CreateOMCIPackageForm_Load(object sender, EventArgs e)
        {

            // If configuration setup fails, the handler returns and the distribution point list
            // stays unfilled.
            if (!ProgramConfigData.InitProgramConfigData(optionalOverrideLog: true))
            {
                return;
            }

            Log.Write(LogLevelEnum.InfoString, string.Empty, string.Format(@"Logging started at: {0}", DateTime.Now.ToString()));
            // Cast to WqlConnectionManager, the same type the OK handler hands on to ResultsForm.
            LogUtils.LogConnectionInfo((WqlConnectionManager)ConnectionManager);

            InitializeFormData();

        }

    }

}
