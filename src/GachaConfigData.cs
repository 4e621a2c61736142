/*
 * Holds one gacha event's settings as read from a network packet. PacketTo fills the scalar fields
 * in a fixed wire order, then reads exactly 14 GachaItem entries, then decodes the claimed-prize
 * string. IsOpened and GetExpireTime compare the event window with Hero.MyHero.GameServerTime.
 */
using System.Collections.Generic;
using System;

public class GachaConfigData
{
    public uint m_startTime;    //开始时间
    public uint m_endTime;      //结束时间
    public uint m_gachaOneGold;	//单次扭蛋价格
    public uint m_gachaOneMoneyType;	//单次扭蛋价格类型
    public uint m_gachaTenGold;	//10次扭蛋价格
    public uint m_gachaTenMoneyType;	//10次扭蛋价格类型
    public uint m_luckyPoint;    //幸运值
    public uint m_freeTimes; //已免费扭蛋次数， 当前0表示未免费扭蛋，>=1表示已免费扭蛋
    public uint m_times; //已扭蛋次数
    public uint m_time; //扭蛋次数间隔/CD
    /// <summary>
    /// Pipe-separated prize ids; PacketTo turns the non-empty pieces into bytes in m_prizeHasGets.
    /// </summary>
    string m_timesPrize; //达到扭蛋次数的活动
    public uint m_limitLevel;        //开放等级

    public List<GachaItem> m_gachaItem = new List<GachaItem>();//转盘道具
    public List<byte> m_prizeHasGets = new List<byte>();    //领取的活动
    public GachaConfigData()
    { }

    public void AddPrizeHasGet(byte id)
    {
        m_prizeHasGets.Add(id);
    }

    public bool IsOpened()
    {
        return (Hero.MyHero.GameServerTime >= m_startTime) 
            && (Hero.MyHero.GameServerTime <= m_endTime);
    }

    //[功能]得到活动过期时间
    public int GetExpireTime()
    {
        if (IsOpened())
        {
            // IsOpened has just checked that the time is at most m_endTime, so the unsigned
            // subtraction cannot wrap; for example, end 500 and now 300 give 200.
            return (int)(m_endTime - Hero.MyHero.GameServerTime);
        }
        return 0;
    }

    //[功能]判断是否可进行免费扭蛋
    public bool CanFreeGacha()
    {
        return m_freeTimes < 1;
    }

    public void PacketTo(NetPacket recvPacket)
    {
        // Only the item list is cleared. m_prizeHasGets is appended to, so a second packet adds
        // its ids to those already held.
        m_gachaItem.Clear();
        recvPacket.Read(out m_startTime);
        recvPacket.Read(out m_endTime);
        recvPacket.Read(out m_gachaOneGold);
        recvPacket.Read(out m_gachaOneMoneyType);
        recvPacket.Read(out m_gachaTenGold);
        recvPacket.Read(out m_gachaTenMoneyType);
        recvPacket.Read(out m_luckyPoint);
        recvPacket.Read(out m_freeTimes);
        recvPacket.Read(out m_times);
        recvPacket.Read(out m_time);
        recvPacket.Read(out m_timesPrize);
        recvPacket.Read(out m_limitLevel);

        for (int i = 0; i < 14; ++i)
        {
            GachaItem item = new GachaItem();
            item.PacketTo(recvPacket);
            m_gachaItem.Add(item);
        }

        string[] ids = m_timesPrize.Split('|');
        for (int i = 0; i < ids.Length; ++i)
        {
            if (ids[i] != string.Empty)
            {
                // byte.Parse throws on a non-numeric piece or on a value above 255. The empty
                // pieces that "1||2" or a trailing '|' produce are skipped by the check above.
                byte id = byte.Parse(ids[i]);
                m_prizeHasGets.Add(id);
            }
        }
    }
}

public class GachaItem
{
    public uint m_itemId;	//道具ID
    public uint m_count;    //数量
    public GachaItem() { }

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out m_itemId);
        packet.Read(out m_count);
    }
}
