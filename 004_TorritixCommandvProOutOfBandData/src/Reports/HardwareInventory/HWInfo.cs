using System;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    public class HwInfo
    {
        /// <summary>
        /// Gets or sets the last updated.
        /// </summary>
        /// <value>
        /// The last updated.
        /// </value>
        public DateTime LastUpdated { get; set; }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // No Log.CLASS_END is appended, which leaves the caller to close the record.
            return Log.CLASS_BEGIN + "lastUpdated: " + LastUpdated;
        }
    }
}
