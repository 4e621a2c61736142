/*
 * Handles the gacha traffic of the game session: performing draws, fetching the pool and the
 * count-based prizes, claiming those prizes, listing and rolling boss gacha items, and keeping a
 * capped log of recent rewards. Incoming packets update gachaTimesPrize, the hero's
 * GachaConfigData and two item lists, then raise MPEventManager events for the UI. After each
 * config change, isRed is recomputed the same way: it becomes true when any stored prize reports
 * CanGet against the newest config, and ACTIIVITY_RED tells listeners to redraw the dot. Errors
 * from draws and prize claims go through SwitchCaseGachaError.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class GachaHandler
{
    private Hero m_hero = null;
    private GameSession m_GameSession;

    /// <summary>
    /// Filled by HandleGachaGetItems from the start of its packet.
    /// </summary>
    public GachaLucky gachaLucky = new GachaLucky();
    /// <summary>
    /// Keyed by prize _id and never cleared here. A refetch overwrites matching ids and keeps any
    /// other ids from earlier packets.
    /// </summary>
    public Dictionary<uint, GachaTimesPrize> gachaTimesPrize = new Dictionary<uint, GachaTimesPrize>();
    public bool isRed = false;//小红点
    public bool isFirstRed = false;//每日首次进入activityform中 冲钻和活动挂架连上红点
    public GachaHandler(GameSession gameSession)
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
    /// Plain assignment replaces whatever handler was registered for each opcode, so calling this
    /// again does not make a packet run twice.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(int)OpCode.GACHA_RESULT] = HandleGachaResult;
        m_GameSession._handles[(int)OpCode.GACHA_GETITEM_RESP] = HandleGachaGetItems;
        m_GameSession._handles[(int)OpCode.GACHA_LOG] = HandleGachaLog;
        m_GameSession._handles[(int)OpCode.GACHA_BOSS_GETITEM_RESP] = HandleBossGachaItemResp;
        m_GameSession._handles[(int)OpCode.GACHAR_GACHAR_RESP] = HandleGachaItemRandResp;
        m_GameSession._handles[(int)OpCode.GACHA_REWARDS_RESP] = HandleRewardLogsResp;
        m_GameSession._handles[(int)OpCode.GACHA_REWARD_UPDATE] = HandleRewardLogResp;
        m_GameSession._handles[(int)OpCode.GACHA_TIMES_PRIZE_RESP] = HandleGetTimesPrize;
    }

    /// <summary>
    /// The type is widened to uint on the wire; HandleGachaResult reads the reply.
    /// </summary>
    public void SendPerformGacha(int type)
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.GACHA_PEROFRM_REQ);
        pak.InitMemory(256);
        pak.Write((uint)type);
        m_GameSession.SendPacket(pak);
    }
    /// <summary>
    /// //发送领取达到次数奖励
    /// </summary>
   public void SendGetTimesPrize(int id)
   {
        // The id is written as an int, while HandleGetTimesPrize reads the echoed id back as a
        // uint.
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.GACHA_GET_TIMES_PRIZE_REQ);
        pak.Write(id);
        m_GameSession.SendPacket(pak);
   }

   /// <summary>
   /// 返回达到次数奖励 有错误码就返回 0 则成功
   /// </summary>
   /// <param name="recvPacket"></param>
   public void HandleGetTimesPrize(NetPacket recvPacket)
   {
       // The id comes before the result code, and both are read before the success check.
       uint id = 0;
       recvPacket.Read(out id);
       uint ret = 0;
       recvPacket.Read(out ret);
   
       // On success only the low 8 bits of the id are recorded as claimed, because of the byte
       // cast. The red dot is then recomputed against the updated config: the loop stops at the
       // first prize that CanGet, and isRed stays false if none can.
       if(ret== (int)ERR_CODE.ERR_UI_OP_SUCCEED)
       {
           HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveSuccess),true);
           Hero.MyHero.GetGachaConfigData().AddPrizeHasGet((byte)id);
           MPEventArgs Event_args = new MPEventArgs();
           Event_args.Type = MPETypes.GACHA_UPDATE;
           MPEventManager.Instance.AddNewEvent(Event_args);
            ///刷新活动界面小红点
           GachaConfigData gachaconfigdata = Hero.MyHero.GetGachaConfigData();
           isRed = false;
           foreach (KeyValuePair<uint, GachaTimesPrize> kv in gachaTimesPrize)
           {
               if (!isRed && kv.Value.CanGet(gachaconfigdata))
               {
                   isRed = true;
                   break;
               }
           }
           MPEventManager.Instance.AddNewEvent(MPETypes.ACTIIVITY_RED);
       }
       else
       {
           // Every non-success code pops a message, including codes that SwitchCaseGachaError does
           // not list.
           SwitchCaseGachaError(ret);
       }
   }

    public void SendGetGachaItems()
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.GACHA_GETITEM_REQ);
        pak.InitMemory(256);
        m_GameSession.SendPacket(pak);
    }

    /// <summary>
    /// Params are added as name, oldId, newId, and GACHA_LOG listeners read them in that position.
    /// </summary>
    public void HandleGachaLog(NetPacket recvPacket)
    {
        string name;
        recvPacket.Read(out name);
        uint oldId;
        recvPacket.Read(out oldId);
        uint newId;
        recvPacket.Read(out newId);
        MPEventArgs eventArgs = new MPEventArgs();
        eventArgs.Type = MPETypes.GACHA_LOG;
        eventArgs.Params.Add(name);
        eventArgs.Params.Add(oldId);
        eventArgs.Params.Add(newId);
        MPEventManager.Instance.AddNewEvent(eventArgs);
    }

    /// <summary>
    /// The read order is the lucky data, then the prize count and that many prizes, then the
    /// config. _index records arrival order. Example: prizes with ids 7 and 9 arriving in that
    /// order get _index 0 and 1 and are stored under keys 7 and 9. The config is set on m_hero
    /// before the red dot is recomputed from it.
    /// </summary>
    public void HandleGachaGetItems(NetPacket recvPacket)
    {
        gachaLucky.PacketTo(recvPacket);

        uint prizeTotal = 0;
        recvPacket.Read(out prizeTotal);
        isRed = false;
        for (int i = 0; i < prizeTotal;i++ )
        {
            GachaTimesPrize prize = new GachaTimesPrize();
            prize.PacketTo(recvPacket);
            prize._index = (uint)i;
            gachaTimesPrize[prize._id] = prize;        
        }

        GachaConfigData gachaconfigdata = new GachaConfigData();
        gachaconfigdata.PacketTo(recvPacket);
        m_hero.SetGachaConfigData(gachaconfigdata);
        isRed = false;
        foreach (KeyValuePair<uint, GachaTimesPrize> kv in gachaTimesPrize)
        {
            if (!isRed && kv.Value.CanGet(gachaconfigdata))
            {
                isRed = true;
                break;
            }
        }
        MPEventArgs Event_args = new MPEventArgs();
        Event_args.Type = MPETypes.GACHA_UPDATE;
        MPEventManager.Instance.AddNewEvent(Event_args);
        MPEventManager.Instance.AddNewEvent(MPETypes.ACTIIVITY_RED);
    }

    /// <summary>
    /// The error code is read first. The rollback flag, hour, result list and config are still read
    /// and stored whatever the code says, so the layout is the same on failure. GACHA_RESULT
    /// carries err, rollback, hour and the result list in that order, and the error popup appears
    /// only after both events are raised.
    /// </summary>
    public void HandleGachaResult(NetPacket recvPacket)
    {
        uint err;
        recvPacket.Read(out err);

        int nNum = 0;
        uint rollback;
        recvPacket.Read(out rollback);
        uint hour;
        recvPacket.Read(out hour);
        recvPacket.Read(out nNum);
        List<GachaResult> resultLst = new List<GachaResult>();
        for (int i = 0; i < nNum; i++)
        {
            GachaResult result = new GachaResult();
            recvPacket.Read(out result.itemIdx);
            recvPacket.Read(out result.notify);
            resultLst.Add(result);
        }

        GachaConfigData gachaconfigdata = new GachaConfigData();
        gachaconfigdata.PacketTo(recvPacket);
        m_hero.SetGachaConfigData(gachaconfigdata);
        isRed = false;
        foreach (KeyValuePair<uint, GachaTimesPrize> kv in gachaTimesPrize)
        {
            if (!isRed && kv.Value.CanGet(gachaconfigdata))
            {
                isRed = true;
                break;
            }
        }
        MPEventArgs eventArgs = new MPEventArgs();
        eventArgs.Type = MPETypes.GACHA_RESULT;
        eventArgs.Params.Add(err);
        eventArgs.Params.Add(rollback);
        eventArgs.Params.Add(hour);
        eventArgs.Params.Add(resultLst);
        MPEventManager.Instance.AddNewEvent(eventArgs);
        MPEventManager.Instance.AddNewEvent(MPETypes.ACTIIVITY_RED);
        if (err != (int)ERR_CODE.ERR_UI_OP_SUCCEED)
        {
            SwitchCaseGachaError(err);
        }
    }

    /// <summary>
    /// Static, so any handler can map a gacha error code to UI. A full bag opens the full-bag flow,
    /// five other codes show their own texts, and every remaining code shows one default text.
    /// </summary>
    public  static void SwitchCaseGachaError(uint err)
    {
        switch (err)
        {
            case (uint)ERR_CODE.ERR_UI_BAG_IS_FULL:
                Form.GotoFullBag();
                break;
            case (uint)ERR_CODE.ERR_UI_FB_RETRIEVE_NO_CRYSTAL:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000340), true);
                break;
            case (uint)ERR_CODE.ERR_UI_FB_NO_CRYSTAL:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(500000223), true);
                break;
            case (uint)ERR_CODE.ERR_UI_FB_RETRIEVE_NO_SILVER:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000341), true);
                break;
            case (uint)ERR_CODE.ERR_VIP_NOT_ENOUGH:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000342), true);
                break;
            case (uint)ERR_CODE.ERR_NOT_ENOUGH_GOLD:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000314), true);
                break;
            default:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000344), true);
                break;
        }
    }

    /// <summary>
    /// The reply fills bossGachaItems through HandleBossGachaItemResp.
    /// </summary>
    public void SendBossGachaItem(uint groupid)
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.GACHA_BOSS_GETITEM_REQ);
        pak.Write(groupid);
        m_GameSession.SendPacket(pak);
    }
    /// <summary>
    /// Rebuilt from scratch by each boss item packet.
    /// </summary>
    public List<UIItemData> bossGachaItems = new List<UIItemData>();
    /// <summary>
    /// Each entry is a type id and a count turned into game item data. BOSS_GACHA_ITEM is raised
    /// after the whole list is read.
    /// </summary>
    private void HandleBossGachaItemResp(NetPacket packet)
    {
        bossGachaItems.Clear();
        uint itemCount = 0;
        packet.Read(out itemCount);
        for (int i = 0; i < itemCount; i++)
        {
            uint typeID = 0;
            packet.Read(out typeID);
            uint itemNum;
            packet.Read(out itemNum);
            UIGameItemData data = Item.CreateGameItemData(typeID, itemNum);
            bossGachaItems.Add(data);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.BOSS_GACHA_ITEM);
    }
    public void SendBossGachaRand()
    {
        NetPacket pak = NetPacket.CreateNetPacket((ushort)OpCode.GACHA_BOSS_GACHAR_REQ);
        m_GameSession.SendPacket(pak);
    }

    /// <summary>
    /// Return 0 with a typeID of 0 raises nothing; only a non-zero typeID reaches BOSS_GACHA_RAND
    /// listeners. A non-zero return shows one fixed message and reads nothing more.
    /// </summary>
    private void HandleGachaItemRandResp(NetPacket packet)
    { 
        uint nRet;
        packet.Read(out nRet);
        if (nRet == 0)
        { 
            uint typeID;
            packet.Read(out typeID);
            if (typeID != 0)
            {
                MPEventArgs eventArgs = new MPEventArgs();
                eventArgs.Type = MPETypes.BOSS_GACHA_RAND;
                eventArgs.Params.Add(typeID);
                MPEventManager.Instance.AddNewEvent(eventArgs);
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000339), true);
        }
    }

   /// <summary>
   /// Filled in full by HandleRewardLogsResp and extended one record at a time by
   /// HandleRewardLogResp.
   /// </summary>
   public List<UIItemData> m_gachaRecordList = new List<UIItemData>();
   /// <summary>
   /// The remaining time is stored on the hero as a float before the records. The record count is a
   /// single byte, so one packet carries at most 255 records.
   /// </summary>
   private void HandleRewardLogsResp(NetPacket packet)
    {
        uint remainTime;
        packet.Read(out remainTime);
        Hero.MyHero.gachaRemainTime = remainTime * 1.0f;
        byte recordCount;
        packet.Read(out recordCount);
        m_gachaRecordList.Clear();
        for (int i = 0; i < recordCount; i++)
        {
            GachaRecord item = new GachaRecord();
            packet.Read(out item.name);
            packet.Read(out item.itemid);
            m_gachaRecordList.Add(item);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.BOSS_GACHA_REFRESH);
    }
   private void HandleRewardLogResp(NetPacket packet)
   {
       GachaRecord item = new GachaRecord();
       packet.Read(out item.name);
       packet.Read(out item.itemid);
       // Keeps a rolling window: when 10 or more records are held, the oldest at index 0 is
       // dropped before the new one is appended. Example: 10 records stay at 10 with the first
       // removed, and a list of 12 from a full refresh stays at 12.
       if (m_gachaRecordList.Count >= 10)
       {
           m_gachaRecordList.RemoveAt(0);
       }
       m_gachaRecordList.Add(item);

       MPEventManager.Instance.AddNewEvent(MPETypes.BOSS_GACHA_REFRESH);
   }
}
