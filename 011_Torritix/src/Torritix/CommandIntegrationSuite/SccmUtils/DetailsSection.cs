namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    /// <summary>
    /// Dialog detail section message for the action messages
    /// </summary>
    public class DetailsSection
    {
        /// <summary>
        /// Both properties start as empty strings rather than null, so readers can use them without
        /// a null check.
        /// </summary>
        public DetailsSection()
        {
        }
        private string _SectionTitle = string.Empty;
        /// <summary>
        /// Title of the details section
        /// </summary>
        public string SectionTitle
        {
            get { return _SectionTitle; }
            // Null can still be assigned through the setter. The empty default only holds until
            // then.
            set { _SectionTitle = value; }
        }
        private string _SectionContent = string.Empty;
        /// <summary>
        /// Content of the details section
        /// </summary>
        public string SectionContent
        {
            get { return _SectionContent; }
            set { _SectionContent = value; }
        }
    }
}
