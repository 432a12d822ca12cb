using System.ComponentModel;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// The kinds of task; stored as the task record's type (1 to 12).
    /// </summary>
    public enum TaskType
    {
        [Description("Configure Intel Manageability")]
        ConfigureIntelManageability = 1,
        [Description("Configure Boot Order")]
        ConfigureBoot,
        [Description("Configure BIOS Passwords")]
        ConfigureBIOSPassword,
        [Description("Configure BIOS")]
        ConfigureBIOS,
        [Description("Power Command")]
        ManagePower,
        [Description("Wipe Hard Drive")]
        WipeHDD,
        [Description("Query Intel Manageability")]
        QueryIntelManageability,
        [Description("Query Provisioning")]
        QueryProvisioning,
        [Description("Query Battery Health")]
        QueryBatteryHealth,
        [Description("Query Hardware Inventory")]
        QueryHardwareInventory,
        [Description("Retrieve Hard Drive")]
        RetrieveHDD
    }
}
