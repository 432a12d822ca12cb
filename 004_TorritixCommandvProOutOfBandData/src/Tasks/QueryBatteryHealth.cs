using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class QueryBatteryHealth : Task
    {
        public QueryBatteryHealth()
        {
            TaskType = TaskType.QueryBatteryHealth;
        }

        public override String ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }
}
