using System;
using System.Text;

namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    /// Base64 helpers for data that web pages hand back base64url-encoded.
    /// </summary>
    public static class CryptUtil
    {
        /// <summary>
        /// base64url to standard base64: '-' becomes '+', '_' becomes '/', and the '=' padding
        /// that base64url leaves out is put back.
        /// </summary>
        public static string ConvertBase64URL2Base64(string base64Url)
        {
            var base64 = base64Url.Replace('-', '+').Replace('_', '/');
            return base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
        }

        /// <summary>
        /// The UTF-8 text of standard base64.
        /// </summary>
        public static string DecodeBase64(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
