/*
 * Task type for querying hardware inventory. It adds no fields, so its constructor only sets
 * TaskType and ToString only closes the base description with Log.CLASS_END.
 */
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Comm;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// QueryHardwareInventory derived class for Task type
    /// </summary>
    public class QueryHardwareInventory : Task
    {
        public QueryHardwareInventory()
        {
            this.TaskType = TaskType.QueryHardwareInventory;
        }

        public override string ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }
}
