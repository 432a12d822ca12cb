using System;
using Torritix.Command.vProOutOfBand.Defs;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// This delegate represents callback for reporting discoved systems
    /// </summary>
    public delegate void DiscoveryProgressCallback (DiscoveredSystem system);

    /// <summary>
    /// This delagate represents callback reporting discovery completion
    /// </summary>
    public delegate void DiscoveryCompleteCallback (bool isComplete);

    /// <summary>
    /// This delegate represents fatal error encountered during discovery
    /// </summary>
    public delegate void DiscoveryFatalErrorCallback (Exception discoveryException);


    
}
