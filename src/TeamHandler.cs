/*
 * Runs the client side of the team protocol. InitHandler, called from the constructor, binds
 * server opcodes to handlers in the game session's handler table. The handlers read their packet
 * fields in a fixed order and update the hero's team, the voice channel, cached roll and sweep
 * results and follow state, or show hints, chat lines and dialogs. The Send methods build the
 * matching requests. A dialog opened by a handler stores a request item in the message box's data,
 * and the accept or refuse callback reads it back to build the reply. The static m_isMathing flag
 * is shared by every instance and refreshes two forms whenever its value changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamHandler
{
    /// <summary>
    /// Captured from the session's hero at construction and exposed through MyHero. It does not
    /// follow later changes to gameSession.MyHero unless the MyHero setter is used. Several methods
    /// read the static Hero.MyHero instead of this field.
    /// </summary>
    private Hero m_hero { get; set; }
    private GameSession m_GameSession { get; set; }
    /// <summary>
    /// Filled by HandleApplyLeaderResp and read later by SignLeader when the user confirms. A
    /// second leader application that arrives before confirmation overwrites it, so confirming
    /// assigns the most recent applicant.
    /// </summary>
    private ulong applyerGuid;
    private string applyerName;
    /// <summary>
    /// Static backing store for m_isMathing, so every TeamHandler instance sees the same value.
    /// Writing this field directly skips the form refresh that the property setter performs.
    /// </summary>
    private static bool m_isMath = false;  
    /// <summary>
    /// Overwritten by every lead-challenge broadcast, even when the hero has no team, because the
    /// read happens before the team check. SendLeadTeamChallengeRespTure sends it back unchanged.
    /// </summary>
    public uint wantentermapid;
    /// <summary>
    /// Set by SendCanEnterVIPInstance before the request goes out, so that
    /// HandleCanEnterVIPInstance can pick a map for the reply. A value of 0 makes the reply handler
    /// show nothing on success.
    /// </summary>
    private uint moduleId { get; set; }
    /// <summary>
    /// Filled with RollData objects by HandleRaid_Roll_List_Resp. HandleRaid_Roll_OP_Resp casts
    /// every element back to RollData, so only RollData items may be added here.
    /// </summary>
    public List<global::ZalleVik.UIItemData> m_lstRollData  = new List<global::ZalleVik.UIItemData>();   
	/// <summary>
	/// Maps each id read in a roll result to the name of the player who got it. It is cleared both
	/// when a new roll list arrives and when a roll result arrives. The key is also the id passed
	/// to DataManager.GetItemName.
	/// </summary>
	public Dictionary<uint,string> m_getNameDic  = new Dictionary<uint, string>();
	/// <summary>
	/// Maps an id to its item name when the roll result reports zero rolls for it. It is cleared at
	/// the same points as m_getNameDic.
	/// </summary>
	public Dictionary<uint,string> m_getNoGetDic = new Dictionary<uint, string>();
    /// <summary>
    /// Holds one item list per floor, keyed by floor index starting at 0. A sweep reply replaces
    /// entries by index but never removes keys, so after a reply with fewer floors, the higher keys
    /// still hold the earlier lists.
    /// </summary>
    public Dictionary<int, List<global::ZalleVik.UIItemData>> sweepResult = new Dictionary<int, List<global::ZalleVik.UIItemData>>();
    /// <summary>
    /// Only replies for the disguise module type update this counter and evilPretendlimitTimes.
    /// Help-times replies leave both unchanged.
    /// </summary>
    public int evilPretendUseTimes = 0;
    public int evilPretendlimitTimes = 0;
    /// <summary>
    /// Guid of the object whose MineController also receives the disguise-times and can-enter
    /// events directly. This class only reads it; other code must set it before those replies
    /// arrive.
    /// </summary>
    public ulong tmpMineGuid = 0;
    /// <summary>
    /// The setter acts only when the value actually changes. It then calls ShowMatchText on
    /// whichever of TeamMainForm and TeamInfoForm currently has an instance. Assigning the same
    /// value twice triggers no refresh.
    /// </summary>
    public static bool m_isMathing
    {
        get { return m_isMath; }
        set
        {
            if (m_isMath != value)
            {
                m_isMath = value;

                if (TeamMainForm.Instance != null)
                {
                    TeamMainForm.Instance.ShowMatchText();
                }
                if (TeamInfoForm.Instance != null)
                {
                    TeamInfoForm.Instance.ShowMatchText();
                }
            }
        }
    }
    /// <summary>
    /// The hero is captured before InitHandler runs. Registration writes into the session's shared
    /// handler table, replacing any handler already bound to the same opcodes.
    /// </summary>
    public TeamHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
       


    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    /// <summary>
    /// Filled by LoadTeamByPacket from both the raid list reply and the raid-create reply. It is
    /// separate from MyHero.m_Team.
    /// </summary>
    public RaidTeam m_raidTeam = new RaidTeam();

    /// <summary>
    /// Each assignment indexes _handles by the opcode value, so calling this again simply rebinds
    /// the same delegates. An opcode missing from this list is not dispatched to this class.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(uint)OpCode.SMSG_CREATE_TEAM] = new NetSession.HandleFunc(HandleTeamCreate);
        m_GameSession._handles[(uint)OpCode.SMSG_CREATE_TEAM_REASON] = new NetSession.HandleFunc(HandleTeamCreateReason);

        m_GameSession._handles[(uint)OpCode.SMSG_UPDATE_STATS] = new NetSession.HandleFunc(HandleTeamUpdate);

        m_GameSession._handles[(uint)OpCode.SMSG_ADD_MEMBER] = new NetSession.HandleFunc(HandleTeamMemberAdd);
        m_GameSession._handles[(uint)OpCode.SMSG_DESTROY_TEAM] = new NetSession.HandleFunc(HandleTeamDisband);
        m_GameSession._handles[(uint)OpCode.SMSG_REMOVE_MEMBER] = new NetSession.HandleFunc(HandleTeamMemberQuit);
       
        m_GameSession._handles[(uint)OpCode.SMSG_JOIN_REQUEST] = new NetSession.HandleFunc(HandleTeamJoin);
        m_GameSession._handles[(uint)OpCode.SMSG_INVITE_REQUEST] = new NetSession.HandleFunc(HandleTeamInvite);
        m_GameSession._handles[(uint)OpCode.SMSG_LEAD_TEAM_CHALLENGE_BROADCAST] = new NetSession.HandleFunc(HandleLeadTeamChallengeBroadcast);
        m_GameSession._handles[(uint)OpCode.SMSG_LEAD_TEAM_CHALLENGE_RESP_BROADCAST] = new NetSession.HandleFunc(HandleLeadTeamChallengeRespBroadcast);
        m_GameSession._handles[(uint)OpCode.SMSG_ONE_CAN_CHALLENGE] = new NetSession.HandleFunc(HandleOneCanChellege);
        
        m_GameSession._handles[(uint)OpCode.SMSG_CHANNEL_INFO] = new NetSession.HandleFunc(HandleVoiceChannel);
        m_GameSession._handles[(uint)OpCode.SMSG_DEL_CHANNEL_INFO] = new NetSession.HandleFunc(HandleVoiceDelChannel);
		m_GameSession._handles[(uint)OpCode.SMSG_TEAM_UPDATE_MEMBER] = new NetSession.HandleFunc(HandleTeamUpdateMember);
        m_GameSession._handles[(uint)OpCode.SMSG_AUTO_MATCH_RESP] = new NetSession.HandleFunc(HandleAutoMatchResp);
        
        m_GameSession._handles[(uint)OpCode.INVITE_TEAM_RESP] = new NetSession.HandleFunc(HandleTeamInviteResp);
        m_GameSession._handles[(uint)OpCode.SMSG_SWEEP_BABEL_RESP] = new NetSession.HandleFunc(HandleSweetBabelResp);
        m_GameSession._handles[(uint)OpCode.REWARD_SWEEP_BABEL_RESP] = new NetSession.HandleFunc(HandleSweetBabelRewardResp);

        m_GameSession._handles[(uint)OpCode.SMSG_GET_RIFT_MAP_RESP] = new NetSession.HandleFunc(HandlePLAYER_RIFT_MAP_Resp);

        m_GameSession._handles[(uint)OpCode.SMSG_CAN_ENTER_VIP_INSTANCE] = new NetSession.HandleFunc(HandleCanEnterVIPInstance);
        m_GameSession._handles[(uint)OpCode.MOUNT_INVITE] = new NetSession.HandleFunc(HandleMountInvite);  // 骑乘邀请组队

        #region Raid
        //获取可申请列表
        m_GameSession._handles[(uint)OpCode.SMSG_RAID_GETLIST_RESP] = new NetSession.HandleFunc(HandleRaid_Get_List_Resp);
        //授权申请列表
        m_GameSession._handles[(uint)OpCode.SMSG_RAID_AUTHO_LIST_RESP] = new NetSession.HandleFunc(HandleRaid_Autho_List_Resp);
        m_GameSession._handles[(uint)OpCode.SMSG_RAID_TEAM_RESP] = new NetSession.HandleFunc(HandleRaid_Team_Resp);
        //涂鸦展示
        m_GameSession._handles[(uint)OpCode.SMSG_RAID_BLOOD_BASE_RESP] = new NetSession.HandleFunc(HandleRaidBaseResp);
        m_GameSession._handles[(uint)OpCode.SMSG_RAID_ROLL_LIST_RESP] = new NetSession.HandleFunc(HandleRaid_Roll_List_Resp);
		m_GameSession._handles[(uint)OpCode.SMSG_RAID_ROLL_OP_RESP] = new NetSession.HandleFunc(HandleRaid_Roll_OP_Resp);
		m_GameSession._handles[(uint)OpCode.SMSG_RAID_ROLL_RESULT_RESP] = new NetSession.HandleFunc(HandleRaid_Roll_Result_Resp);
        m_GameSession._handles[(uint)OpCode.SMSG_VOTE_TO_ALL]       = new NetSession.HandleFunc(Handle_RAID_VOTE_TO_ALL);
		m_GameSession._handles[(uint)OpCode.SMSG_VOTE_RESULT]       = new NetSession.HandleFunc(Handle_RAID_VOTE_Result_Resp);

        #endregion


        #region Team Hall
        m_GameSession._handles[(uint)OpCode.SMG_TEAM_ADJUST_RESP] = new NetSession.HandleFunc(HandleTeam_Adjust_Resp);
        #endregion

        //邪祟伪装
        m_GameSession._handles[(uint)OpCode.SMSG_GET_SYS_USETIMES_LIMITTIMES] = new NetSession.HandleFunc(HandleGetEvilPretendTimes);
        m_GameSession._handles[(uint)OpCode.SMSG_TCOPY_CAN_ENTER] = new NetSession.HandleFunc(HandleCanTeamEnterResp);

        m_GameSession._handles[(uint)OpCode.SMSG_START_FOLLOW_TARGET] = new NetSession.HandleFunc(HandleTeamFollowStartResp);

        m_GameSession._handles[(uint)OpCode.SMSG_APPLY_SUMMON_BROADCAST] = new NetSession.HandleFunc(HandleApplySummonResp);
        m_GameSession._handles[(uint)OpCode.SMSG_APPLY_LEADER_BROADCAST] = new NetSession.HandleFunc(HandleApplyLeaderResp);

        m_GameSession._handles[(uint)OpCode.SMSG_UPDATE_TEAMHALL] = new NetSession.HandleFunc(HandleUpdateTeamHallResp);
    }

    /// <summary>
    /// When the refuse-invite setting is on, the method returns before reading any field and sends
    /// no reply. Otherwise it reads the inviter guid, name and voice channel in that order.
    /// </summary>
    private void HandleTeamJoin(NetPacket recvPacket)
    {
        if (GameSetting.Instance.m_refuseTeamInvite == true)
        {
            // turn down
            return;
        }
        ulong inviterId;
        string inviterName;
        string channel = "";

        recvPacket.Read(out inviterId);
        recvPacket.Read(out inviterName);
        recvPacket.Read(out channel);

        // The channel is stored before the dialog opens. Accepting keeps it so SendTeamJoinAccept
        // can join it, while ClickJoinRefuse clears it first.
        VoiceHandler.Instance.VoiceChannel = channel;

        string namestr = null;
        namestr = string.Format(DataManager.GetStringLangById(400000612), inviterName);
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((byte)ChatDef.MessageType.tServer, inviterName, inviterId, namestr, 0, 0, null, 0, 0);

        MessageBox msgBox = MessageManager.Instance.PopMsgBox(namestr, DataManager.GetStringLangById(400000613), new Response(ClickJoinAccept), DataManager.GetStringLangById(400000614), new Response(ClickJoinRefuse));
        TeamRequestItem tmpItem = new TeamRequestItem();
        tmpItem.requestName = inviterName;
        // Only the low part of the guid is kept, because the reply in SendTeamJoinAccept writes a
        // uint id.
        tmpItem.playerId = ObjectDef.GET_LOW_GUID(inviterId);
        msgBox.data = tmpItem;
    }

    /// <summary>
    /// Unlike team invites, a mount invite keeps the full 64-bit inviter guid, which
    /// SendMountResponse writes back as is. This handler does not check the refuse-invite setting.
    /// </summary>
    private void HandleMountInvite(NetPacket recvPacket)
    {
        ulong inviterId;
        recvPacket.Read(out inviterId);

        string inviterName;
        recvPacket.Read(out inviterName);

        MessageBox msgBox = MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000242),
            inviterName), DataManager.GetCommandName(CommandName.eOK), new Response(ConfirmMount), DataManager.GetCommandName(CommandName.eCancel), new Response(CancelMount));

        MountRequestItem requestItem = new MountRequestItem();
        requestItem.inviterId = inviterId;
        msgBox.data = requestItem;
    }

    private void ConfirmMount(MessageBox box)
    {
        MountRequestItem requestItem = (MountRequestItem)box.data;
        SendMountResponse(requestItem.inviterId, true);
    }

    private void CancelMount(MessageBox box)
    {
        MountRequestItem requestItem = (MountRequestItem)box.data;
        SendMountResponse(requestItem.inviterId, false);
    }
    /// <summary>
    /// The field order differs from the join packet: guid, name, the invite flag, then the channel.
    /// All four fields are read and the voice channel is stored before any early return.
    /// </summary>
    private void HandleTeamInvite(NetPacket recvPacket)
    {
        bool isInvite;
        ulong inviterId;
        string inviterName;
        string channel = "";

        recvPacket.Read(out inviterId);
        recvPacket.Read(out inviterName);
        recvPacket.Read(out isInvite);
        recvPacket.Read(out channel);

        VoiceHandler.Instance.VoiceChannel = channel;

        string namestr = null;
        // The self-invite check runs before the refuse-invite setting is checked, so its hint
        // appears even when invites are refused.
        if (inviterId == Hero.MyHero.Guid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000640), true);
            return;
        }
        if (GameSetting.Instance.m_refuseTeamInvite == true)
        {
            // turn down
            return;
        }
        // The isInvite flag chooses the prompt text and is stored in the request item.
        // SendTeamAccept then echoes the same flag back to the server.
        if (isInvite)
        {
            namestr = string.Format(DataManager.GetStringLangById(400000615), inviterName);
        }
        else
        {
            namestr = string.Format(DataManager.GetStringLangById(400000612), inviterName);
        }
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((byte)ChatDef.MessageType.tServer, inviterName, inviterId, namestr, 0, 0, null, 0, 0);


        MessageBox msgBox = MessageManager.Instance.PopMsgBox(namestr, DataManager.GetStringLangById(400000613), new Response(ClickAccept), DataManager.GetStringLangById(400000614), new Response(ClickRefuse));
        TeamRequestItem tmpItem = new TeamRequestItem();
        tmpItem.isInvite = isInvite;
        tmpItem.requestName = inviterName;
        tmpItem.playerId = ObjectDef.GET_LOW_GUID(inviterId);
        msgBox.data = tmpItem;

    }

    /// <summary>
    /// There are three cases. A non-broadcast packet means the team was dissolved, so the hero
    /// leaves it. A broadcast with the preinform flag also leaves the team. A broadcast without
    /// that flag only shows a hint and keeps the team. Follow-the-leader is turned off in all three
    /// cases.
    /// </summary>
    public void HandleTeamDisband(NetPacket recvPacket)
    {
        bool isBroadcast = false;
        bool preinform = false;
        bool quitTeam = false;
        recvPacket.Read(out isBroadcast);
        if (isBroadcast)
        {
            recvPacket.Read(out preinform);
            if (preinform)
            {
                quitTeam = true;
            }
            else
            {
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100681), true);
            }
        }
        else
        {
            //整个队伍都注销了
            quitTeam = true;
        }
        MyHero.IsFollowLeader = false;
        if (quitTeam)
        {
            QuiteTeam();
        }
    }

    /// <summary>
    /// Team-level cleanup runs only when a team exists. The voice exit, the blood-friend list
    /// clear, the QUIT_TEAM event and the music resume run on every call, so listeners are notified
    /// even when there was no team.
    /// </summary>
    public void QuiteTeam()
    {
        if (MyHero.m_Team != null)
        {
            // Setting the property rather than the field makes the match text on the open forms
            // refresh.
            m_isMathing = false;
            MyHero.m_Team = null;
            MyHero.Controller.m_TeamFollowTargetComponent.CleanAll();
            MyHero.IsFollowLeader = false;
            MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
            // The entry at this fixed quest-log index is removed together with the team.
            // QUEST_UPDATE is raised only when an entry was actually present.
            if (MyHero.m_QuestLogs[109] != null)
            {
                MyHero.m_QuestLogs[109] = null;
                MPEventManager.Instance.AddNewEvent(MPETypes.QUEST_UPDATE);
            }
        }
        VoiceHandler.Instance.ExitChannel();
        Hero.MyHero.m_Social._BloodFriendAddList.Clear(); 
        MPEventManager.Instance.AddNewEvent(MPETypes.QUIT_TEAM);
        AudioController.ResumeMusic();
    }

    /// <summary>
    /// The packet carries the departing member's guid and a flag that is passed to Team.Remove. The
    /// voice channel is exited for any departure, not just the hero's own.
    /// </summary>
    public void HandleTeamMemberQuit(NetPacket recvPacket)
    {
        ulong memberId;
        bool ignoreMessage;

        recvPacket.Read(out memberId);
        recvPacket.Read(out ignoreMessage);

        if (MyHero.m_Team != null)
        {
            MyHero.m_Team.Remove(memberId, ignoreMessage);
        }
        VoiceHandler.Instance.ExitChannel();
        // When the hero is the one who left, QUIT_TEAM is raised and matching is marked off. Any
        // other member leaving raises only TEAM_UPDATE.
        if (Hero.MyHero.Guid == memberId)
        {
            Hero.MyHero.m_Social._BloodFriendAddList.Clear(); 
            MPEventManager.Instance.AddNewEvent(MPETypes.QUIT_TEAM);
            m_isMathing = false;
        }
        else
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
        }
        AudioController.ResumeMusic();
    }

    /// <summary>
    /// Does nothing when MyTeamForm is not open. Otherwise it requests auto-match for that form's
    /// current team target.
    /// </summary>
    void ConfirmTeamAutoMatch(MessageBox messageBox)
    {
        if (MyTeamForm.Instance != null)
        {
            SendTeamMatch((uint)MyTeamForm.Instance.m_teamTarget);
        }

    }
    /// <summary>
    /// Update packets are ignored until a Team object exists. That object is created by
    /// HandleTeamCreate or by a successful raid-create reply.
    /// </summary>
    private void HandleTeamUpdate(NetPacket recvPacket)
    {
        if (MyHero.m_Team != null)
        {
            MyHero.m_Team.UpdateTeamByPacket(recvPacket);
        }

    }

    /// <summary>
    /// As with updates, a member-add packet that arrives before the hero has a Team is dropped
    /// unread.
    /// </summary>
    private void HandleTeamMemberAdd(NetPacket recvPacket)
    {
        if (MyHero.m_Team != null)
        {
            MyHero.m_Team.LoadMemberByPacket(recvPacket);
        }
    }

    /// <summary>
    /// The entry count is a single byte, so a list holds at most 255 items. Each entry is read as
    /// item id, state, point and winner name, in that order. The form is pushed before
    /// BLOOD_VIEW_FIRST is raised.
    /// </summary>
    private void HandleRaid_Roll_List_Resp(NetPacket recvPacket)
    {
        // 清空缓存
        m_getNameDic.Clear();
        m_getNoGetDic.Clear();
        byte roll;
        recvPacket.Read(out roll);

        m_lstRollData.Clear();

        for (int i = 0; i < roll; i++)
        {
            RollData data = new RollData();
            recvPacket.Read(  out data.itemId);
            recvPacket.Read(  out data.state);
            recvPacket.Read(  out data.point);
			recvPacket.Read(  out data.getName);
			m_lstRollData.Add(data);
        }
        global::ZalleVik.MainUILayer.Instance.PushForm(global::ZalleVik.FormType.FORM_TYPE_CreateFightView);
        MPEventManager.Instance.AddNewEvent(MPETypes.BLOOD_VIEW_FIRST);
    }

	/// <summary>
	/// Field order: subject guid, item id, a player id, state, point, max point. The player id has
	/// to be read to reach the later fields.
	/// </summary>
	private void HandleRaid_Roll_OP_Resp(NetPacket recvPacket)
	{
		RollData data = new RollData();
        ulong Guid;
        recvPacket.Read(out Guid );
		recvPacket.Read(  out data.itemId);	
		uint playerId = 0;
		recvPacket.Read(  out playerId);
		
		recvPacket.Read(  out data.state);
		recvPacket.Read(  out data.point);
		recvPacket.Read(  out data.maxPoint);
		// Only the first list entry with the same item id is updated. State and point change only
		// when the packet concerns this hero, while the max point is taken for any player.
		foreach (global::ZalleVik.UIItemData tempData1 in m_lstRollData)
		{	
		    RollData tempData = (RollData)tempData1;
			if(tempData.itemId == data.itemId)
			{
				if (Hero.MyHero.Guid == Guid)
				{
					tempData.state = data.state;
					tempData.point = data.point;
				}
				tempData.maxPoint = data.maxPoint;
				break;
			}
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.BLOOD_VIEW_ROll);
	}
	
	/// <summary>
	/// Each result entry is an id and a roll count. A zero count carries no further fields. A
	/// non-zero count is followed by that many name and result pairs and then the winner's name.
	/// Example: 2 entries, the first with count 0, the second with count 2. This gives one no-roll
	/// hint, two roll lines, a separator and a winner line.
	/// </summary>
	private void HandleRaid_Roll_Result_Resp(NetPacket recvPacket)
	{
		
		uint mapnum = 0;
		recvPacket.Read(  out mapnum);
		// 存储物品数据
		string  zhuangbeiStr = string.Empty;
		
		m_getNameDic.Clear();
		m_getNoGetDic.Clear();
       
		for (int i = 0; i < mapnum; i++)
		{
			uint mapid;
			recvPacket.Read(  out mapid);

			byte totalRoll = 0;
			recvPacket.Read(  out totalRoll);

            string itemName = DataManager.GetItemName(mapid);

			if(totalRoll == 0)
			{
				HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100623),itemName), true);
				m_getNoGetDic[mapid] = itemName;
				continue;
			}
			// The bracketed color tags are inline markup that the chat display is expected to
			// render. The item name is shown in green.
			zhuangbeiStr += string.Format("[00ff00]{0}[-]\n",itemName);

			for (int j = 0; j < totalRoll; j++)
			{
				string playername;
				recvPacket.Read(  out playername);

				uint result;
				recvPacket.Read(  out result);

				zhuangbeiStr += string.Format(DataManager.GetStringLangById(520000241),playername,result);
			}

           
			string getPlayerName;
    		recvPacket.Read(  out getPlayerName);
            
			zhuangbeiStr += string.Format("----------------\n");
    		zhuangbeiStr += string.Format(DataManager.GetStringLangById(520000240),getPlayerName,itemName);
			
			// A later entry with the same id overwrites the earlier winner.
			m_getNameDic[mapid] = getPlayerName;
			
		}
		
		// The event is raised before the accumulated text is posted as a single server chat line
		// attributed to the hero.
		MPEventManager.Instance.AddNewEvent(MPETypes.BLOOD_ROLL_RESULT);
		m_GameSession.m_ChatSocialHandler.ShowChatMessage((byte)ChatDef.MessageType.tServer,string.Empty, Hero.MyHero.Guid, zhuangbeiStr,0,0,null,0,0);
	}

	/// <summary>
	/// Opens a yes/no prompt for a vote against the named player. KickMemeber sends a yes vote and
	/// NoKickMemeber sends a no vote.
	/// </summary>
	private void Handle_RAID_VOTE_TO_ALL(NetPacket recvPacket)
	{
		string playerName;
		recvPacket.Read(  out playerName);
		string content = string.Format(DataManager.GetStringLangById(520000238),playerName);
		MessageManager.Instance.PopMsgBox(content, DataManager.GetCommandName(CommandName.eOK), new Response(KickMemeber), DataManager.GetCommandName(CommandName.eCancel), new Response(NoKickMemeber));

	}

    /// <summary>
    /// A vote reply carries only a bool. Both vote callbacks build the same packet and differ only
    /// in that value.
    /// </summary>
    public void KickMemeber(MessageBox messageBox)
    {
		NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_VOTE_REPLY);
        packet.InitMemory(256);
		packet.Write(true);
		m_GameSession.SendPacket(packet);
    }
    public void NoKickMemeber(MessageBox messageBox)
    {
		
		NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_VOTE_REPLY);
        packet.InitMemory(256);
		packet.Write(false);
		m_GameSession.SendPacket(packet);
    }
      

	/// <summary>
	/// Every client that receives the result sends a team chat line, and a remove request for the
	/// voted player only when the vote passed.
	/// </summary>
	private void Handle_RAID_VOTE_Result_Resp(NetPacket recvPacket)
	{
		string playerName;
		recvPacket.Read(  out playerName);
		bool succ;
		recvPacket.Read(  out succ);
        ulong kikedGuid;
        recvPacket.Read(out kikedGuid);

		string content = string.Empty;
		if(succ)
		{
			content =	string.Format(DataManager.GetStringLangById(520000236),playerName);
		}
		else
		{
			content =	string.Format(DataManager.GetStringLangById(520000237),playerName);
		}
		GameSession.Instance.m_ChatSocialHandler.SendChatMessage(ChatDef.MessageType.tTeam,0,content);
       
		if(succ)
		{
			NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_REMOVE_MEMBER);
            packet.InitMemory(256);
            packet.Write(kikedGuid);
            m_GameSession.SendPacket(packet);
		}
	}

    /// <summary>
    /// Passes the received index on as the parameter of the BLOOD_VIEW event. No state is stored
    /// here.
    /// </summary>
    private void HandleRaidBaseResp(NetPacket recvPacket)
    {
        uint index;
        recvPacket.Read(out index);
        MPEventManager.Instance.AddNewEvent(MPETypes.BLOOD_VIEW, index);
    }

    /// <summary>
    /// If the hero is already in a team, a hint is shown and nothing is sent. The packet carries
    /// the target guid followed by a channel string.
    /// </summary>
    public void SendTeamJoin(ulong guid)
    {
        if (MyHero.m_Team != null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000616), true);
            return;
        }
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_JOIN_REQUEST);
        packet.InitMemory(256);
        packet.Write(guid);
        if (MyHero.m_Team != null)
        {
            packet.Write(VoiceHandler.Instance.VoiceChannel);
        }
        else
        {
            packet.Write("");
        }
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// No team or state check is done before sending, unlike team invites.
    /// </summary>
    public void SendMountInvite(ulong guid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.MOUNT_INVITE);
        packet.InitMemory(256);
        packet.Write(guid);
        m_GameSession.SendPacket(packet);
    }
    /// <summary>
    /// A member with the same id (the low part of its guid) is rejected locally before anything is sent.
    /// </summary>
    public void SendTeamInvite(uint guid)
    {
        if (MyHero.m_Team != null)
        {
            if (MyHero.m_Team.HasPlayer(guid))
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000617), true);
                return;
            }
        }
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_INVITE_REQUEST);
        packet.InitMemory(256);
        packet.Write(guid);
        // The current voice channel is sent only when the hero already has a team. Otherwise an
        // empty string keeps the packet layout the same.
        if (MyHero.m_Team != null)
        {
            packet.Write(VoiceHandler.Instance.VoiceChannel);
        }
        else
        {
            packet.Write("");
        }
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// After sending, a non-empty stored channel is joined. Because ClickJoinRefuse clears the
    /// channel before calling this, only an accept leads to a voice join.
    /// </summary>
    public void SendTeamJoinAccept(uint inviterId, bool isAccept)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_JOIN_RESPOND);
        packet.InitMemory(256);

        packet.Write(inviterId);
        packet.Write(isAccept);

        m_GameSession.SendPacket(packet);

        if (VoiceHandler.Instance.VoiceChannel != string.Empty)
        {
            //Voice
            VoiceHandler.Instance.JoinChannel();
        }
    }
    /// <summary>
    /// The full 64-bit inviter guid is written, followed by the accept flag.
    /// </summary>
    public void SendMountResponse(ulong inviterId ,bool isAccept)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.MOUNT_RESPOND);
        packet.InitMemory(256);

        packet.Write(inviterId);
        packet.Write(isAccept);

        m_GameSession.SendPacket(packet);
    }
    /// <summary>
    /// Write order: inviter id, the invite flag received with the prompt, then the accept flag. The
    /// voice join follows the same rule as SendTeamJoinAccept.
    /// </summary>
    public void SendTeamAccept(uint inviterId, bool isInvite, bool isAccept)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_INVITE_RESPOND);
        packet.InitMemory(256);

        packet.Write(inviterId);
        packet.Write(isInvite);
        packet.Write(isAccept);

        m_GameSession.SendPacket(packet);

        if (VoiceHandler.Instance.VoiceChannel != string.Empty)
        {
            //Voice
            VoiceHandler.Instance.JoinChannel();
        }
    }

    /// <summary>
    /// Writes only the isLeader flag. This method does not change local follow state.
    /// </summary>
    public void SendTeamCancelFollow(bool isLeader)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_CANCEL_FOLLOW_TARGET);
        packet.InitMemory(256);
        packet.Write(isLeader);

        m_GameSession.SendPacket(packet);
    }

    public void SendTeamForceSummon()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_FORCE_SUMMON);
        packet.InitMemory(256);

        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// With one member or none, nothing is sent and no hint is shown. The hint after sending
    /// appears before any reply arrives.
    /// </summary>
    public void SendApplySummon()
    {
        if (Hero.MyHero.m_Team.m_members.Count <= 1)
        {
            return;
        }
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_APPLY_SUMMON);
        packet.InitMemory(256);

        m_GameSession.SendPacket(packet);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306005), true);
    }

    /// <summary>
    /// The packet body is not read. ConfirmTeamFollow is passed both as the confirm response and as
    /// the final response argument, so either of those paths sends a follow toggle.
    /// </summary>
    private void HandleApplySummonResp(NetPacket packet)
    {
        string content = DataManager.GetStringLangById(98306006);
        MessageManager.Instance.PopMsgBox(content,
            DataManager.GetStringLangById(98306007),
            new Response(ConfirmTeamFollow),
            DataManager.GetCommandName(CommandName.eCancel),
            new Response(ZalleVik.Form.MessageBoxCancelHandel),
            new Response(ConfirmTeamFollow));
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_FOLLOW_UPDATE);
    }
    private void ConfirmTeamFollow(MessageBox messageBox)
    {
        SendTeamFllow();
    }

    /// <summary>
    /// The toggle request has no payload. Local follow state changes only when a follow-start
    /// packet is handled by HandleTeamFollowStartResp.
    /// </summary>
    public void SendTeamFllow()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TOGGLE_FOLLOW);
        packet.InitMemory(256);

        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// The local chat line appears before the request is sent. This method does not clear
    /// MyHero.m_Team; that happens only through the disband and member-removal handlers.
    /// </summary>
    public void SendTeamQuit()
    {
        string quiteStr = null;
        quiteStr = string.Format(DataManager.GetStringLangById(520000235), Hero.MyHero.Name);
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((byte)ChatDef.MessageType.tServer, MyHero.Name, MyHero.Guid, quiteStr, 0, 0, null, 0, 0);

        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_QUIT);

        m_GameSession.SendPacket(packet);
    }

    public void SendRemoveMember(ulong guid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_REMOVE_MEMBER);
        packet.InitMemory(256);

        packet.Write(guid);

        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// The hint is shown as soon as the request is sent, whatever the server later answers.
    /// </summary>
    public void SendApplyLeader()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_APPLY_LEADER);
        packet.InitMemory(256);

        m_GameSession.SendPacket(packet);
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306020), true);
    }
    /// <summary>
    /// The packet body is not read. It triggers a new team-hall request filtered by the type
    /// currently selected in TeamHallForm.
    /// </summary>
    private void HandleUpdateTeamHallResp(NetPacket recvPacket)
    {
        SendGetTeamsByTarget(TeamHallForm.curSelectTeamType);
    }

    /// <summary>
    /// The applicant is stored in fields rather than in the message box's data, because SignLeader
    /// reads them. The refuse button has a null response and sends nothing.
    /// </summary>
    private void HandleApplyLeaderResp(NetPacket recvPacket)
    {
        recvPacket.Read(out applyerGuid);
        recvPacket.Read(out applyerName);

        MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98306021),
            applyerName), DataManager.GetStringLangById(400000432),
            new Response(SignLeader),
            DataManager.GetStringLangById(400000433),
            null);

    }

    /// <summary>
    /// The request goes out through the session's team handler reached via the static hero, but it
    /// uses this instance's stored applicant guid.
    /// </summary>
    public void SignLeader(MessageBox messageBox)
    {
        Hero.MyHero.GameServerSession.m_TeamHandler.SendAssignLeader(applyerGuid);
    }
    public void SendRemoveMemberBlood(ulong guid)
    {
		NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_ANTHO_VOTE_OUT);
        packet.InitMemory(256);

        packet.Write(guid);

        m_GameSession.SendPacket(packet);

    }

    /// <summary>
    /// Sends the full guid of the player who should become leader.
    /// </summary>
    public void SendAssignLeader(ulong guid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_ASSIGN_LEADER);
        packet.InitMemory(256);

        packet.Write(guid);

        m_GameSession.SendPacket(packet);
    }

    public void SendDisbandTeam()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_DISBAND);
        packet.InitMemory(256);


        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Reads back the TeamRequestItem that HandleTeamJoin stored in the box's data and replies with
    /// acceptance.
    /// </summary>
    private void ClickJoinAccept(MessageBox messageBox)
    {
        TeamRequestItem teamRequestItem = (TeamRequestItem)messageBox.data;

        SendTeamJoinAccept(teamRequestItem.playerId, true);
    }

    /// <summary>
    /// The voice channel is cleared before SendTeamJoinAccept so that its voice-join step is
    /// skipped on refusal.
    /// </summary>
    private void ClickJoinRefuse(MessageBox messageBox)
    {
        VoiceHandler.Instance.VoiceChannel = string.Empty;

        TeamRequestItem teamRequestItem = (TeamRequestItem)messageBox.data;

        SendTeamJoinAccept(teamRequestItem.playerId, false);
    }

    /// <summary>
    /// Echoes the stored invite flag so the server can tell an invite reply from a join-request
    /// reply.
    /// </summary>
    private void ClickAccept(MessageBox messageBox)
    {
        TeamRequestItem teamRequestItem = (TeamRequestItem)messageBox.data;

        SendTeamAccept(teamRequestItem.playerId, teamRequestItem.isInvite, true);
    }

    /// <summary>
    /// The channel is cleared first, for the same reason as in ClickJoinRefuse.
    /// </summary>
    private void ClickRefuse(MessageBox messageBox)
    {
        VoiceHandler.Instance.VoiceChannel = string.Empty;

        TeamRequestItem teamRequestItem = (TeamRequestItem)messageBox.data;

        SendTeamAccept(teamRequestItem.playerId, teamRequestItem.isInvite, false);
    }

    /// <summary>
    /// Writes the target type as a uint on the same opcode that SendLeadTeamChallenge uses for a
    /// map id. Both reset the main form's auto-match state after sending.
    /// </summary>
    public void SendLeadTeamChallengeByTeamTarget(TeamDef.TeamTargetType ttt)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_LEAD_TEAM_CHALLENGE);
        packet.InitMemory(256);

        packet.Write((uint)ttt);

        m_GameSession.SendPacket(packet);

        if (TeamMainForm.Instance != null)
        {
            TeamMainForm.Instance.ResetAutoMacth();
        }
    }
    public void SendLeadTeamChallenge(uint mapid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_LEAD_TEAM_CHALLENGE);
        packet.InitMemory(256);

        packet.Write(mapid);

        m_GameSession.SendPacket(packet);

        if (TeamMainForm.Instance != null)
        {
            TeamMainForm.Instance.ResetAutoMacth();
        }
    }

    /// <summary>
    /// Reads the guid, a value that doubles as the result code, and the wanted map id. These reads
    /// happen before the team check. Without a team, nothing is shown and no event is raised.
    /// </summary>
    public void HandleLeadTeamChallengeBroadcast(NetPacket recvPacket)
    {
        ulong playerGuid;
        recvPacket.Read(out playerGuid);
        uint mapid;
        recvPacket.Read(out mapid);

        recvPacket.Read(out wantentermapid);

        if (MyHero.m_Team == null)
        {
            return;
        }

        // The default name text is used when the guid is the hero's own or the member is not found
        // in the team.
        string captainName = DataManager.GetStringLangById(400000619);
        if (playerGuid != MyHero.Guid)
        {
            Character_Info captainInfo = MyHero.m_Team.GetTeamerInfo(playerGuid);
            if (captainInfo != null)
            {
                captainName = captainInfo.name;
            }
        }

        // Only the listed codes produce a hint. The captain-offline code and any unlisted value
        // show nothing. Some texts format in the captain's name, some append it, and others ignore
        // it.
        if (mapid == (uint)ErrorCode.TEAM_CREATE_NOT_MAP)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000620), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.RAID_NOT_UNLOCKED)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98312019), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_CAPTAIN_OFFLINE)
        {
        }
        else if (mapid == (uint)ErrorCode.INSTANCE_CREATE_ERROR_SEVERICE)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98337005)), true);
        }
        else if (mapid == (uint)ErrorCode.INSTANCE_CREATE_ERROR_PLAYERLEVEL || mapid == (uint)ErrorCode.TEAM_CREATE_NOHALLOW)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_TEAMSIZE_ERROR)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_LEVEL_ERROR)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000624), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.INSTANCE_CREATE_ERROR_PLAYERDEAD)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000625), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_INSTTIMEOUT)
        {
			HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100718), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.INSTANCE_CREATE_ERROR_PLAYERNOTBATTLE)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000627), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.INSTANCE_CREATE_ERROR_TEAMTOOMUCH)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000628), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_NOT_FAKEAWAY)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000629), captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_NOT_LEADER)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000630), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CAREETE_ONLY_WING_UNLOCK)
        {

            HintUILayer.Instance.PopMsgBox(captainName + DataManager.GetStringLangById(400000119), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CAREETE_ONLY_AWAKE_UNLOCK)
        {

            HintUILayer.Instance.PopMsgBox(captainName + DataManager.GetStringLangById(40000074), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_ONLY_FEMALE)
        {
            HintUILayer.Instance.PopMsgBox(captainName + DataManager.GetStringLangById(400000636), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_LESS_BABELLEVEL)
        {
            HintUILayer.Instance.PopMsgBox(captainName + DataManager.GetStringLangById(400000822), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_UNLOCK_NOT_SUCCEED)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000234),captainName), true);
        }
        else if (mapid == (uint)ErrorCode.TEAM_CREATE_OTHER_INSTANCE)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000551),captainName), true);
        }
        // Raised after the code chain whenever a team exists, whatever the code was.
        MPEventManager.Instance.AddNewEvent(MPETypes.DUNGEON_CREATE);
    }

    /// <summary>
    /// Returns true only for a map whose template subtype is not SINGLE while the hero is in a
    /// raid-type team.
    /// </summary>
    public bool CheckIsInARaidTeam(uint mapId)
    {
        MapInfo info;
        MapInfo.mTemplateList.TryGetValue(mapId, out info);

        if (info.subType != (int)SubMap.SINGLE && Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_teamType == TeamDef.TEAMTYPE.TEAM_TYPE_RAID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A raid-team member is blocked locally from entering a non-single map alone. In that case a
    /// hint is shown and no packet is sent.
    /// </summary>
    public void SendOneCanChallenge(uint mapid)
    {
        if (CheckIsInARaidTeam(mapid))
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000233), true);
            return;
        }
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_ONE_CAN_CHALLENGE);
        packet.InitMemory(256);
        packet.Write(mapid);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// DUNGEON_CREATE is raised before any hint. Codes that set hintStr get both a popup and a
    /// notice chat line. Codes that pop a box directly get no chat line. Unlisted codes show
    /// nothing.
    /// </summary>
    public void HandleOneCanChellege(NetPacket recvPacket)
    {
        uint mapid;
        recvPacket.Read(out mapid);
        uint errorcode;
        recvPacket.Read(out errorcode);

        MPEventManager.Instance.AddNewEvent(MPETypes.DUNGEON_CREATE);
        string hintStr = string.Empty;
        if (errorcode == (uint)ErrorCode.TEAM_CREATE_NOT_MAP)
        {
            hintStr = DataManager.GetStringLangById(400000453);
        }

        if (errorcode == (uint)ErrorCode.TEAM_CREATE_CAPTAIN_OFFLINE)
        {
            hintStr = DataManager.GetStringLangById(400000621);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_NOT_FAKEAWAY)
        {
            hintStr = DataManager.GetStringLangById(510001227);
        }
        else if (errorcode == (uint)ErrorCode.INSTANCE_CREATE_ERROR_PLAYERLEVEL)
        {
            hintStr = DataManager.GetStringLangById(400000631);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_TEAMSIZE_ERROR)
        {
            hintStr = DataManager.GetStringLangById(400000632);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_LEVEL_ERROR)
        {
            hintStr = DataManager.GetStringLangById(400000633);
        }
        else if (errorcode == (uint)ErrorCode.INSTANCE_CREATE_ERROR_PLAYERDEAD)
        {
            hintStr = DataManager.GetStringLangById(40000070);
        }
        else if (errorcode == (uint)ErrorCode.INSTANCE_CREATE_ERROR_TEAMTOOMUCH)
        {
            hintStr = DataManager.GetStringLangById(400000634);
        }
        else if (errorcode == (uint)ErrorCode.INSTANCE_CREATE_ERROR_SEVERICE)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98337005)), true);
        }

        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_NOHALLOW)
        {
            hintStr = DataManager.GetStringLangById(520000550);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_OTHER_INSTANCE)
        {
            hintStr = DataManager.GetStringLangById(520000552);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_ONLY_FEMALE)
        {
            hintStr = DataManager.GetStringLangById(400000636);
        }
        else if (errorcode == (uint)ErrorCode.UNLOCK_OPEN_DAILY_ERROR)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000801), true);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CAREETE_ONLY_WING_UNLOCK)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000119), true);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CAREETE_ONLY_AWAKE_UNLOCK)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000074), true);
        }
        else if (errorcode == (uint)ErrorCode.TEAM_CREATE_UNLOCK_NOT_SUCCEED)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306004), true);
        }
        if (!string.IsNullOrEmpty(hintStr))
        {
            HintUILayer.Instance.PopMsgBox(hintStr, true);
            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((byte)ChatDef.MessageType.tNotice, string.Empty, MyHero.Guid, hintStr, 0, 0, null, 0, 0);
        }
    }

    /// <summary>
    /// Always writes true as the answer, then echoes the map id kept from the last lead-challenge
    /// broadcast. Write order: hero guid, answer, map id.
    /// </summary>
    public void SendLeadTeamChallengeRespTure()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_LEAD_TEAM_CHALLENGE_RESP_BROADCAST);
        packet.InitMemory(256);

        packet.Write(MyHero.Guid);
        packet.Write(true);

        packet.Write(wantentermapid);

        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Marks the responding member as having replied or not replied, according to the bool in the
    /// packet.
    /// </summary>
    public void HandleLeadTeamChallengeRespBroadcast(NetPacket recvPacket)
    {
        ulong playerGuid;
        recvPacket.Read(out playerGuid);
        bool response;
        recvPacket.Read(out response);

        if (response == true)
        {
            MyHero.m_Team.SetTeamerState(playerGuid, (uint)TeamerState.TEAMER_STATE_REPLAY);
        }
        else
        {
            MyHero.m_Team.SetTeamerState(playerGuid, (uint)TeamerState.TEAMER_STATE_NOT_REPLAY);
        }
    }

    /// <summary>
    /// Stores the received channel and joins it straight away.
    /// </summary>
    public void HandleVoiceChannel(NetPacket recvPacket)
    {
        if (recvPacket != null)
        {
            string channel = string.Empty;

            recvPacket.Read(out channel);

            VoiceHandler.Instance.VoiceChannel = channel;

            //Joinchannel
            VoiceHandler.Instance.JoinChannel();
        }
    }
    /// <summary>
    /// Sends the channel string for the server to broadcast.
    /// </summary>
    public void SendVoiceChannelToAllMember(string channel)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_JOIN_CHANNEL_BCAST);
        packet.InitMemory(256);

        packet.Write(channel);

        m_GameSession.SendPacket(packet);
    }

    public void HandleVoiceDelChannel(NetPacket recvPacket)
    {
        if (recvPacket != null)
        {
        }
    }
	
	/// <summary>
	/// The packet carries a 32-bit member id. A full guid is rebuilt from it with the unit type id
	/// so it can be looked up in m_members. For an unknown member, the rest of the packet is left
	/// unread and no event is raised.
	/// </summary>
	public void HandleTeamUpdateMember(NetPacket recvPacket)
	{
		uint memberid;

        recvPacket.Read(out memberid);

		ulong guid = ObjectDef.MAKE_GUID((uint)ObjectDef.TYPEID_UNIT, memberid);

        if (MyHero.m_Team != null)
        {
            Character_Info info=null;

            if (MyHero.m_Team.m_members.TryGetValue(guid, out info))
            {
				info.LoadFromUpdatePacket(recvPacket);
				MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
            }
        }
	}

   /// <summary>
   /// Maps each listed error code to its language string and pops it as a hint. Any other code does
   /// nothing.
   /// </summary>
   public void HandleError(uint errorCode)
    {   
        switch(errorCode)
        {
         
        case 1207:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000232), true);
            break;
        case 1205:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100622), true);
            break;                      
        case 1204:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000637), true);
            break;
        case 1212:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100708), true);
            break;
        case 1214:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100686), true);
            break;
        case 1202:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000638), true);
            break;
        case 1206:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000639), true);
            break;
        case 1203:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000640), true);
            break;
        case 1201:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000357), true);
            break;
        case 1200:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000641), true);
            break;
        case 1208:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000645), true);
            break;
        case 1210:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000646), true);
           
            break;
        case 1211:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000647), true);
            
            break;
        case 1217:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000231), true);
            break;
        case 1216:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100724), true);
            break;
        case 1215:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100722), true);
            break;
        case 1213:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000230), true);
            break;
        case 1209:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000229), true);
            break;
        case 1218:
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000228), true);
            break;
        }
    }

    /// <summary>
    /// Applies the same in-team guard as SendTeamJoin, but targets a leader guid through a
    /// different opcode.
    /// </summary>
    public void SendJoinTeam(ulong leaderId)
    {
        if (MyHero.m_Team != null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000616), true);
            return;
        }
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_INET_JOIN_TEAM);
        packet.InitMemory(256);
        packet.Write(leaderId);
        if (MyHero.m_Team != null)
        {
            packet.Write(VoiceHandler.Instance.VoiceChannel);
        }
        else
        {
            packet.Write("");
        }

        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Sends a single int zero. The local flag is cleared immediately instead of waiting for the
    /// reply, and TEAM_MATCH is raised.
    /// </summary>
    public void SendTeamMatchCancel()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_AUTO_MATCH_CANCEL);
        packet.InitMemory(256);
        packet.Write(0);
        m_GameSession.SendPacket(packet);
        m_isMathing = false;
        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_MATCH);
    }

    /// <summary>
    /// Code 1 turns the flag on and code 2 turns it off. Any other code leaves it unchanged, but
    /// TEAM_MATCH is raised in every case.
    /// </summary>
    private void HandleAutoMatchResp(NetPacket recvPacket)
    {
        uint errcode;
        recvPacket.Read(out errcode);



        if (errcode == 1)
        {
            m_isMathing = true;
        }
        else if (errcode == 2)
        {
            m_isMathing = false;
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_MATCH);
    }


    /// <summary>
    /// Compares the target against the free team type value; a match shows a hint and sends
    /// nothing. Otherwise it writes the target and the raid flag and sets the flag before the
    /// server replies.
    /// </summary>
    public void SendTeamMatch(uint type, bool isRaid = false)
    {
		if(type == (int)TeamDef.TEAMTYPE.TEAM_TYPE_FREE)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306013), true);
            return;
		}

        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_AUTO_MATCH_TARGET);
        packet.InitMemory(256);
        packet.Write(type);
		packet.Write(isRaid);
        m_GameSession.SendPacket(packet);
        m_isMathing = true;

        MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_MATCH);
    }

    public void SendGetRAIdBaseInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_RAID_BLOOD_BASE_REQ);
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }

    public void SendCreateFTeam(TeamDef.TeamTargetType ttt)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.SMSG_RAID_TEAM_REQEST);
        packet.InitMemory(256);
        packet.Write((uint)ttt);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Defaults to requesting every target type.
    /// </summary>
    public void SendGetTeamsByTarget(TeamDef.TeamTargetType ttt = TeamDef.TeamTargetType.TTT_ALL)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSQ_UPDATE_TEAMHALL);
        packet.InitMemory(256);
        packet.Write((uint)ttt);
        m_GameSession.SendPacket(packet);
    }

    public void SendGetTeams()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.SMSG_RAID_GETLIST_REQUEST);
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }
    /// <summary>
    /// Write order: target type, minimum level, maximum level, auto-match flag, speak flag.
    /// </summary>
    public void SendTeamAdjust(TeamDef.TeamTargetType ttt, uint levelLimitMin, uint levelLimitMax, bool isAutoMactch, bool isSpeak)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_TEAM_ADJUST);
        packet.InitMemory(256);
        packet.Write((uint)ttt);
        packet.Write(levelLimitMin);
        packet.Write(levelLimitMax);
        packet.Write(isAutoMactch);
        packet.Write(isSpeak);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// On success, a team type follows the result code and is written to the hero's team. Any
    /// result other than the two handled ones is ignored.
    /// </summary>
    private void HandleTeam_Adjust_Resp(NetPacket recvPacket)
    {
        uint retcode;
        recvPacket.Read(out retcode);
        switch ((GErrorCode)retcode)
        {
            case GErrorCode.CommonSuccess:
                uint ttt;
                recvPacket.Read(out ttt);
                Hero.MyHero.m_Team.m_teamType = (TeamDef.TEAMTYPE)ttt;

                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000226), true);
                if (TeamHallForm.Instance != null)
                {
                    TeamHallForm.Instance.OnClickClose();
                }
                if (MyTeamForm.Instance != null)
                {
                    MyTeamForm.Instance.isChangeRespone = true;
                }
                MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_UPDATE);
                MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_MATCH);
                break;
            case GErrorCode.CommonError:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000227), true);
                break;
        }
    }

    /// <summary>
    /// The map id is present only in broadcast packets. It is read to move past it and then not
    /// used, so that LoadTeamByPacket starts at the team data.
    /// </summary>
    private void HandleRaid_Get_List_Resp(NetPacket recvPacket)
    {
        bool isBroad = false;
        uint mapid = 2;
        recvPacket.Read(out isBroad);
        if (isBroad)
        {
            recvPacket.Read(out mapid);
        }
        m_raidTeam.LoadTeamByPacket(recvPacket);
    }

    /// <summary>
    /// On success, a local Team object is created if missing. The rest of the packet then fills
    /// m_raidTeam, not MyHero.m_Team.
    /// </summary>
    private void HandleRaid_Team_Resp(NetPacket recvPacket)
    {
        uint errCode;
        recvPacket.Read(out errCode);

        switch ((RaidError)errCode)
        {
            case RaidError.RAIDTEAM_PLAYER_HAS_TEAM:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000225), true);
                break;
            case RaidError.RAIDTEAM_INFO_INVALID:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000224), true);
                break;
            case RaidError.RAIDTEAM_CREATE_OK:
                {
                    if (MyHero.m_Team == null)
                    {
                        MyHero.m_Team = new Team();
                    }
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000223), true);
                    m_raidTeam.LoadTeamByPacket(recvPacket);
                    global::ZalleVik.MainUILayer.Instance.PushFormOne(global::ZalleVik.FormType.FORM_TYPE_NEW_MY_TEAM);
                    // Runs the trial follow-up when the NPC view requested it. A non-leader gets a
                    // hint and returns with the request flag still set. A leader speaks and starts
                    // auto-match if not already matching. A non-raid team gets a hint and returns.
                    // The flag is cleared only after the quest-team accept is sent.
                    if (NpcViewForm.isGoTrialCreateTeam)
                    {
                        if (Hero.MyHero.m_Team != null)
                        {
                            if (Hero.MyHero.m_Team.m_leaderGuid != Hero.MyHero.Guid)
                            {
                                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321003), true);
                                return;
                            }
                            else
                            {
                                TeamMainForm.Instance.OnClickSpeak();
                                if (!m_isMathing)
                                {
                                    TeamMainForm.Instance.OnClickAutoMatch();
                                }
                            }
                        }
                        if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_teamType != TeamDef.TEAMTYPE.TEAM_TYPE_RAID)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321032), true);
                            return;
                        }
                        if (Hero.MyHero.m_Team != null)
                        {
                            Hero.MyHero.GameServerSession.m_QuestHandler.SendQuestTeamAccept();
                        }
                        NpcViewForm.isGoTrialCreateTeam = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Reuses the existing Team object if there is one, and loads the packet into it either way.
    /// </summary>
    private void HandleTeamCreate(NetPacket recvPacket)
    {
        if(MyHero.m_Team == null)
        {
            MyHero.m_Team = new Team();
        }
        MyHero.m_Team.LoadTeamByPacket(recvPacket);
    }

    private void HandleTeamCreateReason(NetPacket recvPacket)
    {
        byte reason;
        recvPacket.Read(out reason);
        switch(reason)
        {
            // On creation, the team hall is closed only if it is the topmost form, and then the
            // hero's team form is shown.
            case (int)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_CREATE:
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100620), true);
                if (global::ZalleVik.MainUILayer.Instance.IsTopmostFormInShowByType(global::ZalleVik.FormType.FORM_TYPE_NEW_TEAM_HALL))
                {
                    global::ZalleVik.Form.SafeClose(global::ZalleVik.FormType.FORM_TYPE_NEW_TEAM_HALL);
                }
                global::ZalleVik.MainUILayer.Instance.PushFormOne(global::ZalleVik.FormType.FORM_TYPE_NEW_MY_TEAM);
            break;
            // On this path matching is cancelled and the match flags on the open forms are hidden.
            // allItemInfo[0] is used without a check.
            case (int)TeamDef.TEAMCREATERES.TEAM_CREATE_REASON_QUIT:
              
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97400002), true);
                if (global::ZalleVik.MainUILayer.Instance.IsTopmostFormInShowByType(global::ZalleVik.FormType.FORM_TYPE_NEW_TEAM_HALL))
                {
                    global::ZalleVik.Form.SafeClose(global::ZalleVik.FormType.FORM_TYPE_NEW_TEAM_HALL);
                }
                global::ZalleVik.MainUILayer.Instance.PushFormOne(global::ZalleVik.FormType.FORM_TYPE_NEW_MY_TEAM);
                //Send Match Team Cancel
                if (m_isMathing)
                {
                    // Clearing the flag first refreshes the match text once. SendTeamMatchCancel
                    // then sets it to false again, which causes no second refresh, and sends the
                    // cancel request.
                    m_isMathing = false;
                    GameSession.Instance.m_TeamHandler.SendTeamMatchCancel();
                    if (TeamInfoForm.Instance != null && TeamInfoForm.Instance.oldInstanceSlot != null)
                    {
                        TeamInfoForm.Instance.oldInstanceSlot.matchingFlag.SetActive(m_isMathing);
                    }


                    if (TeamHallForm.Instance != null)
                    {
                        TeamHallForm.Instance.allItemInfo[0].allMatchFlag.SetActive(m_isMathing);
                    }
                }
                break;
        }
    }

    private void HandleRaidAddRequestResp(NetPacket recvPacket)
    {
        uint errCode;
        recvPacket.Read(out errCode);

        switch ((RaidError)errCode)
        {
            case RaidError.RAIDTEAM_FIGHTVALUE_NOT_ENOUGH:
                break;
            case RaidError.RAIDTEAM_NOT_EXIST:
                break;
            case RaidError.RAIDTEAM_PLAYER_HAS_TEAM:
                break;
        }
    }

    /// <summary>
    /// Creates the social data if it is missing, then reads one applicant in field order: guid,
    /// name, vip, level, class, fighting value, then a flag. The flag only chooses which hint is
    /// shown.
    /// </summary>
    private void HandleRaid_Autho_List_Resp(NetPacket recvPacket)
    {
        if (MyHero.m_Social == null)
        {
            MyHero.m_Social = new Social_Game();
        }
        SocialItemData socialFriend1 = new SocialItemData();

        recvPacket.Read(out socialFriend1.m_socialGuid);
        recvPacket.Read(out socialFriend1.m_strName);
        recvPacket.Read(out socialFriend1.m_vip);
        recvPacket.Read(out socialFriend1.m_level);
        recvPacket.Read(out socialFriend1.m_class);
        recvPacket.Read(out socialFriend1.m_fighting);
        bool isBlood = false;
        recvPacket.Read(out isBlood);
        MyHero.m_Social.AddBloodNewFriend(socialFriend1);

        if (isBlood)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100621), true);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98335233),
                socialFriend1.m_strName), true);
        }
    }

    /// <summary>
    /// Only the default invite result shows a hint naming the player. Other codes are ignored.
    /// </summary>
    private void HandleTeamInviteResp(NetPacket recvPacket)
    {
        string playerName;
        recvPacket.Read(out playerName);
        uint errCode;
        recvPacket.Read(out errCode);
        if (errCode == (uint)ErrorCode.TEAM_INVITE_DEFAULT)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000648),
                playerName), true);
        }
    }
    /// <summary>
    /// Both sweep requests have no payload.
    /// </summary>
    public void SendSweepBabel()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.SMSG_SWEEP_BABEL);
        m_GameSession.SendPacket(packet);
    }

    public void SendSweepBabelReward()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.REWARD_SWEEP_BABEL);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Success is signalled by the same code that team creation uses. Each floor has an item count
    /// followed by template id and amount pairs. Example: 2 floors with 1 and 3 items fill keys 0
    /// and 1 with lists of 1 and 3 items, then BABEL_SWEEP is raised.
    /// </summary>
    public void HandleSweetBabelResp(NetPacket packet)
    {
        uint errCode;
        packet.Read(out errCode);
        if (errCode == (uint)ErrorCode.TEAM_CREATE_SUCCEED)
        {
            uint floorNum = 0;
            packet.Read(out floorNum);
            for (int i = 0; i < floorNum; i++)
            {
                List<global::ZalleVik.UIItemData> dataList = new List<global::ZalleVik.UIItemData>();
                uint itemNum = 0;
                packet.Read(out itemNum);
                for (int j = 0; j < itemNum; j++)
                {
                    uint itemTemplateId;
                    packet.Read(out itemTemplateId);
                    uint itemNumber;
                    packet.Read(out itemNumber);
                    UIGameItemData itemData = Item.CreateGameItemData(itemTemplateId, itemNumber);
                    dataList.Add(itemData);
                }
                sweepResult[i] = dataList;
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.BABEL_SWEEP);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000222), true);
        }
    }


    /// <summary>
    /// The single bool chooses between a success hint and a failure hint.
    /// </summary>
    private void HandleSweetBabelRewardResp(NetPacket packet)
    {
        bool errCode;
        packet.Read(out errCode);
        if (errCode == true)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000220), true);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000221), true);
        }
    }

    public void SendGetRIFT_INFO()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_GET_PLAYER_RIFT_MAP);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// With no team, the request goes out as a solo challenge. A leader sends a team challenge, and
    /// any other member only gets a hint.
    /// </summary>
    public void SendRIFT_ENTER(uint mapid)
    {
        if (Hero.MyHero.m_Team == null)
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendOneCanChallenge(mapid);
        }
        else if (Hero.MyHero.m_Team.m_leaderGuid == Hero.MyHero.Guid)
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(mapid);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000100), true);
            return;
        }
    }

    /// <summary>
    /// Write order: section id, then player count.
    /// </summary>
    public void Send_GET_RIFT_MAP(uint secid, uint playerNum)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_GET_RIFT_MAP);
        packet.InitMemory(256);
        packet.Write(secid);
        packet.Write(playerNum);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Forwards the result code as the RIFT_UPDATA parameter.
    /// </summary>
    private void HandlePLAYER_RIFT_MAP_Resp(NetPacket packet)
    {
        uint errCode;
        packet.Read(out errCode);
        MPEventManager.Instance.AddNewEvent(MPETypes.RIFT_UPDATA, errCode);
    }
    /// <summary>
    /// The module id is stored before sending so the reply can be matched to it.
    /// </summary>
    public void SendCanEnterVIPInstance(uint moduleid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_CAN_ENTER_VIP_INSTANCE);
        moduleId = moduleid;
        packet.Write(moduleid);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Picks the first MapVIP whose mapname equals the stored module id and whose level range
    /// contains the hero's level. Example: minlevel 30 and maxlevel 40 match levels 30 through 39
    /// but not 40. With no match, a hint is shown.
    /// </summary>
    private void HandleCanEnterVIPInstance(NetPacket packet)
    {
        uint mapId = 0;
        uint errCode;
        packet.Read(out errCode);
        if (errCode == (uint)ErrorCode.TEAM_CREATE_SUCCEED)
        {
            if (moduleId != 0)
            {
                foreach (MapVIP vData in MapVIP.mTemplateList)
                {
                    if (vData.mapname == moduleId && vData.maxlevel > Hero.MyHero.GetLevel() 
                        && vData.minlevel <= Hero.MyHero.GetLevel())
                    {
                        mapId = vData.mapid;
                        break;
                    }
                }
                if (mapId != 0)
                {
                    MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000219),
                        DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox messagebox)
                        {
                            // The chosen map id is captured by the closure, so the confirm button
                            // challenges that map even if the stored module id changes later.
                            SendOneCanChallenge(mapId);
                        }, DataManager.GetCommandName(CommandName.eCancel), null);
                }
                else
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000218), true);
                }
            }

        }
        else if (errCode == (uint)ErrorCode.TEAM_CREATE_ENTER_NOT_FINISH_ACTIVITY)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000217), true);
        }
        else if (errCode == (uint)ErrorCode.TEAM_CAREETE_ONLY_AWAKE_UNLOCK)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000216), true);
        }
    }

    /// <summary>
    /// Write order: the agree flag, then the player id.
    /// </summary>
    public void SendRaid_Autho_RESP(bool agreen,uint playerid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_RAID_AUTHO_LIST_RESP);
        packet.Write(agreen);
        packet.Write(playerid);
        m_GameSession.SendPacket(packet);
    }


    /// <summary>
    /// Uses the lead-challenge opcode with no payload.
    /// </summary>
    public void SendRaid_Team_login()
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_LEAD_TEAM_CHALLENGE);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Write order: item id, then roll type.
    /// </summary>
    public void SendRaid_Roll(uint itemid, uint type)
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_RAID_ROLL_OP);
        packet.Write(  itemid);
        packet.Write(type);
        m_GameSession.SendPacket(packet);
    }
    
   public void SendCanEnter(uint mapid)
   {
      NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_CHECK_CAN_ENTER);
      packet.Write(mapid);
      m_GameSession.SendPacket(packet);
   }
   
    /// <summary>
    /// The disguise and help-times requests share one opcode and differ only in the module type
    /// written. Replies to both arrive in HandleGetEvilPretendTimes.
    /// </summary>
    public void SendGetEvilPretendTimes()   //获取伪装使用次数
   {
       NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_GET_SYS_USETIMES_LIMITTIMES);
       packet.Write((uint)SysLimitedModuleType.EVIL_DISGUISE);
       m_GameSession.SendPacket(packet);
   }

    public void SendGetHelpTimes()  //获取互助使用次数
    {
        NetPacket packet = NetPacket.CreateNetPacket((uint)OpCode.CMSG_GET_SYS_USETIMES_LIMITTIMES);
        packet.Write((uint) SysLimitedModuleType.HELP_TIMES);
        m_GameSession.SendPacket(packet);
    }

   /// <summary>
   /// Help-times responses come on the same opcode: only the disguise type fills the evil pretend
   /// counters, and the event carries the counts of the type that came.
   /// </summary>
   private void HandleGetEvilPretendTimes(NetPacket packet)
   {
       uint evilType;

       packet.Read(out evilType);

       int useTimes, limitTimes;

       packet.Read(out useTimes);

       packet.Read(out limitTimes);

       if (evilType == (uint)SysLimitedModuleType.EVIL_DISGUISE)
       {
           evilPretendUseTimes = useTimes;
           evilPretendlimitTimes = limitTimes;
       }

       MPEventArgs data = new MPEventArgs();
       data.Type = MPETypes.EVIL_PRETEND_TIMES;
       data.Params.Add(useTimes);
       data.Params.Add(limitTimes);
       MPEventManager.Instance.AddNewEvent(data);
       
       // Besides the event bus, the same event object is passed straight to the MineController
       // found by tmpMineGuid, when one exists.
       MineController mainCortller = AppGame.Instance.GetGameObjectComponent<MineController>(Hero.MyHero.GameServerSession.m_TeamHandler.tmpMineGuid);
       
       if(mainCortller != null)
       {
           mainCortller.OnDirectEvenet(data);
       }
   }

   /// <summary>
   /// The packet body is not read. The event goes to the bus and then directly to the
   /// MineController found by tmpMineGuid.
   /// </summary>
   private void HandleCanTeamEnterResp(NetPacket packet)
   {
      
       MPEventArgs data = new MPEventArgs();
       data.Type = MPETypes.CAN_TEAM_ENTER_MINE;
       MPEventManager.Instance.AddNewEvent(data);
       
       MineController mainCortller = AppGame.Instance.GetGameObjectComponent<MineController>(Hero.MyHero.GameServerSession.m_TeamHandler.tmpMineGuid);
       mainCortller.OnDirectEvenet(data);
   }
    

   /// <summary>
   /// MOVE_FREE stops following. MOVE_FOLLOW starts following and points the follow component at
   /// the current team leader after clearing it. Any other state leaves the flag unchanged, but
   /// TEAM_FOLLOW_UPDATE is raised in every case.
   /// </summary>
   private void HandleTeamFollowStartResp(NetPacket packet)
   {
       uint errCode;
       packet.Read(out errCode);
       switch ((PlayerMoveState)errCode)
       {
           case PlayerMoveState.MOVE_FREE:
               Hero.MyHero.IsFollowLeader = false;
               break;
           case PlayerMoveState.MOVE_FOLLOW:

                   Hero.MyHero.IsFollowLeader = true;
                   MyHero.Controller.m_TeamFollowTargetComponent.CleanAll();
                    MyHero.Controller.m_TeamFollowTargetComponent.SetLeaderPlayerGuid(MyHero.m_Team.m_leaderGuid);
               break;
       }
      
       MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_FOLLOW_UPDATE);
   }
}
