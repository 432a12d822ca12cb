using System;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Comm;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// QueryIntelManageability derived class for Task type, which defines the properties of an instance 
    /// of this specific task type.
    /// </summary>
    public class QueryIntelManageability : Task
    {
        /// <summary>
        /// Carries only the shared Task fields. The constructor sets the type tag that identifies
        /// this kind of task.
        /// </summary>
        public QueryIntelManageability()
        {
            TaskType = TaskType.QueryIntelManageability;
        }

        /// <summary>
        /// Overrides the default ToString method to include element values specific to this derived class.
        /// </summary>
        /// <returns>string</returns>
        public override String ToString()
        {
            // Adds no fields to the base text; it only closes the record with CLASS_END.
            return base.ToString() + Log.CLASS_END;
        }
    }
}
