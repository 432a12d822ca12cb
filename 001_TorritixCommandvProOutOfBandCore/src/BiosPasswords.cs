using System.Security.Cryptography;
using Torritix.Command.vProOutOfBand.Utils.Settings;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Core
{
    /// <summary>
    /// This Class provides methods to manage Bios Passwords  
    /// </summary>
    class BiosPasswords
    {
   
        /// <summary>
        /// The class holds no state or members beyond this empty constructor.
        /// </summary>
        public BiosPasswords()
        {
            
        }
    }
}
