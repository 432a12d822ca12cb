using System;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Data.Comm;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Data.Storage;
using Torritix.Command.vProOutOfBand.Data.Comm.WsMan.OmciWrapper;

namespace Torritix.Command.vProOutOfBand.Data.Reports.HardwareInventory
{
    /// <summary>
    /// all the cd/dvd info returned from a QueryHardwareInventory Task
    /// </summary>
    public class CdDvdInfo : HwInfo
    {
        /// <summary>
        /// CD/DVD model name (string)
        /// </summary>
        public String CdDvdModel { get; set; }

        /// <summary>
        /// Appends the model to the HwInfo text. CLASS_END closes the record, so any new field
        /// belongs before it.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + Log.STR_DELIM +
                   "cdDvdModel: " + CdDvdModel + Log.CLASS_END;
        }
    }
}
