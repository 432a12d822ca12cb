using System;
using System.Collections.Generic;

using Torritix.Command.Warranty.DataObject;

namespace Torritix.Command.Warranty.Service
{
    /// <summary>
    /// What WarrantyService reports for one batch of service tags, or for the end of a run.
    /// </summary>
    public class WarrantyEventArgs : EventArgs
    {
        public enum WarrantyEvents { Success, Cancelled, RetriesExceeded, Unknown }

        public WarrantyEventArgs(List<WarrantyObject> warrantyList, string serviceTags, WarrantyEvents status)
        {
            WarrantyList = warrantyList;
            ServiceTags = serviceTags;
            Status = status;
        }

        public List<WarrantyObject> WarrantyList { get; private set; }
        public string ServiceTags { get; private set; }
        public WarrantyEvents Status { get; private set; }
    }
}
