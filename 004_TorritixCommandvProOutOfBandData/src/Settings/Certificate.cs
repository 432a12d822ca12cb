using Torritix.Command.vProOutOfBand.Defs;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Settings
{
    /// <summary>
    /// A certificate whose hash goes into the USB provisioning file.
    /// </summary>
    public class Certificate
    {
        /// <summary>
        /// The names of the hash algorithms as the provisioning file tool takes them, by HashAlgorithmType.
        /// </summary>
        public string[] HashAlgorithmStrings = { "", "SHA1", "SHA256", "SHA384" };

        public string CertificatePath { get; set; }
        public string FriendlyName { get; set; }
        public HashAlgorithmType HashAlgorithm { get; set; }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "certificatePath: " + CertificatePath + Log.STR_DELIM + "friendlyName: " + FriendlyName + Log.STR_DELIM +
                "hashAlgorithm: " + HashAlgorithm + Log.CLASS_END;
        }
    }
}
