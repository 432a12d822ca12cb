using System.Collections.Generic;
using System.Linq;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public enum FilterType
    {
        TaskType,
        Status,
        Client,
        ScheduledTime
    }

    /// <summary>
    /// Conditions for GetTasks, each a filter type with its value.
    /// </summary>
    public class TaskFilter
    {
        public IDictionary<FilterType, object> Filter { get; set; } = new Dictionary<FilterType, object>();

        public override string ToString()
        {
            return Log.CLASS_BEGIN + string.Join(Log.STR_DELIM, Filter.Select(f => f.Key + ": " + f.Value)) + Log.CLASS_END;
        }
    }
}
