using System.Linq;

namespace ATS48ProtectionUtilities
{
    /// <summary>
    /// Rules of the drive's password.
    /// </summary>
    public static class ATS48ProtectionUtilities
    {
        /// <summary>The largest code the drive's COD takes (four digits).</summary>
        private const ushort MAX_PASSWORD = 9999;

        /// <summary>
        /// A password is a code of digits from 1 to 9999; 0 is no password.
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            ushort value;
            return password != null && password.All(char.IsDigit) && ushort.TryParse(password, out value)
                && value > 0 && value <= MAX_PASSWORD;
        }
    }
}
