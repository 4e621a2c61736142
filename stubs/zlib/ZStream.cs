// Stand-in for ZStream of the zlib port: zlib-format (RFC 1950) deflate and inflate between the
// caller's next_in and next_out buffers. System.IO.Compression.ZLibStream does the real work; output
// that does not fit avail_out waits for the next call. Inflating needs the whole stream: the data is
// unpacked once its Adler-32 trailer matches, and Z_FINISH before that gives Z_BUF_ERROR.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    public sealed class ZStream
    {
        public byte[] next_in;
        public int avail_in;
        public byte[] next_out;
        public int avail_out;
        public long total_out;

        private int m_inIndex;
        private int m_outIndex;
        private MemoryStream m_in;
        private MemoryStream m_out;
        private int m_outRead;
        private ZLibStream m_deflater;
        private bool m_finished;

        public int deflateInit(int level)
        {
            CompressionLevel compressionLevel;
            if (!ToCompressionLevel(level, out compressionLevel))
                return zlibConst.Z_STREAM_ERROR;
            Reset();
            m_out = new MemoryStream();
            m_deflater = new ZLibStream(m_out, compressionLevel, true);
            return zlibConst.Z_OK;
        }

        public int deflate(int flush)
        {
            if (m_deflater == null && !m_finished)
                return zlibConst.Z_STREAM_ERROR;
            int taken = TakeInput(m_deflater);
            // Only Z_FINISH is acted on, so Z_SYNC_FLUSH or Z_FULL_FLUSH leave compressed data
            // held inside ZLibStream, whereas zlib writes out all pending output on those flushes.
            if (flush == zlibConst.Z_FINISH && !m_finished)
            {
                m_deflater.Dispose();
                m_deflater = null;
                m_finished = true;
            }
            return Drain(taken);
        }

        public int deflateEnd()
        {
            if (m_deflater != null)
                m_deflater.Dispose();
            Reset();
            return zlibConst.Z_OK;
        }

        public int inflateInit()
        {
            Reset();
            m_in = new MemoryStream();
            return zlibConst.Z_OK;
        }

        public int inflate(int flush)
        {
            if (m_in == null)
                return zlibConst.Z_STREAM_ERROR;
            int taken = TakeInput(m_in);
            if (!m_finished)
            {
                MemoryStream unpacked = new MemoryStream();
                try
                {
                    using (ZLibStream z = new ZLibStream(new MemoryStream(m_in.GetBuffer(), 0, (int)m_in.Length), CompressionMode.Decompress))
                        z.CopyTo(unpacked);
                }
                catch (InvalidDataException)
                {
                    return zlibConst.Z_DATA_ERROR;
                }
                if (m_in.Length >= 6 && ReadTrailer(m_in) == Adler32(unpacked.GetBuffer(), (int)unpacked.Length))
                {
                    m_out = unpacked;
                    m_finished = true;
                }
                else
                {
                    return flush == zlibConst.Z_FINISH || taken == 0 ? zlibConst.Z_BUF_ERROR : zlibConst.Z_OK;
                }
            }
            return Drain(taken);
        }

        public int inflateEnd()
        {
            Reset();
            return zlibConst.Z_OK;
        }

        /// <summary>
        /// Maps zlib's levels onto four settings: 0 to none, 1 to 3 to fastest, 8 and 9 to
        /// smallest, and Z_DEFAULT_COMPRESSION and 4 to 7 to optimal. Real zlib tunes each of
        /// levels 1 to 9 separately.
        /// </summary>
        internal static bool ToCompressionLevel(int level, out CompressionLevel compressionLevel)
        {
            compressionLevel = CompressionLevel.Optimal;
            if (level < zlibConst.Z_DEFAULT_COMPRESSION || level > 9)
                return false;
            if (level == 0)
                compressionLevel = CompressionLevel.NoCompression;
            else if (level >= 1 && level <= 3)
                compressionLevel = CompressionLevel.Fastest;
            else if (level >= 8)
                compressionLevel = CompressionLevel.SmallestSize;
            return true;
        }

        private void Reset()
        {
            m_inIndex = 0;
            m_outIndex = 0;
            m_in = null;
            m_out = null;
            m_outRead = 0;
            m_deflater = null;
            m_finished = false;
        }

        private int TakeInput(Stream target)
        {
            int n = avail_in;
            if (n > 0 && target != null)
            {
                target.Write(next_in, m_inIndex, n);
                m_inIndex += n;
                avail_in = 0;
            }
            return target != null ? n : 0;
        }

        private int Drain(int taken)
        {
            int pending = m_out == null ? 0 : (int)m_out.Length - m_outRead;
            int n = Math.Min(pending, avail_out);
            if (n > 0)
            {
                Array.Copy(m_out.GetBuffer(), m_outRead, next_out, m_outIndex, n);
                m_outRead += n;
                m_outIndex += n;
                avail_out -= n;
                total_out += n;
            }
            if (m_finished && n == pending)
                return zlibConst.Z_STREAM_END;
            return n > 0 || taken > 0 ? zlibConst.Z_OK : zlibConst.Z_BUF_ERROR;
        }

        private static uint ReadTrailer(MemoryStream s)
        {
            byte[] b = s.GetBuffer();
            int i = (int)s.Length - 4;
            return (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);
        }

        private static uint Adler32(byte[] data, int length)
        {
            uint a = 1, b = 0;
            for (int i = 0; i < length; i++)
            {
                a = (a + data[i]) % 65521;
                b = (b + a) % 65521;
            }
            return b << 16 | a;
        }
    }
}
