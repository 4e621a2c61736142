/*
 * Two kinds of manor data live here. ManorConfig rows come from the manor table: CreateFromCsvRow
 * reads 23 cells in order, eight of them neighbour ids, and GetData looks a row up by id without
 * throwing on a miss. The other types mirror network messages for bids and battles: each ToPacket
 * writes its fields and PacketTo reads them back in the same order. ManorBattleVS nests two
 * ManorBid, a BattleResult and a BattleVsData, so a change to the order on one side must be made
 * on the other side and in every containing type.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;


// 领地配置
public class ManorConfig : UIItemData
{
    /// <summary>
    /// Sets both the length of _neighbor and how many consecutive neighbour columns the loader
    /// reads.
    /// </summary>
    public const uint k_Manor_Neighbor = 8;
    public uint _id;                
    public uint _nameId; 
    public uint _level;
    public uint[] _neighbor = new uint[k_Manor_Neighbor];
    public uint _bidMin;
    public uint _bidMax;
    public uint _playerMax;
    public uint _gainItemId;
    public uint _gainItemCount;
    public uint _needMoney;
    public uint _backMoney;
    public uint _alphaColor;
    public uint _corpsmoney;
    public uint _winnerRewardMoney;
    public uint _gangMoneyerverday;//公会每日参与奖
	public uint _diamond;//每日竞标金额
    public static Dictionary<uint, ManorConfig> mTemplateList = new Dictionary<uint, ManorConfig>();
    
    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        ManorConfig temp = new ManorConfig();
        int colIdx = 0;
        uint.TryParse(rowData[colIdx++], out temp._id);
        uint.TryParse(rowData[colIdx++], out temp._nameId);
        uint.TryParse(rowData[colIdx++], out temp._level);
        // Reads cells 3 to 10 as the eight neighbour ids; the scalar fields that follow start at
        // cell 11.
        for (int i = 0; i < k_Manor_Neighbor; i++)
        {
            uint.TryParse(rowData[colIdx++], out temp._neighbor[i]);
        }
        uint.TryParse(rowData[colIdx++], out temp._bidMin);
        uint.TryParse(rowData[colIdx++], out temp._bidMax);
        uint.TryParse(rowData[colIdx++], out temp._playerMax);
        uint.TryParse(rowData[colIdx++], out temp._gainItemId);
        uint.TryParse(rowData[colIdx++], out temp._gainItemCount);
        uint.TryParse(rowData[colIdx++], out temp._needMoney);
        uint.TryParse(rowData[colIdx++], out temp._backMoney);
        uint.TryParse(rowData[colIdx++], out temp._alphaColor);
        uint.TryParse(rowData[colIdx++], out temp._corpsmoney);
        uint.TryParse(rowData[colIdx++], out temp._winnerRewardMoney);
        uint.TryParse(rowData[colIdx++], out temp._gangMoneyerverday);
        uint.TryParse(rowData[colIdx++], out temp._diamond);

        // A repeated _id replaces the earlier row.
        mTemplateList[temp._id] = temp;
    }

    /// <summary>
    /// Returns null instead of throwing when Id is not loaded, so callers must check the result.
    /// </summary>
    public static ManorConfig GetData(uint Id)
    {
        if (mTemplateList.ContainsKey(Id))
        {
            return mTemplateList[Id];
        }

        return null;
    }
    public static string GetTableName()
    {
        return "manor";
    }
};

// 领奖领地Id列表
public class ManorPrize
{
    public uint _groupId;
    public uint _expireTime;
    public List<uint> _prizeManorIds = new List<uint>();
    
    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _groupId);
        packet.Read(out _expireTime);
        {
            // Cleared before the count-prefixed list is read, so a reused ManorPrize holds only
            // this packet's ids.
            _prizeManorIds.Clear();
            uint count = 0;
            // The count read here is how many ids follow; a count of 0 leaves the list empty.
            packet.Read(out count);
            for (int i = 0; i < count; ++i)
            {
                uint id = 0;
                packet.Read(out id);
                _prizeManorIds.Add(id);
            }
        }
    }
}

/// <summary>
/// Pairs a game-server id with a gang id. ManorBid and BattleResult write and read these as two
/// separate uint values, _gsId first.
/// </summary>
public class GlobalGangId
{
    public uint _gsId;
    public uint _gangId;
}

public class ManorBid : UIItemData
{
    public uint _manorId;                                   // 领地id
    public GlobalGangId _globalGangId = new GlobalGangId();
    public uint _money;                                     // 竞标金额
    public string _gangName;                                // 公会名字
    public uint _gangLeve;                                  // 公会等级
    public uint _gangMemberCount;                           // 公会人数
    public uint _fight;                                     // 战斗力
    public uint _time;                                      // 竞标时间
    public uint _expiredTime;                               // 竞标资金过期时间
    public uint _gangIcon;
    public static string GetTableName()
    {
        return "ManorBid";
    }
    /// <summary>
    /// Writes 11 values in the order PacketTo reads them, with the two GlobalGangId parts placed
    /// inline between _manorId and _money.
    /// </summary>
    public void ToPacket(NetPacket packet)
    {
        packet.Write(_manorId);
        packet.Write(_globalGangId._gsId);
        packet.Write(_globalGangId._gangId);
        packet.Write(_money);
        packet.Write(_gangName);
        packet.Write(_gangLeve);
        packet.Write(_gangMemberCount);
        packet.Write(_fight);
        packet.Write(_time);
        packet.Write(_expiredTime);
        packet.Write(_gangIcon);
    }
    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _manorId);
        packet.Read(out _globalGangId._gsId);
        packet.Read(out _globalGangId._gangId);
        packet.Read(out _money);
        packet.Read(out _gangName);
        packet.Read(out _gangLeve);
        packet.Read(out _gangMemberCount);
        packet.Read(out _fight);
        packet.Read(out _time);
        packet.Read(out _expiredTime);
        packet.Read(out _gangIcon);
    }
};
/// <summary>
/// A struct, so assigning or passing it copies all four fields. BattleResult and BattleVsData call
/// its methods on their own fields, which updates those fields in place.
/// </summary>
public struct ManorPlayerSimple
{
    public uint _player;
    public string _playerName;
    public uint _playerLv;
    public uint _playerCls;
    
    public void ToPacket(NetPacket packet)
    {
        packet.Write(_player);
        packet.Write(_playerName);
        packet.Write(_playerLv);
        packet.Write(_playerCls);
    }

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _player);
        packet.Read(out _playerName);
        packet.Read(out _playerLv);
        packet.Read(out _playerCls);
    }
};

public class BattleResult
{
    public GlobalGangId _winner = new GlobalGangId();                  // 获胜的公会
    public ManorPlayerSimple _prizePlayer = new ManorPlayerSimple();        // 战神
    /// <summary>
    /// Sets the winner ids to 0; PacketTo overwrites them when a packet is read.
    /// </summary>
    public BattleResult()
    {
        _winner._gsId = 0;
        _winner._gangId = 0;
    }

    public void ToPacket(NetPacket packet)
    {
        packet.Write(_winner._gsId);
        packet.Write(_winner._gangId);
        // The struct's four fields follow the two winner ids directly, with no length or marker
        // between them.
        _prizePlayer.ToPacket(packet);
    }

    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _winner._gsId);
        packet.Read(out _winner._gangId);
        _prizePlayer.PacketTo(packet);
    }
}

public struct BattleVsData
{
    public ManorPlayerSimple _defenderLeader;
    public ManorPlayerSimple _attackLeader;
    public uint _defenderOnlineCount;
    public uint _attackOnlineCount;
    
    /// <summary>
    /// Defender comes before attacker, for both the leaders and the online counts; PacketTo must
    /// keep that order.
    /// </summary>
    public void ToPacket(NetPacket packet)
    {
        _defenderLeader.ToPacket(packet);
        _attackLeader.ToPacket(packet);
        packet.Write(_defenderOnlineCount);
        packet.Write(_attackOnlineCount);
    }

    public void PacketTo(NetPacket packet)
    {
        _defenderLeader.PacketTo(packet);
        _attackLeader.PacketTo(packet);
        packet.Read(out _defenderOnlineCount);
        packet.Read(out _attackOnlineCount);
    }
};

/// <summary>
/// One manor battle pairing. The bids, the result and the versus data are allocated up front so
/// PacketTo can read into them directly.
/// </summary>
public class ManorBattleVS : UIItemData
{
    public uint _manorId;
    public ManorBid _defender = new ManorBid();
    public ManorBid _attacker = new ManorBid();
    public uint _gsId;
    public uint _battleTimeIdx;
    public uint _expireTime;    // 战斗时间
    public BattleResult _result = new BattleResult();   // 战斗结果
    public BattleVsData _vsData = new BattleVsData();   // 战斗时的data
    public ManorBattleVS()
    {
    }
    /// <summary>
    /// The order is manor id, defender bid, attacker bid, then three uints, then the result and the
    /// versus data, with each nested type writing its own fields in place.
    /// </summary>
    public void ToPacket(NetPacket packet)
    {
        packet.Write(_manorId);
        _defender.ToPacket(packet);
        _attacker.ToPacket(packet);
        packet.Write(_gsId);
        packet.Write(_battleTimeIdx);
        packet.Write(_expireTime);
        _result.ToPacket(packet);
        _vsData.ToPacket(packet);
    }
    public void PacketTo(NetPacket packet)
    {
        packet.Read(out _manorId);
        _defender.PacketTo(packet);
        _attacker.PacketTo(packet);
        packet.Read(out _gsId);
        packet.Read(out _battleTimeIdx);
        packet.Read(out _expireTime);
        _result.PacketTo(packet);
        _vsData.PacketTo(packet);
    }
}
