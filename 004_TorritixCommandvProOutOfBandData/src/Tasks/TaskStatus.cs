namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// The state of a task record. A new task is stored as Pending (2), which is also the idle
    /// state its edit lock takes; states from Task.PostrunMin (10) on are finished.
    /// </summary>
    public enum TaskStatus
    {
        Unknown = 0,
        Scheduled = 1,
        Pending = 2,
        Crash = 4,
        Complete = 10,
        PostrunCrash = 11,
        PostrunError = 12
    }

    /// <summary>
    /// The task states as the executor sees them; a canceled task counts as finished.
    /// </summary>
    public enum TaskStatusCode
    {
        Runnable = TaskStatus.Scheduled,
        Pending = TaskStatus.Pending,
        Running = 3,
        Canceled = 13
    }

    /// <summary>
    /// The edit lock of a task record (UpdateTaskBegin / UpdateTaskEnd).
    /// </summary>
    public enum Status
    {
        IDLE = TaskStatus.Pending,
        IN_PROGRESS = 5
    }

    /// <summary>
    /// A system record's Initialized flag: set once a report has filled in its system information.
    /// </summary>
    public enum InitializeStat
    {
        Initialized = 1
    }
}
