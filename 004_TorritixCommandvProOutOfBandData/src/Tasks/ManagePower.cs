using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Power commands; stored as power_command (1 to 5).
    /// </summary>
    public enum PowerCommand
    {
        PowerOn = 1,
        PowerOff,
        PowerCycle,
        Reset,
        Shutdown
    }

    public class ManagePower : Task
    {
        public PowerCommand PowerCommand { get; set; }

        public ManagePower()
        {
            TaskType = TaskType.ManagePower;
            PowerCommand = PowerCommand.PowerOn;
        }

        public override String ToString()
        {
            return base.ToString() + Log.STR_DELIM + "powerCommand: " + PowerCommand + Log.CLASS_END;
        }
    }
}
