// Stand-in for the zlibnet wrapper: Compress packs a buffer into zlib format (RFC 1950) through
// System.IO.Compression.ZLibStream and answers 0 on success, a zlib error code otherwise.
using System.IO;
using System.IO.Compression;
using ComponentAce.Compression.Libs.zlib;

public static class zlibnet
{
    public static int Compress(byte[] source, out byte[] dest, int sourceLen, out int destLen, int level)
    {
        dest = null;
        destLen = 0;
        CompressionLevel compressionLevel;
        if (!ZStream.ToCompressionLevel(level, out compressionLevel))
            return zlibConst.Z_STREAM_ERROR;
        MemoryStream packed = new MemoryStream();
        using (ZLibStream z = new ZLibStream(packed, compressionLevel, true))
            z.Write(source, 0, sourceLen);
        dest = packed.ToArray();
        destLen = dest.Length;
        return zlibConst.Z_OK;
    }
}
