/*
 * Holds an object's numbered 32-bit fields in one growable uint array, read and written as
 * unsigned, signed or float views of the same bits. Packets fill it through
 * LoadUpdateValueFromPacket. That method stores the changed fields, then for each changed index
 * calls the OnValueChanged hook and the onAttrDataChanged listeners.
 */
using System;
using UnityEngine;

public class BitMaskObject
{
    public delegate void OnAttrDataChanged(uint attrId);

    public OnAttrDataChanged onAttrDataChanged;

    public uint[] m_value = new uint[0];

    private BitMask m_updateMask = new BitMask();

    public BitMaskObject()
    {
    }

    public BitMaskObject(uint valueCount)
    {
        m_value = new uint[valueCount];
    }

    /// <summary>
    /// Grows the array to index + 1 slots, with the new slots at 0, so a write past the end never
    /// throws.
    /// </summary>
    private void EnsureIndex(uint index)
    {
        if (index >= m_value.Length)
        {
            Array.Resize(ref m_value, (int)index + 1);
        }
    }

    public uint GetU32Value(uint index)
    {
        // Reading past the end gives 0 rather than throwing, the same as an unset field.
        return index < m_value.Length ? m_value[index] : 0u;
    }

    public uint GetU32Value(int index)
    {
        return GetU32Value((uint)index);
    }

    public uint GetU32Value<T>(T index) where T : struct, Enum
    {
        return GetU32Value(Convert.ToUInt32(index));
    }

    public int GetI32Value(uint index)
    {
        return (int)GetU32Value(index);
    }

    public int GetI32Value(int index)
    {
        return (int)GetU32Value((uint)index);
    }

    public int GetI32Value<T>(T index) where T : struct, Enum
    {
        return (int)GetU32Value(Convert.ToUInt32(index));
    }

    public float GetF32Value(uint index)
    {
        // Reinterprets the stored bits as a float rather than converting the number: stored
        // 0x3F800000 reads as 1.0f.
        return BitConverter.ToSingle(BitConverter.GetBytes(GetU32Value(index)), 0);
    }

    public float GetF32Value(int index)
    {
        return GetF32Value((uint)index);
    }

    public void SetU32Value(uint index, uint value)
    {
        EnsureIndex(index);
        m_value[index] = value;
    }

    public void SetU32Value(int index, uint value)
    {
        SetU32Value((uint)index, value);
    }

    public void SetU32Value<T>(T index, uint value) where T : struct, Enum
    {
        SetU32Value(Convert.ToUInt32(index), value);
    }

    /// <summary>
    /// The cast keeps the bits, so -1 is stored as uint.MaxValue and GetI32Value gives -1 back.
    /// </summary>
    public void SetI32Value(uint index, int value)
    {
        SetU32Value(index, (uint)value);
    }

    public void SetI32Value(int index, int value)
    {
        SetU32Value((uint)index, (uint)value);
    }

    public void SetI32Value<T>(T index, int value) where T : struct, Enum
    {
        SetU32Value(Convert.ToUInt32(index), (uint)value);
    }

    public void SetF32Value(uint index, float value)
    {
        SetU32Value(index, BitConverter.ToUInt32(BitConverter.GetBytes(value), 0));
    }

    /// <summary>
    /// True when any bit in flags is set. A value of 0b0100 with flags 0b0110 gives true here but
    /// false in HasFlag, which needs all of them. Flags of 0 make HasFlag true and this false.
    /// </summary>
    public bool HasOneOfFlag(uint index, uint flags)
    {
        return (GetU32Value(index) & flags) != 0;
    }

    public bool HasFlag(uint index, uint flags)
    {
        return (GetU32Value(index) & flags) == flags;
    }

    public void BoardCastAttrDataChanged(uint attrId, bool fromNet)
    {
        if (onAttrDataChanged != null)
        {
            onAttrDataChanged(attrId);
        }
    }

    public void BoardCastAttrDataChanged<T>(T attrId, bool fromNet) where T : struct, Enum
    {
        BoardCastAttrDataChanged(Convert.ToUInt32(attrId), fromNet);
    }

    // A value block: the field count (ushort), a bit mask of that many bits, then one
    // 32-bit value for each set bit in ascending order.
    public void LoadUpdateValueFromPacket(NetPacket packet)
    {
        ushort count;
        packet.Read(out count);
        m_updateMask.Resize(count);
        m_updateMask.Read(packet);
        // Grows the array to cover all count fields before reading, so every masked index fits.
        EnsureIndex(count > 0 ? (uint)count - 1 : 0u);

        for (uint i = m_updateMask.FindFirst(); i != uint.MaxValue; i = m_updateMask.FindNext(i))
        {
            uint value;
            packet.Read(out value);
            m_value[i] = value;
        }

        // A second pass sends notices only after all values are stored, so a listener reading
        // another changed field sees its new value.
        for (uint i = m_updateMask.FindFirst(); i != uint.MaxValue; i = m_updateMask.FindNext(i))
        {
            OnValueChanged(i);
            BoardCastAttrDataChanged(i, true);
        }
    }

    protected virtual void OnValueChanged(uint index)
    {
    }
}
