// Stand-in for CoreKit.Util.NativeUtil, CoreKit's bridge to the device's ids. The ids are stable for this
// machine: hashes of /etc/machine-id (or, without it, of an id generated once and kept under
// Application.persistentDataPath), one per kind of id, so the machine id itself is not given out.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CoreKit.Util
{
    public static class NativeUtil
    {
        /// <summary>What the bridge answers for GetUUID when the device has no UUID of its own.</summary>
        public const string DefaultUUID = "default_device_id";

        const string MachineIdPath = "/etc/machine-id";
        const string SavedIdFile = "corekit_device_id";

        static readonly Lazy<string> machineKey = new Lazy<string>(ReadMachineKey);

        /// <summary>This machine has no device UUID, so callers fall back to GetDeviceUniqueIdentifier.</summary>
        public static string GetUUID()
        {
            return DefaultUUID;
        }

        public static string GetDeviceUniqueIdentifier()
        {
            return Derive("device-unique-identifier", 32);
        }

        public static string GetUniqueId()
        {
            return Derive("unique-id", 32);
        }

        /// <summary>16 hex digits, as an Android ID.</summary>
        public static string GetAndroidID()
        {
            return Derive("android-id", 16);
        }

        /// <summary>An upper-case UUID, as iOS gives.</summary>
        public static string GetIOS_UUID()
        {
            return new Guid(Derive("ios-uuid", 32)).ToString("D").ToUpperInvariant();
        }

        static string Derive(string kind, int hexDigits)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("CoreKit.NativeUtil/" + kind + "/" + machineKey.Value));
                return Convert.ToHexString(hash).ToLowerInvariant().Substring(0, hexDigits);
            }
        }

        static string ReadMachineKey()
        {
            try
            {
                var machineId = File.ReadAllText(MachineIdPath).Trim();
                if (machineId.Length > 0)
                {
                    return machineId;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }

            var path = Path.Combine(Application.persistentDataPath, SavedIdFile);
            try
            {
                if (File.Exists(path))
                {
                    var saved = File.ReadAllText(path).Trim();
                    if (saved.Length > 0)
                    {
                        return saved;
                    }
                }

                var generated = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, generated);
                return generated;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogWarning("NativeUtil: cannot keep a device id under " + path + ": " + e.Message);
                return Guid.NewGuid().ToString("N");
            }
        }
    }
}
