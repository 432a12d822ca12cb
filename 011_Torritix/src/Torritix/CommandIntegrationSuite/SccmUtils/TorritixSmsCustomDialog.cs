/*
 * Adds two helpers to the admin console's SmsCustomDialog base class for working with distribution
 * points through a CheckedListBox. populateCheckedListBoxWithDistributionPoints fills the box with
 * every distribution point name found over the dialog's WQL connection. GetSelectedDP later reads
 * back the names the user checked. Both helpers report problems by logging and showing a message
 * box, and on failure they disable the list box.
 */
using System;
using Microsoft.ConfigurationManagement.AdminConsole;
using Torritix.CommonFramework.Logging;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// created for displaying custom dialogs for Torritix import tasks, but inherits from the 
    /// smsCustomDialog class so all properties and methods are accessible
    /// </summary>
    public class TorritixSmsCustomDialog : SmsCustomDialog
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Display distribution points for the given site
        /// </summary>
        /// <param name="checkedListDistributionPoints">checked Listbox to display Distribution points</param>
        protected void populateCheckedListBoxWithDistributionPoints(CheckedListBox checkedListDistributionPoints)
        {
            Log.Write(LogLevelEnum.Trace, "SUTILS-PWD01", "Display distribution points for the site server");
            try
            {
                // ConnectionManager must be a WqlConnectionManager. Any other type throws
                // InvalidCastException, which the catch below reports.
                DistributionPoint DP = new DistributionPoint((WqlConnectionManager)ConnectionManager);

                List<string> DPList = DP.GetDistributionPointName();

                if (DPList.Count > 0)
                {
                    checkedListDistributionPoints.Enabled = true;
                    // Old items are cleared only here, so when no points are found the box keeps
                    // its previous items but is disabled.
                    checkedListDistributionPoints.Items.Clear();
                    foreach (string tempString in DPList)
                    {
                        checkedListDistributionPoints.Items.Add(tempString, CheckState.Unchecked);
                    }
                }
                else
                {
                    Log.Write(LogLevelEnum.Normal, "SUTILS-PWD03", "Unable to display distribution points");
                    MessageBox.Show("Not able to find Distribution Points on the server", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    checkedListDistributionPoints.Enabled = false;
                }
                // Runs after both branches, so an empty result also logs this message, with a
                // count of 0.
                Log.Write(LogLevelEnum.Normal, "SUTILS-PWD02", string.Format("Successfully displayed distribution points: {0}",DPList.Count));
            }
            catch (Exception ex)
            {
                // Any failure in the cast, the query or the filling of the box ends here and
                // disables the box.
                Log.Write(LogLevelEnum.Normal, "SUTILS-PWD04", string.Format("Failed to display distribution points on the server: {0}", ex.Message));
                MessageBox.Show("Error retrieving present Distribution Points on the server", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                checkedListDistributionPoints.Enabled = false;
            }
        }

        /// <summary>
        /// Select and return selected distribution point from checked Listbox
        /// </summary>
        /// <param name="checkedListDistributionPoints">checkedlistbox control</param>
        /// <returns>Selected distribution point</returns>
        protected List<string> GetSelectedDP(CheckedListBox checkedListDistributionPoints)
        {
            Log.Write(LogLevelEnum.Trace, "SUTILS-GSD01", "Select distribution points");
            // Returns an empty list when the box has no items or when nothing is checked. The two
            // cases differ only in whether a warning is shown.
            List<string> selectedDPList = new List<string>();
            try
            {
                if (checkedListDistributionPoints.Items.Count > 0)
                {
                    if (checkedListDistributionPoints.CheckedItems.Count > 0)
                    {
                        // Each checked item is cast to string, which holds because the populate
                        // method adds only strings.
                        foreach (string tempString in checkedListDistributionPoints.CheckedItems)
                        {
                            selectedDPList.Add(tempString);
                        }
                        Log.Write(LogLevelEnum.Normal, "SUTILS-GSD02", string.Format("Available distribution points: {0}", selectedDPList.Count));
                    }
                    else
                    {
                        Log.Write(LogLevelEnum.Normal, "SUTILS-GSD03", "User did not select distribution points");
                    }
                }
                else
                {
                    string message = "Not able to retrieve available distribution points.\nHence will not be able to add packages to distribution point.";
                    MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Log.Write(LogLevelEnum.Normal, "SUTILS-GSD04", "Not able to retrieve available distribution points");
                }
            }
            catch (Exception ex)
            {
                // A null entry is appended after any names already added, so callers should not
                // assume every entry is a name.
                selectedDPList.Add(null);
                Log.Write(LogLevelEnum.Normal, "SUTILS-GSD05", string.Format("Failed to retrieve selected distribution points: {0}",ex.Message));
                MessageBox.Show("Error retrieving selected Distribution Points", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                checkedListDistributionPoints.Enabled = false;
            }
            return selectedDPList;
        }
    }
}
