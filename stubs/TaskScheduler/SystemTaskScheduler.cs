// Stand-in for the operating system's task scheduler (Windows Task Scheduler, a host this machine
// does not have). It only keeps the registered tasks of this process, by name; nothing starts them.
using System;
using System.Collections.Generic;

namespace TaskScheduler
{
    public static class SystemTaskScheduler
    {
        public class ScheduledTask
        {
            public string Name;
            public DateTime StartTime;
            public string Description;
        }

        private static readonly Dictionary<string, ScheduledTask> _tasks = new Dictionary<string, ScheduledTask>();

        /// <summary>
        /// Registers the task, replacing one of the same name.
        /// </summary>
        public static void Register(string name, DateTime startTime, string description)
        {
            lock (_tasks)
                _tasks[name] = new ScheduledTask { Name = name, StartTime = startTime, Description = description };
        }

        public static ScheduledTask Find(string name)
        {
            lock (_tasks)
                return _tasks.TryGetValue(name, out ScheduledTask task) ? task : null;
        }
    }
}
