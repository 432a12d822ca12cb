/*
 * Walks the user through importing a system driver library cab file and hands the chosen drivers
 * to a results dialog. The Load handler calls InitializeFormData, which sets default
 * architectures, the destination path and the distribution point list. Choosing a file sets
 * textBoxCabFile.Text, and its TextChanged handler parses the cab into _SelectedCabInformation and
 * lists its models. Selecting the first model then fills the architectures. OK validates the
 * input, matches each checked architecture to a driver entry, checks the UNC destination, may
 * delete packages that would be re-created, then hides this form and shows the results dialog
 * modally. _SelectedCabInformation is the state shared by these handlers, and every failure path
 * clears the file box so the chain starts again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Torritix.CommandIntegrationSuite.SccmUtils;
using Torritix.CommonFramework.Logging;
using System.Collections;

namespace Torritix.CommandIntegrationSuite.SystemDriverLibraryImport.Dialogs
{
    /// <summary>
    /// Dialog that imports a system driver library cab file.
    /// </summary>
    public partial class ImportCabForm : TorritixSmsCustomDialog
    {
        /// <summary>
        /// Static, so every instance of this dialog passes the same flag to
        /// ProgramConfigData.InitProgramConfigData in the Load handler.
        /// </summary>
        private static bool _LogHeaderEnabled = true;

        /// <summary>
        /// Stores the results dialog in which the user verifies if he wants to continue
        /// with the creation of the driver packages.
        /// </summary>
        private ImportCabResultsForm _ImportCabResultsForm = null;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ImportCabForm()
        {
            // Only builds the controls. The architecture defaults, destination path and
            // distribution point list are filled later by InitializeFormData from the Load
            // handler.
            InitializeComponent();
        }

        /// <summary>
        /// Validates the user input and notifies the user with an error.
        /// </summary>
        /// <returns></returns>
        private bool IsUserInputValid()
        {
            string _ErrorMessage = string.Empty;
            var _ArchitectureCheckedItems = checkedListBoxArchitecture.CheckedItems;

            // The checks run in order and only the first failure is reported. For example, with no
            // file and no model chosen, only the file message appears. The destination path is not
            // checked here; buttonOK_Click checks it after the driver list is built.
            if (string.IsNullOrEmpty(this.textBoxCabFile.Text.Trim()))
            {
                _ErrorMessage = "Driver library file must be selected.";
            }
            else if (string.IsNullOrEmpty(cbSelectModel.Text)) 
            {
                _ErrorMessage = "Model must be selected.";
            }
            else if (_ArchitectureCheckedItems.Count < 1)
            {
                _ErrorMessage = "At least one architecture must be selected";
            }

            if (string.IsNullOrEmpty(_ErrorMessage))
            {
                return true;
            }
            else
            {
                // The message is shown as information, and false makes buttonOK_Click return
                // before any work is done.
                MessageBox.Show(_ErrorMessage, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
        }

        /// <summary>
        /// Gets the driver library information from the user selected cab file
        /// </summary>
        /// <returns></returns>
        private bool getCabInformation()
        {
            Log.Write(LogLevelEnum.Debug, "SDLI-PCB012", "Get cab information from user selected cab file");

            try
            {
                // The cast throws if ConnectionManager is not a WqlConnectionManager, and the
                // catch below turns that into the generic CAB error.
                CabUtils cabUtils = new CabUtils((WqlConnectionManager)this.ConnectionManager);

                // Only a cab that CabUtils reports as a system cab goes on to be parsed. Any other
                // cab makes the method return false, and the caller then clears the file box.
                bool bIsSystemCAB = cabUtils.IsSystemCAB(this.textBoxCabFile.Text);

                if (!bIsSystemCAB)
                {
                    Log.Write(LogLevelEnum.Error, "SDLI-PCB013", "Cannot import a system driver library");
                    //print message cannot parse cab information
                    MessageBox.Show("Cannot import a system driver library", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Unlike the catch path, this return leaves the architecture controls in their
                    // current enabled state.
                    return false;
                }
                Log.Write(LogLevelEnum.Debug, "SDLI-PCB014", "Get cab information form the selected cab");
                // Replaces the shared cab information that the model, architecture and OK handlers
                // read afterwards.
                _SelectedCabInformation = cabUtils.GetCabInformation(this.textBoxCabFile.Text);


            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, "SDLI-PCB017", string.Format("Failed to get cab information: {0} ", ex.Message));
                //print message cannot parse cab information
                MessageBox.Show("Error retrieving information from CAB file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // After a parse failure the architecture choice is disabled, so it cannot be made
                // against stale data.
                labelSelectArchitecture.Enabled = false;
                checkedListBoxArchitecture.Enabled = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Populates the supported architectures from the user selected driver library in the 
        /// checked list box, by default checks the checkbox items
        /// </summary>
        /// <param name="modelName"></param>
        private bool populateCheckedListBoxWithArchitectures(String modelName)
        {
            Log.Write(LogLevelEnum.Debug, "SDLI-PCB01", "Populate architectures from checked list");
            try
            {
                CabUtils cabUtils = new CabUtils((WqlConnectionManager)this.ConnectionManager);
                // Keeps only the entries whose model name matches exactly, using a case-sensitive
                // comparison. For example, entries (ModelA, x86), (ModelA, x64) and (ModelB, x64)
                // with modelName "ModelA" leave two entries for GetSupportedArchitectures.
                List<CabDriverInformation> cabDriverInformationList = _SelectedCabInformation.CabDriverInformationList.FindAll(x => string.Compare(x.SystemModelName, modelName) == 0);
                List<string> architectures = cabUtils.GetSupportedArchitectures(cabDriverInformationList);

                labelSelectArchitecture.Enabled = true;
                checkedListBoxArchitecture.Enabled = true;
                // Clearing removes the x86/x64 placeholders added by InitializeFormData, so only
                // architectures found in the cab remain.
                checkedListBoxArchitecture.Items.Clear();
                if (architectures.Count > 0)
                {
                    foreach (var arch in architectures)
                    {
                        Log.Write(LogLevelEnum.Debug, "SDLI-PCB02", "Adding arch " + arch);
                        // Each architecture is added already checked. If none are found the list
                        // stays empty, and IsUserInputValid then blocks OK.
                        checkedListBoxArchitecture.Items.Add(arch, true);
                    }
                }
                Log.Write(LogLevelEnum.Error, "SDLI-PCB03", "Successfully populated architectures");
            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, "SDLI-PCB04", string.Format("Failed to populate supported architectures: {0} ", ex.Message));
                //print message cannot parse cab information
                MessageBox.Show("Error retrieving supported Architectures from CAB file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                labelSelectArchitecture.Enabled = false;
                checkedListBoxArchitecture.Enabled = false;
                // A false result makes cbSelectModel_SelectedIndexChanged clear the file box.
                return false;
            }
            return true;
        }

        /// <summary>
        ///  Cancels the dialog.
        /// </summary>
        private void cancelAction()
        {
            // Setting DialogResult before Close lets a caller of ShowDialog see Cancel.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Event raised when user clicks on OK button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!IsUserInputValid())
                {
                    return;
                }

                // The file path is captured here because its file name, without extension, later
                // names the extraction folder.
                string cabFile = this.textBoxCabFile.Text;
                List<CabDriverInformation> workingCabDriverInformationList = new List<CabDriverInformation>();
                
                //For each architecture selected by user, search the found list
                foreach (var arch in checkedListBoxArchitecture.CheckedItems)
                {
                    Log.Write(LogLevelEnum.Debug, "ICF-BTOK01", "Processing architecture: ." + arch.ToString());
                    var cabDriverInformationList = _SelectedCabInformation.CabDriverInformationList;
                    // Find returns the first entry matching both the selected model and this
                    // architecture. An architecture with no match is skipped without a message, so
                    // the list can end up shorter than the number of checked items.
                    CabDriverInformation workingCabDriverInformation = cabDriverInformationList.Find(x => string.Compare(x.SystemModelName, cbSelectModel.Text) == 0 && string.Compare(x.Architecture, arch.ToString()) == 0);

                    // The Contains guard keeps one entry from being added twice if two checked
                    // items resolve to the same object.
                    if (workingCabDriverInformation != null && !workingCabDriverInformationList.Contains(workingCabDriverInformation))
                    {
                        Log.Write(LogLevelEnum.Debug, "ICF-BTOK01", "Cab driver info found for selected arch and model");
                        workingCabDriverInformationList.Add(workingCabDriverInformation);
                    }
                }

                // The results form is created once and reused if OK is pressed again on this
                // instance.
                if (_ImportCabResultsForm == null)
                {
                    _ImportCabResultsForm = new ImportCabResultsForm();
                }

                var cabUtils = new CabUtils((WqlConnectionManager)this.ConnectionManager);

                // Check before create the package if the network path is valid
                if (!(textBoxPackageSource.Text.StartsWith("\\\\") && Directory.Exists(this.textBoxPackageSource.Text)))
                {
                    MessageBox.Show("Verify that \n 1. The package source is a network path \n 2. The path exists", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The destination is saved only after it passes the check above, so
                // InitializeFormData offers it next time.
                Registry.SetValue<string>(RegSettingType.PluginEncEnabled, Properties.Resources.Registry_LastPackageSource, this.textBoxPackageSource.Text);
                // For example, destination "\\srv\share" and cab "D:\Lib.cab" give an extracted
                // path of "\\srv\share\Lib".
                _SelectedCabInformation.ExtractedPath = Path.Combine(this.textBoxPackageSource.Text, Path.GetFileNameWithoutExtension(cabFile));
                var driverPackageList = cabUtils.GetDriverPackages(_SelectedCabInformation, workingCabDriverInformationList, true);
                // Returns without opening the results form if the user declines re-creation or the
                // deletion fails.
                if (!_RecreateExistingDriverPackages(cabUtils, driverPackageList)) {
                    return;
                }

                // Pass the selected distribution points
                List<String> selectedDPList = GetSelectedDP(checkedListDistributionPoints);

                // Everything the results dialog needs is passed in this one call, including the
                // distribution point names checked in checkedListDistributionPoints.
                _ImportCabResultsForm.InitializeFormData(this, _SelectedCabInformation, driverPackageList, workingCabDriverInformationList, (WqlConnectionManager)this.ConnectionManager, selectedDPList);
                // This form is hidden while the results dialog runs modally, and it is closed
                // whatever that dialog returns.
                this.Hide();
                _ImportCabResultsForm.ShowDialog(this);
                this.Close();
            }
            catch (Exception ex)
            {
                // Unexpected errors are only logged; the user gets no message and the form stays
                // open.
                Log.Write(LogLevelEnum.Error, "SDLI-BCL01", string.Format("An unexpected error occurred: {0} ", ex.Message));
            }
        }

        /// <summary>
        /// Returns true when nothing needs re-creating or when the deletion succeeds. Returns false
        /// when the user answers anything but Yes or when DeleteDriverPackages throws.
        /// </summary>
        private Boolean _RecreateExistingDriverPackages(CabUtils cabUtils, List<DriverPackage> driverPackageList) {
            List<DriverPackage> driverPackagesToRecreate = cabUtils.GetDriverPackagesToRecreate(driverPackageList);
            string _Message = string.Empty;
            string _DriverPackageNames = string.Empty;
            foreach (var driverPackage in driverPackagesToRecreate)
            {
                // Each name is prefixed with a line break. For example, packages "A" and "B" give
                // "\nA\nB", which lists one name per line in the warning.
                _DriverPackageNames = _DriverPackageNames + Environment.NewLine + driverPackage.Name;
            }
            if (driverPackagesToRecreate.Count > 0)
            {
                _Message = "If you continue the following driver libraries will be deleted and re-created:" + _DriverPackageNames + Environment.NewLine + Environment.NewLine +
                    "Do you want to continue?";

                DialogResult _DialogResult = MessageBox.Show(_Message, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (_DialogResult != DialogResult.Yes)
                {
                    return false;
                }

                try
                {
                    // Delete already existing packages
                    cabUtils.DeleteDriverPackages(driverPackagesToRecreate);
                }
                catch (Exception ex)
                {
                    Log.Write(LogLevelEnum.Error, "SDLI-REP01", string.Format("Failed to delete existing driver libraries: {0} ", ex.Message));
                    _Message = "Couldn't delete one or more of the following driver libraries: " + _DriverPackageNames;
                    MessageBox.Show(_Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            return true;
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            cancelAction();
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show(Properties.Resources.Driver_Package_Import_Help, Properties.Resources.Help_Caption);
        }

        private void buttonBrowseCab_Click(object sender, System.EventArgs e)
        {   
            try
            {
                // The initial location is chosen in order: the current file if it exists, then its
                // folder if that exists; with an empty box, the last saved folder.
                OpenFileDialog dlg = new OpenFileDialog();

                dlg.Multiselect = false;
                
                if (!string.IsNullOrEmpty(textBoxCabFile.Text))
                {
                    if (File.Exists(this.textBoxCabFile.Text))
                    {
                        dlg.FileName = this.textBoxCabFile.Text;
                    }
                    else if (Directory.Exists(Path.GetDirectoryName(this.textBoxCabFile.Text)))
                    {
                        dlg.InitialDirectory = Path.GetDirectoryName(this.textBoxCabFile.Text);
                    }
                }
                else
                {
                    string _InitialDirectory = Registry.GetValue<string>(RegSettingType.PluginEncEnabled, Properties.Resources.Registry_LastDir, null);
                    if ((_InitialDirectory != null) && (Directory.Exists(_InitialDirectory)))
                    {
                        dlg.InitialDirectory = _InitialDirectory;
                    }
                }
                // Only .cab files are offered.
                dlg.Filter = "CAB files (*.cab)|*.CAB";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Setting the text raises textBoxCabFile_TextChanged, which parses the cab
                    // right away. The box is read-only, so this dialog is the user's only way to
                    // set it.
                    textBoxCabFile.Text = dlg.FileName;
                    // The folder is saved under Registry_LastDir, the same key that button1_Click
                    // reads and writes.
                    Registry.SetValue<string>(RegSettingType.PluginEncEnabled, Properties.Resources.Registry_LastDir, Path.GetDirectoryName(dlg.FileName));
                }

            }
            catch (Exception ex)
            {
                Log.Write(LogLevelEnum.Error, "SDLI-BBC02", string.Format("An unexpected error occurred: {0} ", ex.Message));
            }
        }

        /// <summary>
        /// Initializes the fields of the form
        /// </summary>
        public void InitializeFormData()
        {
            // Clearing the box raises TextChanged, which returns at once because the text is
            // empty.
            this.textBoxCabFile.Text = string.Empty;
            cbSelectModel.Items.Clear();
            // set default Architectures to x86 and x64
            checkedListBoxArchitecture.Items.Clear();
            // The placeholders start unchecked, and the designer leaves the list disabled until a
            // model is selected.
            checkedListBoxArchitecture.Items.Add("x86", false);
            checkedListBoxArchitecture.Items.Add("x64", false);

            // A destination saved by an earlier OK takes priority over the server default.
            var packageSourcePath = Registry.GetValue<string>(RegSettingType.PluginEncEnabled, Properties.Resources.Registry_LastPackageSource, string.Empty);
            // if there isn't a saved Package Source, update the default path
            if (string.IsNullOrEmpty(packageSourcePath))
            {
                string _ServerName = this.ConnectionManager.NamedValueDictionary["ServerName"] as string;
                string _SiteCode = this.ConnectionManager.NamedValueDictionary["ConnectedSiteCode"] as string;
                Log.Write(LogLevelEnum.Debug, "SDLI-IFD01", string.Format("Server name: {0} ", _ServerName));
                Log.Write(LogLevelEnum.Debug, "SDLI-IFD02", string.Format("Site code: {0} ", _SiteCode));
                
                if ((!string.IsNullOrEmpty(_SiteCode)) && (!string.IsNullOrEmpty(_ServerName)))
                {
                    // For example, server "srv01" and site "ABC" give "\\srv01\SMS_ABC\" followed
                    // by the SharePath_PluginDefault resource. If either value is missing, the box
                    // stays empty.
                    packageSourcePath = string.Format(@"\\{0}\SMS_{1}\{2}", _ServerName, _SiteCode, Properties.Resources.SharePath_PluginDefault);
                }
            }
            
            Log.Write(LogLevelEnum.Debug, "SDLI-IFD03", string.Format("Package Source path: {0} ", packageSourcePath));
            this.textBoxPackageSource.Text = packageSourcePath;
            this.populateCheckedListBoxWithDistributionPoints(checkedListDistributionPoints);
        }

        private void textBoxCabFile_TextChanged(object sender, EventArgs e)
        {
            // This early return stops recursion when a failure path or InitializeFormData clears
            // the box.
            if (string.IsNullOrEmpty(this.textBoxCabFile.Text))
            {
                return;
            }

            cbSelectModel.Items.Clear();
            cbSelectModel.Enabled = false;

            if (!getCabInformation())
            {
                Log.Write(LogLevelEnum.Debug, "ICF-TBCFT01", "Error in retrieving cab information.");
                cbSelectModel.Items.Clear();
                cbSelectModel.Enabled = false;
                // Clearing the box raises this handler again, and it returns at the empty check.
                this.textBoxCabFile.Text = string.Empty;
                return;
            }

            cbSelectModel.Items.Clear();
            cbSelectModel.Enabled = true;
            labelSelectModel.Enabled = true;

            IEnumerable<string> modelNamesList = new List<string>();
            Log.Write(LogLevelEnum.Debug, "ICF-TBCFT02", "Get unique model names from the cab.");
            // Get distinct model names. This distinct list contains nulls too. Only add model names that aren't null
            modelNamesList = (this._SelectedCabInformation.CabDriverInformationList.Select(x => x.SystemModelName)).Distinct();
            foreach (string modelName in modelNamesList)
            {
                if (modelName != null) {
                    Log.Write(LogLevelEnum.Debug, "ICF-TBCFT03", "Adding model to list: " + modelName);
                    cbSelectModel.Items.Add(modelName);
                }
            }
            if (cbSelectModel.Items.Count > 0)
            {
                // Selecting index 0 raises cbSelectModel_SelectedIndexChanged, which fills the
                // architectures for the first model. With no models, the combo stays enabled but
                // empty, and validation blocks OK.
                cbSelectModel.SelectedIndex = 0;
            }

        }

        private void button1_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // Set the Folder Brwose dialog box default folder to the current packages folder
            if (!string.IsNullOrEmpty(this.textBoxPackageSource.Text))
            {
                // A typed path that does not exist gets no preselection, and it also does not fall
                // back to the saved folder.
                if (Directory.Exists(this.textBoxPackageSource.Text))
                {
                    dialog.SelectedPath = this.textBoxPackageSource.Text;
                }
            }
            else
            {
                string _InitialDirectory = Registry.GetValue<string>(RegSettingType.PluginEncEnabled, Properties.Resources.Registry_LastDir, null);
                if ((_InitialDirectory != null) && (Directory.Exists(_InitialDirectory)))
                {
                    dialog.SelectedPath = _InitialDirectory;
                }
            }

            var result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                this.textBoxPackageSource.Text = dialog.SelectedPath;
                // The chosen folder is stored as the shared last folder. It becomes the
                // destination saved for next time only after OK accepts it.
                Registry.SetValue<string>(RegSettingType.PluginEncEnabled, Properties.Resources.Registry_LastDir, dialog.SelectedPath);
            }
        }


        /// <summary>
        /// Null until a cab is parsed successfully. Once parsed, a later failed parse leaves the
        /// previous value in place.
        /// </summary>
        private CabInformation _SelectedCabInformation;

        private void ImportCabForm_Load(object sender, EventArgs e)
        {
            // If configuration setup fails, InitializeFormData is skipped and the controls keep
            // their designer state.
            if (!ProgramConfigData.InitProgramConfigData(_LogHeaderEnabled))
            {
                return;
            }

            // Append the current date to the log
            Log.Write(LogLevelEnum.Error, "Logging started at: " + DateTime.Now.ToString());

            // Fills the architecture defaults, destination path and distribution points once the
            // form loads.
            this.InitializeFormData();
        }

        private void buttonDefault_Click(object sender, EventArgs e)
        {
            string _ServerName = this.ConnectionManager.NamedValueDictionary["ServerName"] as string;
            string _SiteCode = this.ConnectionManager.NamedValueDictionary["ConnectedSiteCode"] as string;
            Log.Write(LogLevelEnum.Debug, "SDLI-BDC01", string.Format("Server name: {0} ", _ServerName));
            Log.Write(LogLevelEnum.Debug, "SDLI-BDC02", string.Format("Site code: {0} ", _SiteCode));
            
            // The box is overwritten only when both server name and site code are known. The value
            // is saved only if a later OK accepts it.
            if ((!string.IsNullOrEmpty(_SiteCode)) && (!string.IsNullOrEmpty(_ServerName)))
            {
                textBoxPackageSource.Text = string.Format(@"\\{0}\SMS_{1}\{2}", _ServerName, _SiteCode, Properties.Resources.SharePath_PluginDefault);
                Log.Write(LogLevelEnum.Debug, "SDLI-BDC03", "Default Package Source : " + textBoxPackageSource.Text);
            }

        }

        private void cbSelectModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Covers a cleared combo, where SelectedIndex is -1, as well as empty text. Either
            // case empties and disables the architecture list.
            if (this.cbSelectModel.SelectedIndex < 0 || string.IsNullOrEmpty(this.cbSelectModel.Text))
            {
                labelSelectArchitecture.Enabled = false;
                checkedListBoxArchitecture.Enabled = false;
                checkedListBoxArchitecture.Items.Clear();
                return;
            }

            labelSelectArchitecture.Enabled = true;
            checkedListBoxArchitecture.Enabled = true;
            Log.Write(LogLevelEnum.Debug, "ICF-CBSI01", "Populate architectures for model: ." + cbSelectModel.Text);
            if (!populateCheckedListBoxWithArchitectures(cbSelectModel.Text))
            {
                Log.Write(LogLevelEnum.Debug, "ICF-CBSI02", "Error in populating architectures for model: ." + cbSelectModel.Text);
                // Clearing the file box leaves the model list in place. IsUserInputValid then
                // blocks OK until a cab is chosen again.
                this.textBoxCabFile.Text = string.Empty;
            }
        }
    }
}
