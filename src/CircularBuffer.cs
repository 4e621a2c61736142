/*
 * A fixed-capacity byte ring. Write appends at the write position. Read copies from the read
 * position without consuming, and Remove then advances past the consumed bytes. Allocate must be
 * called first. A write position of -1 marks a full buffer, so full and empty stay distinct when
 * both positions coincide.
 */
using System;

public class CircularBuffer
{
    private byte[] m_buffer;
    private int m_readPos;
    private int m_writePos;
    private int m_size;

    public CircularBuffer() { }

    public byte[] Content
    {
        get { return m_buffer; }
    }

    public int Wpos
    {
        get { return m_writePos; }
        set { m_writePos = value; }
    }

    public int Size
    {
        get { return m_size; }
    }

    public int Rpos
    {
        get { return m_readPos; }
    }

    /// <summary>
    /// Returns the contiguous free run at the write position: up to the read position if writing
    /// has wrapped behind it, otherwise to the array end, or 0 when full.
    /// </summary>
    public int GetCWsize()
    {
        if (Wpos == -1)
        {
            return 0;
        }
        if (Wpos < Rpos)
        {
            return Rpos - Wpos;
        }
        return Size - Wpos;
    }

    public int GetCRsize()
    {
        // When full (-1), this test fails, so the readable run extends from Rpos to the array end.
        if (Rpos <= Wpos)
        {
            return Wpos - Rpos;
        }
        return Size - Rpos;
    }

    public void Allocate(int size)
    {
        m_size = size;
        m_buffer = new byte[size];
    }

    public int GetFreeSpaceSize()
    {
        return m_size - GetUsedSpaceSize();
    }

    public int GetUsedSpaceSize()
    {
        if (m_writePos == -1)
            return m_size;

        if (m_writePos >= m_readPos)
        {
            return m_writePos - m_readPos;
        }

        // Wrapped case: with size 8, read 6 and write 2, the result is 8 - 6 + 2 = 4 bytes used.
        return m_size - m_readPos + m_writePos;
    }

    public void Write(byte[] buffer, int length)
    {
        if (length > GetFreeSpaceSize())
        {
            Debuger.LogError("Write Error");
        }

        if (m_writePos + length <= m_size)
        {
            Array.Copy(buffer, 0, m_buffer, m_writePos, length);
        }
        else
        {
            // Split copy: this fills up to the end of the array, then the next line places the
            // remainder at index 0.
            Array.Copy(buffer, 0, m_buffer, m_writePos, m_size - m_writePos);
            Array.Copy(buffer, m_size - m_writePos, m_buffer, 0, length - (m_size - m_writePos));
        }

        m_writePos = (m_writePos + length) % m_size;

        if (m_writePos == m_readPos)
        {
            m_writePos = -1;
        }
    }

    public void Read(byte[] dest, int size)
    {
        if (size > GetUsedSpaceSize())
        {
            Debuger.LogError("Read Error");
        }

        if (m_readPos + size <= m_size)
        {
            Array.Copy(m_buffer, m_readPos, dest, 0, size);
        }
        else
        {
            Array.Copy(m_buffer, m_readPos, dest, 0, m_size - m_readPos);
            Array.Copy(m_buffer, 0, dest, m_size - m_readPos, size - (m_size - m_readPos));
        }
    }

    public void Remove(int size)
    {
        if (size > GetUsedSpaceSize())
        {
            Debuger.LogError("Remove Error");
        }

        if (m_writePos == -1)
        {
            // Leaving the full state restores the write position to the read position's old value,
            // which is where writing stopped.
            m_writePos = m_readPos;
        }
        m_readPos = (m_readPos + size) % m_size;
    }

    public void Clear()
    {
        m_writePos = m_readPos = 0;
    }
}
