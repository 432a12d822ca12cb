/*
 * Turns counts and time spans into readable English, and wraps strings with Windows data
 * protection tied to the current user. TimeSpanToString builds its text from GetPluralString,
 * which adds an "s" to every count except exactly 1. Encrypt and Decrypt are inverse operations:
 * Encrypt produces Base64 text that Decrypt accepts, and the SQL connection string builder
 * decrypts stored passwords through Decrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace EvvaTia
{
    public static class StringUtilities
    {
        public static string GetPluralString(int count, string description)
        {
            // Zero and negative counts get the plural, so 0 gives "0 days" and -1 gives "-1 days".
            return string.Format("{0} {1}{2}",
                                 count,
                                 description,
                                 (count == 1) ? "" : "s");
        }


        public static string TimeSpanToString(TimeSpan timeSpan)
        {
            // Only non-zero parts are written, each after a space once text exists, so 1 hour 0
            // minutes 5 seconds gives "1 hour 5 seconds".
            StringBuilder sb = new StringBuilder();

            // Add non-zero components
            if (timeSpan.Days != 0)
            {
                sb.Append(GetPluralString(timeSpan.Days, "day"));
            }


            if (timeSpan.Hours != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }

                sb.Append(GetPluralString(timeSpan.Hours, "hour"));
            }


            if (timeSpan.Minutes != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }

                sb.Append(GetPluralString(timeSpan.Minutes, "minute"));
            }


            if (timeSpan.Seconds != 0)
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }

                sb.Append(GetPluralString(timeSpan.Seconds, "second"));
            }


            // If none of the primary components are non-zero, use milliseconds.
            if (sb.Length == 0)
            {
                // A span under one second, such as 250 ms, gives "250 milliseconds"; a zero span
                // gives "0 milliseconds".
                sb.Append(GetPluralString(timeSpan.Milliseconds, "millisecond"));
            }

            return sb.ToString().Trim();
        }


        public static string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) { return plainText; }

            string encryptedText = null;

            try
            {
                byte[] plainTextBytes = Encoding.Unicode.GetBytes(plainText);

                // CurrentUser scope means only the same Windows account can unprotect the result;
                // Decrypt under another account fails and yields null.
                byte[] encryptedBytes = ProtectedData.Protect(plainTextBytes, null, DataProtectionScope.CurrentUser);

                encryptedText = Convert.ToBase64String(encryptedBytes);
            }
            catch
            {
                encryptedText = null; // Don't allow the clear text to be returned if there is an error.
            }

            return encryptedText;
        }


        public static string Decrypt(string encrypted)
        {
            if (String.IsNullOrEmpty(encrypted)) { return encrypted; }

            string plainText = null;

            try
            {
                // Malformed Base64 throws here and is caught, so the method returns null rather
                // than the input.
                byte[] encryptedBytes = Convert.FromBase64String(encrypted);

                byte[] plainTextBytes = ProtectedData.Unprotect(encryptedBytes, null, DataProtectionScope.CurrentUser);

                plainText = Encoding.Unicode.GetString(plainTextBytes);
            }
            catch
            {
                plainText = null; // Don't allow the encrypted text to be returned if there is an error.
            }

            return plainText;
        }
    }
}
