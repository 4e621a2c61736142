/*
 * A fixed-size set of flag bits, packed eight per byte, that can be copied byte for byte into and
 * out of a NetPacket. Resize must be called first because it creates the byte array. To walk the
 * set bits in ascending order, call FindFirst, then call FindNext until it returns uint.MaxValue.
 */
using System;

public class BitMask
{
    private byte[] m_bitMask;
    private uint m_bitCount;
    private uint m_charCount;

    public BitMask()
    {
    }

    public void Resize(uint nSize)
    {
        this.m_bitCount = nSize;
        // Rounds up to whole bytes: 10 bits gives 1 + 1 = 2 bytes, and 16 bits gives exactly 2.
        this.m_charCount = (this.m_bitCount >> 3) + (uint) (((this.m_bitCount & 7) == 0) ? 0 : 1);
        this.m_bitMask = new byte[this.m_charCount];
        this.Reset();
    }

    /// <summary>
    /// Reads exactly m_charCount bytes, so the sender and the receiver must be resized to the same
    /// bit count.
    /// </summary>
    public void Read(NetPacket pack)
    {
        for (uint i = 0; i < this.m_charCount; i++)
        {
            pack.Read(out this.m_bitMask[i]);
        }
    }

    public void Write(NetPacket pack)
    {
        for (uint i = 0; i < this.m_charCount; i++)
        {
            pack.Write(this.m_bitMask[i]);
        }
    }

    public bool IsDirty()
    {
        for (uint i = 0; i < this.m_charCount; i++)
        {
            if (this.m_bitMask[i] != 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsDirty(uint nPos)
    {
        // Bit 11 lands in byte 1 (11 >> 3) at bit 3 (11 & 7), which gives mask 8; a byte index
        // beyond the array throws.
        uint byteIndex = nPos >> 3;
        uint bit = nPos & 7;
        byte mask = (byte) Math.Pow(2.0, bit);
        return ((this.m_bitMask[byteIndex] & mask) != 0);
    }

    public void SetDirty(uint nPos)
    {
        uint byteIndex = nPos >> 3;
        uint bit = nPos & 7;
        byte mask = (byte) Math.Pow(2.0, bit);
        this.m_bitMask[byteIndex] |= mask;
    }

    public void Reset()
    {
        for (uint i = 0; i < this.m_charCount; i++)
        {
            this.m_bitMask[i] = 0;
        }
    }

    public uint FindFirst()
    {
        for (uint i = 0; i < this.m_bitCount; i++)
        {
            if (this.IsDirty(i))
            {
                return i;
            }
        }
        return uint.MaxValue;
    }

    public uint FindNext(uint pos)
    {
        for (uint i = pos + 1; i < this.m_bitCount; i++)
        {
            if (this.IsDirty(i))
            {
                return i;
            }
        }
        // Starts the search after pos; uint.MaxValue means no set bit remains.
        return uint.MaxValue;
    }
}
