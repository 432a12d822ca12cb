using System;
using System.Linq;

namespace Torritix.Command.vProOutOfBand.Data.SimulatorConfig
{
    /// <summary>
    /// a static class that contains all the registry paths used in communication with the back end.
    /// A back end in this case is The Simulator.
    /// </summary>
    public static class RegistryPath
    {
        /// <summary>
        /// This is the path to the root key; used when specifying individual entries either through reads
        /// or writes.
        /// </summary>
        public static string RootKey = @"HKLM\Software\Wow6432Node\Torritix\AMTPlugin";

        /// <summary>
        /// A string format used to create a value from given the <see cref="RootKey"/>
        /// E.g. @"rootKey/myEntry" could be built from ValueFromRootFormat with String.Format
        /// </summary>
        public static string ValueFromRootFormat = RootKey + @"\{0}";

        /// <summary>
        /// The location of the serialized data for the simulator
        /// </summary>
        public static string BackEndSimulationMode = String.Format(ValueFromRootFormat, @"SimConfigData");
    }
}
