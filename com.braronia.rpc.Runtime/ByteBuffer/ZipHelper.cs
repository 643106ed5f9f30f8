/*
 * Compress writes a byte range through a GZipStream into memory, and Decompress copies a gzip
 * range out; each returns a new array.
 */
using System.IO;
using System.IO.Compression;

namespace ByteBuffer
{
    /// <summary>
    /// Gzip of byte ranges, for packet bodies and cloud-save data.
    /// </summary>
    public static class ZipHelper
    {
        public static byte[] Compress(byte[] buf, int offset, int count)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(buf, offset, count);
                }
                // ToArray runs after the gzip stream is disposed, since disposal writes the final
                // block and trailer. ToArray still works on the MemoryStream after that stream
                // closes it.
                return output.ToArray();
            }
        }

        public static byte[] Decompress(byte[] buf, int offset, int count)
        {
            using (var input = new MemoryStream(buf, offset, count))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                // Input that is not gzip makes CopyTo throw InvalidDataException.
                gzip.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
