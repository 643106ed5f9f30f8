namespace Generated.LanreVio
{
    /// <summary>
    /// Opcodes of the legacy gateway's binary RPC (POST /client_rpc, NetPack). Rpc_game_base is the
    /// packet's opcode; the others are the UInt16 sub-op written first in its body.
    /// </summary>
    public enum RpcEnum
    {
        Rpc_game_base = 1000,
        Rpc_game_check_forbid = 1001,
        Rpc_save_check_mac = 1002,
        Rpc_save_unbind_mac2 = 1003,
        Rpc_save_upload_binary = 1004,
        Rpc_save_download_binary2 = 1005,
    }
}
