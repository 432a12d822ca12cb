/*
 * Supplies an options page for a task sequence step by deriving from TaskSequenceOptionControl and
 * titling the page when it is built from page data.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.AdminConsole;
using Microsoft.ConfigurationManagement.AdminConsole.TaskSequenceEditor;


namespace Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot
{
    /// <summary>
    /// ToolboxItem(false) keeps this control out of the Windows Forms designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class CustomRebootOptions : TaskSequenceOptionControl
    {
        /// <summary>
        /// Leaves Title unset, because only the SmsPageData constructor assigns it.
        /// </summary>
        public CustomRebootOptions()
        {
        }

        public CustomRebootOptions(SmsPageData oData) : base(oData)
        {
            Title = "Options";
        }
    }
}
