namespace Torritix.CommandIntegrationSuite.SccmUtils.CabinetFile{
    /// <summary>
    /// File-operation replies that a cabinet callback returns.
    /// </summary>
    public enum FILEOP : uint{
        // Abort the copy process that is in progress.
        FILEOP_ABORT = 0,

        // Proceed with copying the file.
        FILEOP_DOIT = 1,

        // Skip copying the file.
        FILEOP_SKIP = 2,
    }
}
