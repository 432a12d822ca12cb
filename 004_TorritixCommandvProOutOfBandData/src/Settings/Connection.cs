using Torritix.Command.vProOutOfBand.Utils.Encryption;

namespace Torritix.Command.vProOutOfBand.Data.Settings.Connection
{
    /// <summary>
    /// The credentials for the Intel AMT devices (digest user) and for Windows, with the passwords
    /// held protected; Password and WinPassword give and take them in plain text.
    /// </summary>
    public class Connection
    {
        public string Username { get; set; }
        public string PasswordEncrypted { get; set; }
        public string WinUsername { get; set; }
        public string WinPasswordEncrypted { get; set; }
        public bool Kerberos { get; set; }
        public bool Tls { get; set; }

        public string Password
        {
            get { return Cryptor.UnprotectPassword(PasswordEncrypted); }
            set { PasswordEncrypted = Cryptor.ProtectPassword(value); }
        }

        public string WinPassword
        {
            get { return Cryptor.UnprotectPassword(WinPasswordEncrypted); }
            set { WinPasswordEncrypted = Cryptor.ProtectPassword(value); }
        }
    }
}
