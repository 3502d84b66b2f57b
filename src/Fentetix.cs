using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Fentetix
{
    /// <summary>
    /// App-wide helpers: the version string, unix time and small checks.
    /// </summary>
    public static class Common
    {
        public const string AppVersion = "2.20";

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC; a local time is converted to UTC first.
        /// </summary>
        public static long ToUnixTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// The UTC time of a unix timestamp in seconds.
        /// </summary>
        public static DateTime FromUnixTime(long unixTime)
        {
            return UnixEpoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// True for a non-empty string of the digits 0-9 only.
        /// </summary>
        public static bool IsDigitsOnly(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The sum of the entries, e.g. all pickaxe levels together; null counts as 0.
        /// </summary>
        public static int CountArray(int[] values)
        {
            int total = 0;
            if (values != null)
            {
                foreach (int v in values)
                {
                    total += v;
                }
            }
            return total;
        }
    }

    /// <summary>
    /// SHA-256 signatures for the balance data and for the codes service's requests and replies.
    /// </summary>
    public static class Encryption
    {
        // Shared with the codes service, which signs its replies the same way.
        private const string AMP_SECRET = "PEPPER_PLACEHOLDER";

        /// <summary>
        /// SHA-256 of the UTF-8 text as lowercase hex.
        /// </summary>
        public static string GenerateSHA256HashFromSalt(string salt)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(salt));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>
        /// Signs a request: its full URL, the timestamp sent in the time header and the secret.
        /// </summary>
        public static string GenHashForAMPRequest(string url, string timeStamp)
        {
            return GenerateSHA256HashFromSalt(url + timeStamp + AMP_SECRET);
        }

        /// <summary>
        /// The signature a genuine reply carries: its fields as "key=value" sorted by key (ordinal)
        /// and joined with '&amp;', then the request's timestamp, the player guid, the project and
        /// the secret.
        /// </summary>
        public static string GenHashForAMPResponse(Dictionary<string, object> response, string timeStamp, string userID, string project)
        {
            List<string> keys = new List<string>();
            if (response != null)
            {
                keys.AddRange(response.Keys);
            }
            keys.Sort(StringComparer.Ordinal);
            StringBuilder data = new StringBuilder();
            foreach (string key in keys)
            {
                if (data.Length > 0)
                {
                    data.Append('&');
                }
                data.Append(key).Append('=').Append(Convert.ToString(response[key], CultureInfo.InvariantCulture));
            }
            return GenerateSHA256HashFromSalt(data.ToString() + timeStamp + userID + project + AMP_SECRET);
        }
    }
}

/// <summary>
/// Lets a unix timestamp be read as a time anywhere, without a using for the namespace above.
/// </summary>
public static class UnixTimeExtensions
{
    public static DateTime FromUnixTime(this long unixTime)
    {
        return Fentetix.Common.FromUnixTime(unixTime);
    }
}
