// Stand-in for CoreKit.Utils.StringHash, CoreKit's 32-bit content hash (the cloud-save gateway stores
// the client's hash of the compressed save and hands it back with the download): FNV-1a over the bytes.
namespace CoreKit.Utils
{
    public static class StringHash
    {
        public static uint Hash(byte[] bytes)
        {
            uint hash = 2166136261;
            foreach (var b in bytes)
            {
                hash = (hash ^ b) * 16777619;
            }

            return hash;
        }
    }
}
