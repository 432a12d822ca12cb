using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class QueryProvisioning : Task
    {
        public QueryProvisioning()
        {
            TaskType = TaskType.QueryProvisioning;
        }

        public override String ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }
}
