namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// A system a task runs on, by network address, with its result for the task.
    /// </summary>
    public class Client
    {
        public string NetworkAddress { get; set; }
        public TaskResultCode ResultCode { get; set; }

        public Client(string networkAddress) : this(networkAddress, TaskResultCode.TASK_INIT)
        {
        }

        public Client(string networkAddress, TaskResultCode resultCode)
        {
            NetworkAddress = networkAddress;
            ResultCode = resultCode;
        }
    }
}
