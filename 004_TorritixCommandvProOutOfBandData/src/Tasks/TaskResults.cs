using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    /// <summary>
    /// The result of a task on one client.
    /// </summary>
    public class TaskResults
    {
        public string NetworkAddress { get; set; }
        public TaskResultCode ResultCode { get; set; }
        public string ResultDescription { get; set; }
        public string ResultUnavailableAttributes { get; set; }

        public TaskResults(string networkAddress, TaskResultCode resultCode, string resultDescription, string resultUnavailableAttributes)
        {
            NetworkAddress = networkAddress;
            ResultCode = resultCode;
            ResultDescription = resultDescription;
            ResultUnavailableAttributes = resultUnavailableAttributes;
        }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "networkAddress: " + NetworkAddress + Log.STR_DELIM + "resultCode: " + ResultCode + Log.STR_DELIM +
                "resultDescription: " + ResultDescription + Log.STR_DELIM + "resultUnavailableAttributes: " + ResultUnavailableAttributes + Log.CLASS_END;
        }
    }
}
