using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit.CustomReboot;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.AdminConsole.Wizard;
using System.Security.Principal;
using System.Management;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.IntegrationDevelopmentKit;
using Torritix.CommandIntegrationSuite.OsdTaskSequence.Properties;
namespace Torritix.CommandIntegrationSuite.OsdTaskSequence.Dialogs
{
}
