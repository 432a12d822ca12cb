using System;

namespace Torritix.Command.vProOutOfBand.Defs
{
    /// <summary>
    /// Defines the KVM user settings
    /// </summary>
    public class UserKVMSettings
    {
        /// <summary>
        /// Video output type of secondary/remote viewer
        /// </summary>
        public VideoOutputType VideoOutput { get; set; }

        /// <summary>
        /// Is user consent allowed?
        /// </summary>
        public Boolean UserConsent { get; set; }
    }

    /// <summary>
    /// Enum representing the video output type
    /// </summary>
    public enum VideoOutputType
    {
        /// <summary>
        /// Primary video output
        /// </summary>
        Primary = 0,

        /// <summary>
        /// Secondary video output
        /// </summary>
        Secondary
    }
}
