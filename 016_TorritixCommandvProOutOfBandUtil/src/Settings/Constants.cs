namespace Torritix.Command.vProOutOfBand.Utils.Settings
{
    public static class Constants
    {
        /// <summary>
        /// The result a client's run of a task ends with.
        /// </summary>
        public enum StatusEnum
        {
            Success = 0
        }
    }
}
