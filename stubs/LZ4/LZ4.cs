// Stand-in for the LZ4 plug-in that unpacks compressed packet bodies (opcode bit 15 set), handing
// the work to K4os.Compression.LZ4. Block format: the unpacked length as a 4-byte little-endian int,
// then one raw LZ4 block. The game-server stand-in packs a body the same way: BitConverter.GetBytes
// of the length, then what LZ4Codec.Encode(data, 0, data.Length, target, 0, target.Length) writes
// into a target of LZ4Codec.MaximumOutputSize(data.Length) bytes.
using System;
using System.IO;
using K4os.Compression.LZ4;

public static class LZ4
{
    public static byte[] decompressBufferPacket(byte[] source, int length)
    {
        int size = length >= 4 ? BitConverter.ToInt32(source, 0) : -1;
        if (size < 0)
            throw new InvalidDataException("LZ4 packet too short or with a negative length");
        byte[] unpacked = new byte[size];
        if (LZ4Codec.Decode(source, 4, length - 4, unpacked, 0, size) != size)
            throw new InvalidDataException("LZ4 block does not unpack to " + size + " bytes");
        return unpacked;
    }
}
