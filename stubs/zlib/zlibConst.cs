// Stand-in for zlibConst of the zlib port: the zlib return codes and flush values that the callers use.
namespace ComponentAce.Compression.Libs.zlib
{
    public sealed class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
        public const int Z_NO_FLUSH = 0;
        public const int Z_FINISH = 4;

        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;
    }
}
