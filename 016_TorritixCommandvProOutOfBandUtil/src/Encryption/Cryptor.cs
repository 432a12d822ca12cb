using System;
using System.Security.Cryptography;
using System.Text;

namespace Torritix.Command.vProOutOfBand.Utils.Encryption
{
    /// <summary>
    /// Protects stored passwords with the machine's data protection key, as Base64 text.
    /// </summary>
    public static class Cryptor
    {
        public static string ProtectPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
                return password;
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.LocalMachine));
        }

        public static string UnprotectPassword(string protectedPassword)
        {
            if (string.IsNullOrEmpty(protectedPassword))
                return protectedPassword;
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedPassword), null, DataProtectionScope.LocalMachine));
        }
    }
}
