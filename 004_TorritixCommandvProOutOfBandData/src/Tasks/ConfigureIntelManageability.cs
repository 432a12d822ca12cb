/*
 * Defines the task that sets a desktop and a mobile power package, each stored as an index into
 * its static list of descriptions. The setters accept only indexes inside the matching list, which
 * keeps the list lookups in ToString in range.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class ConfigureIntelManageability : Task
    {
        /// Defines the list of desktop power packages and corresponding integer values based
        /// on the schema documentation
        public static List<string> DesktopPowerPackages = new List<string>
        {
            "No Change",
            "ON in S0",
            "ON in S0, S3",
            "ON in S0, S3, S4-S5",
            "ON in S0; ME Wake in S3",
            "ON in S0; ME Wake in S3, S4-S5",
            "ON in S0, S3, S4-S5; OFF after Power Loss",
            "ON in S0; ME Wake in S3, S4-S5; OFF after Power Loss"
        };
        /// Defines the list of mobile power packages and corresponding integer values based
        /// on the schema documentation
        public static List<string> MobilePowerPackages = new List<string>
        {
            "No Change",
            "ON in S0",
            "ON in S0, S3/AC",
            "ON in S0, S3/AC, S4-S5/AC",
            "ON in S0; ME Wake in S3/AC",
            "ON in S0; ME Wake in S3/AC, S4-S5/AC"
        };

        int _desktopPowerPackage;
        int _mobilePowerPackage;

        /// <summary>
        /// Out-of-range values are dropped without error and the previous index stays. The desktop
        /// list has 8 entries, so 7 is kept and 8 or -1 is ignored.
        /// </summary>
        public int DesktopPowerPackage
        {
            get { return _desktopPowerPackage; }
            set
            {
                if (
                    (value >= 0) &&
                    (value < DesktopPowerPackages.Count)
                )
                {
                    _desktopPowerPackage = value;
                }
            }
        }
        /// <summary>
        /// The mobile list has 6 entries, so valid indexes run from 0 to 5. Both setters read Count
        /// at call time, so changing a public list changes the accepted range.
        /// </summary>
        public int MobilePowerPackage
        {
            get { return _mobilePowerPackage; }
            set
            {
                if (
                    (value >= 0) &&
                    (value < MobilePowerPackages.Count)
                )
                {
                    _mobilePowerPackage = value;
                }
            }
        }

        public ConfigureIntelManageability()
        {
            TaskType = TaskType.ConfigureIntelManageability;
            // This writes an entry at the ERROR level every time a task of this type is
            // constructed.
            Log.Write(LogLevelEnum.ERROR, "TASKS-CIM1: initialize manageability ");
            // Both packages start at index 0, the "No Change" entry.
            DesktopPowerPackage = 0;
            MobilePowerPackage = 0;
        }

        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM +
                   "desktopPowerPackage: " + DesktopPowerPackages[DesktopPowerPackage] + Log.STR_DELIM +
                  "mobilePowerPackage: " + MobilePowerPackages[MobilePowerPackage] + Log.CLASS_END;
        }
    }
}
