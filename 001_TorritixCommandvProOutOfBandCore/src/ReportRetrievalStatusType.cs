/*
 * Lists report retrieval outcomes; Success is zero, the enum's default value.
 */
namespace Torritix.Command.vProOutOfBand.Core
{
    public enum ReportRetrievalStatusType
    {
        Success = 0,
        NoClientDataFound,
        SucceededWithErrors,
        Error
    }
}
