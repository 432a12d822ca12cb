using System;
using Torritix.CommonFramework.Logging;
using TaskScheduler;

namespace Torritix.Command.vProOutOfBand.Utils.Scheduler
{
    public static class Scheduler
    {
        public const string TASK_NAME_FORMAT = "vPro AMT Plugin Task {0}";

        /// <summary>
        /// Hands a stored task to the system's task scheduler, to start now or at its scheduled time.
        /// </summary>
        public static void ScheduleTask(int taskId, bool runNow, DateTime? scheduledTime, int clientCount, string description)
        {
            DateTime startTime = runNow || !scheduledTime.HasValue ? DateTime.Now : scheduledTime.Value;
            Log.Write(LogLevelEnum.INFO, "UTIL-SCH1", "Scheduling task {0} ({1}, {2} clients) at {3}", taskId, description, clientCount, startTime);
            SystemTaskScheduler.Register(string.Format(TASK_NAME_FORMAT, taskId), startTime, description);
        }
    }
}
