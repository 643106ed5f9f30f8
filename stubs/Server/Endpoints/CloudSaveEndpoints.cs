// Stand-in for the legacy cloud-save gateway that the login reply names (legacyGateway): POST /client_rpc,
// a NetPack (ByteBuffer's, from the RPC assembly) with opcode Rpc_game_base, then a UInt16 sub-op and its fields; the bearer
// token is the login's session token. The answer is a NetPack; a missing session, or a uid that is not
// the session's player, gets the offline marker 0xFFFFFFFF (the client logs in again).
using System;
using System.IO;
using System.Text;
using ByteBuffer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace BraroNia.Backend.Endpoints
{
    public static class CloudSaveEndpoints
    {
        // the client's RpcEnum.
        const ushort GameBase = 1000, CheckForbid = 1001, CheckMac = 1002, UnbindMac2 = 1003, Upload = 1004, Download = 1005;
        const string Binary = "application/octet-stream";
        static readonly byte[] Offline = { 0xFF, 0xFF, 0xFF, 0xFF };

        public static void Map(IEndpointRouteBuilder app, BackendState state)
        {
            app.MapPost("/client_rpc", async (HttpRequest request) =>
            {
                var body = new MemoryStream();
                await request.Body.CopyToAsync(body);
                NetPack pack;
                try
                {
                    pack = new NetPack(body.ToArray());
                }
                catch (InvalidDataException e)
                {
                    return Api.Error(400, e.Message);
                }
                if (pack.OpCode != GameBase) return Api.Error(400, "Unknown opcode " + pack.OpCode);

                var subOp = pack.ReadUInt16();
                long player = pack.ReadUInt32();
                var session = state.Accounts.FindSession(Api.Token(request));
                if (session == null || session.Account.Id != player) return Results.Bytes(Offline, Binary);

                var saves = state.CloudSave;
                var reply = new NetPack(64) { OpCode = pack.OpCode };
                switch (subOp)
                {
                    case CheckForbid:
                    {
                        var gems = pack.ReadInt32();
                        var items = pack.ReadInt32();
                        ReadString(pack);
                        WriteBool(reply, saves.IsForbidden(player, gems, items));
                        break;
                    }
                    case CheckMac:
                        ReadString(pack);
                        ReadString(pack);
                        WriteCode(reply, saves.CheckMac(player, ReadString(pack)));
                        break;
                    case UnbindMac2:
                        WriteCode(reply, saves.Unbind(player));
                        break;
                    case Upload:
                    {
                        var uid = ReadString(pack);
                        var channel = ReadString(pack);
                        var mac = ReadString(pack);
                        var sign = ReadString(pack);
                        var extra = ReadString(pack);
                        var data = pack.ReadBytes(pack.ReadUInt32());
                        var gameVersion = ReadString(pack);
                        var hash = pack.ReadUInt32();
                        WriteCode(reply, uid == player.ToString() && SignOk(sign, uid, channel) && IsGzip(data)
                            ? saves.Upload(player, channel, mac, data, hash, extra, gameVersion)
                            : CloudSaveErrors.Invalid);
                        break;
                    }
                    case Download:
                    {
                        ReadString(pack);
                        ReadString(pack);
                        var mac = ReadString(pack);
                        var code = saves.Download(player, mac, ReadString(pack), out var record);
                        WriteCode(reply, code);
                        if (code == CloudSaveErrors.Success)
                        {
                            reply.WriteUInt32((uint)record.Data.Length);
                            reply.WriteBuf(record.Data);
                            reply.WriteUInt32(record.Hash);
                        }
                        // The merge flags: the stand-in asks for no merging.
                        WriteBool(reply, false);
                        WriteBool(reply, false);
                        break;
                    }
                    default:
                        return Api.Error(400, "Unknown sub-op " + subOp);
                }
                return Results.Bytes(new ReadOnlyMemory<byte>(reply.Buffer, 0, (int)reply.Size), Binary);
            });
        }

        static string ReadString(NetPack pack) => Encoding.UTF8.GetString(pack.ReadBytes(pack.ReadUInt32()));

        static void WriteBool(NetPack pack, bool value) => pack.WriteBuf(new[] { (byte)(value ? 1 : 0) });

        /// <summary>The code, and the seconds to wait after any code but Success (none here).</summary>
        static void WriteCode(NetPack pack, ushort code)
        {
            pack.WriteUInt16(code);
            if (code != CloudSaveErrors.Success) pack.WriteInt32(0);
        }

        /// <summary>The client's GetSign: MD5 hex of "uid=..&pf_id=<channel>&" + MD5 hex of the salt.</summary>
        static bool SignOk(string sign, string uid, string channel) =>
            string.Equals(sign, Md5Hex("uid=" + uid + "&pf_id=" + channel + "&" + Md5Hex(CloudSaveStore.SignSalt)), StringComparison.OrdinalIgnoreCase);

        static string Md5Hex(string text) =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

        static bool IsGzip(byte[] data)
        {
            try
            {
                ZipHelper.Decompress(data, 0, data.Length);
                return true;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }
    }
}
