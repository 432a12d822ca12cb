namespace Torritix.Command.vProOutOfBand.Data
{
    /// <summary>
    /// The result a client holds for a task (0 is Utils.Settings.Constants.StatusEnum.Success).
    /// A rerun puts unsuccessful clients back to the initial value, TaskStatus.Pending.
    /// </summary>
    public enum TaskResultCode
    {
        TASK_INIT = 2
    }
}
