/*
 * Drives the client side of a cross-server battle through the game session's packet handlers. A
 * request for a cross server returns an address, port and token, which go to the hero's
 * cross-server login; the login reply then drops the game-server connection. During the battle,
 * summary packets refill both sides' kill counts and leader maps and raise CROSS_UPDATE. A full
 * result packet splits players into blue and red lists and opens CrossWarResultView. The practice
 * packet fills the same lists with locally built rows.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

/// <summary>
/// The byte read in HandleCrossBattleInfoResp is cast straight to this enum, so member order fixes
/// the wire values: 0 is DefWin, 1 is AttWin and 2 is Fighting.
/// </summary>
public enum ECrossResult
{
    DefWin ,
    AttWin,
    // The battle is still going: CrossWarResultView shows it in progress.
    Fighting,
}

/// <summary>
/// One player's row in the result lists. guid comes from UIItemData, and isleader is worked out by
/// the handler rather than read from the packet.
/// </summary>
public class CrossResult : UIItemData
{
    public int killNum;  //击杀数量
    public int maxkillPlayrenum;         //最大连续击杀玩家数量
    public int deadnum;          // 死亡数量
    public int killArrowNum;     //击杀投掷箭矢数量
    public uint color;          // 阵营
    public uint cls;            // 职业
    public string name;         // 角色名字
    public uint tile;           // 称号
    public uint gangContribute; // 帮贡
    public bool isleader;//带队长 
    public uint lv;
}

public class CrossHandler
{
    private Hero m_hero = null;
    private GameSession m_GameSession;
    public string m_crossIp;
    public uint m_crossPort;
    public string m_crossToken;
    /// <summary>
    /// Leader guid mapped to a count for each side, filled from the latest summary packet. Both
    /// maps are cleared before each refill, so they hold only that snapshot.
    /// </summary>
    public Dictionary<uint, uint> m_defenderChariotLeader = new Dictionary<uint, uint>();
    public Dictionary<uint, uint> m_attackerChariotLeader = new Dictionary<uint, uint>();
    public short m_dkillCount;
    public short m_dkillArrowCount;
    public short m_akillCount;
    public short m_akillArrowCount;
    public uint m_openTime;
    public float m_dBloodPro;
    public float m_aBloodPro;

    public uint defenderCommanderId;
    public uint attackerCommanderId;
    /// <summary>
    /// Entry counts as sent in the latest summary packet; they bound the loops that fill the two
    /// leader maps.
    /// </summary>
    public uint m_defenderChariotLeaderSize;
    public uint m_attackerChariotLeaderSize;
    public ECrossResult m_Result;
    public List<UIItemData> m_lstResultBlue = new List<UIItemData>();
    public List<UIItemData> m_lstResultRed = new List<UIItemData>();
    /// <summary>
    /// Read after the result rows of a full result; the practice handler does not touch it, so it
    /// keeps the last server value.
    /// </summary>
    public uint m_prizePlayer;
    /// <summary>
    /// The hero reference is taken once at construction and changes later only through the MyHero
    /// setter.
    /// </summary>
    public CrossHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }

    public Hero MyHero
    {
        get
        {
            return m_hero;
        }
        set
        {
            m_hero = value;
        }
    }

    /// <summary>
    /// These use +=, so each call adds another subscription; a second call would make each of these
    /// packets run its handler twice.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(int)OpCode.CROSS_REQUEST_SERVER_RESP] += HandleRequestToCrossServerResp;
        m_GameSession._handles[(int)OpCode.CROSS_LOGIN_RESP] += HandleLoginCrossResp;
        m_GameSession._handles[(int)OpCode.CROSS_BATTLE_INFO_SIMPLE_RESP] += HandleCrossBattleInfoSimpleResp;
        m_GameSession._handles[(int)OpCode.CROSS_BATTLE_INFO_RESP] += HandleCrossBattleInfoResp;
        m_GameSession._handles[(int)OpCode.CROSS_LEARN_BATTLE_INFO_RESP] += HandleCrossLearnBattleInfoResp;
    }

    /// <summary>
    /// Sends an empty CROSS_RETURN_GS packet with a 256-byte buffer reserved.
    /// </summary>
    public void SendReturnToGs()
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.CROSS_RETURN_GS);
        pak.InitMemory(256);
        m_GameSession.SendPacket(pak);
    }  

    /// <summary>
    /// First step of the cross-server flow; the reply is read by HandleRequestToCrossServerResp.
    /// </summary>
    public void SendRequestToCrossServer(uint crossGsId)
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.CROSS_REQUEST_SERVER_REQ);
        pak.Write(crossGsId);
        m_GameSession.SendPacket(pak);
    }

    /// <summary>
    /// The cross-server login was acknowledged, so the hero drops its game-server connection. The
    /// packet body is not read.
    /// </summary>
    public void HandleLoginCrossResp(NetPacket recvPack)
    {
        Hero.MyHero.DisConnectGameServer();
    }

    /// <summary>
    /// Reads address, port and token in that order and stores them in public fields before handing
    /// them to the hero's login, so they stay readable afterwards.
    /// </summary>
    public void HandleRequestToCrossServerResp(NetPacket recvPacket)
    {
        recvPacket.Read(out m_crossIp);
        recvPacket.Read(out m_crossPort);
        recvPacket.Read(out m_crossToken);
        Hero.MyHero.LoginToCrossServer(m_crossIp, m_crossPort, m_crossToken);
    }

    /// <summary>
    /// Carries the token that HandleRequestToCrossServerResp received.
    /// </summary>
    public void SendLoginCross(string token)
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)(OpCode.CROSS_LOGIN_REQ));
        pak.InitMemory(256);
        pak.Write(token);
        m_GameSession.SendPacket(pak);
    }

    /// <summary>
    /// The leader maps are cleared first, so each packet replaces the snapshot. The read order must
    /// match the sender: defender kills, arrows and blood ratio, then the same for the attacker,
    /// the open time, both commander ids, then each side's count followed by that many guid/count
    /// pairs. Dictionary.Add throws on a repeated guid; the rest of the packet is then left unread
    /// and CROSS_UPDATE is not raised.
    /// </summary>
    public void HandleCrossBattleInfoSimpleResp(NetPacket recvPacket)
    {
        m_defenderChariotLeader.Clear();
        m_attackerChariotLeader.Clear();
        recvPacket.Read(out m_dkillCount);
        recvPacket.Read(out m_dkillArrowCount);
        recvPacket.Read(out m_dBloodPro);
        recvPacket.Read(out m_akillCount);
        recvPacket.Read(out m_akillArrowCount);
        recvPacket.Read(out m_aBloodPro);
        recvPacket.Read(out m_openTime);
        recvPacket.Read(out defenderCommanderId);
        recvPacket.Read(out attackerCommanderId);
        recvPacket.Read(out m_defenderChariotLeaderSize);
        for (uint i = 0; i < m_defenderChariotLeaderSize; i++)
        {
            uint guid;
            recvPacket.Read(out guid);
            uint num;
            recvPacket.Read(out num);
            m_defenderChariotLeader.Add(guid, num);
        }
        recvPacket.Read(out m_attackerChariotLeaderSize);

        for (uint i = 0; i < m_attackerChariotLeaderSize; i++)
        {
            uint guid;
            recvPacket.Read(out guid);
            uint num;
            recvPacket.Read(out num);
            m_attackerChariotLeader.Add(guid, num);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.CROSS_UPDATE);
    }

    /// <summary>
    /// Rows are split by color: Blue rows go to m_lstResultBlue and Red rows to m_lstResultRed. A
    /// row of any other color is read in full and dropped, so totalSizeBlue counts every row.
    /// Example: three rows colored Blue, Red and something else put one row in each list.
    /// </summary>
    public void HandleCrossBattleInfoResp(NetPacket recvPacket)
    {
        m_lstResultBlue.Clear();
        m_lstResultRed.Clear();
        byte btResult;
        recvPacket.Read(out btResult);
        m_Result = (ECrossResult)btResult;
        uint totalSizeBlue;
        recvPacket.Read(out totalSizeBlue);
        uint defBlueLeader;
        recvPacket.Read(out defBlueLeader);
        uint defRedLeader;
        recvPacket.Read(out defRedLeader);

        for (int i = 0; i < totalSizeBlue; i++)
        {
            var item = new CrossResult();
            recvPacket.Read(out item.guid);
            recvPacket.Read(out item.killNum);
            recvPacket.Read(out item.maxkillPlayrenum);
            recvPacket.Read(out item.deadnum);
            recvPacket.Read(out item.killArrowNum);
            recvPacket.Read(out item.color);
            recvPacket.Read(out item.cls);
            recvPacket.Read(out item.name);
            recvPacket.Read(out item.tile);
            recvPacket.Read(out item.gangContribute);
            recvPacket.Read(out item.lv);
            if (item.color == (int)tagGetCommon_Core_Fealty.eCommon_Core_Blue)
            {
                // A row is its side's leader when the low 32 bits of its guid equal the leader id
                // sent for that side.
                item.isleader = ObjectDef.GET_LOW_GUID(item.guid) == defBlueLeader;
                m_lstResultBlue.Add(item);
            }
            else if (item.color == (int)tagGetCommon_Core_Fealty.eCommon_Core_Red)
            {
                item.isleader = ObjectDef.GET_LOW_GUID(item.guid) == defRedLeader;
                m_lstResultRed.Add(item);
            }
        }
        recvPacket.Read(out m_prizePlayer);
        // The view is pushed only after every row and the prize player are read. The second
        // argument is true here and false for the practice result.
        CrossWarResultView view = (CrossWarResultView)MainUILayer.Instance.PushForm("CrossWarResultView");
        view.ShowResult(m_Result, true);
    }

    /// <summary>
    /// Builds a result locally. The first two counts become the hero's kill and arrow figures,
    /// placed first in the blue list. Then ten red rows and ten blue rows come from creature
    /// templates in two fixed id ranges. Each of these gets a kill count of 0 or 1 from
    /// rand.Next(0, 2), a class of 1, 2, 4 or 8 from 1 &lt;&lt; rand.Next(0, 4), and the hero's
    /// level.
    /// </summary>
    private void HandleCrossLearnBattleInfoResp(NetPacket recvPacket)
    {
        m_lstResultBlue.Clear();
        m_lstResultRed.Clear();

        uint stafenum;
        uint genjinsnum;
        uint boosnum;
        recvPacket.Read(out stafenum);
        recvPacket.Read(out genjinsnum);
        recvPacket.Read(out boosnum);

        var item = new CrossResult();
        item.guid = Hero.MyHero.Guid;
        item.killNum = (short)stafenum;
        item.maxkillPlayrenum = 0;
        item.killArrowNum = (short)genjinsnum;
        item.cls = (uint)Hero.MyHero.Class;
        item.name = Hero.MyHero.Name;
        item.lv = (uint)Hero.MyHero.Level;
        m_lstResultBlue.Add(item);

        System.Random rand = new System.Random();
        for (uint i = 603005; i <= 603014; i++)
        {
            item = new CrossResult();
            item.guid = 1;
            int nend = rand.Next(0, 2);
            item.killNum = (short)(nend);
            item.maxkillPlayrenum = 0;
            item.killArrowNum = 0;
            item.cls = (uint)(1 << rand.Next(0, 4));
            // Every id in 603005–603014 and 603019–603028 needs an entry in mTemplateDir for the
            // name lookup.
            item.name = DataManager.GetStringLangById(CreaturePrototype.mTemplateDir[i].NameId);
            item.lv = (uint)Hero.MyHero.Level;
            m_lstResultRed.Add(item);
        }
        for (uint i = 603019; i <= 603028; i++)
        {
            item = new CrossResult();
            item.guid = 1;
            int nend = rand.Next(0, 2);
            item.killNum = (short)(nend);
            item.maxkillPlayrenum = 0;
            item.killArrowNum = 0;
            item.cls = (uint)(1 << rand.Next(0, 4));
            item.name = DataManager.GetStringLangById(CreaturePrototype.mTemplateDir[i].NameId);
            item.lv = (uint)Hero.MyHero.Level;
            m_lstResultBlue.Add(item);
        }

        CrossWarResultView view = (CrossWarResultView)MainUILayer.Instance.PushForm("CrossWarResultView");
        // The result is fixed to AttWin before the view shows it.
        m_Result = ECrossResult.AttWin;
        view.ShowResult(m_Result, false);
    }
}
