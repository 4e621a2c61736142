/*
 * Client side of the gang system. Each SendX method builds a request on the game session, and a
 * handler registered in InitHandler reads the matching reply. Replies update shared state on the
 * hero (m_gang, its info, members, items and apply lists), caches on this handler (manors,
 * battles, goods, spells, invites) and ServerDataCache lists. They then pop a hint or raise an
 * MPEventManager event that views listen for. Several replies chain into new requests: a bid reply
 * refreshes the manor and bid lists, and a donation reply re-requests the donation counts.
 * Entering a manor goes through the hero's cross-server login.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class GangHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;
    /// <summary>
    /// Donation counts set by HandleRequestDonateResp.
    /// </summary>
    public uint silverDonateNum = 0;
    public uint bindGoldDonateNum = 0;
    public uint isInWeek = 0;
    /// <summary>
    /// Static, so the quest count and the last time read by HandlerGetGangQuestList are shared by
    /// every GangHandler instance.
    /// </summary>
    public static uint gangQuestCount = 0;
    public static uint lastTime = 0;
    public uint gangBuildDineExp = 0;
    /// <summary>
    /// Pending invites: HandleInvite appends each one, and the dialog callbacks remove that same
    /// item.
    /// </summary>
    public List<GangInviteItem> inviteList = new List<GangInviteItem>();

    /// <summary>
    /// Set from each goods info reply; only GGS_ACTIVED makes that reply read the goods slots.
    /// </summary>
    public GANGGOODS_STATE m_GanggoodsState = GANGGOODS_STATE.GGS_INACTIVE;
    public uint m_numFill = 0;
    public uint m_helpGoodId = 0;//要求帮助的id
    public GANGGOODS_STATE m_GanggoodsOtherState = GANGGOODS_STATE.GGS_INACTIVE;
    /// <summary>
    /// Guid of the player whose goods were fetched last; SendGangGoodsFillOther sends it back.
    /// </summary>
    public ulong playerGuid = 0;//玩家guid
    /// <summary>
    /// Manor caches: the bid list for one manor, other gangs' manors by map id, the prize box,
    /// battles by key, and this gang's own manor. The manor handlers refill them.
    /// </summary>
    public List<ManorBid> manorBidList = new List<ManorBid>();
    public Dictionary<uint, ManorBid> gangManorDic = new Dictionary<uint, ManorBid>();
    public ManorPrize prizeBox = new ManorPrize();
    public Dictionary<uint, ManorBattleVS> manorBattleDic = new Dictionary<uint, ManorBattleVS>();
    public ManorBid hasBuyManor = new ManorBid();
    public List<int> m_GangSpells = new List<int>();
    /// <summary>
    /// Eight slots, matching the fixed eight records read from each goods packet.
    /// </summary>
    public uint[] m_goodsId = new uint[8];
    public uint[] m_goodsState = new uint[8];
    public List<UIItemData> m_lstGangGoodsdata = new List<UIItemData>();
    /// <summary>
    /// Index 0 takes the remaining time and index 2 the filled count from the goods info reply;
    /// index 1 is not set here.
    /// </summary>
    uint[] m_GoodsState = new uint[3];
    public uint[] m_goodsOtherId = new uint[8];
    public uint[] m_goodsOtherState = new uint[8];
    /// <summary>
    /// InitHandler runs before the goods state is reset; the field already starts as GGS_INACTIVE.
    /// </summary>
    public GangHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
        m_GanggoodsState = GANGGOODS_STATE.GGS_INACTIVE;
    }
    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    /// <summary>
    /// Most opcodes are bound by assignment, which replaces any earlier handler. The last six use
    /// +=, so they would gain a second subscription if this ran again. Both quit opcodes share
    /// HandleQuitGang, which tells them apart by OpCode.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_ADDREQUEST_RESP] = new NetSession.HandleFunc(HandleGangAddRequestResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INFO] = new NetSession.HandleFunc(HandleGangInfo);
        m_GameSession._handles[(uint)MSG_ID.MSG_CREATEGANG_RESP] = new NetSession.HandleFunc(HandleCreateGang);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_QUIT_RESP] = new NetSession.HandleFunc(HandleQuitGang);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_QUIT_NOTIFY] = new NetSession.HandleFunc(HandleQuitGang);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_BASEINFO_RESP] = new NetSession.HandleFunc(HandleGangList);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_CHECK_APPLY_AUTHO] = new NetSession.HandleFunc(HandleAddApplyAutho);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_UPDATEOADDMEMABER] = new NetSession.HandleFunc(HandleUpdateorAddMember);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INVITE] = new NetSession.HandleFunc(HandleInvite);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_MSG] = new NetSession.HandleFunc(HandleMsg);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_UPDATEGANGINFO] = new NetSession.HandleFunc(HandleUpdateGangInfo);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_CHANGEMANIFESTO_RESP] = new NetSession.HandleFunc(HandleChangeManifesto);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_GET_BOSS_RESP] = new NetSession.HandleFunc(HandleGetBossInfo);
        
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_DONATEMONEY_RESP] = new NetSession.HandleFunc(HandleDonateMoney);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_GET_GANG_NAME_RESP] = new NetSession.HandleFunc(HandleGangName);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_ACTIVITY_RESP] = new NetSession.HandleFunc(HandleGangActivityResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_SPELL_QUERY_RESP] = new NetSession.HandleFunc(HandleGangSpellQuery);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_SPELL_LEARN_RESP] = new NetSession.HandleFunc(HandleGangSpellLearn);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_TOTEM_MESSAGE] = new NetSession.HandleFunc(HandleGangTotemMessage);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_BOSS_MESSAGE] = new NetSession.HandleFunc(HandleGangBossMessage);

        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INSTANCE_ENTER_RESP] = new NetSession.HandleFunc(HandleGangEnterMapInstanceResp);

        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INVITE_ROUTE_INVITOR] = new NetSession.HandleFunc(HandleGangInviteRouteInvitor);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INVITE_RECV_RESP] = new NetSession.HandleFunc(HandleGangInviteRecvResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INVITE_MEMBER_RESP] = new NetSession.HandleFunc(HandleGangInviteMemberResp);

        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_REQ_REQUESTLIST] = new NetSession.HandleFunc(HandleGangRequestList);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_REQ_REQUESTREMOVE] = new NetSession.HandleFunc(HandleGangRequestRemove);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_REQ_GANGLIST] = new NetSession.HandleFunc(HandlePlayerGangRequestList);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_REQ_GANGREMOVE] = new NetSession.HandleFunc(HandlePlayerRemoveRequest);

        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_NOTIFY_KICK] = new NetSession.HandleFunc(HandleKickNotitfy);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_UPDATE_PLAYER_GANG] = new NetSession.HandleFunc(HandlePlayerGangUpdate);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_CALL_HELP_NOTIFT_TO_CLIENT] = new NetSession.HandleFunc(HandleGangHelp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INSTANCE_MESSAGE] = new NetSession.HandleFunc(HandleGangInstanceMessage);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_INSTANCE_MESSAGE_RESULT] = new NetSession.HandleFunc(HandleGangInstanceResultMessage);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_BUILD_INFO] = new NetSession.HandleFunc(HandleGangBuildInfo);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_BUILD_LEVLE_UP_RESP] = new NetSession.HandleFunc(HandleGangBuildLevelUp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_GANG_QUEST_RESP] = new NetSession.HandleFunc(HandlerGetGangQuestList);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_WRITE_GAUNTLET_RESP] = new NetSession.HandleFunc(HandleGangWriteGauntlet);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_MANOR_BID_RESP] = new NetSession.HandleFunc(HandleManorBidResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_MANOR_BID_LIST_RESP] = new NetSession.HandleFunc(HandleManorBidListResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_ITEM_UP_RESP] = new NetSession.HandleFunc(HandleGangItem);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_ITEM_STROE_RESP] = new NetSession.HandleFunc(HandleGangItems);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_MANOR_RESP] = new NetSession.HandleFunc(HandleGangManor);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_ENTER_MANOR_RESP] = new NetSession.HandleFunc(HandleEnterManorResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_MANOR_BATTLE_REQUEST_RESP] = new NetSession.HandleFunc(HandleRequestManorBattleListResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_MANOR_EXIT_RESP] = new NetSession.HandleFunc(HandleExitManorResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_DONATE_ITEM_RESP] = new NetSession.HandleFunc(HandleDonateItemResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_DELETE_RESP] = new NetSession.HandleFunc(HandleGangDeleteResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_GAUNTLET_RESP] = new NetSession.HandleFunc(HandleGangGauntletMsgResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_EQUIP_GUARD_SPELL_RESP] = new NetSession.HandleFunc(HandleGuardSpellEquip);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_TOTEM_ADD_RESP] = new NetSession.HandleFunc(HandleGangTotemAdd);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_ITEM_ADD] = new NetSession.HandleFunc(HandleGangAddMethod);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_DONATE_ITEMSUCC_RESP] = new NetSession.HandleFunc(HandleGangDonateItem);
        m_GameSession._handles[(uint)MSG_ID.MSG_SET_MENOR_LEADER_RESP] = new NetSession.HandleFunc(HandleSetManorLeaderResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_ACTIVE_GANGGOODS_RESP] = new NetSession.HandleFunc(HandleGangGoodsActiveResponse);
        m_GameSession._handles[(uint)MSG_ID.MSG_FILL_GANGGOODS_RESP] = new NetSession.HandleFunc(HandleGangGoodsFillResponse);
        m_GameSession._handles[(uint)MSG_ID.MSG_FILL_GANGGOODS_HELP_RESP] = new NetSession.HandleFunc(HandleGangGoodsHelpFillResponse);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_GANGGOODS_INFO_RESP] = new NetSession.HandleFunc(HandleGangGoodsInfoResponse);
        m_GameSession._handles[(uint)MSG_ID.MSG_GET_GANGGOODS_OTHERINFO_RESP] = new NetSession.HandleFunc(HandleGangGoodsOtherOtherInfoResponse);
        m_GameSession._handles[(uint)MSG_ID.MSG_COMPLETETE_GANGGOODS_RESP] = new NetSession.HandleFunc(HandleGangGoodsCompleteResponse);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_REQUEST_BUY_DONATE_NUM_RESP] += new NetSession.HandleFunc(HandleGangBuyExtNUmResp);
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_REQUEST_DONATE_RESP] += HandleRequestDonateResp;
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_BOSS_DAMAGE_RANK] += HandleGangBossDamageRank;
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_IMPEACH_RESP] += HandleGangImpeach;
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_UPDATE_NOTICE_RESP] += HandleChangeNotice;
        m_GameSession._handles[(uint)MSG_ID.MSG_GANG_PEOPLE_AUTO_JOIN] += HandleGangPeopleAutoJoin;
    }

    
    
        /// <summary>
        /// Replaces manorBattleDic with count key/battle pairs. Dictionary.Add throws on a repeated
        /// key, which stops the read.
        /// </summary>
        public void HandleRequestManorBattleListResp(NetPacket recvPacket)
        {
            manorBattleDic.Clear();
            uint count;
            recvPacket.Read(out count);
            for (int i = 0; i < count; i++)
            {
                uint key;
                recvPacket.Read(out key);
                ManorBattleVS info = new ManorBattleVS();
                info.PacketTo(recvPacket);
                manorBattleDic.Add(key ,info);
            }

        }

    
    /// <summary>
    /// Does nothing until the hero, its gang and the gang info all exist. HandleRequestDonateResp
    /// reads the reply.
    /// </summary>
    public void SendDonate()
    {
        if (MyHero == null || MyHero.m_gang == null || MyHero.m_gang.m_gangInfo == null)
            return;
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_REQUEST_DONATE);
        request.InitMemory(256);
        request.Write(MyHero.GuidLow); //stGangRequestDonate			guid;
        request.Write(MyHero.m_gang.m_gangInfo.Id);//stGangRequestDonate			gangId;
        m_GameSession.SendPacket(request);
        return;
    }
    /// <summary>
    /// Silver count first, then bind gold; GANG_INFO tells views to redraw.
    /// </summary>
    public void HandleRequestDonateResp(NetPacket recvPacket)
    {
        recvPacket.Read(out silverDonateNum);
        recvPacket.Read(out bindGoldDonateNum);
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO);
    }
    /// <summary>
    /// After rankCount rows of name, damage and rank comes one more damage/rank pair without a
    /// name. That pair is stored as the hero's own rank data.
    /// </summary>
    public void HandleGangBossDamageRank(NetPacket recvPacket)
    {
        int rankCount;
        recvPacket.Read(out rankCount);
        // The list is cleared only when MainView exists; the packet is still read in full.
        if (MainView.Instance != null)
        {
            MainView.Instance.m_GangBossRankList.Clear();
        }
        for (int i = 0; i < rankCount; i++)
        {
            var data = new GangBossDamageRankData();
            recvPacket.Read(out data.m_PlayerName);
            recvPacket.Read(out data.m_Damage);
            recvPacket.Read(out data.m_rank);
            if (MainView.Instance != null)
            {
                MainView.Instance.m_GangBossRankList.Add(data);
            }
        }

        var data1 = new GangBossDamageRankData();
        recvPacket.Read(out data1.m_Damage);
        recvPacket.Read(out data1.m_rank);
        if (MainView.Instance != null)
        {
            MainView.Instance.m_MyHeroGangBossRankData = data1;
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANGBOSSDAMAGERANK);
    }
    /// <summary>
    /// Leaving a manor returns the hero to the game server; the packet body is not read.
    /// </summary>
    public void HandleExitManorResp(NetPacket recvPacket)
    {
        Hero.MyHero.ReturnGameServer();
    }
    public void SendExitManor()
     {
         NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_MANOR_EXIT);
         request.InitMemory(256);
         m_GameSession.SendPacket(request);
     }
     public void SendSetManorLeader(uint manorId,uint player)
     {
         NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_SET_MENOR_LEADER);
         request.InitMemory(256);
         request.Write(manorId);
         request.Write(player);
         m_GameSession.SendPacket(request);
     }
     public void HandleSetManorLeaderResp(NetPacket recvPacket)
     {
         uint errorCode;
         recvPacket.Read(out errorCode);
         // Only success leads to a manor refresh. Every other code shows the generic message.
         if (errorCode == (uint)ErrorCode.ERR_MANOR_LEADER_MAX)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98800009), true);
         }
         else if (errorCode != (uint)ErrorCode.ERR_SUCCESS)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000029), true);
         }
         else
         {
             SendRequestmanorGang();
         }

     }
     /// <summary>
     /// Answered by HandleRequestManorBattleListResp, which replaces manorBattleDic.
     /// </summary>
     public void SendRequestManorBattleList()
     {
         NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_MANOR_BATTLE_REQUEST);
         request.InitMemory(256);
         m_GameSession.SendPacket(request);
     }

     /// <summary>
     /// Requests the member list; HandleGangInfo reads the answer.
     /// </summary>
     public void SendGetGangMemberInfo()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_INFO);
        m_GameSession.SendPacket(request);
    }

    // 创建帮派
    public void SendCreateGang(string gangName, byte gangFlagIcon, string gangNotice)
    {
        // Level 20 is checked on the client, and the same number fills the message, so changing
        // the level means changing both places.
        if (MyHero.Level < 20)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000422), 20), true);
            return;
        }
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_CREATE_GANG);
        request.InitMemory(256);
        request.Write(gangName);
        request.Write(gangFlagIcon);
        request.Write(gangNotice);
        m_GameSession.SendPacket(request);
    }
    /// <summary>
    /// Return 0 carries a name that fills the success text. Any other code shows one failure text
    /// and reads no name.
    /// </summary>
    public void HandleGangImpeach(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);
        if (ret == 0)
        {
            string name;
            recvPacket.Read(out name);
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98345003), name), true);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98345004), true);
        }
    }
    public void SendGangImpeach()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_REQUEST_IMPEACH);
        request.InitMemory(256);
        m_GameSession.SendPacket(request);
    }
     /// <summary>
     /// Each known error pops its own text, and unknown codes pop nothing. Every reply, success
     /// included, re-requests the manor list and the bid list of the manor selected in
     /// GangTerritoryFightForm, so that form's instance must exist when the reply arrives.
     /// </summary>
     public void HandleManorBidResp(NetPacket recvPacket)
     {
         uint resp;
         recvPacket.Read(out resp);
         if (resp == (uint)ErrorCode.ERR_GANG_NOT_FIND)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000021), true);
         }          
         else if (resp == (uint)ErrorCode.ERR_MANOR_GANG_MAX)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000022), true);
         }
         else if (resp == (uint)ErrorCode.ERR_MANOR_BID_SILVER_NOT_ENOUGH)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000023), true);
         }
         else if (resp == (uint)ErrorCode.ERR_MANOR_BID_MAX)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000024), true);
         }
         else if (resp == (uint)ErrorCode.ERR_MANOR_BID_MONEY_MIN)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000025), true);
         }
         else if (resp == (uint)ErrorCode.ERR_MANOR_SAM_POTATO)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000026), true);
         }
         else if (resp == (uint)ErrorCode.ERR_GANG_LEVEL_NOT_ENOUGH)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000027), true);
         }
         else if (resp == (uint)ErrorCode.ERR_MANOR_BID_LEVEL_NOT_ENOUGH)
         {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000028), true);
         }
         SendRequestmanorGang();
         SendManorBidList(GangTerritoryFightForm.Instance.selectManorId);
     }
     /// <summary>
     /// Money goes first as an int, then the manor id; the reply is read by HandleManorBidResp.
     /// </summary>
     public void SendManorBid(int money, uint manorId)
     {
         NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_MANOR_BID);
         request.InitMemory(256);
         request.Write(money);
         request.Write(manorId);
         m_GameSession.SendPacket(request);
     }
     public void SendManorBidList(uint manorId)
     {
         NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_MANOR_BID_LIST);
         request.InitMemory(256);
         request.Write(manorId);
         m_GameSession.SendPacket(request);
     }
     /// <summary>
     /// The bid list is replaced by count bids, and GANG_MANOR_DETAIL is raised.
     /// </summary>
     public void HandleManorBidListResp(NetPacket recvPacket)
     {
         uint manorId;
         recvPacket.Read(out manorId);
         uint count;
         recvPacket.Read(out count);
         manorBidList.Clear();
         for (int i = 0; i < count; i++)
         {
             ManorBid info = new ManorBid();
             info.PacketTo(recvPacket);
             manorBidList.Add(info);
         }
         MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MANOR_DETAIL);
     }
     public void HandleManorGangResp(NetPacket recvPakcet)
     {
         Dictionary<uint, ManorBid> gangList = new Dictionary<uint, ManorBid>();
         uint mapleafNum;
         recvPakcet.Read(out mapleafNum);
         uint mapId;
         for (int i = 0; i < mapleafNum; i ++ )
         {
             recvPakcet.Read(out mapId);
             ManorBid info = new ManorBid();
             info.PacketTo(recvPakcet);
             gangList[mapId] = info;
         }
     }
     /// <summary>
     /// Answered by HandleGangManor; the bid and leader replies also call this to refresh.
     /// </summary>
     public void SendRequestmanorGang()
     {
         NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_MANOR_REQ);
         request.InitMemory(256);
         m_GameSession.SendPacket(request);
     }
     /// <summary>
     /// Read order: this gang's manor, the week flag, count map-id/bid pairs, the prize box, then
     /// battlecount map-id/battle pairs. While reading bids it counts those whose global gang id
     /// matches this server's GsPhyId and the hero's gang id, and stores that count as LandNum.
     /// Example: three bids, two of them the hero's gang, give LandNum 2.
     /// </summary>
     void HandleGangManor(NetPacket packet)
     {
         hasBuyManor.PacketTo(packet);//占领状况
         packet.Read(out isInWeek);//1为显示申请战场按钮0为不显示
         gangManorDic.Clear();//其他状况
         uint count;
         packet.Read(out count);
         int ManorNum = 0;
         for (int i = 0; i < count; i++)
         {
             uint mapid;
             ManorBid info = new ManorBid();
             packet.Read(out mapid);
             info.PacketTo(packet);
             gangManorDic.Add(mapid, info);
             // m_gang is checked first, so a hero without a gang counts zero and LandNum is not
             // set.
             if (Hero.MyHero.m_gang != null && info._globalGangId._gsId == Hero.MyHero.GameServerSession.GsPhyId && info._globalGangId._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
             {
                 ManorNum++;
             }
         }
         prizeBox.PacketTo(packet);//宝箱领取状况

         if (Hero.MyHero.m_gang != null)
         {
             Hero.MyHero.m_gang.LandNum = ManorNum;
         }
         // Map ids must be unique within the packet, because Dictionary.Add throws on a repeat,
         // like the bid loop above.
         manorBattleDic.Clear();//七日内庄园挑战关系
         uint battlecount;
         packet.Read(out battlecount);
         for (int i = 0; i < battlecount; i++)
         {
             uint mapid;
             ManorBattleVS info = new ManorBattleVS();
             packet.Read(out mapid);
             info.PacketTo(packet);
             manorBattleDic.Add(mapid, info);
         }
         MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MANOR_LIST);
     }
    public void SendGangSpellQuery(string gangName)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_SPELL_QUERY);
        request.InitMemory(256);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// Result 0 carries ip, name, port and key. The name string, port and key go to the
    /// cross-server login, in the same positions where CrossHandler passes the address, port and
    /// token. Any other result shows a single text.
    /// </summary>
    public void HandleEnterManorResp(NetPacket recvPacket)
    {
        uint ip;
        string name;
        uint port, result;
        recvPacket.Read(out result);
        if (result == 0)
        {
            recvPacket.Read(out ip);
            recvPacket.Read(out name);
            recvPacket.Read(out port);
            string key;
            recvPacket.Read(out key);
            Hero.MyHero.LoginToCrossServer(name, port, key);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100383), true);
        }
    }
    /// <summary>
    /// Answered by HandleEnterManorResp.
    /// </summary>
    public void SendEnterManor(uint manorId)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_ENTER_MANOR);
        request.InitMemory(256);
        request.Write(manorId);
        m_GameSession.SendPacket(request);

    }
    // 退出帮派
    public void SendQuitGang()
    {
        // The client refuses to quit in two cases. The first is any battle in the session
        // handler's manorBattleDic where the hero's gang on this server is attacker or defender
        // and the winner's server and gang ids are both 0. The second is any accepted gang quest.
        // Without a gang nothing is sent.
        if (MyHero.m_gang != null)
        {
            foreach(var pair in Hero.MyHero.GameServerSession.m_GangHandler.manorBattleDic){
                if(((Hero.MyHero.m_gangId == pair.Value._attacker._globalGangId._gangId && 
                    Hero.MyHero.GameServerSession.GsPhyId == pair.Value._attacker._globalGangId._gsId) ||
                    (Hero.MyHero.m_gangId == pair.Value._defender._globalGangId._gangId&&
                    Hero.MyHero.GameServerSession.GsPhyId == pair.Value._defender._globalGangId._gsId))){
                    if(pair.Value._result._winner._gsId == 0 && pair.Value._result._winner._gangId == 0){
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335315), true);
                        return;
                    }
                }
            }
            if (MyHero.GetNumQuestAcceptCount(QUEST_TYPE.QUEST_TYPE_GANG) != 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000423), true);
                return;
            }
            NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_QUIT_REQ);
            request.InitMemory(256);
            request.Write(MyHero.m_gang.m_gangInfo.Id);
            m_GameSession.SendPacket(request);
        }
    }
    /// <summary>
    /// All three fields are read before the result is checked. On success the fightBook text is
    /// updated in two places: the hero's gauntletInfo entry for gangId, and the cached gauntlet
    /// gang with that id whose gauntletedInfo holds the hero's gang.
    /// </summary>
    public void HandleGangGauntletMsgResp(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        uint gangId;
        recvPacket.Read(out gangId);
        string msg;
        recvPacket.Read(out msg);
        if (result == (uint)ErrorCode.ERR_GANG_GAUNTLETED)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000017), true);
        }
        else if (result == (uint)ErrorCode.ERR_GANG_ALREADY_REQUEST_GAUNTLET)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000018), true);
        }
        else if (result == (uint)ErrorCode.ERR_GANG_REQUEST_GAUNTLET)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000019), true);
        }
        else if (result == (uint)ErrorCode.ERR_GANG_REQUEST_GAUNTLET_THIS_WEEK)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000020), true);
        }
        else if (result == (uint)ErrorCode.ERR_SUCCESS)
        {
            if (Hero.MyHero.m_gang.m_gangInfo.gauntletInfo.ContainsKey(gangId))
            {
                Hero.MyHero.m_gang.m_gangInfo.gauntletInfo[gangId].fightBook = msg;
            }
            for (int i = 0; i < ServerDataCache.Instance._gangGauntletList.Count; i++)
            {
                GangInformation info = (GangInformation)ServerDataCache.Instance._gangGauntletList[i];;
                if(info.Id == gangId && info.gauntletedInfo.ContainsKey(Hero.MyHero.m_gang.m_gangInfo.Id)){
                    info.gauntletedInfo[Hero.MyHero.m_gang.m_gangInfo.Id].fightBook = msg;
                }
            }
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000016), true);
        }

    }
    /// <summary>
    /// Gang id first, then the message text; HandleGangGauntletMsgResp reads the reply.
    /// </summary>
    public void SendGangGauntletMsg(uint gangId, string msg)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_GAUNTLET_REQ);
        request.InitMemory(256);
        request.Write(gangId);
        request.Write(msg);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// On success GANG_GAUNTLET_SUC carries the gang id, and the full gauntlet list is reloaded
    /// with index 0, count 0, an empty name and eTypeGauntAll.
    /// </summary>
    public void HandleGangWriteGauntlet(NetPacket recvPack)
    {
        uint result;
        recvPack.Read(out result);
        uint gangid;
        recvPack.Read(out gangid);
        if (result == (uint)ErrorCode.ERR_SUCCESS)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000014), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_GAUNTLET_SUC, gangid);
            SendGangList(0, 0, string.Empty, eGangListFilter.eTypeGauntAll);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000015), true);
        }
    }
    public void SendGangWriteGauntlet(uint gangId)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_WRITE_GAUNTLET_REQ);
        request.InitMemory(256);
        request.Write(gangId);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// Field order is index, count, search name, then the filter as a uint. HandleGangList reads
    /// the filter back to choose which cache to fill.
    /// </summary>
    public void SendGangList(ushort index, byte num, string searchName, eGangListFilter filter = eGangListFilter.eTypeApply)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_BASEINFO_REQ);
        request.InitMemory(256);
        request.Write(index);
        request.Write(num);
        request.Write(searchName);
        request.Write((uint)filter);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// Only a hero without a gang can apply, and five pending applications is the limit. At five or
    /// more the list is refreshed once and the count rechecked before the request is refused.
    /// </summary>
    public void SendAddRequestGang(uint gangId)
    {
        if (MyHero.m_gang == null)
        {
            if (MyHero.ApplyGangIdCount() >= 5)
            {
                MyHero.RefreshApplyGangList();
                if (MyHero.ApplyGangIdCount() >= 5)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100232), true);
                    return;
                }
            }
            NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_ADDREQUEST);
            request.InitMemory(256);
            request.Write(gangId);
            m_GameSession.SendPacket(request);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000424), true);
        }
    }

    // 回复申请加入帮派结果
    private void HandleGangAddRequestResp(NetPacket recvPacket)
    {
        // Success carries the gang id, recorded with the server time as a pending application. The
        // time error carries seconds, shown as hours and minutes through TimeSpan: 5400 gives 1
        // and 30. Hours drops whole days, so 90000 gives 1 and 0. Unlisted codes show nothing.
        uint result;
        recvPacket.Read(out result);
        switch ((ErrorCode)result)
        {
            case ErrorCode.ERR_SUCCESS:
                {
                    uint gangId = 0;
                    recvPacket.Read(out gangId);
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100371), true);
                    MyHero.AddApplyGangId(gangId, Hero.MyHero.GameServerTime);
                    MPEventManager.Instance.AddNewEvent(MPETypes.PLAYER_APPLY_GANG);
                }
                break;
            case ErrorCode.ERR_ALREADY_INGUILD:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000424), true);
                }
                break;
            case ErrorCode.ERR_GANG_REQ_TIME_ERR:
                {
                    uint time = 0;
                    recvPacket.Read(out time);
                    TimeSpan ts = new TimeSpan(0, 0, (int)time);
                    string format = DataManager.GetStringLangById(520000013);
                    string message = string.Format(format, ts.Hours, ts.Minutes);
                    HintUILayer.Instance.PopMsgBox(message, true);
                }
                break;
            case ErrorCode.ERR_GANG_FULL:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000012), true);
                break;
        }
    }

    /// <summary>
    /// Both overloads use one opcode. A leading byte of 0 means the next field is the target's low
    /// guid, and 1 means it is a name.
    /// </summary>
    public void SendInvite(ulong objGUID)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_INVITE_MEMBER);
        request.InitMemory(256);
        byte cls = 0;
        request.Write(cls);
        request.Write(ObjectDef.GET_LOW_GUID(objGUID));
        m_GameSession.SendPacket(request);
    }
    public void SendInvite(string name)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_INVITE_MEMBER);
        request.InitMemory(256);
        byte cls = 1;
        request.Write(cls);
        request.Write(name);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// Only a refusal shows a message, with the refusing player's name.
    /// </summary>
    private void HandleGangInviteRouteInvitor(NetPacket recvPacket)
    {
        bool accept;
        recvPacket.Read(out accept);
        string name;
        recvPacket.Read(out name);
        if (accept == false)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000428), name), true);
        }
    }
    public void SendGangSpellQuery()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_SPELL_QUERY);
        m_GameSession.SendPacket(request);
    }
    public void SendGangSpellLearn(uint spellId)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_SPELL_LEARN);
        request.Write(spellId);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// Each error carries a different follow-up field: a name for the member-limit and
    /// already-in-gang cases, seconds for the time error. Other codes read nothing more and show
    /// nothing.
    /// </summary>
    private void HandleGangInviteMemberResp(NetPacket recvPacket)
    {
		uint result;
        recvPacket.Read(out result);
        switch ((ErrorCode)result)
        {
            case ErrorCode.ERR_TARGET_MEMBER_MAX:
                {
                    string name; ;
                    recvPacket.Read(out name);
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000429), name), true);
                }
                break;
            case ErrorCode.ERR_TARGET_INGUILD:
                {
                    string memberName; ;
                    recvPacket.Read(out memberName);
                    HintUILayer.Instance.PopMsgBox(memberName + DataManager.GetStringLangById(400000284), true);
                }
                break;
            case ErrorCode.ERR_GANG_INVITE_TIME_ERR:
                {
                    uint time = 0;
                    recvPacket.Read(out time);
                    TimeSpan ts = new TimeSpan(0, 0, (int)time);
                    string format = DataManager.GetStringLangById(400000430);
                    string message = string.Format(format, ts.Hours, ts.Minutes);
                    HintUILayer.Instance.PopMsgBox(message, true);
                }
                break;
        }
	}
    private void HandleInvite(NetPacket recvPacket)
    {
        // With the refuse setting on, the invite is dropped before any field is read.
        if (GameSetting.Instance.m_refuseGangInvite)
            return;
        GangInviteItem item = new GangInviteItem();
        recvPacket.Read(out item.inviteName);
        recvPacket.Read(out item.gangName);
        recvPacket.Read(out item.gangId);
        recvPacket.Read(out item.inviteId);
        // The item is kept in inviteList and attached to the dialog, so whichever button is
        // pressed replies for that invite and removes that same item.
        inviteList.Add(item);
        string text = string.Format(DataManager.GetStringLangById(400000431), item.inviteName, item.gangName);
        MessageBox box = MessageManager.Instance.PopMsgBox(text, DataManager.GetStringLangById(400000432), new Response(InviteOk), DataManager.GetStringLangById(400000433), new Response(InviteDefuse));
        box.data = item;
    }

    // 更新帮派基本信息
    private void HandleUpdateGangInfo(NetPacket recvPacket)
    {
        // The packet is skipped if the hero has no gang. ReadGangInfo writes into m_gangInfo by
        // ref.
        if (MyHero.m_gang == null)
        {
            return;
        }
        Gang.ReadGangInfo(recvPacket, ref MyHero.m_gang.m_gangInfo);
        if (MyHero.m_gang.m_gangInfo.activityOpenBossCount > 0)
        {
            SubMenu.SetBossNum();
            // The static isOpenGangMatch makes the enter prompt appear once. Later packets with a
            // positive boss count only refresh the boss number, and the flag resets when the count
            // drops to 0. Inside this gang's build map the submenu also switches to the gang view.
            if (!SubMenu.isOpenGangMatch)
            {
                SubMenu.isOpenGangMatch = true;

                if (MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_BUILD)
                {
                    if (MyHero.InstanceID.UID == Hero.MyHero.m_gang.m_gangInfo.Id && SubMenu.Instance != null)
                    {
                        SubMenu.Instance.SetGangView();
                    }
                }
                // OK enters the gang's map with false, so it takes the manor path of
                // SendEnterMapInstance rather than the instance path.
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98324004), DataManager.GetCommandName(CommandName.eOK), new Response(box =>
                {
                    Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(Hero.MyHero.m_gang.m_gangInfo.Id, false);
                }), DataManager.GetCommandName(CommandName.eCancel), null);
            }
        }
        else
        {
            SubMenu.isOpenGangMatch = false;
        }
        SubMenu.SetBossNum();
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO_UPDATE);
    }

    public void HandleMsg(NetPacket recvPacket)
    {
        if (MyHero.m_gang != null)
        {
            MyHero.m_gang.ProcessGangMsg(recvPacket);
        }
    }

    /// <summary>
    /// The invite comes back from the box's data. This callback replies with accept true and
    /// InviteDefuse with false, and both remove the item from inviteList.
    /// </summary>
    private void InviteOk(MessageBox box)
    {
        GangInviteItem inviteItem = (GangInviteItem)box.data;
        SendInviteResp(inviteItem.inviteId, inviteItem.inviteName, inviteItem.gangId, true);
        inviteList.Remove(inviteItem);
    }

    private void InviteDefuse(MessageBox box)
    {
        GangInviteItem inviteItem = (GangInviteItem)box.data;
        SendInviteResp(inviteItem.inviteId, inviteItem.inviteName, inviteItem.gangId, false);
        inviteList.Remove(inviteItem);
    }

    /// <summary>
    /// Field order is invitor id, invitor name, gang id, then the accept flag.
    /// </summary>
    public void SendInviteResp(uint invitorId, string invitorName, uint gangId, bool accept)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_INVITE_RESP);
        request.InitMemory(256);
        request.Write(invitorId);
        request.Write(invitorName);
        request.Write(gangId);
        request.Write(accept);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangInviteRecvResp(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        switch ((ErrorCode)result)
        {
            case ErrorCode.ERR_GANG_INVITE_TIME_ERR:
                {
                    uint time = 0;
                    recvPacket.Read(out time);
                    TimeSpan ts = new TimeSpan(0, 0, (int)time);
                    string format = DataManager.GetStringLangById(400000426);
                    string message = string.Format(format, ts.Hours, ts.Minutes);
                    HintUILayer.Instance.PopMsgBox(message, true);
                }
                break;
        }
    }

    // 帮派信息
    private void HandleGangInfo(NetPacket recvPacket)
    {
        // A non-zero type carries the gang. A missing gang is created; an existing one has its
        // members cleared so the load replaces them. Type 0 carries only the hero's remaining quit
        // time. Both paths raise GANG_MEMBER_UPDATE.
        int type = 0;
        recvPacket.Read(out type);
        if (type != 0)
        {
            if (MyHero.m_gang == null)
            {
                MyHero.m_gang = new Gang(MyHero);
            }
            else
            {
                MyHero.m_gang.m_members.Clear();
            }
            MyHero.m_gang.LoadGangByPacket(recvPacket);
        }else{
            recvPacket.Read(out Hero.MyHero.m_GangRemainQuitTime);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MEMBER_UPDATE);
    }


    // 学习帮派技能
    private void HandleGangSpellLearn(NetPacket recvPacket)
    {
        // The spell id comes before the result. Only the listed results show a message, and only
        // success also raises GANG_SKILL_UPDATE.
        uint spellId = 0;
        recvPacket.Read(out spellId);
        int result;
        recvPacket.Read(out result);
        if (result == (int)ErrorCode.ERR_SUCCESS)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000434), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_SKILL_UPDATE);
        }
        else if (result == (int)ErrorCode.ERR_GANG_MASTER_ONLY)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000435), true);
        }
        else if (result == (int)ErrorCode.ERR_SPELL_LEVEL_NOT_REACH)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000436), true);
        }
        else if (result == (int)ErrorCode.ERR_GANG_MONEY_NOT_ENOUGH)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000437), true);
        }
    }

    // 帮派技能列表
    private void HandleGangSpellQuery(NetPacket recvPacket)
    {
        // Replaces the spell id list with spellAmount ids read in order.
        m_GangSpells.Clear();
        int spellAmount;
        recvPacket.Read(out spellAmount);
        for (int i = 0; i < spellAmount; i++)
        {
            int spellId;
            recvPacket.Read(out spellId);
            m_GangSpells.Add(spellId);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_SKILL_UPDATE);
    }

    // 创建帮派结果
    private void HandleCreateGang(NetPacket recvPacket)
    {
        // The two time errors carry seconds, turned into hours and minutes as in the apply reply.
        // The other listed codes read nothing more, and unlisted codes show nothing.
        uint result = 0;
        recvPacket.Read(out result);
        switch ((ErrorCode)result)
        {
            case ErrorCode.ERR_SUCCESS:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100365), true);
                    MPEventManager.Instance.AddNewEvent(MPETypes.GANG_CREATE);
                }
                break;
            case ErrorCode.ERR_GANG_ALREADY_EXIST:
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100228)), true);
                }
                break;
            case ErrorCode.ERR_GANG_HAVE_SAME_NAME:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100229), true);
                }
                break;
            case ErrorCode.ERR_GANG_QUIT_TIME_ERR:
                {
                    uint time;
                    recvPacket.Read(out time);
                    TimeSpan ts = new TimeSpan(0, 0, (int)time);
                    string format = DataManager.GetStringLangById(400000268);
                    string message = string.Format(format, ts.Hours, ts.Minutes);
                    HintUILayer.Instance.PopMsgBox(message, true);
                }
                break;
            case ErrorCode.ERR_GANG_CREATE_TIME_ERR:
                {
                    uint time;
                    recvPacket.Read(out time);
                    TimeSpan ts = new TimeSpan(0, 0, (int)time);
                    string format = DataManager.GetStringLangById(97100230);
                    string message = string.Format(format, ts.Hours, ts.Minutes);
                    HintUILayer.Instance.PopMsgBox(message, true);
                }
                break;
        }
    }

    // 退出帮派结果
    private void HandleQuitGang(NetPacket recvPacket)
    {
        // Serves both the quit reply and the quit notice. Success clears m_gang first. For a
        // notice, a hint shows and member info is requested again; for the player's own quit, a
        // system chat line is posted. GANG_DELETE carries the hero's guid.
        uint result;
        recvPacket.Read(out result);
        if (result == (uint)ErrorCode.ERR_SUCCESS)
        {
            MyHero.m_gang = null;
            if (recvPacket.OpCode == (uint)MSG_ID.MSG_GANG_QUIT_NOTIFY)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000441), true);
                MyHero.GameServerSession.m_GangHandler.SendGetGangMemberInfo();
            }
            else
            {
                MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, DataManager.GetStringLangById(400000442), 0, 0, null, 0,0);
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_DELETE, MyHero.Guid);
        }
        else if (result == (uint)ErrorCode.ERR_HAVE_GANG_QUEST_ACCEPTED)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000423), true);
        }
    }

    // 帮派列表
    private void HandleGangList(NetPacket recvPacket)
    {
        // A filter with either gauntlet bit set fills the gauntlet cache; any other filter fills
        // the general list. The chosen list is cleared first. Gangs with number 0 are still read
        // so the packet stays aligned, but they are not kept. Only the general list is sorted.
        // GANG_LIST carries the filter so listeners can tell which list changed.
        uint filter;
        byte gangCount = 0;
        recvPacket.Read(out filter);
        recvPacket.Read(out gangCount);
        
        bool Gauntlet = false;
        if ((filter & ((uint)eGangListFilter.eTypeGauntAll)) != 0 ||
            (filter & ((uint)eGangListFilter.eTypeGauntGange)) != 0 )
        {
            Gauntlet = true;
        }
        if (Gauntlet)
            ServerDataCache.Instance._gangGauntletList.Clear();
        else
            ServerDataCache.Instance._gangInfoList.Clear();
        for (int i = 0; i < gangCount; i++)
        {
            GangInformation info = new GangInformation();
            Gang.ReadGangInfo(recvPacket, ref info);
            if(info.number == 0)
                continue;
            if (Gauntlet)
                ServerDataCache.Instance._gangGauntletList.Add(info);
            else
            {
                ServerDataCache.Instance._gangInfoList.Add(info);
            }
        }
        
        if(!Gauntlet)
            ServerDataCache.Instance._gangInfoList.Sort(CompareGangItem);
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_LIST, (ulong)filter);
    }
    /// <summary>
    /// Orders by level, highest first; -1 when a has the higher level, 1 otherwise, equal levels
    /// included.
    /// </summary>
    int CompareGangItem(UIItemData a, UIItemData b)
    {
        GangInformation binfo = (GangInformation)a;
        GangInformation linfo = (GangInformation)b;
        if (binfo.level > linfo.level)
        {
            return -1;
        }
        else
        {
            return  1;
        }
    }
    // 通知队长有人申请加入
    private void HandleAddApplyAutho(NetPacket recvPacket)
    {
        // Ignored without a gang. This live notice passes true to AddApplyPlayer, while the bulk
        // list in HandleGangRequestList passes false.
        if (MyHero.m_gang == null)
        {
            return;
        }
        GangAddItem item = new GangAddItem();
        recvPacket.Read(out item.reqAddId);
        recvPacket.Read(out item.reqAddName);
        recvPacket.Read(out item.cls);      
        recvPacket.Read(out item.reqLevel);
        recvPacket.Read(out item.fight);
        recvPacket.Read(out item.applyTime);
        MyHero.m_gang.AddApplyPlayer(item, true);
    }

    // 响应是否接受请求
    public void SendAddResponse(uint requestId, bool accept)
    {
        // Field order is accept, requester id, then the gang id, so m_gang must be set.
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_CHECK_APPLY_REQ);
        request.InitMemory(256);
        request.Write(accept);
        request.Write(requestId);
        request.Write(MyHero.m_gang.m_gangInfo.Id);
        m_GameSession.SendPacket(request);
    }

    // 更新帮派成员
    private void HandleUpdateorAddMember(NetPacket recvPacket)
    {
        // Type 0 is a departure that carries gang and player ids. If the player is the hero
        // (matched by low guid), m_gang is dropped and GANG_DELETE raised. Otherwise the member is
        // removed, and its player guid is rebuilt with MAKE_GUID for the event. Any other type is
        // a member record read by the gang; a returned id of 0 raises nothing.
        int type = 0;
        recvPacket.Read(out type);
        if (type == 0) // 离开帮派
        {
            uint gangId; recvPacket.Read(out gangId);
            uint playerId; recvPacket.Read(out playerId);
            if (playerId == ObjectDef.GET_LOW_GUID(MyHero.Guid))
            {
                MyHero.m_gang = null;
                MPEventManager.Instance.AddNewEvent(MPETypes.GANG_DELETE, MyHero.Guid);
            }
            else if (MyHero.m_gang != null)
            {
                MyHero.m_gang.m_members.Remove(playerId);
                MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MEMBER_UPDATE_ONE, ObjectDef.MAKE_GUID((uint)OBJECT_TYPE_MASK.TYPE_MASK_PLAYER, playerId));
            }
        }
        else
        {
            if (MyHero.m_gang != null)
            {
                uint id = MyHero.m_gang.ReadGangMember(recvPacket);
                if (id != 0)
                {
                    MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MEMBER_UPDATE_ONE, ObjectDef.MAKE_GUID((uint)OBJECT_TYPE_MASK.TYPE_MASK_PLAYER, id));
                }
            }
        }
        // After any change the gang's fighting total is recomputed, and the top form is marked
        // dirty if it is the gang form or the rank form.
        if (Hero.MyHero.m_gang != null)
        {
            Hero.MyHero.m_gang.m_gangInfo.fighting = Hero.MyHero.m_gang.GetFight();
            Form form = MainUILayer.Instance.TopForm();
            if (form.GetFormType() == FormType.FORM_TYPE_SYSTEM_GANG ||
                 form.GetFormType() == FormType.FORM_TYPE_RANK)
            {
                form.Dirty();
            }
        }
    }

    // 踢出帮派指定玩家
    public void SendKickMember(uint playerId, string playerName)
    {
        // Sent only while in a gang; field order is player id, player name, then gang id.
        if (MyHero.m_gang != null)
        {
            NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_KICK_REQ);
            request.InitMemory(256);
            request.Write(playerId);
            request.Write(playerName);
            request.Write(MyHero.m_gang.m_gangInfo.Id);
            m_GameSession.SendPacket(request);
        }
    }

    // 错误推送
    public void HandleError(uint errorCode)
    {
        // Maps gang error codes to hint texts; unlisted codes show nothing.
        switch (errorCode)
        {
            case (uint)ErrorCode.ERR_GANG_QUIT_TIME_ERR:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000443), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_CREATE_TIME_ERR:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000444), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_MONEY_NOT_ENOUGH:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000285), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_ALREADY_EXIST:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000445), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_HAVE_SAME_NAME:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000446), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_INVITE_TIME_ERR:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000447), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_MEMBER_MAX:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000448), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_MASTER:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000449), true);
                }
                break;
            case (uint)ErrorCode.ERR_GANG_REQ_TIME_ERR:
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000450), true);
                }
                break;
        }

    }

    public void SendChangeTitle(ulong targetGUID, string targetName, byte targetTitle)
    {
        // Only a null hero returns early; m_gang and its info must exist for the gang id write
        // below.
        if (MyHero == null)
        {
            return;
        }
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_CHANGETITLE_REQ);
        request.InitMemory(256);
        request.Write(ObjectDef.GET_LOW_GUID(targetGUID));
        request.Write(targetName);
        request.Write(targetTitle);
        request.Write(MyHero.m_gang.m_gangInfo.Id);
        m_GameSession.SendPacket(request);
    }

    public void SendChangeManifesto(string notice)
    {
        if (MyHero == null)
        {
            return;
        }
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_CHANGEMANIFESTO_REQ);
        request.InitMemory(256);
        request.Write(MyHero.m_gang.m_gangInfo.Id);
        request.Write(notice);
        m_GameSession.SendPacket(request);
    }
    public void SendChangeNotice(string notice)
    {
        if (MyHero == null)
        {
            return;
        }
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_UPDATE_NOTICE_QRUEST);
        request.InitMemory(256);
        request.Write(MyHero.m_gang.m_gangInfo.Id);
        request.Write(notice);
        m_GameSession.SendPacket(request);
    }
    public void HandleGetBossInfo(NetPacket recvPacket)
    {
        // In both cases the gang match flag is cleared and the submenu switches to the gang view.
        // Only when isShow is set are the success flag and rank read and handed to the reward
        // form.
        GangBuildBossRewardData data = new GangBuildBossRewardData();
        recvPacket.Read(out data.isShow);
        if(data.isShow){
            recvPacket.Read(out data.isSuc);
            recvPacket.Read(out data.rank);
            GangBuildBossRewardForm.SetGangBuildBossRewardData(data);

            SubMenu.isOpenGangMatch = false;
            if (SubMenu.Instance != null)
            {
                SubMenu.Instance.SetGangView();
            }
        }else{
            SubMenu.isOpenGangMatch = false;
            if (SubMenu.Instance != null)
            {
                SubMenu.Instance.SetGangView();
            }
        }
    }


    public void HandleChangeManifesto(NetPacket recvPacket)
    {
        // Success carries the new text into m_gangInfo.notice and needs a gang. Other results read
        // nothing and show nothing.
        uint result = 0;
        recvPacket.Read(out result);
        if (result == (uint)ErrorCode.ERR_SUCCESS)
        {
            recvPacket.Read(out MyHero.m_gang.m_gangInfo.notice);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000451), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO);
        }
    }
    public void HandleChangeNotice(NetPacket recvPacket)
    {
        // Same shape as HandleChangeManifesto, but stores into m_Notice and shows its own text.
        uint result = 0;
        recvPacket.Read(out result);
        if (result == (uint)ErrorCode.ERR_SUCCESS)
        {
            recvPacket.Read(out MyHero.m_gang.m_gangInfo.m_Notice);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000664), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO);
        }
    }
    public bool SendEnterMapInstance(uint gangId,bool bGangMapInstance = false)
    {

        // Checks run in order, and the first failure shows a hint and returns false. They are:
        // following a leader; already inside the target (the gang build sub-map for an instance
        // entry, the build map otherwise, each only when the instance UID equals gangId); a boss
        // map for a non-instance entry; a non-zero PvP timer. Only when all pass is the request
        // sent and true returned.
        if (Hero.MyHero.IsFollowLeader)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306002), true);
            return false;
        }
        if (bGangMapInstance)
        {
            //在帮派副本中
            if (MyHero.mapInfo.subType == (uint)SUB_MAP_TYPE.SUB_MAP_GANG_BUILD)
            {
                if (MyHero.InstanceID.UID == gangId)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000452), true);
                    return false;
                }
            }
        }
        else
        {
            //在帮派庄园中
            if (MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_BUILD)
            {
                if (MyHero.InstanceID.UID == gangId)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000452), true);
                    return false;
                }
            }
            if (MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_BOSS)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000011), true);
                return false;
            }
        }
        //在战斗中不能传
        if (Hero.MyHero.GetI32Value((int)UNIT_FIELDS.UNIT_FIELD_PVPLEFTTIME) != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000010), true);
            return false;
        }
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANF_INSNTACE_ENTER_REQ);

        request.InitMemory(256);
        request.Write(gangId);
        request.Write(bGangMapInstance);
        m_GameSession.SendPacket(request);
		return true;
    }
    private void HandleGangEnterMapInstanceResp(NetPacket packet)
    {
        // Unlisted results, success included, show nothing.
        uint result;
        packet.Read(out result);
        switch (result)
        {
            case (uint)ErrorCode.ERR_GANG_BUILD_LEVEL_ERROR:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000453), true);
                break;
            case (uint)ErrorCode.ERR_GANG_NOT_FIND:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000454), true);
                break;
            case (uint)ErrorCode.ERR_GANG_BUILD_NOT_FIND:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(900004), true);
                break;
        }
    }

    /// <summary>
    /// True only when the hero has a gang and its own authority bits share at least one bit with
    /// auth.
    /// </summary>
    public static bool CheckAuth(GANG_TITLE_AUTHORITY_TYPE auth)
    {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }
        if ((Hero.MyHero.m_gang.GetMySelfAutho() & (GANG_TITLE_AUTHORITY)auth) != 0)
        {
            return true;
        }
        return false;
    }
    public void SendDonateMoney(uint donateid)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_DONATEMONEY_REQ);
        request.InitMemory(256);
        request.Write(donateid);
        m_GameSession.SendPacket(request);
    }
    private void HandleDonateMoney(NetPacket recvPacket)
    {
        // Return 1 carries a money id whose config names the missing currency. Return 0 is success
        // and re-requests the donation counts through the session's gang handler. Other values
        // show nothing.
        uint ret;
        recvPacket.Read(out ret);
        switch (ret)
        {
            case 1:
                uint moneyID;
                recvPacket.Read(out moneyID);
                GangDineConfig info = null;
                if (GangDineConfig.mTemplateList.TryGetValue(moneyID, out info))
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000009), DataManager.GetMoneyName(info.needMoneyType)), true);
                }
                break;
            case 0:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000462), true);
                GameSession.Instance.m_GangHandler.SendDonate();
                break;
        }
    }

    public void SendGangGetName(uint gangId)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_GET_GANG_NAME_REQ);
        request.InitMemory(256);
        request.Write(gangId);
        m_GameSession.SendPacket(request);
    }
    private void HandleGangName(NetPacket recvPacket)
    {
        // On success the gang name is written into the hero's mapName, and REFRESH_MAP_NAME is
        // raised.
        uint ret;
        recvPacket.Read(out ret);
        if (ret == (uint)ERR_CODE.ERR_SUCCESS)
        {
            recvPacket.Read(out Hero.MyHero.mapName);
            MPEventManager.Instance.AddNewEvent(MPETypes.REFRESH_MAP_NAME);
        }
    }
    /// <summary>
    /// Level and boss item id each go out as one byte.
    /// </summary>
    public void SendGangOpenBoss(byte level,byte bossitemid)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_BOSS_REQ);
        request.InitMemory(256);
        request.Write(level);
        request.Write(bossitemid);
        m_GameSession.SendPacket(request);
    }
    public void SendGangOpenInstance()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_INSNTACE_OPEN_REQ);
        request.InitMemory(256);
        m_GameSession.SendPacket(request);
    }
    private void HandleGangActivityResp(NetPacket recvPacket)
    {
        // Both fields are read first. Except for the two level errors, every result counts as
        // success: GAN_GINE_OK is raised, and the dine form closes for dine activities while the
        // training form closes for any other type.
        uint ret;
        recvPacket.Read(out ret);
        byte activityType;
        recvPacket.Read(out activityType);
        if (ret == (uint)ERR_CODE.ERR_GANGDINE_LEVEL_MAX)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000464), true);
        }
        else if (ret == (uint)ERR_CODE.ERR_GANG_LEVEL_FULL)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100309), true);
        }
        else
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.GAN_GINE_OK);
            if (activityType == (byte)GANG_ACTIVITY.GANG_ACTIVITY_DINE)
            {
                ZalleVik.Form.SafeClose(FormType.FORM_TYPE_GANGDINE);
            }
            else
            {
                ZalleVik.Form.SafeClose(FormType.FORM_TYPE_GANGTRAINING);
            }
        }

    }
    private void HandleGangTotemMessage(NetPacket recvPacket)
    {
        // A non-zero open time is shown as its minutes component in the news ticker and in system
        // chat; for example, 600 seconds shows 10. In a build map the submenu also turns on the
        // dine state. Zero shows a different text and leaves the submenu alone.
        uint opentime;
        recvPacket.Read(out opentime);
        if (opentime != 0)
        {
            TimeSpan ts = new TimeSpan(0, 0, (int)opentime);
            string finalstr = string.Format(DataManager.GetStringLangById(97100312), ts.Minutes);
            ScrollingNewsForm news = HintUILayer.Instance.GetScrollingForm();
            news.PushMessage(finalstr);
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, finalstr, 0, 0, null, 0,0);
            if (Hero.MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_BUILD)
            {
                if (SubMenu.Instance != null)
                {
                    SubMenu.Instance.SetGangBuildDine(true);
                }
            }
        }
        else
        {
            string finalstr = DataManager.GetStringLangById(97100364);
            ScrollingNewsForm news = HintUILayer.Instance.GetScrollingForm();
            news.PushMessage(finalstr);
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, finalstr, 0, 0, null, 0,0);
        }

    }
    private void HandleGangBossMessage(NetPacket recvPacket)
    {
        // The sign selects the text: a positive value shows the minutes left, while zero and
        // negative values each show a fixed text. ts.Minutes is already whole, so Ceil changes
        // nothing: 150 seconds shows 2. Whole hours are dropped, so 3660 shows 1.
        int closetime;
        recvPacket.Read(out closetime);
        if (closetime > 0)
        {
            TimeSpan ts = new TimeSpan(0, 0, closetime);
            int minTime = (int)Mathf.Ceil(ts.Minutes * 1.0f);
            string finalstr = string.Format(DataManager.GetStringLangById(400000467), minTime);
            ScrollingNewsForm news = HintUILayer.Instance.GetScrollingForm();
            news.PushMessage(finalstr);
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, finalstr, 0, 0, null, 0,0);


        }
        else if (closetime == 0)
        {
            string finalstr = DataManager.GetStringLangById(400000468);
            ScrollingNewsForm news = HintUILayer.Instance.GetScrollingForm();
            news.PushMessage(finalstr);
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, finalstr, 0, 0, null, 0,0);
        }
        else
        {
            string finalstr = DataManager.GetStringLangById(400000469);
            ScrollingNewsForm news = HintUILayer.Instance.GetScrollingForm();
            news.PushMessage(finalstr);
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, finalstr, 0, 0, null, 0,0);
        }
    }

    /// <summary>
    /// Withdraws a pending application to the given gang.
    /// </summary>
    public void SendQuitRequestGang(uint gangId)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_QUIT_REQ_REMOVE);
        request.InitMemory(256);
        request.Write(gangId);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangRequestList(NetPacket recvPacket)
    {
        // Ignored without a gang. Each of the count applicants is added without clearing the list
        // first, then GANG_AUTO_ADD is raised.
        if (MyHero.m_gang == null)
        {
            return;
        }
        byte count = 0;
        recvPacket.Read(out count);
        for (byte i = 0; i < count; ++i)
        {
            GangAddItem item = new GangAddItem();
            recvPacket.Read(out item.reqAddId);
            recvPacket.Read(out item.reqAddName);
            recvPacket.Read(out item.cls);
            recvPacket.Read(out item.reqLevel);
            recvPacket.Read(out item.fight);
            recvPacket.Read(out item.applyTime);
            MyHero.m_gang.AddApplyPlayer(item, false);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_AUTO_ADD);
    }

    private void HandleGangRequestRemove(NetPacket recvPacket)
    {
        if (MyHero.m_gang == null)
        {
            return;
        }
        uint playerId = 0;
        recvPacket.Read(out playerId);
        MyHero.m_gang.RemoveApplyPlayer(playerId);
    }

    private void HandlePlayerGangRequestList(NetPacket recvPacket)
    {
        // Only a hero without a gang keeps this list; it is cleared and refilled with
        // apply-id/time pairs.
        if (MyHero.m_gang != null)
        {
            return;
        }
        MyHero.m_gangApplyList.Clear();
        byte count = 0;
        recvPacket.Read(out count);
        for (byte i = 0; i < count; ++i)
        {
            uint applyId = 0;
            uint timeSpan = 0;
            recvPacket.Read(out applyId);
            recvPacket.Read(out timeSpan);
            MyHero.m_gangApplyList.Add(applyId, timeSpan);
        }

    }

    /// <summary>
    /// Drops one gang from the hero's pending applications.
    /// </summary>
    private void HandlePlayerRemoveRequest(NetPacket recvPacket)
    {
        uint gangId = 0;
        recvPacket.Read(out gangId);
        MyHero.RemoveApplyGangId(gangId);
    }

    private void HandleKickNotitfy(NetPacket recvPacket)
    {
        string gangName;
        recvPacket.Read(out gangName);
        string msg = string.Format(DataManager.GetStringLangById(400000471), gangName);
        MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, msg, 0, 0, null, 0,0);
    }

    private void HandlePlayerGangUpdate(NetPacket recvPacket)
    {
        // Sets the gang id and name on the player object for that guid if it is loaded. An unknown
        // guid ends the handler without an event.
        ulong guid;
        recvPacket.Read(out guid);
        uint gangId;
        recvPacket.Read(out gangId);
        string gangName;
        recvPacket.Read(out gangName);
        LocatableController controller = AppGame.Instance.GetGameObject(guid);
        if (controller == null)
        {
            return;
        }
        Player player = controller.GetLocatable<Player>();
        player.m_gangId = gangId;
        player.GangName = gangName;
        MPEventManager.Instance.AddNewEvent(MPETypes.PLAYER_UPDATE_GANG_NAME, guid);
    }
    #pragma warning disable
    private void HandleGangHelp(NetPacket recvPacket)
    {
        string helpPlayer;
        recvPacket.Read(out helpPlayer);
        ulong instanceGuid;
        recvPacket.Read(out instanceGuid);
        Vector3 pos;
        recvPacket.Read(out pos);
        // The map id is the upper 16 bits of the low 32 bits of the instance guid: an instance
        // value of 0x00050003 gives map 5.
        uint instanceId = (uint)instanceGuid;
        uint mapId = (instanceId & 0xffff0000) >> 16;
        // In wild, town or build maps, a call from another player shows a confirm box to heroes of
        // level 25 or higher, with position and instance kept in box.data for OnClickOkGangHelp.
        // The hero's own call shows a hint instead. The system chat line below is posted in every
        // case.
        if (MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_WILD || MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_TOWN || MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_BUILD)
        {
            if (helpPlayer != MyHero.Name)
            {
                if (MyHero.GetLevel() >= 25)
                {
                    string msg = string.Format(DataManager.GetStringLangById(400000827), helpPlayer,
                    DataManager.GetMapName(mapId));
                    MessageBox box = MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), new Response(OnClickOkGangHelp), DataManager.GetCommandName(CommandName.eCancel), null);
                    GangCallHelpData helpData = new GangCallHelpData();
                    helpData.pos = pos;
                    helpData.instanceGuid = instanceGuid;
                    box.data = helpData;
                }
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000586), true);
            }
        }
        string msg1 = string.Format(DataManager.GetStringLangById(400000832), helpPlayer,
            DataManager.GetMapName(mapId));
        MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, 0, msg1, 0, 0, null, 0,0);
    }

    /// <summary>
    /// Sends back the position and instance guid saved from the help call.
    /// </summary>
    public void SendGangCallHelpResp(Vector3 pos, ulong instanceGuid)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_CALL_HELP_RESULT);
        request.Write(pos);
        request.Write(instanceGuid);
        m_GameSession.SendPacket(request);
    }

    private void OnClickOkGangHelp(MessageBox messageBox)
    {
        GangHandler.GangCallHelpData helpData = (GangHandler.GangCallHelpData)messageBox.data;
        SendGangCallHelpResp(helpData.pos, helpData.instanceGuid);
    }

    private void HandleGangInstanceMessage(NetPacket recvPacket)
    {
        // The id is used directly as a text id for both the ticker and chat. One id also brings
        // up, in wild, town or build maps, a prompt whose OK enters the gang instance.
        uint id;
        recvPacket.Read(out id);
        string message = DataManager.GetStringLangById(id);

        ScrollingNewsForm news = HintUILayer.Instance.GetScrollingForm();
        news.PushMessage(message);
        GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)CHAT_TYPE.CHAT_TYPE_SYSTEM, string.Empty, MyHero.Guid, message, 0, 0, null, 0,0);
        if (id == 400000880)
        {
            if (Hero.MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_WILD ||
                Hero.MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_TOWN ||
                Hero.MyHero.mapInfo.maptype == (uint)MAP_TYPE.MAP_TYPE_BUILD)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000881), DataManager.GetCommandName(CommandName.eOK), new Response(ClickChallengeGangInstance), DataManager.GetCommandName(CommandName.eCancel), null);
            }
        }
    }
    private void HandleGangInstanceResultMessage(NetPacket recvPacket)
    {
        // Result 1 runs the prompt's fail path, and any other value the success path; nothing
        // happens if no prompt is returned.
        uint resu;
        recvPacket.Read(out resu);
        QuestPrompt DungeonPrompt = QuestPrompt.PopMsgBox();
        if (resu == 1)
        {
            if (DungeonPrompt != null)
            {
                DungeonPrompt.PlayerTongGuanFail();
            }
        }
        else
        {
            if (DungeonPrompt != null)
            {
                DungeonPrompt.PlayerTiaoZhanSuc();
            }
        }
    }
    private void ClickChallengeGangInstance(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(Hero.MyHero.m_gang.m_gangInfo.Id, true);
    }
    /// <summary>
    /// The build type goes out as a single byte between gang id and level.
    /// </summary>
    public void SendBuildLevelUp(uint gangId, GangLevelConfig.BUILD_TYPE type, uint level)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_BUILD_LEVEL_UP_REQ);
        request.Write(gangId);
        request.Write((byte)type);
        request.Write(level);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangBuildInfo(NetPacket packet)
    {
        Hero.MyHero.LoadGangBuild(packet);
    }
    private void HandleGangBuildLevelUp(NetPacket packet)
    {
        byte type;
        packet.Read(out type);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000008), true);
    }

    public void SendGetGangQuestList()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_GANG_QUEST_REQ);
        m_GameSession.SendPacket(request);
    }

    private void HandlerGetGangQuestList(NetPacket recvPacket)
    {
        // Created on first use and cleared each time, so the list always mirrors the latest
        // packet.
        if (Hero.MyHero.gangQuestList == null)
        {
            Hero.MyHero.gangQuestList = new List<Hero.GangQuestStatue>();
        }
        Hero.MyHero.gangQuestList.Clear();
        byte questNum = 0;
        recvPacket.Read(out questNum);
        for (int i = 0; i < questNum; i++)
        {
            // Each quest is packed in one uint: the low 16 bits are the quest id, bits 16–19 the
            // state and bits 20–23 the star. Because << binds tighter than &, 0xf << 16 acts as
            // the mask. Example: 0x00321234 gives quest 0x1234, state 2 and star 3.
            uint questValue = 0;
            recvPacket.Read(out questValue);
            Hero.GangQuestStatue info = new Hero.GangQuestStatue();
            info.questid = (ushort)(questValue & 0xffff);
            info.state = (byte)((questValue & 0xf << 16) >> 16);
            info.star = (byte)((questValue & 0xf << 20) >> 20);
            Hero.MyHero.gangQuestList.Add(info);

        }
        // The finished count, last time and quest count follow the list in that order; the last
        // two go into the static fields.
        byte FinishedNum = 0;
        recvPacket.Read(out FinishedNum);
        Hero.MyHero.gangQuestFinishedCount = FinishedNum;
        recvPacket.Read(out lastTime);
        recvPacket.Read(out gangQuestCount);

        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_QUEST_LIST);
    }

    public void SendRefreshGangQuest()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_REFRESH_GANG_QUEST_REQ);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// Field order is slot id, item count, then price.
    /// </summary>
    public void SendGangItemUp(uint slotid, uint itemNUm, uint priceNum)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_ITEM_UP_REQ);
        request.Write(slotid);
        request.Write(itemNUm);
        request.Write(priceNum);
        m_GameSession.SendPacket(request);
    }
    private void HandleGangItem(NetPacket packet)
    {
        // Needs a gang. When seted is true, a full item record fills its slot, with a hint if the
        // hero placed it. Otherwise a slot index and player id clear that slot, and
        // GANG_ITEM_REMOVE carries the index.
        if (Hero.MyHero.m_gang == null)
        {
            return;
        }
        bool seted;
        packet.Read(out seted);
        if (seted)
        {
            GangItem info = new GangItem();
            packet.Read(out info.slotId);
            packet.Read(out info.itemId);
            packet.Read(out info.itemNum);
            packet.Read(out info.playerId);
            packet.Read(out info.price);
            packet.Read(out info.playerName);
            Hero.MyHero.m_gang.m_gangItems[info.slotId] = info;
            if (info.playerId == Hero.MyHero.GuidLow)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100607), true);
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_ITEM_ADD);
        }
        else
        {
            int insert = 0;
            int playerId;

            packet.Read(out insert);
            packet.Read(out playerId);
            Hero.MyHero.m_gang.m_gangItems[insert] = null;
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_ITEM_REMOVE, (ulong)insert);
        }
    }
    private void HandleGangItems(NetPacket packet)
    {
        // Fills slots from count records without clearing the others and raises no event; m_gang
        // must exist.
        byte count = 0;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            GangItem info = new GangItem();
            packet.Read(out info.slotId);
            packet.Read(out info.itemId);
            packet.Read(out info.itemNum);
            packet.Read(out info.playerId);
            packet.Read(out info.price);
            packet.Read(out info.playerName);
            Hero.MyHero.m_gang.m_gangItems[info.slotId] = info;
        }
    }
    public void SendGangItemDown(int slotid)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_ITEM_DELETE_REQ);
        request.Write(slotid);
        m_GameSession.SendPacket(request);
    }
    /// <summary>
    /// The entry count goes out as one byte, followed by each key and value in the dictionary's
    /// enumeration order.
    /// </summary>
    public void SendGangDonateItem(Dictionary<uint, uint> slots)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_DONATEITEM_REQ);
        request.Write((byte)slots.Count);
        foreach (var slot in slots)
        {
            request.Write(slot.Key);
            request.Write(slot.Value);
        }
        m_GameSession.SendPacket(request);
    }
    private void HandleDonateItemResp(NetPacket packet)
    {
        uint value = 0;
        packet.Read(out value);
        HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000007), value), true);
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_ITEM_DONATE);
    }
    public void SendGuardSpellEquip(uint gangId, uint spellId)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_EQUIP_GUARD_SPELL_REQ);
        request.Write(gangId);
        request.Write(spellId);
        m_GameSession.SendPacket(request);
    }
    private void HandleGuardSpellEquip(NetPacket packet)
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000006), true);
        MPEventManager.Instance.AddNewEvent(MPETypes.UPDATA_GUARD_SPELL);
    }

    /// <summary>
    /// The slot count goes out as one byte, then each slot id in list order.
    /// </summary>
    public void SendGangDeleteItems(List<uint> slots)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_DELETE_REQ);
        request.Write((byte)slots.Count);
        for (int i = 0; i < slots.Count; ++i)
        {
            request.Write(slots[i]);
        }
        m_GameSession.SendPacket(request);
    }
    private void HandleGangDeleteResp(NetPacket packet)
    {
        // Clears each listed slot; the hint shows only when the deleting player is the hero.
        byte slotCount = 0;
        packet.Read(out slotCount);
        uint playerId;
        packet.Read(out playerId);
        string playerName;
        packet.Read(out playerName);
        for (int i = 0; i < slotCount; i++)
        {
            uint slot = 0;
            packet.Read(out slot);
            Hero.MyHero.m_gang.m_gangItems[slot] = null;
        }
        if (playerId == Hero.MyHero.GuidLow)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000005), true);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_ITEM_REMOVES);
    }
    public void SendOpenTotem()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_TOTEM_REQ);
        m_GameSession.SendPacket(request);
    }
    /// <summary>
    /// Stores the experience value and shows it as a single currency reward.
    /// </summary>
    private void HandleGangTotemAdd(NetPacket packet)
    {
        uint value = 0;
        packet.Read(out value);
        gangBuildDineExp = value;
        UIItemData sysEmail = Item.CreateGameItemDataMoney(CurrencyType.eExp, value);
        List<UIItemData> items = new List<UIItemData>();
        items.Add(sysEmail);
        HintUILayer.Instance.PopMsgBox(items);
    }
    private void HandleGangAddMethod(NetPacket packet)
    {
        int value = 0;
        packet.Read(out value);
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_CREATE);
    }
    private void HandleGangDonateItem(NetPacket packet)
    {
        uint slot = 0;
        packet.Read(out slot);
        uint itemNum = 0;
        packet.Read(out itemNum);
        Hero.MyHero.m_gang.SetItemCount(slot, itemNum);
    }

    public void SendGangGoodsActive()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_ACTIVE_GANGGOODS_REQ);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangGoodsActiveResponse(NetPacket packet)
    {
        uint stype = 0;
        packet.Read(out stype);
    }

    public void SendGangGoodsFill(uint id)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_FILL_GANGGOODS_REQ);
        request.InitMemory(256);
        request.Write(id);
        m_GameSession.SendPacket(request);
    }

    /// <summary>
    /// 0 shows one text and any other value another; HandleGangGoodsHelpFillResponse does the same
    /// for a help fill.
    /// </summary>
    private void HandleGangGoodsFillResponse(NetPacket packet)
    {
        uint stype = 0;
        packet.Read(out stype);

        if (stype == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000003), false);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000004), false);
        }
    }

    /// <summary>
    /// Targets the player from the last other-goods reply through playerGuid.
    /// </summary>
    public void SendGangGoodsFillOther(uint idex)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_FILL_GANGGOODS_IMPROVE_REQ);
        request.InitMemory(256);
        request.Write(playerGuid);
        request.Write(idex);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangGoodsHelpFillResponse(NetPacket packet)
    {
        uint stype = 0;
        packet.Read(out stype);

        if (stype == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000003), false);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000004), false);
        }
    }

    public void SendGangGoodsInfo()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_GANGGOODS_INFO_REQ);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangGoodsInfoResponse(NetPacket packet)
    {
        // Only GGS_ACTIVED carries the eight goods records; in other states the old list and count
        // stay and only the event fires.
        int stype = 0;
        packet.Read(out stype);
        m_GanggoodsState = (GANGGOODS_STATE)stype;
        uint remaintime = 0;
        packet.Read(out remaintime);

        if (m_GanggoodsState == GANGGOODS_STATE.GGS_ACTIVED)
        {
            m_numFill = 0;

            m_lstGangGoodsdata.Clear();

            for (int i = 0; i < 8; i++)
            {
                packet.Read(out m_goodsId[i]);
                packet.Read(out m_goodsState[i]);

                GangGoods info;

                // A slot with a known template becomes a FreightData whose num is the hero's
                // current stock of the needed item. Filled slots add to m_numFill, and the list is
                // then sorted by SortItem.
                if (GangGoods.mTemplateList.TryGetValue(m_goodsId[i], out info))
                {
                    FreightData fd = new FreightData();
                    fd.bSelf = true;
                    fd.maxNum = info.needItemCount;
                    fd.itemid = info.needItemId;
                    fd.num = Hero.MyHero.GetItemStorage().GetItemCount(info.needItemId);
                    fd.state = m_goodsState[i];
                    fd.id = m_goodsId[i];

                    if (fd.state == (uint)FREIGHT_STATE.FSS_FILLED)
                    {
                        m_numFill++;
                    }
                    m_lstGangGoodsdata.Add((UIItemData)fd);
                }
            }

            m_GoodsState[0] = remaintime;
            m_GoodsState[2] = m_numFill;
            m_lstGangGoodsdata.Sort(SortItem);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_GOODS_UPDATE);
    }

    /// <summary>
    /// Sorts by a key, largest first: 10 + (1 - state)*1000, plus 200 when the held amount covers
    /// the need, plus id. Example: state 0 with enough items and id 5 gives 1215; state 1 without
    /// enough and id 7 gives 17, so the first comes earlier. Equal keys return 0.
    /// </summary>
    private int SortItem(UIItemData d1, UIItemData d2)
    {
        FreightData data1 = (FreightData)d1;
        FreightData data2 = (FreightData)d2;

        uint key1 = 10;
        uint key2 = 10;

        uint addValue = (uint)(data1.num >= data1.maxNum ? 200 : 0);
        key1 += (1 - data1.state) * 1000 + addValue + data1.id;

        addValue = (uint)(data2.num >= data2.maxNum ? 200 : 0);
        key2 += (1 - data2.state) * 1000 + addValue + data2.id;

        if (key1 > key2) return -1;
        else if (key1 < key2) return 1;
        return 0;
    }

    /// <summary>
    /// Remembers which goods id the help is for before sending the target guid.
    /// </summary>
    public void SendGangGoodsOtherInfo(ulong guid, uint goodsId)
    {
        m_helpGoodId = goodsId;
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GET_GANGGOODS_INFO_IMPROVE_REQ);
        request.InitMemory(256);
        request.Write(guid);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangGoodsOtherOtherInfoResponse(NetPacket packet)
    {
        // On status 0 the target guid, its goods state and its remaining time follow, and only an
        // active state carries eight records. If no known slot is still unfilled, a hint is shown
        // instead of the view. Otherwise the freight view opens with the sorted list and a flag
        // telling whether the target is the hero. A non-zero status shows an error.
        int stype = 0;
        packet.Read(out stype);

        if (stype == 0)
        {
            packet.Read(out playerGuid);

            packet.Read(out stype);

            int remaintime = 0;
            packet.Read(out remaintime);

            if ((GANGGOODS_STATE)stype == GANGGOODS_STATE.GGS_ACTIVED)
            {
                List<UIItemData> lst = new List<UIItemData>();
                bool bfinal = true;

                for (int i = 0; i < 8; i++)
                {
                    packet.Read(out m_goodsOtherId[i]);
                    packet.Read(out m_goodsOtherState[i]);

                    GangGoods info;

                    if (GangGoods.mTemplateList.TryGetValue(m_goodsOtherId[i], out info))
                    {
                        FreightData fd = new FreightData();
                        fd.bSelf = false;
                        fd.maxNum = info.needItemCount;
                        fd.itemid = info.needItemId;
                        fd.num = Hero.MyHero.GetItemStorage().GetItemCount(info.needItemId);
                        fd.state = m_goodsOtherState[i];
                        fd.id = m_goodsOtherId[i];
                        lst.Add((UIItemData)fd);

                        if (fd.state == (uint)FREIGHT_STATE.FSS_NOT_FILL)
                        {
                            bfinal = false;
                        }
                    }
                }

                lst.Sort(SortItem);
                if (bfinal == true)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98307006), true);
                    return;
                }
                else
                {
                    FreightView form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FREIGHT_VIEW) as FreightView;
                    uint[] temp = new uint[3];
                    form.ReadData((playerGuid == Hero.MyHero.Guid), lst, temp);
                }
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000002), true);
        }
    }

    public void SendGangGoodsComplete()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_COMPLETETE_GANGGOODS_REQ);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangGoodsCompleteResponse(NetPacket packet)
    {
        // Success clears the local goods list and fill count through the session's gang handler.
        int stype = 0;
        packet.Read(out stype);

        if (stype == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000000), true);
            GameSession.Instance.m_GangHandler.m_lstGangGoodsdata.Clear();
            GameSession.Instance.m_GangHandler.m_numFill = 0;
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000001), true);
        }
    }
    public void SendBuyExtNum()
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_REQUEST_BUY_DONATE_NUM_REQ);
        m_GameSession.SendPacket(request);
    }
    private void HandleGangBuyExtNUmResp(NetPacket packet)
    {
        // Success shows two texts and raises GANG_MAX_NUM; any other code shows one failure text.
        uint ret;
        packet.Read(out ret);
        if (ret == (uint)ERR_CODE.ERR_SUCCESS)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000488), false);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000626), false);
            MPEventManager.Instance.AddNewEvent(MPETypes.GANG_MAX_NUM);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000391), false);
        }
    }

    public void SendChangeGangBossDiff(uint diff)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_CHANGE_GANGBOSS_DIFF_REQ);
        request.Write(diff);
        m_GameSession.SendPacket(request);
    }

    private void HandleChangeGangBossDiff(NetPacket packet)
    {

    }

    /// <summary>
    /// Player id goes out before gang id, the reverse of the argument order, followed by the accept
    /// type.
    /// </summary>
    public void SendGangPeopleAutoJoin(uint gangId, uint playerId, uint nAutoAcceptType)
    {
        NetPacket request = NetPacket.CreateNetPacket((uint)MSG_ID.MSG_GANG_PEOPLE_AUTO_JOIN);
        request.Write(playerId);
        request.Write(gangId);
        request.Write(nAutoAcceptType);
        m_GameSession.SendPacket(request);
    }

    private void HandleGangPeopleAutoJoin(NetPacket packet)
    {
        // The result is read first. autoState 0 hides the hall's auto-join tick and 1 shows it;
        // other values leave it as is. GangHallView.Instance must exist.
        uint autoState, result;
        packet.Read(out result);
        packet.Read(out autoState);
        if (autoState == 0)
        {
            GangHallView.Instance.autoJoinGouXuan.gameObject.SetActive(false);
        }
        else if (autoState == 1)
        {
            GangHallView.Instance.autoJoinGouXuan.gameObject.SetActive(true);
        }
    }

    #region  数据
    public Dictionary<uint, float> m_LastHelpTime = new Dictionary<uint, float>();
    #endregion  

    /// <summary>
    /// Carried in the help dialog's data so OnClickOkGangHelp can reply with the caller's position
    /// and instance.
    /// </summary>
    private class GangCallHelpData : MessageData
    {
        public Vector3 pos;
        public ulong instanceGuid;
    }
}

/// <summary>
/// One row of the gang boss damage ranking; the hero's own row is filled without a name.
/// </summary>
public class GangBossDamageRankData : UIItemData
{
    public string m_PlayerName;
    public int m_rank;
    public float m_Damage;
};
/// <summary>
/// Invite details read from the packet and kept both in inviteList and on the dialog box.
/// </summary>
public class GangInviteItem : MessageData
{
    public string inviteName;
    public uint gangId;
    public string gangName;
    public uint inviteId;
}
