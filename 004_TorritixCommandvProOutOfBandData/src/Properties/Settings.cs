/*
 * Partial half of the settings class declaring two empty handlers, for setting changes and for
 * settings saving; nothing here subscribes them.
 */
namespace Torritix.Command.vProOutOfBand.Data.Properties
{
    internal sealed partial class Settings
    {
        private void SettingChangingEventHandler(object sender, System.Configuration.SettingChangingEventArgs e)
        {
        }

        private void SettingsSavingEventHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
