/*
 * Client side of the master and apprentice social feature: each public Send method builds one
 * request packet and sends it through the game session, and each private Handle method, registered
 * in InitHandler, parses the matching server response in a fixed field order that must match the
 * server's layout. Responses update public lists and fields (master list, apprentice list, self
 * info, history) that views read after an MPEventManager MASTERUPDATE event or a form push.
 * Several handlers chain further requests on success; for example, a successful apply or dismissal
 * asks again for both apprentice info and self info. Numeric result codes select localized message
 * boxes, and most handlers ignore codes they do not list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class MasterHandler
{
    Hero m_hero;
    /// <summary>
    /// Passed to InitMemory before every send that carries a payload; requests with no body send
    /// the bare packet without it.
    /// </summary>
    const int MSG_STRING_SIZE = 256;
    /// <summary>
    /// Filled by HandleMasterLstResp with SocialMasterInfo entries, replacing the previous contents
    /// on each response.
    /// </summary>
    public List<UIItemData> m_lstMaster = new List<UIItemData>();
    /// <summary>
    /// Questions for the rating dialog; InitQuestData rebuilds it each time the dialog opens, and
    /// QuestEnd reads the reply from its first entry.
    /// </summary>
    List<QuestData> m_lstQ = new List<QuestData>();
    /// <summary>
    /// Updated in place by HandleMasterMymasterInfoResp; when a response has state 0 only the state
    /// changes, so the other fields keep the values from the last nonzero response.
    /// </summary>
    SocialMasterInfo m_myMasterInfo = new SocialMasterInfo();
    GameSession m_GameSession;
    SocialMasterState m_state;
    /// <summary>
    /// The fields from here through chushiCount are overwritten together by
    /// HandleMasterMyApprenticeInfoResp and are not changed anywhere else in this class.
    /// </summary>
    public string masterdes;
    /// <summary>
    /// Four bytes, filled one by one by the apprentice info response.
    /// </summary>
    public byte[] questid = new byte[4];
    public uint ShiShengScore;
    public uint ShiDeScore;
    public uint apprentcieCount;
    public uint expireTime;
    public uint shoutuCd;
    public uint chushiCount;
    /// <summary>
    /// Replaced on each HandleMasterMyApprenticeInfoResp with ApprenticeInfo entries.
    /// </summary>
    public List<UIItemData> m_lstApprentice = new List<UIItemData>();
 	/// <summary>
 	/// Updated in place by HandleMasterInfoResp; its quest map is cleared and refilled there.
 	/// </summary>
 	public MyMasterInfo m_selfInfo = new MyMasterInfo();
    /// <summary>
    /// Replaced on each HandleMasterHistoryResp with SocialHistory entries.
    /// </summary>
    public List<UIItemData> m_lstHistory = new List<UIItemData>();
    /// <summary>
    /// Reads the session's hero once here, so later hero changes reach this handler only through
    /// the MyHero setter. Each instance adds its own subscriptions with +=, so a second instance on
    /// the same session would make every response be handled twice.
    /// </summary>
    public MasterHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }
    /// <summary>
    /// Last zone state reported by HandleMasterServerStateResp; until a response arrives it holds
    /// the enum default, SocialMasterState_close.
    /// </summary>
    public SocialMasterState ServerState
    {
        get { return m_state; }
    }
    #region Property
    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }
    #endregion

    #region API
    /// <summary>
    /// Subscribes one handler per response opcode on the session's handler table; nothing in this
    /// class unsubscribes them.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_ZONESTATE_RESP] += new NetSession.HandleFunc(this.HandleMasterServerStateResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_APPLY_RESP] += new NetSession.HandleFunc(this.HandleMasterApplyResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_GET_LST_RESP] += new NetSession.HandleFunc(this.HandleMasterLstResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_BAISHI_RESP] += new NetSession.HandleFunc(this.HandleMasterBaiShiResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_BAISHI_REQUEST] += new NetSession.HandleFunc(this.HandleMasterBaiShiRequest);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_BAISHI_RESPONSE_RES] += new NetSession.HandleFunc(this.HandleMasterBaiShiRsponseRes);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_MOD_DES_RESP] += new NetSession.HandleFunc(this.HandleMasterModDesResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_CHUSHI_RESP] += new NetSession.HandleFunc(this.HandleMasterChushiResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_RATE_RESP] += new NetSession.HandleFunc(this.HandleMasterRateResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_MYMASTER_INFO_RESP] += new NetSession.HandleFunc(this.HandleMasterMymasterInfoResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MYAPPRENTICE_INFO_RESP] += new NetSession.HandleFunc(this.HandleMasterMyApprenticeInfoResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_TERMIATE_MASTER_RESP] += new NetSession.HandleFunc(this.HandleMasterTermiateMasterResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_TERMIATE_APPRENTICE_RESP] += new NetSession.HandleFunc(this.HandleMasterTermiateApprenticeResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_INFO_RESP] += new NetSession.HandleFunc(this.HandleMasterInfoResp);
        m_GameSession._handles[GameDefine_Globals.PACKET_GC_MASTER_HISTORY_RESP] += new NetSession.HandleFunc(this.HandleMasterHistoryResp);
    }
    //Send
    public void SendMasterServerState()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_ZONESTATE_REQUEST);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterServerStateResp(NetPacket recvPacket)
    {
        // The uint is cast straight to the enum, so a value outside 0 to 3 is kept as an unnamed
        // enum value rather than rejected.
        uint type = 0;
        recvPacket.Read(out type);
        m_state = (SocialMasterState)type;
    }

    public void SendMasterApply(byte q1, byte q2, byte q3, byte q4)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_APPLY_REQUEST);
        // The four bytes are written in argument order after InitMemory; SendGetMasterLst uses the
        // same layout.
        packet.InitMemory(MSG_STRING_SIZE);
        packet.Write(q1);
        packet.Write(q2);
        packet.Write(q3);
        packet.Write(q4);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterApplyResp(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // Code 0 is success: after the message, both the apprentice list and the self info are
        // requested again so the views can refresh. Codes 1 to 5 each show a different message,
        // and any other code shows nothing.
        if (type == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261), true);
			SendMasterMyApprenticeInfo();
			SendGetMySelfInfo();
        }
        else if (type == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000528), true);
        }
        else if (type == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000314), true);
        }
        else if (type == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000296), true);
        }
        else if (type == 4)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000529), true);
        }
        else if (type == 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000530), true);
        }
    }

    public void SendGetMasterLst(byte q1, byte q2, byte q3, byte q4)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_GET_LST_REQUEST);
        packet.InitMemory(MSG_STRING_SIZE);
        packet.Write(q1);
        packet.Write(q2);
        packet.Write(q3);
        packet.Write(q4);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterLstResp(NetPacket recvPacket)
    {
        // The count is a single byte, so one response carries at most 255 entries; the list is
        // cleared before reading so old and new results never mix.
        byte len = 0;
        recvPacket.Read(out len);
        m_lstMaster.Clear();
        for (int i = 0; i < len; i++)
        {
            // Fields are read in wire order, and reordering these reads would shift every value
            // after them. Each entry goes into a UIItemData list, so SocialMasterInfo is a
            // UIItemData.
            SocialMasterInfo data = new SocialMasterInfo();
            recvPacket.Read(out data.guid);
            recvPacket.Read(out data.name);
            recvPacket.Read(out data.lv);
            recvPacket.Read(out data.cls);
            recvPacket.Read(out data.CurApprenticeCount);//当前徒弟个数
            recvPacket.Read(out data.weapon);
            recvPacket.Read(out data.weaponeffectid);
            recvPacket.Read(out data.wing);
            recvPacket.Read(out data.wingeffect);
            m_lstMaster.Add(data);
        }
        // The list form is pushed only after the list is complete, so it has the full set when it
        // opens.
        MainUILayer.Instance.PushForm(MasterListView.VIEW_NAME);
    }
    public void SendMasterBaiShi(ulong masterid)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_BAISHI_REQUEST);
        packet.InitMemory(MSG_STRING_SIZE);
        packet.Write(masterid);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterBaiShiResp(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // Code 0 is followed by the master's name, and code 12 by an expiry time; the other codes
        // carry nothing more. The follow-up request on success goes through the session
        // singleton's handler rather than this instance. Codes 2, 10, 20 and any unlisted code
        // show nothing.
        if (type == 0)
        {
            string name;
            recvPacket.Read(out name);
            HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(98308026), name), true);
            GameSession.Instance.m_masterHandler.SendMasterInfo();
        }
        else if (type == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000291), true);
        }
        else if (type == 2)
        {
            //not online;
        }
        else if (type == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98308001), true);
        }
        else if (type == 4)
        {
            //master full
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000293), true);
        }
        else if (type == 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000294), true);
        }
        else if (type == 6)
        {
            //explated
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000295), true);
        }
        else if (type == 7)
        {
            //self is on explate
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000296), true);
        }
        else if (type == 8)
        {
            //target IS on explated
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000297), true);
        }
        else if (type == 9)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000298), true);
        }
        else if (type == 11)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000299), true);
        }
        else if (type == 12)
        {
            uint expireTime;
            recvPacket.Read(out expireTime);
            // The remaining time in seconds is the expiry plus 43200 minus the current server
            // time, split into whole hours and leftover minutes. For expireTime 10000 and server
            // time 48600, curtime is 4600, hour is 1 and min is 16, and the last 40 seconds are
            // dropped.
            uint curtime = expireTime + 43200 - Hero.MyHero.GameServerTime;
            uint hour = curtime / (60 * 60);
            uint min = (curtime - hour * 60 * 60) / 60;
            HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(98308088), hour, min), true);
        }
        else if (type == 20)//PACKET_GS_MASTER_BAISHI_REQUEST_NOTIFY
        {
        }
    }
    
    void HandleMasterBaiShiRequest(NetPacket recvPacket)
    {
        // Another player's request arrives with the guid before the name; the guid is stored on
        // the agreement form for its reply, and the name fills the form's label.
        ulong guid;
        string name;
        recvPacket.Read(out guid);
        recvPacket.Read(out name);
        MasterAgreeView dlg = MainUILayer.Instance.PushForm(MasterAgreeView.VIEW_NAME) as MasterAgreeView;
        dlg.guid = guid;
        dlg.lblName.text = String.Format(DataManager.GetStringLangById(520000290), name);
    }
    public void SendMasterBaiShiRsponse(bool accept, ulong apprenticeGuid, int giftType)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_BAISHI_RESPONSE);
        packet.InitMemory(MSG_STRING_SIZE);
        // Written in the order accept flag, apprentice guid, gift type. On a refusal, a localized
        // whisper also goes to the requester through the chat handler after the packet is sent.
        packet.Write(accept);
        packet.Write(apprenticeGuid);
        packet.Write(giftType);
        m_GameSession.SendPacket(packet);
        if (!accept)
        {
			GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tWhisper, apprenticeGuid, DataManager.GetStringLangById(98308089));
        }
    }
    void HandleMasterBaiShiRsponseRes(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // Code 0 is followed by a name used in the message; code 1 shows a fixed message, and
        // other codes show nothing.
        if (type == 0)
        {
            string name;
            recvPacket.Read(out name);
            HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(98308025), name), true);
        }
        else if (type == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000289), true);
        }
    }

    public void SendMasterModDes(string des)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_MOD_DES_REQUEST);
        packet.InitMemory(MSG_STRING_SIZE);
        packet.Write(des);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterModDesResp(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // Unlike most handlers here, success is code 1: it refreshes the apprentice info, which
        // brings the description back into masterdes. Every other code shows the second message.
        if (type == 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000287), true);
            SendMasterMyApprenticeInfo();
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000288), true);
        }
    }
    #endregion

    void HandleMasterChushiResp(NetPacket recvPacket)
    {
        // The response body is not read; any such response opens the rating dialog.
        ShowQuest();
    }
    void InitQuestData()
    {
        // Cleared first so repeated dialogs don't stack duplicate questions; the list always ends
        // up with a single question of three replies.
        m_lstQ.Clear();
        //1
        QuestData d1 = new QuestData();
        d1.quest = DataManager.GetStringLangById(98308040);
        d1.repy[0] = DataManager.GetStringLangById(98308041);
        d1.repy[1] = DataManager.GetStringLangById(98308042);
        d1.repy[2] = DataManager.GetStringLangById(98308043);
        m_lstQ.Add(d1);
    }
    void ShowQuest()
    {
        InitQuestData();
        InquiryView inquiry = MainUILayer.Instance.PushForm(InquiryView.VIEW_NAME) as InquiryView;
        // QuestEnd is passed as the completion callback, so the rating request goes out only when
        // the dialog invokes it.
        inquiry.SetData(m_lstQ, QuestEnd);
    }
    void QuestEnd()
    {
        // Sends the repyId stored on the only question as the rating; its value is whatever the
        // dialog set on that entry.
        SendMasterRate(m_lstQ[0].repyId);
    }

    public void SendMasterRate(int rate)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_RATE_REQUEST);
        packet.InitMemory(MSG_STRING_SIZE);
        packet.Write(rate);
        m_GameSession.SendPacket(packet);

    }
    void HandleMasterRateResp(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // Only code 1 shows a message; other codes are ignored.
        if (type == 1)
        {
            //chushi
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000286), true);
        }
    }
    public void SendMasterInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_MYMASTER_INFO_REQUEST);
        m_GameSession.SendPacket(packet);
    }
    public SocialMasterInfo MyMaterInfo
    {
        get { return m_myMasterInfo; }
    }
    void HandleMasterMymasterInfoResp(NetPacket recvPacket)
    {
        // The state is read first and decides whether the rest follows: nonzero means a master
        // record follows and triggers a student quest request, while zero leaves the other fields
        // as they were. The UI refresh below runs in both cases.
        recvPacket.Read(out m_myMasterInfo.state);
        if (m_myMasterInfo.state != 0)
        {
            recvPacket.Read(out m_myMasterInfo.guid);
            recvPacket.Read(out m_myMasterInfo.name);
            recvPacket.Read(out m_myMasterInfo.cls);
            recvPacket.Read(out m_myMasterInfo.CurApprenticeCount);
            recvPacket.Read(out m_myMasterInfo.CurChushiCount);
            recvPacket.Read(out m_myMasterInfo.FriendScore);
            recvPacket.Read(out m_myMasterInfo.masterdes);
            recvPacket.Read(out m_myMasterInfo.lv);
            recvPacket.Read(out m_myMasterInfo.fighting);
            recvPacket.Read(out m_myMasterInfo.lastOnlineTime);
            recvPacket.Read(out m_myMasterInfo.weapon);
            recvPacket.Read(out m_myMasterInfo.weaponeffectid);
            recvPacket.Read(out m_myMasterInfo.wing);
            recvPacket.Read(out m_myMasterInfo.wingeffect);
            Hero.MyHero.GameServerSession.m_QuestHandler.SendGetStudentQuestInfo();
        }
        // An open master form switches to its my-master view, and an open student view is hidden.
        // Each raises MASTERUPDATE, so when both are active the event is raised twice.
        if (MasterForm.Instance != null && MasterForm.Instance.gameObject.activeInHierarchy)
        {
            MasterForm.Instance.OnClickMyMaster();
            MPEventManager.Instance.AddNewEvent(MPETypes.MASTERUPDATE);
        }
        if (MyStudentView.Instance != null && MyStudentView.Instance.gameObject.activeInHierarchy)
        {
            MyStudentView.Instance.gameObject.SetActive(false);
            MPEventManager.Instance.AddNewEvent(MPETypes.MASTERUPDATE);
        }
    }

    public void SendMasterMyApprenticeInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MYAPPRENTICE_INFO_REQUEST);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterMyApprenticeInfoResp(NetPacket recvPacket)
    {
        // The read order must match the server: description, four quest bytes, scores and
        // counters, then the apprentice list. Unlike the master list, the count here is read as an
        // int.
        recvPacket.Read(out masterdes);
        recvPacket.Read(out questid[0]);
        recvPacket.Read(out questid[1]);
        recvPacket.Read(out questid[2]);
        recvPacket.Read(out questid[3]);
        recvPacket.Read(out ShiShengScore);
        recvPacket.Read(out ShiDeScore);
        recvPacket.Read(out apprentcieCount);
        recvPacket.Read(out expireTime);
        recvPacket.Read(out chushiCount);
        recvPacket.Read(out shoutuCd);
        int len;
        recvPacket.Read(out len);
        // Cleared after the header fields and before the entries, so the list holds only this
        // response's apprentices.
        m_lstApprentice.Clear();
        for (int i = 0; i < len; i++)
		{
            ApprenticeInfo ap = new ApprenticeInfo();
            recvPacket.Read(out ap.guid);
            recvPacket.Read(out ap.name);
            recvPacket.Read(out ap.lv);
            recvPacket.Read(out ap.friendscore);
            recvPacket.Read(out ap.online);
            recvPacket.Read(out ap.cls);
            recvPacket.Read(out ap.lastOnlineTime);
            recvPacket.Read(out ap.weapon);
            recvPacket.Read(out ap.weaponEffect);
            recvPacket.Read(out ap.wing);
            recvPacket.Read(out ap.wingEffect);
            m_lstApprentice.Add(ap);
		}
        // Raised only after every field and the whole list are set, so listeners see the full
        // response.
        MPEventManager.Instance.AddNewEvent(MPETypes.MASTERUPDATE);
    }

    public void SendMasterTermiateMaster()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_TERMIATE_MASTER_REQUEST);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterTermiateMasterResp(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // On code 0 the master record is requested again so HandleMasterMymasterInfoResp can
        // refresh the views; other codes are ignored.
        if (type == 0)
        {
            SendMasterInfo();
        }
    }

    public void SendMasterTermiateApprentice(ulong guid)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_TERMIATE_APPRENTICE_REQUEST);
        packet.InitMemory(MSG_STRING_SIZE);
        packet.Write(guid);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterTermiateApprenticeResp(NetPacket recvPacket)
    {
        uint type = 0;
        recvPacket.Read(out type);
        // On code 0 both the apprentice list and the self info are requested again, as after a
        // successful apply.
        if (type == 0)
        {
            SendMasterMyApprenticeInfo();
            SendGetMySelfInfo();
        }
    }

    public void SendGetMySelfInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_INFO_REQUEST);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterInfoResp(NetPacket recvPacket)
    {
        // Reads the master guid and the accept flag, then exactly three quest id and step pairs.
        // Pairs with id 0 are skipped, so the map holds zero to three entries. The local questid
        // hides the byte array field of the same name.
        recvPacket.Read(out m_selfInfo.masterguid);
        recvPacket.Read(out m_selfInfo.canAcceptApprentice);
        m_selfInfo.mapStudIdQuest.Clear();
		uint questid;
		byte questStep;
		for (int i = 0; i < 3; i++)
		{
            recvPacket.Read(out questid);
			recvPacket.Read(out questStep);
			if(questid != 0)
				m_selfInfo.mapStudIdQuest.Add(questid,questStep);
		}
        recvPacket.Read(out m_selfInfo.shidescore);
        recvPacket.Read(out m_selfInfo.shishengSore);
        recvPacket.Read(out m_selfInfo.shoutuCD);
        recvPacket.Read(out m_selfInfo.baishiCD);
        // The event is raised before the tab switch. The switch to the student view runs whenever
        // canAcceptApprentice is set and a master form exists; the flag is read through the
        // session singleton rather than this instance, and the form is not checked for being
        // active.
        MPEventManager.Instance.AddNewEvent(MPETypes.MASTERUPDATE);
        if (GameSession.Instance.m_masterHandler.m_selfInfo.canAcceptApprentice && MasterForm.Instance != null)
        {
            MasterForm.Instance.OnClickMyStudent();
        }
    }

    public void SendGetMasterHistory()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GameDefine_Globals.PACKET_CG_MASTER_HISTORY_REQUEST);
        m_GameSession.SendPacket(packet);
    }
    void HandleMasterHistoryResp(NetPacket recvPacket)
    {
        // Cleared before reading, so a response with count 0 leaves the history empty.
        m_lstHistory.Clear();
        int len = 0;
        recvPacket.Read(out len);
        for (int i = 0; i < len; i++)
		{
            SocialHistory data = new SocialHistory();
            recvPacket.Read(out data.type);
            recvPacket.Read(out data.name);
            recvPacket.Read(out data.value0);
            recvPacket.Read(out data.value1);
            recvPacket.Read(out data.time);
            m_lstHistory.Add(data);
		}
        MPEventManager.Instance.AddNewEvent(MPETypes.MASTERUPDATE);
    }

    /// <summary>
    /// Value 0 is the closed state; the others have only numbered names.
    /// </summary>
    public enum SocialMasterState
    {
        SocialMasterState_close = 0,
        SocialMasterState_1 = 1,
        SocialMasterState_2 = 2,
        SocialMasterState_3 = 3,
    }
}
