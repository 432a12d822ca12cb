namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// A BIOS configuration package on the site: the software package CCTKPackageUtils builds.
    /// </summary>
    public class CCTKPackage : SoftwarePackage
    {
    }
}
