/*
 * Checks the CRC-32 sum against the standard check value, the CrcStream wrapper that sums bytes as
 * they pass through, the zlib wrappers the way NetPacket.Gzdecompress uses them, and BitMask's
 * set-bit search and its byte form in a packet. Each test builds its own objects, so nothing is
 * shared between tests.
 */
using System.IO;
using System.Text;
using SevenZip;
using Xunit;

public class ChecksumTests
{
    [Fact]
    public void CrcOfTheCheckStringIsTheZipCheckValue()
    {
        var crc = new CRC();
        byte[] data = Encoding.ASCII.GetBytes("123456789");
        crc.Update(data, 0, (uint)data.Length);
        // 0xCBF43926 is the well-known CRC-32 check value for the ASCII digits 1 to 9. After Init,
        // the digest must be 0, the digest of no bytes.
        Assert.Equal(0xCBF43926u, crc.GetDigest());

        crc.Init();
        Assert.Equal(0u, crc.GetDigest());
    }

    [Fact]
    public void CrcStreamSumsWhatPassesOnlyWhileChecking()
    {
        byte[] data = Encoding.ASCII.GetBytes("123456789");
        var sink = new MemoryStream();
        var stream = new CrcStream(sink);
        stream.Write(data, 0, 4);
        // Splitting the nine bytes into writes of 4 and then 5 must give the same digest as a
        // single pass, and the sink must receive every byte unchanged.
        stream.Write(data, 4, 5);
        Assert.Equal(0xCBF43926u, stream.GetDigest());
        Assert.Equal(data, sink.ToArray());

        var reader = new CrcStream(new MemoryStream(data));
        // With checking off, Read still returns all nine bytes but leaves the digest at its empty
        // value of 0.
        reader.IsNeedCheck = false;
        var buffer = new byte[9];
        Assert.Equal(9, reader.Read(buffer, 0, 9));
        Assert.Equal(0u, reader.GetDigest());
    }

    // UnityHelper's zlib wrappers, as NetPacket.Gzdecompress unpacks a body with them.
    [Fact]
    public void ZlibBodiesRoundTripAndAShortBufferIsABufferError()
    {
        byte[] plain = Encoding.ASCII.GetBytes(string.Concat(System.Linq.Enumerable.Repeat("hero moves north; ", 60)));
        byte[] packed = new byte[plain.Length];
        long packedLen = packed.Length;
        Assert.Equal(0, UnityHelper.compress2(packed, ref packedLen, plain, plain.Length, 9));
        // The 1080 bytes of repeated text must pack at level 9 into between 10 and 270 bytes,
        // which is a quarter of the input.
        Assert.InRange(packedLen, 10, plain.Length / 4);

        var packet = new NetPacket();
        packet.Write(true);
        packet.Write(plain.Length);
        // This is the layout Gzdecompress reads: a true flag, the unpacked length, the packed
        // length, then the packed bytes. Position is rewound to 0 before it reads them.
        packet.Write((int)packedLen);
        packet.Content.Write(packed, 0, (int)packedLen);
        packet.Content.Position = 0;
        packet.Gzdecompress();
        Assert.Equal(plain, packet.Content.ToArray());

        long shortLen = plain.Length - 1;
        // -5 is zlib's Z_BUF_ERROR: an output buffer one byte too short, or an 8-byte buffer for
        // the packed form, must fail rather than truncate. A flipped middle byte must make
        // unpacking fail.
        Assert.Equal(-5, UnityHelper.uncompress(new byte[shortLen], ref shortLen, packed, packedLen));
        long tinyLen = 8;
        Assert.Equal(-5, UnityHelper.compress(new byte[8], ref tinyLen, plain, plain.Length));
        packed[packedLen / 2] ^= 0xFF;
        long outLen = plain.Length;
        Assert.NotEqual(0, UnityHelper.uncompress(new byte[outLen], ref outLen, packed, packedLen));
    }

    [Fact]
    public void BitMaskFindsSetBitsInOrderAndTravelsInAPacket()
    {
        var mask = new BitMask();
        mask.Resize(10);
        Assert.False(mask.IsDirty());
        Assert.Equal(uint.MaxValue, mask.FindFirst());
        mask.SetDirty(9);
        mask.SetDirty(1);
        var packet = new NetPacket();
        mask.Write(packet);
        // In a 10-bit mask, bit 1 falls in byte 0 as 1 << 1 = 2 and bit 9 falls in byte 1 as 1 <<
        // (9 - 8) = 2, so the written form is { 2, 2 }.
        Assert.Equal(new byte[] { 2, 2 }, packet.Content.ToArray());

        packet.Content.Position = 0;
        var read = new BitMask();
        read.Resize(10);
        read.Read(packet);
        Assert.Equal(1u, read.FindFirst());
        Assert.Equal(9u, read.FindNext(1));
        // uint.MaxValue means no more set bits, both from FindFirst on an empty mask and from
        // FindNext past the last set bit.
        Assert.Equal(uint.MaxValue, read.FindNext(9));
        Assert.False(read.IsDirty(8));
    }
}
