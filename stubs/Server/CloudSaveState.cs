// Stand-in for the legacy cloud-save gateway's data: one save per player (account id), kept as the
// client uploaded it (gzip bytes and the client's hash of them) with the device it is bound to, and
// the forbid rule that reported counts are checked against. In memory; tests set it in-process.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BraroNia.Backend
{
    /// <summary>The gateway's UInt16 result codes, as the client's Err enum reads them.</summary>
    public static class CloudSaveErrors
    {
        public const ushort Success = 0;
        /// <summary>An upload whose sign, length or gzip data did not check out.</summary>
        public const ushort Invalid = 1;
        public const ushort RecordCannotFind = 125;
        /// <summary>The player's save is bound to another device.</summary>
        public const ushort RecordDifferentDevice = 126;
        /// <summary>The save was made by a newer game version than the one asking.</summary>
        public const ushort VersionNotMatch = 129;
    }

    public sealed class CloudSaveRecord
    {
        /// <summary>The save as uploaded: gzip of the game data.</summary>
        public byte[] Data { get; set; }
        /// <summary>The client's hash of Data, handed back with the download for the client to check.</summary>
        public uint Hash { get; set; }
        public string Extra { get; set; }
        public string GameVersion { get; set; }
        public string Channel { get; set; }
        /// <summary>The device it is bound to ("channel_deviceId"); null once unbound.</summary>
        public string Mac { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
    }

    /// <summary>The saves by player. Safe to call from tests while the server runs.</summary>
    public sealed class CloudSaveStore
    {
        /// <summary>The signing salt that the client's GetSign uses (CloudSaveClient.cs).</summary>
        public const string SignSalt = "SIGN_SALT_PLACEHOLDER";

        readonly object sync = new object();
        readonly Dictionary<long, CloudSaveRecord> records = new Dictionary<long, CloudSaveRecord>();

        /// <summary>Players the forbid check always answers forbidden.</summary>
        public ConcurrentDictionary<long, bool> ForbiddenPlayers { get; } = new ConcurrentDictionary<long, bool>();
        /// <summary>Reported gem or item counts above these are forbidden. No limit unless set.</summary>
        public int MaxGemCount { get; set; } = int.MaxValue;
        public int MaxItemCount { get; set; } = int.MaxValue;

        public CloudSaveRecord Find(long player)
        {
            lock (sync) return records.TryGetValue(player, out var record) ? record : null;
        }

        public bool IsForbidden(long player, int gemCount, int itemCount) =>
            ForbiddenPlayers.ContainsKey(player) || gemCount > MaxGemCount || itemCount > MaxItemCount;

        /// <summary>Rpc_save_check_mac: the save is there and bound to this device or to none.</summary>
        public ushort CheckMac(long player, string mac)
        {
            lock (sync)
            {
                if (!records.TryGetValue(player, out var record)) return CloudSaveErrors.RecordCannotFind;
                return record.Mac == null || record.Mac == mac ? CloudSaveErrors.Success : CloudSaveErrors.RecordDifferentDevice;
            }
        }

        /// <summary>Rpc_save_unbind_mac2: frees the save from the device it is bound to.</summary>
        public ushort Unbind(long player)
        {
            lock (sync)
            {
                if (!records.TryGetValue(player, out var record)) return CloudSaveErrors.RecordCannotFind;
                record.Mac = null;
                return CloudSaveErrors.Success;
            }
        }

        /// <summary>Rpc_save_upload_binary: keeps the save and binds it to the device, unless another device holds it.</summary>
        public ushort Upload(long player, string channel, string mac, byte[] data, uint hash, string extra, string gameVersion)
        {
            lock (sync)
            {
                if (records.TryGetValue(player, out var old) && old.Mac != null && old.Mac != mac)
                    return CloudSaveErrors.RecordDifferentDevice;
                records[player] = new CloudSaveRecord
                {
                    Data = data, Hash = hash, Extra = extra, GameVersion = gameVersion, Channel = channel, Mac = mac,
                    UpdatedAt = DateTimeOffset.UtcNow,
                };
                return CloudSaveErrors.Success;
            }
        }

        /// <summary>Rpc_save_download_binary2: the save for this device (an unbound one is bound to it).</summary>
        public ushort Download(long player, string mac, string gameVersion, out CloudSaveRecord record)
        {
            lock (sync)
            {
                if (!records.TryGetValue(player, out record)) return CloudSaveErrors.RecordCannotFind;
                if (record.Mac != null && record.Mac != mac) return CloudSaveErrors.RecordDifferentDevice;
                if (IsNewer(record.GameVersion, gameVersion)) return CloudSaveErrors.VersionNotMatch;
                record.Mac = mac;
                return CloudSaveErrors.Success;
            }
        }

        static bool IsNewer(string saved, string asking)
        {
            if (string.IsNullOrEmpty(saved) || string.IsNullOrEmpty(asking)) return false;
            return Version.TryParse(saved, out var s) && Version.TryParse(asking, out var a)
                ? s > a
                : string.CompareOrdinal(saved, asking) > 0;
        }
    }
}
