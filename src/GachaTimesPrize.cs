/*
 * Describes a prize unlocked by draw count, read from a network packet, and checks it against a
 * GachaConfigData; a null config makes both checks return false.
 */
using System;
using ZalleVik;

public class GachaTimesPrize : UIItemData
{
    public uint _id;
    public uint _times;
    public uint _prize;
    public uint mid;
    public uint _index;

    public uint[] _itemId = new uint[6];
    public uint[] _itemNum = new uint[6];

    public void PacketTo(NetPacket recvPacket)
    {
        recvPacket.Read(out _id);
        recvPacket.Read(out _times);
        recvPacket.Read(out _prize);
        // Item ids and counts are interleaved in the packet: id0, num0, id1, num1 and so on for
        // six slots.
        for (uint j = 0; j < 6; ++j)
        {
            recvPacket.Read(out _itemId[j]);
            recvPacket.Read(out _itemNum[j]);
        }
    }

    public bool CanGet(GachaConfigData mGachaConfigData)
    {
        if (mGachaConfigData == null)
        { return false; }

        return mGachaConfigData.m_times >= _times && !HasGet(mGachaConfigData);
    }

    public bool HasGet(GachaConfigData mGachaConfigData)
    {
        if (mGachaConfigData == null)
        { return false; }

        // The id is cast to byte before lookup, so only its low 8 bits count: id 257 matches 1.
        return mGachaConfigData.m_prizeHasGets.Contains((byte)_id);
    }
}
