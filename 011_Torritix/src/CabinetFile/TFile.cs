namespace Torritix.CommandIntegrationSuite.SccmUtils.CabinetFile
{
    /// <summary>
    /// One file of a cabinet: FullName is its path inside the cabinet, with '\' between folders;
    /// Name is the file name alone.
    /// </summary>
    public class TFile
    {
        public TFile(string fullName)
        {
            FullName = fullName;
            Name = fullName.Substring(fullName.LastIndexOf('\\') + 1);
        }

        public string Name { get; private set; }

        public string FullName { get; private set; }
    }
}
