using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// Boot sources; stored as boot_device (1 to 5).
    /// </summary>
    public enum BootDevice
    {
        HardDrive = 1,
        CdDvd,
        Network,
        Usb,
        Floppy
    }

    /// <summary>
    /// Whether a boot order holds for the next boot only or stays; stored as persistence (1 to 2).
    /// </summary>
    public enum Persistence
    {
        NextBoot = 1,
        Permanent
    }

    /// <summary>
    /// A task that sets the boot order, each boot device with its place.
    /// </summary>
    public class ConfigureBoot : Task
    {
        public Persistence Persistence { get; set; }
        public bool ContinueOnError { get; set; }
        public bool Reboot { get; set; }
        public IDictionary<BootDevice, int> BootOrder { get; set; }

        public ConfigureBoot()
        {
            TaskType = TaskType.ConfigureBoot;
            Persistence = Persistence.NextBoot;
            BootOrder = new Dictionary<BootDevice, int>();
        }

        public override String ToString()
        {
            return base.ToString() + Log.STR_DELIM + "persistence: " + Persistence + Log.STR_DELIM + "continueOnError: " + ContinueOnError + Log.STR_DELIM +
                "reboot: " + Reboot + Log.STR_DELIM + "bootOrder: " + string.Join(", ", BootOrder.Select(b => b.Key + "=" + b.Value)) + Log.CLASS_END;
        }
    }
}
