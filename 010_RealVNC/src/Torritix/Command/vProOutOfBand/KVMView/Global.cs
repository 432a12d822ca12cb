/*
 * Link preference values 0 to 2 and a static name-to-port table, null until assigned.
 */
using System.Collections.Generic;

namespace Torritix.Command.vProOutOfBand.KVMView
{ 
    // Public Enums
    public enum LinkPreference
    {
        None = 0,
        ME,
        Host
    }

    // Private Dictionaries
    internal class PortMap
    {
        internal static Dictionary<string, int> Ports;
    }
}
