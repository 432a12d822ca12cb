using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Settings.KVM
{
    /// <summary>
    /// The screen a KVM session shows first; passed to the viewer as -defaultscreen.
    /// </summary>
    public enum VideoScreen
    {
        Primary = 0,
        Secondary = 1
    }

    /// <summary>
    /// The stored KVM session settings, in seconds (user consent) and minutes (session).
    /// </summary>
    public class KVMSettings
    {
        public int UserConsentTimeout { get; set; }
        public int SessionTimeout { get; set; }

        public override string ToString()
        {
            return Log.CLASS_BEGIN + "userConsentTimeout: " + UserConsentTimeout + Log.STR_DELIM + "sessionTimeout: " + SessionTimeout + Log.CLASS_END;
        }
    }
}
