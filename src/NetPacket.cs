/*
 * Wraps a MemoryStream and an opcode, writing primitives byte by byte and reading them back from
 * the stream's buffer. Packets are pooled: CreateNetPacket reuses one from a static list or
 * allocates a new one, and FreeNetPacket puts it back. Read(out NetPacket) parses a nested packet
 * with a length-and-opcode header and optional LZ4 body. Gzdecompress replaces the stream with
 * inflated bytes. Verify rewrites the written bytes and appends a 4-byte check value. Reads and
 * writes share one stream position, so a written packet must be rewound before it is read.
 */
#define LZ4
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class NetPacket
{
    public NetPacket()
    {
		InitMemory ();
    }
    
    public NetPacket(ushort opcode)
    {
        opCode = opcode;
		InitMemory ();
	}
    
    /// <summary>
    /// Takes the last pooled packet and resets its opcode. It also sets the stream's position and
    /// length to 0, so no earlier bytes carry into the new packet. A new packet is allocated, and
    /// counted in allocNetPacketNum, only when the pool is empty.
    /// </summary>
    public static NetPacket CreateNetPacket(ushort opCode = 0)
    {
        NetPacket netPacket = null;
        if(cacheNetPacket.Count > 0)
        {
            netPacket = cacheNetPacket[cacheNetPacket.Count - 1];
            netPacket.opCode = opCode;
            netPacket.memoryStream.Position = 0;
            netPacket.memoryStream.SetLength(0);
            cacheNetPacket.RemoveAt(cacheNetPacket.Count - 1);

            return netPacket;
        }
        else
        {
            ++allocNetPacketNum;
            netPacket = new NetPacket(opCode);
        }

        return netPacket;
    }

    public static NetPacket CreateNetPacket(uint opCode)
    {
        return CreateNetPacket((ushort)opCode);
    }

    internal static NetPacket CreateNetPacket(GAME_OPCODE opCode)
    {
        return CreateNetPacket((ushort)opCode);
    }

    /// <summary>
    /// Adds the packet to the pool without resetting it; CreateNetPacket does the reset. Once
    /// freed, a packet may be handed out again, so the caller stops using it.
    /// </summary>
    public static void FreeNetPacket(NetPacket pck)
    {
        cacheNetPacket.Add(pck);
    }

    private static List<NetPacket> cacheNetPacket = new List<NetPacket>();
    private static int allocNetPacketNum = 0;

    public ushort OpCode
    {
        get { return opCode; }
        set { opCode = value; }
    }


    /// <summary>
    /// Bit 0x4000 of the opcode marks a multi-pack, and the low 14 bits give the count. For
    /// example, 0x4003 is a multi-pack of 3.
    /// </summary>
    public bool IsMultiPack()
    {
        return (OpCode & 0x4000) == 0x4000;
    }
    public ushort GetMultiPackCount()
    {
        return (ushort)(OpCode & 0x3FFF);
    }

    public MemoryStream Content
    {
        get
        {
            return memoryStream;
        }
        set
        {
            memoryStream = value;
        }
    }

    public long Size()
    {
        if (memoryStream == null)
            return 0;
        return memoryStream.Length;
    }

    public bool CanRead()
    {
        return memoryStream.Position < memoryStream.Length;
    }

    /// <summary>
    /// Appends index, then transforms every byte. Each byte is XORed with both bytes of a key built
    /// from OpCode, the buffer length and a fixed constant, then rotated left by 3 bits (the top 3
    /// bits move to the bottom). Afterwards a 4-byte check value over the transformed bytes is
    /// appended. Only bytes already in the stream are covered, so this call goes after the body is
    /// written.
    /// </summary>
    public void Verify(byte index)
    {
        ushort decodeKey = OpCode;

        Write(index);

        byte[] buff = memoryStream.ToArray();

        int verifyValue = 0;

        // The length includes the index byte just written: a 9-byte body gives 10.
        decodeKey ^= (ushort)buff.Length;

        decodeKey ^= 51635;

        for (int i = 0; i < buff.Length; ++i)
        {
            buff[i] ^= (byte)(decodeKey);
            buff[i] ^= (byte)(decodeKey >> 8);

            byte h = (byte)((buff[i]) >> 5);
            byte l = (byte)(buff[i] << 3);

            buff[i] = (byte)(h | l);
        }


        memoryStream.Seek(0, SeekOrigin.Begin);
        memoryStream.SetLength(0);

        memoryStream.Write(buff, 0, buff.Length);

        // Odd bytes are XORed into the sum and even bytes are added, then 438 is added. Example:
        // bytes {3, 4} give 0^3 = 3, then 3+4 = 7, then 7+438 = 445.
        for (int i = 0; i < buff.Length; ++i)
        {
            if (buff[i] % 2 == 1)
                verifyValue = verifyValue ^ buff[i];
            else
                verifyValue += buff[i];
        }
        verifyValue += 438;
        byte[] valuebyte = BitConverter.GetBytes(verifyValue);

        if (valuebyte.Length == 4)
        {
            // The check bytes go out in BitConverter order, as bytes 0, 3, 1, 2.
            Write(valuebyte[0]);
            Write(valuebyte[3]);
            Write(valuebyte[1]);
            Write(valuebyte[2]);
        }
        else
        {
            Debuger.Log("why????");
        }
    }

    public void Read(out Vector3 value)
    {
        value = new Vector3();
        Read(out value.x);
        Read(out value.y);
        Read(out value.z);
    }

    public void Read(out CompressPosElement value)
    {
        value = new CompressPosElement();
        Read(out value.x);
        Read(out value.y);
    }

    /// <summary>
    /// Throws EndOfStreamException if count is negative or fewer than count bytes remain after
    /// Position. Reads go through GetBuffer, whose array can be longer than Length, so this bound
    /// is what keeps them inside the written data.
    /// </summary>
    private void EnsureReadable(int count)
    {
        if (count < 0 || memoryStream.Length - memoryStream.Position < count)
            throw new EndOfStreamException();
    }

    public void Read(out UInt32 value)
    {
        EnsureReadable(4);
        value = BitConverter.ToUInt32(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 4;
    }

    public void Read(out UInt64 value)
    {
        EnsureReadable(8);
        value = BitConverter.ToUInt64(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 8;
    }
    public void Read(out Int32 value)
    {
        EnsureReadable(4);
        value = BitConverter.ToInt32(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 4;
    }
    public void Read(out Int64 value)
    {
        EnsureReadable(8);
        value = BitConverter.ToInt64(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 8;
    }
    public void Read(out float value)
    {
        EnsureReadable(4);
        value = BitConverter.ToSingle(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 4;
    }
    public void Read(out UInt16 value)
    {
        EnsureReadable(2);
        value = BitConverter.ToUInt16(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 2;
    }
    public void Read(out Int16 value)
    {
        EnsureReadable(2);
        value = BitConverter.ToInt16(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 2;
    }
    public void Read(out bool value)
    {
        EnsureReadable(1);
        // Any nonzero byte reads as true.
        value = BitConverter.ToBoolean(memoryStream.GetBuffer(), (int)memoryStream.Position);
        memoryStream.Position += 1;
    }

    public void Read(out byte value)
    {
        EnsureReadable(1);
        value = memoryStream.GetBuffer()[memoryStream.Position];
        memoryStream.Position += 1;
    }

    /// <summary>
    /// A 2-byte length prefix is followed by that many UTF-8 bytes. The length counts bytes, not
    /// characters: "é" has length 2.
    /// </summary>
    public void Read(out string value)
    {
        UInt16 length = 0;
        Read(out length);

        EnsureReadable(length);
        value = Encoding.UTF8.GetString(memoryStream.GetBuffer(), (int)memoryStream.Position, length);
        memoryStream.Position += length;
    }

    /// <summary>
    /// Reads a nested packet: a 2-byte content length, then a 2-byte opcode whose top bit flags LZ4
    /// and whose low 15 bits become the opcode. The length includes those 4 header bytes, so 10
    /// means a 6-byte body. A length of 0 means no body, and 1 to 3 throws. The child packet is
    /// taken from the pool.
    /// </summary>
    public void Read(out NetPacket value)
    {	
		value = NetPacket.CreateNetPacket ((ushort)0);
		UInt16 contentlen;
		UInt16 opCode;
		Read (out contentlen);
		Read (out opCode);
		uint compressFlag = (uint)opCode >> 15;
		// For example, 0x8005 gives compressFlag 1 and OpCode 5.
		value.OpCode = (ushort)(opCode & 0x7FFF);

		if (contentlen > 0) {
			
			if (contentlen < 4)
				throw new EndOfStreamException();
			contentlen -= 4;
			EnsureReadable(contentlen);

            if (compressFlag == 1)
            {
                byte[] sourceData = new byte[contentlen];
                // Stream.Read advances Position by itself. The uncompressed branch advances it by
                // hand, because copying from GetBuffer does not move this stream.
                memoryStream.Read(sourceData, 0, contentlen);

                byte[] destData = LZ4.decompressBufferPacket(sourceData, (int)contentlen);

                // InitMemory creates a stream only if none exists. A pooled child already has an
                // emptied stream, so the capacity argument is then ignored.
                value.InitMemory(256);
                value.Content.Write(destData, 0, destData.Length);
                value.Content.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                value.InitMemory(256);
                value.Content.Write(memoryStream.GetBuffer(), (int)memoryStream.Position, contentlen);
                memoryStream.Position += contentlen;
                value.Content.Seek(0, SeekOrigin.Begin);
            }
		}
    }

    public void Write(Vector3 value)
    {
        Write(value.x);
        Write(value.y);
        Write(value.z);
    }

    public void Write(CompressPosElement value)
    {
        Write(value.x);
        Write(value.y);
    }

    public void Write(byte value)
    {
        memoryStream.WriteByte(value);
    }

    /// <summary>
    /// Writes explicitly little-endian, low byte first, whatever the machine's byte order.
    /// </summary>
    public void Write(UInt32 value)
    {
        memoryStream.WriteByte((byte)value);
        memoryStream.WriteByte((byte)(value >> 8));
        memoryStream.WriteByte((byte)(value >> 16));
        memoryStream.WriteByte((byte)(value >> 24));
    }
    /// <summary>
    /// Copies only the other packet's bytes up to Length; its opcode is not written.
    /// </summary>
    public void Write(NetPacket packet)
    {
        byte[] buffer = packet.Content.GetBuffer();
        memoryStream.Write(buffer, 0, (int)packet.Content.Length);
    }

    /// <summary>
    /// dwhigh holds the low 32 bits and is written first, so the 8 bytes come out little-endian.
    /// </summary>
    public void Write(UInt64 value)
    {
        UInt32 dwlow = (UInt32)(value >> 32);
        UInt32 dwhigh = (UInt32)value;
        Write(dwhigh);
        Write(dwlow);
    }
    public void Write(Int32 value)
    {
        memoryStream.WriteByte((byte)value);
        memoryStream.WriteByte((byte)(value >> 8));
        memoryStream.WriteByte((byte)(value >> 16));
        memoryStream.WriteByte((byte)(value >> 24));
    }
    public void Write(Int64 value)
    {
        UInt32 dwlow = (UInt32)(value >> 32);
        UInt32 dwhigh = (UInt32)value;
        Write(dwhigh);
        Write(dwlow);
    }
    /// <summary>
    /// Unlike the integer writers, this uses BitConverter's machine byte order.
    /// </summary>
    public void Write(float value)
    {
        byte[] buffer = BitConverter.GetBytes(value);
        memoryStream.Write(buffer, 0, buffer.Length);
    }
    public void Write(UInt16 value)
    {
        memoryStream.WriteByte((byte)value);
        memoryStream.WriteByte((byte)(value >> 8));
    }
    public void Write(Int16 value)
    {
        memoryStream.WriteByte((byte)value);
        memoryStream.WriteByte((byte)(value >> 8));
    }
    public void Write(bool value)
    {
        memoryStream.WriteByte((byte)(value ? 1 : 0));
    }
    /// <summary>
    /// The 2-byte prefix counts UTF-8 bytes. A null value throws from Encoding.GetBytes.
    /// </summary>
    public void Write(string value)
    {
        byte[] buffer = Encoding.UTF8.GetBytes(value);
        Write((UInt16)buffer.Length);
        memoryStream.Write(buffer, 0, buffer.Length);
    }

    /// <summary>
    /// Does nothing if a stream already exists. The capacity is only a starting size, because
    /// MemoryStream grows as needed.
    /// </summary>
    public void InitMemory(int capacity = 256)
    {
        if(memoryStream == null)
            memoryStream = new MemoryStream(capacity);
    }

    /// <summary>
    /// Reads a bool flag at the current position. If the flag is set, reads the uncompressed size,
    /// then the compressed size (both Int32), and inflates the next compressSize bytes. A new
    /// stream at position 0 then replaces the current one. If the flag is clear, the stream stays
    /// just past the flag.
    /// </summary>
    public void Gzdecompress()
    {
        bool compress = false;
        Read(out compress);
        
        if(compress)
        {
            int compressSize = 0;
            int desSize = 0;
            Read(out desSize);
            Read(out compressSize);

            if (desSize < 0)
                throw new IOException("Invalid uncompressed size");
            // Also rejects a negative compressSize before any array is allocated.
            EnsureReadable(compressSize);

            long destLen = desSize;

            byte[] sourceData = new byte[compressSize];
            byte[] destData = new byte[destLen];
            memoryStream.Read(sourceData, 0, compressSize);
            // destLen is passed by ref, and its value on return sets how many bytes the new stream
            // receives.
            UnityHelper.uncompress(destData, ref destLen, sourceData, compressSize);
            MemoryStream newStream = new MemoryStream();
            newStream.Write(destData, 0, (int)destLen);
            newStream.Seek(0, SeekOrigin.Begin);
            memoryStream = newStream;
        }
	}
	
	private MemoryStream memoryStream;
    private ushort opCode;
}
