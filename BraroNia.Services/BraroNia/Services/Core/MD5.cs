/*
 * Computes MD5 digests of strings, byte arrays or files, optionally rehashing the digest several
 * times. The result is formatted as lowercase hex or as trimmed Base64, and string input is UTF-8
 * encoded first.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BraroNia.Services.Core
{
    public static class MD5
    {
        public static string GetBase64HashFromBytes(byte[] bytes, int hashTime = 1, int padLeft = 2)
        {
            // hashTime counts rounds: 2 hashes the 16-byte digest of round one again; 0 or less
            // leaves the input bytes unhashed.
            while (hashTime > 0)
            {
                hashTime--;
                using (var provider = new MD5CryptoServiceProvider())
                    bytes = provider.ComputeHash(bytes);
            }

            var hash = Convert.ToBase64String(bytes);

            // Drops the last padLeft characters: a 16-byte digest gives 24 Base64 characters
            // ending in "==", so the default 2 leaves 22.
            return hash.Substring(0, hash.Length - padLeft);
        }

        public static string GetBase64HashFromString(string data, int hashTime = 1, int padLeft = 2)
        {
            return GetBase64HashFromBytes(Encoding.UTF8.GetBytes(data), hashTime, padLeft);
        }

        public static string GetHashFromBytes(byte[] originBytes, int hashTime = 1)
        {
            byte[] bytes = originBytes;
            var sb = new StringBuilder();
            while (hashTime > 0)
            {
                hashTime--;
                using (var provider = new MD5CryptoServiceProvider())
                    bytes = provider.ComputeHash(bytes);
            }

            for (int i = 0; i < bytes.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, e.g. 10 becomes "0a", so a 16-byte
                // digest yields 32 characters.
                sb.Append(Convert.ToString(bytes[i], 16).PadLeft(2, '0'));
            }

            return sb.ToString().PadLeft(32, '0');
        }

        public static string GetHashFromString(string data, int hashTime = 1)
        {
            return GetHashFromBytes(Encoding.UTF8.GetBytes(data), hashTime);
        }

        public static string GetHashFromFile(string filePath, int hashTime = 1)
        {
            if (!File.Exists(filePath))
            {
                // A missing file returns an empty string instead of throwing.
                return "";
            }

            return GetHashFromBytes(File.ReadAllBytes(filePath), hashTime);
        }
    }
}
