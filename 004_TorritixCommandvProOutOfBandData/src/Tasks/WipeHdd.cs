using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class WipeHdd : Task
    {
        public WipeHdd()
        {
            TaskType = TaskType.WipeHDD;
        }

        public override String ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }
}
