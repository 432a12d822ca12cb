namespace Torritix.CommandIntegrationSuite.SccmUtils.CabinetFile
{
    /// <summary>
    /// Tells the cabinet walker whether to only visit files or to extract them.
    /// </summary>
    public enum SetupIterateCabinetAction : uint
    {
        Iterate = 0,                      // iterate thru the cabinet and call callback function for each file
        Extract = 1,                      // iterate thru the cabinet and extract files
    }
}
