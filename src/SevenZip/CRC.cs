/*
 * Table-driven reflected CRC with polynomial 0xEDB88320. The static constructor fills a 256-entry
 * table, Init resets the register to all ones, Update folds in one byte per lookup, and GetDigest
 * returns the register inverted.
 */
namespace SevenZip
{
    internal class CRC
    {
        public static uint[] Table = new uint[0x100];

        private uint _value = 0xFFFFFFFF;

        static CRC()
        {
            for (uint i = 0; i < 0x100; i++)
            {
                uint crc = i;
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 1) != 0)
                    {
                        crc = (crc >> 1) ^ 0xedb88320;
                    }
                    else
                    {
                        crc = crc >> 1;
                    }
                }
                Table[i] = crc;
            }
        }

        public void Init()
        {
            _value = 0xFFFFFFFF;
        }

        public void Update(byte[] data, uint offset, uint size)
        {
            for (uint i = 0; i < size; i++)
            {
                // The low byte of the register XOR the input byte picks the table entry, which is
                // XORed with the register shifted right by eight bits.
                _value = Table[((byte)_value) ^ data[offset + i]] ^ (_value >> 8);
            }
        }

        public uint GetDigest()
        {
            return _value ^ 0xFFFFFFFF;
        }
    }
}
