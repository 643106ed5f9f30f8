using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace ByteBuffer
{
    /// <summary>
    /// One RPC packet: a 6-byte header, [uint32 total length including the header][uint16 opcode],
    /// followed by the body. All numbers are little-endian. Writes append to the body; reads
    /// start after the header and advance through the body.
    /// </summary>
    public class NetPack
    {
        const int HeaderSize = 6;

        byte[] buffer;
        int size;
        int readPos = HeaderSize;

        /// <summary>
        /// An empty packet to write into; capacity is the initial buffer size and grows as needed.
        /// </summary>
        public NetPack(int capacity)
        {
            buffer = new byte[Math.Max(capacity, HeaderSize)];
            size = HeaderSize;
            UpdateLength();
        }

        /// <summary>
        /// A received packet. The header's length must lie between the header size and data.Length;
        /// bytes past that length are ignored.
        /// </summary>
        public NetPack(byte[] data)
        {
            if (data == null || data.Length < HeaderSize)
            {
                throw new InvalidDataException("RPC packet shorter than its header");
            }
            uint length = BinaryPrimitives.ReadUInt32LittleEndian(data);
            if (length < HeaderSize || length > data.Length)
            {
                throw new InvalidDataException("RPC packet length " + length + " does not fit " + data.Length + " bytes");
            }
            buffer = data;
            size = (int)length;
        }

        public ushort OpCode
        {
            get { return BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(4)); }
            set { BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(4), value); }
        }

        /// <summary>
        /// The packet bytes from index 0 up to Size; the array may be longer than the packet.
        /// </summary>
        public byte[] Buffer
        {
            get { return buffer; }
        }

        /// <summary>
        /// Total packet length in bytes, header included.
        /// </summary>
        public uint Size
        {
            get { return (uint)size; }
        }

        public void WriteUInt16(ushort value)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(Append(2), value);
        }

        public void WriteUInt32(uint value)
        {
            BinaryPrimitives.WriteUInt32LittleEndian(Append(4), value);
        }

        public void WriteInt32(int value)
        {
            BinaryPrimitives.WriteInt32LittleEndian(Append(4), value);
        }

        /// <summary>
        /// Writes a uint32 byte count and the UTF-8 bytes; null is written as an empty string.
        /// </summary>
        public void WriteString(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            WriteUInt32((uint)bytes.Length);
            WriteBuf(bytes);
        }

        /// <summary>
        /// Writes the bytes as they are, with no length; a caller that needs one writes it first.
        /// </summary>
        public void WriteBuf(byte[] bytes)
        {
            bytes.CopyTo(Append(bytes.Length));
        }

        public ushort ReadUInt16()
        {
            return BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        }

        public uint ReadUInt32()
        {
            return BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
        }

        public int ReadInt32()
        {
            return BinaryPrimitives.ReadInt32LittleEndian(Take(4));
        }

        /// <summary>
        /// One byte; any value but 0 is true.
        /// </summary>
        public bool ReadBool()
        {
            return Take(1)[0] != 0;
        }

        public byte[] ReadBytes(uint count)
        {
            return Take(count).ToArray();
        }

        Span<byte> Append(int count)
        {
            if (size + count > buffer.Length)
            {
                Array.Resize(ref buffer, Math.Max(buffer.Length * 2, size + count));
            }
            var span = buffer.AsSpan(size, count);
            size += count;
            UpdateLength();
            return span;
        }

        ReadOnlySpan<byte> Take(uint count)
        {
            if (count > size - readPos)
            {
                throw new EndOfStreamException("read of " + count + " bytes past the end of the RPC packet");
            }
            var span = new ReadOnlySpan<byte>(buffer, readPos, (int)count);
            readPos += (int)count;
            return span;
        }

        void UpdateLength()
        {
            BinaryPrimitives.WriteUInt32LittleEndian(buffer, (uint)size);
        }
    }
}
