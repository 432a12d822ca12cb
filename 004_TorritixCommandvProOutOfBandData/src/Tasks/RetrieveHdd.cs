/*
 * Task type for retrieving a hard disk. It adds no fields, so the constructor only sets TaskType
 * and ToString closes the base text.
 */
using System;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Comm;
using Torritix.Command.vProOutOfBand.Data.Reports.Provisioning;
using Torritix.Command.vProOutOfBand.Data.Storage;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class RetrieveHdd : Task
    {
        public RetrieveHdd()
        {
            TaskType = TaskType.RetrieveHDD;
        }

        public override String ToString()
        {
            return base.ToString() + Log.CLASS_END;
        }
    }
}
