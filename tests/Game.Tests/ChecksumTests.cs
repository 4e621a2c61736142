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
        stream.Write(data, 4, 5);
        Assert.Equal(0xCBF43926u, stream.GetDigest());
        Assert.Equal(data, sink.ToArray());

        var reader = new CrcStream(new MemoryStream(data));
        reader.IsNeedCheck = false;
        var buffer = new byte[9];
        Assert.Equal(9, reader.Read(buffer, 0, 9));
        Assert.Equal(0u, reader.GetDigest());
    }
}
