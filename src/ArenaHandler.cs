/*
 * Routes the game session's arena, siege, smash and asynchronous-arena packets to handlers, and
 * builds the matching request packets. The constructor fills the session's per-protocol handler
 * table. Handlers read fields in the exact order the server writes them, store results on the
 * hero's m_Arena or m_AsyncSmash, on ServerDataCache or on this object's public fields, then raise
 * an MPEventManager event or pop a hint so forms can refresh. Request methods create a NetPacket
 * by protocol id, write arguments in wire order and send it through the same session. Some flows
 * cross both ways, such as the enter-arena box whose buttons send back the arena guid stored by
 * the push that opened it.
 */
using UnityEngine;
using System.Collections.Generic;

using ZalleVik;

public class ArenaHandler{

	/// <summary>
	/// Session whose _handles table receives the registrations below and through which every Send
	/// method here goes out.
	/// </summary>
	private GameSession  m_GameSession;
	/// <summary>
	/// Hero captured from the session at construction. Many handlers read the static Hero.MyHero
	/// instead of this, so setting the MyHero property only redirects the handlers that use MyHero.
	/// </summary>
	private Hero m_hero;

	/// <summary>
	/// Cleared and refilled with FightPlayerData entries in packet order by HandleUpdateArenaMenu,
	/// so readers always see only the latest rank list.
	/// </summary>
	public List<UIItemData>  fightPlayers = new List<UIItemData>();//用来保存玩家数据
	
	/// <summary>
	/// Cleared and refilled with MineInfoData winner/loser pairs by HandleOpenArenaHistory.
	/// </summary>
	public List<UIItemData> mineFightInfoList = new List<UIItemData>();


	// 加入牌子列队标识符
	
	public SmashSign m_smashSigh;

	public uint m_battleMasterGang;
	/// <summary>
	/// Opponent id written by HandleAsyncArenaChallResp when a challenge request is accepted.
	/// </summary>
	public uint arenaFightEnemyId;
	/// <summary>
	/// Score gained in the latest async challenge, set by HandleAsyncArenaChallResult; it is 0 when
	/// a defence leaves the score unchanged or lower.
	/// </summary>
	public uint thisScore;
	/// <summary>
	/// Money, old rank and new rank from the latest async challenge result packet, overwritten on
	/// each result.
	/// </summary>
	public uint moneyNum;
	public uint oldrank;
	public uint newrank;
	/// <summary>
	/// Record of the latest async challenge, replaced with a new object on each result so earlier
	/// references keep their old values.
	/// </summary>
	public Hero.AsyncSmash.FightRecord fightRecord;

	/// <summary>
	/// The hero is taken from the session before InitHandler runs, and registration happens once
	/// here.
	/// </summary>
	public ArenaHandler(GameSession gameSession){
		m_GameSession = gameSession;
		m_hero = m_GameSession.MyHero;
		InitHandler();
	}

	/// <summary>
	/// Changing this only affects handlers that go through MyHero; the rest keep using Hero.MyHero.
	/// </summary>
	public Hero MyHero
	{
		get { return m_hero; }
		set { m_hero = value;}
	}
	/// <summary>
	/// Registers handlers by protocol index. The first group uses +=, which appends to whatever
	/// delegate is already in the slot, so calling this again would make those packets run the
	/// handler twice; the later groups use =, which replaces any earlier handler for that slot.
	/// </summary>
	public void InitHandler(){
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_JOIN_QUEUE_RESP] += HandleArenaJoinQueueResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_CONFIRM_ENTER]  += HandleConfirmEnterArena;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_SMASH_READY] += HandleArenaSmashReady;
		
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_QUIT_QUEUE_RESP]	+= HandleQuitArenaQueueResp;
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_INFO] += HandleArenaInfo;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_GLADIATE_STATE] += HandleGladiateState;
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_COUNTDOWN] += HandleCoutDown;
		//歇菜
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_PLAYER_QUIT_LASTTIME_ARENA_NTF] += HandleArenaAbort;
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_RESULT] += HandleArenaResult;

		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_SERVER_STATE] += HandleArenaStateUpdate;
		
		//玩家状态相关包
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_PLAYER_ARENATYPE] = HandleArenaPlayerArenaType;
		// From here on registrations use plain assignment, so this handler is the only one for its
		// slot after InitHandler.
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_PLAYER_DEADCOOLDOWN] = HandleArenaPlayerDeadCoolDown;
		m_GameSession._handles[(int)Protocol._MSG_KJ_SERVERDMG_KILLNUM] = HandleArenaScore;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENAKILLNUM] = HandelArenaKill;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_CONFIRM_RESP] = HandleArenaConfirmResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_GET_PLAYERINFO_RESP] = HandleArenaPlayerInfo;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_NOT_TURN_ARENA_SCORE_NTF] = HandleArenaNotTurnArenaScore;

		//攻城战
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_INFO_RESP] = HandleBattleCountryInfoResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_APPLY_RESP] = HandleBattleCountryApplyResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_UPDATE_LIST_NTF] = HandleBattleCountryUpdateList;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_SNAP_COUNTDOWN_NTF] = HandleSnapCountDown;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_START_NTF] = HandleBattleStartInfo;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_END_NTF] = HandleBattleCountryEnd;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_UPDATE_MASTER_NTF] = HandleCountryMaster;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_MOUNT_RESP] = HandleCountryMountResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_ALLSTATUE_RESP] = HandleCountryAllStatueResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_BATTLE_COUNTRY_WORSHIP_RESP] = HandleCountryWorshipResp;


		// Async arena: random opponent list, challenge reply and fight result notices.
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_ASYNC_RAND_RESP] = HandleAsyncArenaRand;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_ASYNC_CHALL_RESP] = HandleAsyncArenaChallResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_ASYNC_RESULT_NTF] = HandleAsyncArenaChallResult;

		// Smash ranking push and smash-over notice, handled by HandleArenaSmashInfos and
		// HandleArenaSmashOver.
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_SMASH_INFOS_NTF] = HandleArenaSmashInfos;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_SMASH_OVER_NTF] = HandleArenaSmashOver;
		//竞技场粉碎
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_JOIN_RESP] = HandleArenaJoinResp;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_SMASH_KILL_NTF] = HandleArenaSmashKill;
		//竞技场奖励
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_ASYNC_REWARD_RESP] = HandleAsyncRewardResp;

		//开启竞技场界面
		m_GameSession._handles[(int)Protocol._MSG_KJ_OPEN_ARENA_MENU_RESP] = HandleOpenArenaMenu;
		m_GameSession._handles[(int)Protocol._MSG_KJ_UPDATE_ARENA_MENU_RESP] = HandleUpdateArenaMenu;
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_OPEN_ARENA_HISTORY_RESP] = HandleOpenArenaHistory;
		
		m_GameSession._handles[(int)Protocol._MSG_KJ_GET_ASYNCARENAINFO_RESP] = HandleGetAsyncArenaInfo;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_SMASH_BEGIN_NTF] = HandleArenaSmashBegin;
		m_GameSession._handles[(int)Protocol._MSG_KJ_ARENA_RANK_RESP] = HandleArenaRankResp;

        // Delay notice that resets the ShowPKForm matching deadline.
        m_GameSession._handles[(int)Protocol._MSG_KJ_ARENACHANGE_NTF] = HandleJueDouChangResp;
	}

	public void SendArenaStartRobot()
	{
	    // Sent with no payload and without InitMemory, unlike the queue and confirm requests.
	    NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_START_ROBOT_RESP);
	    m_GameSession.SendPacket(packet);
	}
	
	/// <summary>
	/// 请求进入竞技场
	/// </summary>
	/// <param name="npcGUID">挂靠NPCGUID</param>
	/// <param name="arenaType">请求的竞技场类型</param>
	/// <param name="isRepush">是否是重排，不推荐使用</param>
	public void SendJoinArena(ulong npcGUID, ArenaType arenaType, bool isRepush)
	{
		// Wire order is npc guid, arena type narrowed to a byte, then the repush flag; the server
		// reads them in that order.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_JOIN_QUEUE_REQ);
		packet.InitMemory(256);
		packet.Write(npcGUID);
		packet.Write((byte)arenaType);
		packet.Write(isRepush);
		m_GameSession.SendPacket(packet);
	}


	/// <summary>
	/// Reply to SendJoinArena. Both fields are read before the switch so the packet is consumed the
	/// same way whatever the code.
	/// </summary>
	private void HandleArenaJoinQueueResp(NetPacket pack)
	{

		byte arenaType;
		pack.Read(out arenaType);

		uint errCode;
		pack.Read(out errCode);

		switch (errCode)
		{
		// Only success moves the smash sign to eWait and raises SmashSignUpData; every error just
		// pops its language string and leaves the sign unchanged.
		case 0:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000355), true);
			m_smashSigh = SmashSign.eWait;
			MPEventManager.Instance.AddNewEvent(MPETypes.SmashSignUpData);
			break;
		case 1200://already in queue
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000356), true);
			break;
		case 1201://offline
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000357), true);
			break;
		case 1901://found
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000358), true);
			break;
		case 1902://teamerror
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000359), true);
			break;
		case 1903://-------------推送类型错误
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000360), true);
			break;
		case 1905://battle is ready
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000361), true);
			break;
		case 1904://您推送的报名太快
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000362), true);
			break;
		case 1419:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000363), true);
			break;
		case 1422:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000364), true);
			break;
		case 1906:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000365), true);
			break;
		// Unlisted codes are ignored silently, with no hint and no state change.
		default:
			break;
		}
		
	}
	/// <summary>
	/// Carries no fields; it only flips the smash sign to eCanIn so the sign-up UI can show the
	/// enter option.
	/// </summary>
	private void HandleArenaSmashReady(NetPacket pack)
	{
		
		m_smashSigh = SmashSign.eCanIn;
		MPEventManager.Instance.AddNewEvent(MPETypes.SmashSignUpData);
	}
	
	/// <summary>
	/// 服务器推送进入竞技场确认
	/// </summary>
	private void HandleConfirmEnterArena(NetPacket pack)
	{
		// Fields are arena type, arena guid and own team side, read in that order.
		uint arenaType;
		pack.Read(out arenaType);
		
		ulong arenaGuid;
		pack.Read(out arenaGuid);
		
		uint selfSide;
		pack.Read(out selfSide);
		
		// These are stored before the box opens because ClickEnter and ClickCancel take the guid
		// and type from here rather than from the packet.
		MyHero.m_Arena.arenaGuid = arenaGuid;
		MyHero.m_Arena.arenaType = (ArenaType)arenaType;
		MyHero.m_Arena.arenaTeamSide = (ArenaTeamSide)selfSide;


		
		// Opens a two-button box; whichever button the player picks sends exactly one SendConfirm
		// with accept true or false.
		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000366), DataManager.GetCommandName(CommandName.eOK), ClickEnter, DataManager.GetCommandName(CommandName.eCancel), ClickCancel);	
	}
	/// <summary>
	/// 玩家同意竞技场
	/// </summary>
	private void ClickEnter(MessageBox box)
	{
		// Uses the values stored by the latest HandleConfirmEnterArena, so a newer confirm push
		// before the click changes which arena is answered.
		SendConfirm(MyHero.m_Arena.arenaGuid, (uint)MyHero.m_Arena.arenaType, true);
	}
	/// <summary>
	/// 玩家拒绝竞技场
	/// </summary>
	private void ClickCancel(MessageBox box)
	{
		SendConfirm(MyHero.m_Arena.arenaGuid, (uint)MyHero.m_Arena.arenaType, false);
	}
	/// <summary>
	/// 发送玩家是否进入竞技场人确认信息
	/// </summary>
	/// <param name="arenaGuid">竞技场GUID</param>
	/// <param name="type">竞技场类型</param>
	/// <param name="accept">进入竞技场</param>
	public void SendConfirm(ulong arenaGuid, uint type, bool accept)
	{
		// The packet carries only the arena guid and the accept flag; the type argument is not
		// written.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_CONFIRM_REQ);
		packet.InitMemory(256);
		packet.Write(arenaGuid);
		packet.Write(accept);
		m_GameSession.SendPacket(packet);
	}

	/// <summary>
	/// 请求退出竞技场等待队列
	/// </summary>
	/// <param name="type"></param>
	public void SendQuitArenaQueue(ArenaType type)
	{
		// Type is narrowed to a byte like in SendJoinArena.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_QUIT_QUEUE_REQ);
		packet.InitMemory(256);
		packet.Write((byte)type);
		m_GameSession.SendPacket(packet);
	}

	//退出竞技场状态
	private void HandleQuitArenaQueueResp(NetPacket pack)
	{
		// All four fields are read up front, in wire order, before any branch decides which of
		// them matters.
		byte arenaType;
		pack.Read(out arenaType);
		
		uint errcode;
		pack.Read(out errcode);
		
		uint targetId;
		pack.Read(out targetId);
		
		string name;
		pack.Read(out name);
		
		// Arena type 9 is handled purely as a smash sign-up reset, whatever errcode says.
		if(arenaType == 9)
		{
			m_smashSigh = SmashSign.eNone;
			MPEventManager.Instance.AddNewEvent(MPETypes.SmashSignUpData);
		}
		else if(errcode == 0 && targetId == ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid))
		{
			// Own quit: targetId matched the low part of this hero's guid, so a hint is shown and
			// the arena type is reset to eArenaCount.
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000367), true);
			MyHero.m_Arena.arenaType = ArenaType.eArenaCount;
		}
		else
		{
			// Someone else caused the quit: a chat line with that player's name and a guid rebuilt
			// from targetId is shown, and the arena type is reset as well.
			string msg = DataManager.GetStringLangById(400000368);
			Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage(3, name, ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, targetId), msg, 0L , 0, null, 0, 0);
			MyHero.m_Arena.arenaType = ArenaType.eArenaCount;
		}

		// Raised on all three branches, including the smash reset.
		MPEventManager.Instance.AddNewEvent(MPETypes.PVP_ARENA_TYPE);
	}
	/// <summary>
	/// 服务器推送竞技场信息
	/// </summary>
	private void HandleArenaInfo(NetPacket pack)
	{
		// Whole packet is passed to m_Arena.LoadArenaInfo, which does the reading.
		MyHero.m_Arena.LoadArenaInfo(pack);
	}
	
	private void HandleGladiateState(NetPacket pack)
	{
		ulong guid;
		pack.Read(out guid);
		
		byte state;
		pack.Read(out state);
		
		// Gladiators not found by guid are skipped entirely, with no hint and no event.
		GladiatorInfo myCell = MyHero.m_Arena.FindGladiator(guid);
		if(myCell != null)
		{
			// The new state is stored before the switch, so states without a hint still update the
			// wait form.
			myCell.playerState = (ArenaPlayerState)state;
			
			switch((ArenaPlayerState)state)
			{
			case ArenaPlayerState.Arena_Player_Enter:
				HintUILayer.Instance.PopMsgBox(myCell.name + DataManager.GetStringLangById(400000201), true);
				break;
			case ArenaPlayerState.Arena_Player_Leave:
				HintUILayer.Instance.PopMsgBox(myCell.name + DataManager.GetStringLangById(400000202), true);
				break;
			case ArenaPlayerState.Arena_player_Dead:
				HintUILayer.Instance.PopMsgBox(myCell.name + DataManager.GetStringLangById(400000203), true);
				break;
			default:
				break;
			}
			MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_WAIT_FORM_UPDATE);
		}
		
	}
	/// <summary>
	/// 服务器推送倒计时
	/// </summary>
	private void HandleCoutDown(NetPacket pack)
	{
		// If m_Arena is null the time field is never read and no event fires.
		if(MyHero.m_Arena != null)
		{
		    uint time;
		    pack.Read(out time);
		    // Server sends milliseconds; e.g. 15000 becomes 15.0 seconds.
		    MyHero.m_Arena.countDown = (float)time/1000f;
			MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_TIME_UPDATE);
		}
	}
	
	/// <summary>
	/// 发送歇菜请求
	/// </summary>
	public void SendArenaAbort()
	{
		// Empty request; the matching server push goes to HandleArenaAbort, which reads nothing.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_PLAYER_QUIT_LASTTIME_ARENA_ACK);
		m_GameSession.SendPacket(packet);
	}
	
	/// <summary>
	/// 请求竞技场粉碎
	/// </summary>
	public void SendArenaSmash_Ready()
	{
		// Empty request with no reply handler registered for it in this class.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_SMASH_ACK);
		m_GameSession.SendPacket(packet);
	}

	/// <summary>
	/// 服务器推送歇菜
	/// </summary>
	private void HandleArenaAbort(NetPacket pack)
	{
	}
	/// <summary>
	/// 服务器推送竞技场结果
	/// </summary>
	private void HandleArenaResult(NetPacket pack)
	{
		// The result packet is read entirely by m_Arena.LoadResult.
		MyHero.m_Arena.LoadResult(pack);
	}
	
	private void HandleArenaStateUpdate(NetPacket pack)
	{
		uint val;
		pack.Read(out val);
		
		// The raw value is cast straight to BattleGroudState with no range check.
		MyHero.m_Arena.ArenaServerState = (BattleGroudState)val;
	}
	
	private void HandleArenaPlayerArenaType(NetPacket pack)
	{
		byte type;
		pack.Read(out type);
		
		MyHero.m_Arena.arenaType = (ArenaType)type;
		
		// For any type other than 10, and only when a map is loaded and the loading form is not
		// topmost, the UI stack is cleared back to main and ShowPKForm is pushed with placeholder
		// enemy data.
		if(type != 10 && Hero.MyHero.mapInfo != null && !HintUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_LOADING))
		{
			ShowPKForm.SetEnemyData(false, "?????", 2);
			ZalleVik.MainUILayer.Instance.ClearFormUntilMain();
			ZalleVik.MainUILayer.Instance.PushForm("ShowPKForm");
		}
		
		MPEventManager.Instance.AddNewEvent(MPETypes.PVP_ARENA_TYPE);
	}

	private void HandleArenaPlayerDeadCoolDown(NetPacket pack)
	{
		uint val;
		pack.Read(out val);

		// Stored as received; the PVP_PLAYER_DEAD_COOL_DOWN event tells the UI to pick it up.
		Hero.MyHero.m_Arena.deadCountDown = val;

		MPEventManager.Instance.AddNewEvent(MPETypes.PVP_PLAYER_DEAD_COOL_DOWN);
	}
	/// <summary>
	/// 服务器推送玩家击杀数
	/// </summary>
	private void HandelArenaKill(NetPacket pack)
	{
		ulong playerGuid = 0;
		uint killCount = 0;
		pack.Read(out playerGuid);
		pack.Read(out killCount);
		
		GladiatorInfo myCell = MyHero.m_Arena.FindGladiator(playerGuid);
		// Only streaks above one are announced, e.g. killCount 3 shows the formatted hint with the
		// gladiator's name and 3; a first kill or an unknown guid shows nothing.
		if(killCount > 1 && myCell != null)
		{
			
			string hint = string.Format(DataManager.GetStringLangById(400000204), myCell.name, killCount);
			HintUILayer.Instance.PopMsgBox(hint, true);
			// The kill banner form is pushed only when the streak belongs to this hero.
			if(myCell.guid == Hero.MyHero.Guid)
			{
				KillHintForm kill=(KillHintForm)(ZalleVik.MainUILayer.Instance.PushForm("KillHintForm"));
				kill.SetHint(killCount, 2);
			}
		}
	}
	
	private void HandleArenaScore(NetPacket pack)
	{
		// Layout: side byte, that side's total score, then for each of two teams a count followed
		// by kill, death and score triples per gladiator.
		byte side;
		pack.Read(out side);

		uint score;
		pack.Read(out score);


		// Exactly two teams are read, indexed 0 and 1 in m_ArenaTeam.
		for(uint i = 0; i < 2; i ++)
		{
			uint count = 0;
			pack.Read(out count);
			for(uint j = 0; j < count; j ++)
			{
				// Values are written into existing GladiatorInfo entries by position, so
				// m_ArenaTeam[i] must already hold at least count entries in the server's order.
				GladiatorInfo myCell = (GladiatorInfo)Hero.MyHero.m_Arena.m_ArenaTeam[i][(int)j];
				pack.Read(out myCell.curKillNum);
				pack.Read(out myCell.curBeKilledNum);
				pack.Read(out myCell.score);
			}
		}
		
		// The side byte indexes m_ArenaScore directly; only this side's total changes, the other
		// keeps its earlier value.
		MyHero.m_Arena.m_ArenaScore[side] = score;
		
		MPEventManager.Instance.AddNewEvent(MPETypes.PVP_GANG_SCORE);
	}
	/// <summary>
	/// 确认失败
	/// </summary>
	private void HandleArenaConfirmResp(NetPacket pack)
	{
		uint errCode;
		pack.Read(out errCode);
		// Only code 1904 is shown; any other confirm reply is dropped without a message.
		if(errCode == 1904)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000205), true);
		}
	}

	private void HandleArenaPlayerInfo(NetPacket pack)
	{
         // m_AsyncSmash is created on first use so the enemy fields below have a target.
         if(Hero.MyHero.m_AsyncSmash == null)
       	{
			Hero.MyHero.m_AsyncSmash = new Hero.AsyncSmash();
		}

		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemyid);

		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemyname);

		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemyclass);
		
		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemycontiwinnum);

		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemyfight);

		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemygangName);

		pack.Read(out Hero.MyHero.m_AsyncSmash.arenaenemygangSprite);

	}
	
	
	private void HandleArenaNotTurnArenaScore(NetPacket pack)
	{
		uint errcode;
		// Deadline is server time plus 30, e.g. 1000 becomes 1030, and is written to ShowPKForm
		// only while that form exists.
		uint turtnTime =  Hero.MyHero.GameServerTime + 30; 
		pack.Read(out errcode);
		if (null != ShowPKForm.Instance) {
			ShowPKForm.Instance.m_MatchingTime = (int)turtnTime;
		}

		// The value read as errcode is the score amount: it is added to m_Arena.score and shown in
		// the formatted hint.
		Hero.MyHero.m_Arena.score += errcode;
		
		HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000375), errcode), true);

		// The fight-area view is refreshed only when it is the topmost form; otherwise it picks up
		// the score when it next reads it.
		if(ZalleVik.MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_FIGHT_AREA))
		{
			FightAreaView form = ZalleVik.MainUILayer.Instance.GetFormFromStack(FormType.FORM_TYPE_FIGHT_AREA) as FightAreaView;
		    form.RefreshArenaScore();
		
		}
		
	}

	// 攻城战 ////////////////////////////////////////////////////////////////////
	private void HandleBattleCountryInfoResp(NetPacket pack)
	{
		// The cache is cleared first, so a reply with gangId 0 leaves it empty and returns before
		// raising BATTLE_COUNTRY_LIST.
		ServerDataCache.Instance._countryBattleInfo.Clear();

		pack.Read(out ServerDataCache.Instance._countryBattleInfo.gangId);
		if(ServerDataCache.Instance._countryBattleInfo.gangId == 0) return;//服务器表示未开启					

		pack.Read(out ServerDataCache.Instance._countryBattleInfo.gangName);
		pack.Read(out ServerDataCache.Instance._countryBattleInfo.masterName);

		byte count = 0;
		pack.Read(out count);
		// Count is a byte; each entry is gang id, gang name, master name and gang level, appended
		// in packet order.
		for(byte i = 0; i < count; ++i)
		{
			CountryBattleApplyData data = new CountryBattleApplyData();
			pack.Read(out data.gangId);
			pack.Read(out data.gangName);
			pack.Read(out data.masterName);
			pack.Read(out data.gangLevel);
			ServerDataCache.Instance._countryBattleInfo.m_applyList.Add(data);			
		}

		MPEventManager.Instance.AddNewEvent(MPETypes.BATTLE_COUNTRY_LIST);						
	}
	
	private void HandleBattleCountryApplyResp(NetPacket pack)
	{
		uint err;
		pack.Read(out err);

		// Codes without a case show nothing.
		switch(err)
		{
			case 0:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000890),true);
			break;
			case 2301:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000891),true);
			break;
			case 2300:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100309),true);
			break;
			case 2302:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000892),true);
			break;
			case 1405:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000887),true);
			break;
			case 2306:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000893),true);
			break;
			case 2303:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000894),true);
			break;
			case 2304:
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000889),true);
			break;

		}
	}
	private void HandleBattleCountryUpdateList(NetPacket pack)
	{
		bool isAdd;
		pack.Read(out isAdd);
		// false means a removal carrying only a gang id; true means one full entry appended to the
		// apply list, with no check for an existing gang id.
		if(!isAdd)
		{
			uint gangId;
			pack.Read(out gangId);
			ServerDataCache.Instance._countryBattleInfo.RemoveGangId(gangId);

	        MPEventManager.Instance.AddNewEvent(MPETypes.BATTLE_COUNTRY_LIST);
		}
		else
		{
		    CountryBattleApplyData data = new CountryBattleApplyData();
		    pack.Read(out data.gangId);
		    pack.Read(out data.gangName);
		    pack.Read(out data.masterName);
		    pack.Read(out data.gangLevel);
		    ServerDataCache.Instance._countryBattleInfo.m_applyList.Add(data);
		
			MPEventManager.Instance.AddNewEvent(MPETypes.BATTLE_COUNTRY_LIST);
		}
	}
	
	/// <summary>
	/// commit the apply
	/// </summary>
	public void SendApplyBattleCountry()
	{
		// Empty request; the result comes back through HandleBattleCountryApplyResp.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_BATTLE_COUNTRY_APPLY_REQ);
		m_GameSession.SendPacket(packet);
	}
	
	/// <summary>
	/// 获取攻城战列表
	/// </summary>
	public void SendBattleCountryInfo()
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_BATTLE_COUNTRY_INFO_REQ);
		m_GameSession.SendPacket(packet);
	}
	
	private void HandleSnapCountDown(NetPacket pack)
	{
		uint time = 0;
		pack.Read(out time);
	}
	/// <summary>
	/// 攻城战主界面
	/// </summary>	
	private void HandleBattleStartInfo(NetPacket pack)
	{
		MPEventManager.Instance.AddNewEvent(MPETypes.BATTLE_MASTER);
	}
	
	
	private void HandleBattleCountryEnd(NetPacket pack)
	{
		

	}
	
	private void HandleCountryMaster(NetPacket pack)
	{

	}
	/// <summary>
	/// 获取攻城战坐骑
	/// </summary>
	public void SendGetBattleCountryMount()
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_BATTLE_COUNTRY_MOUNT_REQ);
		// Writes the full hero guid and, unlike SendJoinArena, skips InitMemory.
		packet.Write(Hero.MyHero.Guid);
		m_GameSession.SendPacket(packet);
	}
	private void HandleCountryMountResp(NetPacket pack)
	{
		uint err;
		pack.Read(out err);
		// Only zero is success; any non-zero code shows the same failure string.
		if(err == 0)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000927), true);

		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000928), true);	
		}
	}
	/// <summary>
	/// 获取国战雕像
	/// </summary>
	public void SendGetCountryAllStatue()
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_BATTLE_COUNTRY_ALLSTATUE_REQ);
		m_GameSession.SendPacket(packet);		
	}
	private void HandleCountryAllStatueResp(NetPacket pack)
	{
		// The list is reset to three null slots before filling.
		ServerDataCache.Instance._StatuePackList.Clear();	
		for(int i = 0;i<3;++i)
		{
			ServerDataCache.Instance._StatuePackList.Add(null);	
		}	

		byte count = 0;
		pack.Read(out count);
		
		for(byte i = 0; i < count; ++i)
		{
			StatuePack data = new StatuePack();
			pack.Read(out data.playerId);
			pack.Read(out data.face);
			pack.Read(out data.faceColor);
			pack.Read(out data.hair);
			pack.Read(out data.hairColor);
			pack.Read(out data.body);
			pack.Read(out data.bodyColor);
			pack.Read(out data.headwear);
			pack.Read(out data.headwearColor);
			pack.Read(out data.weapon);
			pack.Read(out data.weaponEffectId);
			pack.Read(out data.weaponEffectLevel);
			pack.Read(out data.activationEffect);
			pack.Read(out data.name);
			pack.Read(out data.subTitle);
			pack.Read(out data.playerClass);		
			// Statue i goes to slot i*2, so with two statues slots 0 and 2 are filled and slot 1
			// stays null.
			ServerDataCache.Instance._StatuePackList[i*2] = data;			
		}
	}
	/// <summary>
	/// 膜拜选中的雕像
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	public void SendCountryWorshop(uint playerId)
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_BATTLE_COUNTRY_WORSHIP_REQ);
		packet.Write(playerId);
		m_GameSession.SendPacket(packet);
	}
	private void HandleCountryWorshipResp(NetPacket pack)
	{
		uint err;
		pack.Read(out err);
		// 2305 pops a hint; 0 reads a player id; other codes read nothing more.
		if(err == 2305)
		{

			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000929), true);

		}
		else if(err == 0)
		{
			uint id = 0;
			pack.Read(out id);//playerId
		}
	}
	
	/// <summary>
	/// 获取异步竞技随机数据
	/// </summary>
	/// <param name="isClickToRefresh">是否是手动刷新</param>
	public void SendArenaAsyncRand(bool isClickToRefresh = false)
	{
		// The flag tells the server whether the player asked for the refresh.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_ASYNC_RAND_REQ);
		packet.Write(isClickToRefresh);
		m_GameSession.SendPacket(packet);	
	}
	/// <summary>
	/// 发送进入异步竞技挑战
	/// </summary>
	/// <param name="playerGuid">玩家Guid</param>
	public void SendAsyncArenaChall(uint playerGuid)
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_ASYNC_CHALL_REQ);
		packet.Write(playerGuid);
		m_GameSession.SendPacket(packet);
	}
	/// <summary>
	/// 收到异步竞技随机数据
	/// </summary>
	/// <param name="pack">Pack.</param>
	private void HandleAsyncArenaRand(NetPacket pack)
	{
		// Cache is created on first use so the branches below can clear and fill it.
		if(Hero.MyHero._asyncRandListCache == null)
		{
			Hero.MyHero._asyncRandListCache = new List<UIItemData>();
		}		
		uint error;
		pack.Read(out error);
		// 518 only pops a hint and leaves the cached list as it was; codes other than 518 and 500
		// do nothing at all.
		if(error == 518)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);
		}
		else if(error == 500)
		{
			// On 500 the cached list is rebuilt from scratch: a byte count of FightRandItem
			// entries, then a fought bitmask, a won bitmask and the win count.
			Hero.MyHero._asyncRandListCache.Clear();
			byte randCount = 0;
			pack.Read(out randCount);
			for(int i = 0; i < randCount; ++i)
			{
			    FightRandItem fightRandItem = new FightRandItem();
			    fightRandItem.rankItem.PacketTo(pack);
				
				Hero.MyHero._asyncRandListCache.Add(fightRandItem);
			}
			// Each bitmask is one byte, so only the first eight entries can be flagged; entries
			// from index 8 on always come out as not fought.
			byte isfightflag = 0;
			byte iswinflag = 0;
			pack.Read(out isfightflag);
			pack.Read(out iswinflag);
			pack.Read(out Hero.MyHero.asyncWinCount);
			for(int i = 0;i < Hero.MyHero._asyncRandListCache.Count;++i)
			{
				// Bit i of the fought mask maps to entry i; e.g. fought 0b101 and won 0b001 mark
				// entries 0 and 2 as fought and entry 0 as won.
				if((isfightflag & (1 << i)) != 0)
				{
					//来过
					(Hero.MyHero._asyncRandListCache[i] as FightRandItem).isFight = true;
					if((iswinflag & (1 << i)) != 0)
					{
						//赢了
						(Hero.MyHero._asyncRandListCache[i] as FightRandItem).isWin = true;
					}
				}
				else
				{
					//没来过
					(Hero.MyHero._asyncRandListCache[i] as FightRandItem).isFight = false;
				}
			}
			MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_REFRESH_RANKLIST);
		}
	}
	
	private void HandleAsyncArenaChallResp(NetPacket packet)
	{
		uint errorCode;
		packet.Read(out errorCode);
		// 1907 shows a hint and reads nothing else.
		if(errorCode == 1907)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000374),true);
		}
		else
		{
			// Any other code is treated as accepted: the opponent id is read and one join is
			// counted.
			packet.Read(out arenaFightEnemyId);
			Hero.MyHero.m_AsyncSmash.hasjoincount++;

			// The count is capped at ArenaDef.ASYNC_JOIN_COUNT, so an increment past the cap is
			// undone; unlike neighbouring handlers, m_AsyncSmash is not created here and must
			// already exist.
			if(ArenaDef.ASYNC_JOIN_COUNT < Hero.MyHero.m_AsyncSmash.hasjoincount)
			{
				Hero.MyHero.m_AsyncSmash.hasjoincount = ArenaDef.ASYNC_JOIN_COUNT;
			}


		}

	}
	
	//异步竞技结果通知
	private void HandleAsyncArenaChallResult(NetPacket packet)
	{
		// Created on first use because both branches write into it.
		if(Hero.MyHero.m_AsyncSmash == null)
		{
			Hero.MyHero.m_AsyncSmash = new Hero.AsyncSmash();
		}

		uint status;
		packet.Read(out status);

		bool won = false;
		// A fresh record each time; status 0 is read as a won challenge, anything else as a lost
		// defence.
		fightRecord = new Hero.AsyncSmash.FightRecord();
		//收到异步竞技结果
		if(status == 0)
		{
			//我挑战玩家
			packet.Read(out fightRecord.playerName);
			packet.Read(out fightRecord.playerCls);
			packet.Read(out fightRecord.playerContWin);
			fightRecord.isWin = true;

			uint selfScore = 0;
			packet.Read(out selfScore);
			packet.Read(out Hero.MyHero.m_AsyncSmash.wincount);


			// Gain is the new score minus the stored one; e.g. stored 1200 and received 1250 give
			// thisScore 50 before the stored score becomes 1250.
			thisScore = selfScore - Hero.MyHero.m_AsyncSmash.asyncscore;
			Hero.MyHero.m_AsyncSmash.asyncscore = selfScore;
			
			won = true;

			byte isrepeat = 0;
			// The repeat byte is read only to keep the packet position aligned for the money and
			// rank fields.
			packet.Read(out isrepeat);
			// The win count just read from the packet is incremented once more on the client, and
			// the streak grows by one.
			Hero.MyHero.m_AsyncSmash.wincount ++;
			Hero.MyHero.m_AsyncSmash.contiwincount ++;
		}
		else
		{
			//别人挑战我
			packet.Read(out fightRecord.playerName);
			packet.Read(out fightRecord.playerCls);
			packet.Read(out fightRecord.playerContWin);
			uint selfScore = 0;
			packet.Read(out selfScore);
			
			packet.Read(out Hero.MyHero.m_AsyncSmash.wincount);
			
			// On a defence the gain is 0 unless the received score is higher; e.g. stored 1250 and
			// received 1230 give 0.
			thisScore = selfScore > Hero.MyHero.m_AsyncSmash.asyncscore ? selfScore - Hero.MyHero.m_AsyncSmash.asyncscore : 0;
			Hero.MyHero.m_AsyncSmash.asyncscore = selfScore;

			fightRecord.isWin = false;
			won = false;
			// A lost defence resets the win streak.
			Hero.MyHero.m_AsyncSmash.contiwincount = 0;
		}

		// Both branches end at this point in the packet, so money and the two ranks are read in
		// common.
		packet.Read(out moneyNum);
		packet.Read(out oldrank);
		packet.Read(out newrank);



		if(Hero.MyHero._asyncRandListCache != null)
		{
			for(int i = 0; i < Hero.MyHero._asyncRandListCache.Count; ++i)
			{
				// Entries are matched on the first string of their rank item against the opponent
				// name, so every entry with that name is marked.
				if((Hero.MyHero._asyncRandListCache[i] as FightRandItem).rankItem.str[0] == fightRecord.playerName)
				{
					(Hero.MyHero._asyncRandListCache[i] as FightRandItem).isFight = true;
					(Hero.MyHero._asyncRandListCache[i] as FightRandItem).isWin = won;
				}
			}
		}

		if(MyHero != null && MyHero.Controller != null)
		{
			Hero.MyHero.Controller.ReleaseCombo();
			Hero.MyHero.Controller.EndAutoAction();
			// Combo and auto action are stopped at once; WaitFormPushArenaResult is then called by
			// name three seconds later through the controller's Invoke.
			MyHero.Controller.Invoke("WaitFormPushArenaResult", 3f);
		}
	}

	//发送进入竞技场粉碎报名
	public void SendArenaJoin(uint playerGuid)
	{
		// Sign-up for the smash event; the reply arrives in HandleArenaJoinResp.
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_JOIN_REQ);
		packet.Write(playerGuid);
		m_GameSession.SendPacket(packet);
	}
	//竞技场粉碎排序
	private int ArenaSmashSort(ArenaSmashInfo smash1,ArenaSmashInfo smash2)
	{
		// Sorts by score from high to low; equal scores also return 1, so the order of ties is not
		// kept across sorts.
		if(smash1.score<=smash2.score)
		{
			return 1;
		}
		return -1;
	}
	private void HandleArenaSmashInfos(NetPacket packet)
	{
		uint infoCount;
		packet.Read(out infoCount);
		// The list is replaced wholesale: cleared, refilled from infoCount entries that each read
		// themselves, then sorted.
		ServerDataCache.Instance._ArenaSmashInfos.Clear();
		for(int i = 0; i < infoCount; ++i)
		{
			ArenaSmashInfo info = new ArenaSmashInfo();
			info.PacketTo(packet);
			ServerDataCache.Instance._ArenaSmashInfos.Add(info);
		}
		ServerDataCache.Instance._ArenaSmashInfos.Sort(ArenaSmashSort);
		MPEventManager.Instance.AddNewEvent(MPETypes.SMASH_RANKINGLIST_UPDATE_LIST);

	}

	private void HandleArenaSmashKill(NetPacket packet)
	{
		uint winPlayerId = 0;
		string winPlayerName;
		uint killerScore = 0;
		uint losePlayer = 0;
		packet.Read(out winPlayerId);
		packet.Read(out winPlayerName);
		packet.Read(out killerScore);
		packet.Read(out losePlayer);
		// A zero winner id skips the winner update; an unknown winner is appended with the kill's
		// score, a known one gains it.
		if(winPlayerId != 0)
		{
			ArenaSmashInfo winInfo = ServerDataCache.Instance._ArenaSmashInfos.Find((item) =>
			                                                                        {
				return item.playerId == winPlayerId ;
			});
			if(winInfo == null)
			{
				winInfo = new ArenaSmashInfo();
				winInfo.playerId = winPlayerId;
				winInfo.playername = winPlayerName;
				winInfo.score = killerScore;
				ServerDataCache.Instance._ArenaSmashInfos.Add(winInfo);
			}
			else
			{
				winInfo.score += killerScore;
			}
		}
		if(losePlayer != 0)
		{
				ArenaSmashInfo loseInfo = ServerDataCache.Instance._ArenaSmashInfos.Find((item) =>
				                                                                         {
					return item.playerId == losePlayer;
				});
				if(loseInfo != null)
				{
					// Loser score drops by the killer score but not below zero; e.g. 80 minus 50
					// leaves 30, while 30 minus 50 leaves 0.
					loseInfo.score = loseInfo.score>killerScore?loseInfo.score-killerScore:0;
				}

		}

		ServerDataCache.Instance._ArenaSmashInfos.Sort(ArenaSmashSort);
		// Only when this hero is the loser does the packet carry a trailing dead countdown, so
		// this read must stay inside this branch.
		if(losePlayer == Hero.MyHero.GuidLow)
		{
			uint deadCountDown = 0;
			packet.Read(out deadCountDown);
			Hero.MyHero.deadCooldown = deadCountDown * 1;
			if(Hero.MyHero.m_AsyncSmash == null)
			{
				Hero.MyHero.m_AsyncSmash = new Hero.AsyncSmash();
			}
			// Own smash score follows the same floored subtraction as the ranking entry; as winner
			// it gains killerScore instead.
			Hero.MyHero.m_AsyncSmash.arenasmashscore = Hero.MyHero.m_AsyncSmash.arenasmashscore>killerScore?Hero.MyHero.m_AsyncSmash.arenasmashscore-killerScore:0;
		}else if(winPlayerId == Hero.MyHero.GuidLow){
			if(Hero.MyHero.m_AsyncSmash == null)
			{
				Hero.MyHero.m_AsyncSmash = new Hero.AsyncSmash();
			}
			Hero.MyHero.m_AsyncSmash.arenasmashscore += killerScore;
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.SMASH_RANKINGLIST_UPDATE_LIST);
		
	}

	private void HandleArenaJoinResp(NetPacket packet)
	{
		uint error;
		packet.Read(out error);
		// Only codes 1 and 1908 produce hints; anything else is silent.
		if(error == 1)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000372), true);
		}
		else if(error == 1908)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000373), true);
		}
	}

	//获取异步竞技奖励
	public void SendGetAsyncReward()
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_ASYNC_REWARD_REQ);
		m_GameSession.SendPacket(packet);
	}
	
	private void HandleAsyncRewardResp(NetPacket packet)
	{
		uint error;
		packet.Read(out error);
		if(error == 0)
		{
			// On success the reward count goes up by one and the async win count is replaced from
			// the packet.
			Hero.MyHero.m_AsyncSmash.rewardcount ++;
			packet.Read(out Hero.MyHero.asyncWinCount);

			ArenaReward arenaReward = null;
			foreach(ArenaReward reward in ArenaReward.mTemplateList)
			{
				if(reward.type == 4)
				{
					arenaReward = reward;
					break;
				}
			}

			MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_RAND_FIGHT_REWARD);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000371), true);
		}
	}

	/// <summary>
	/// 开启竞技场主界面
	/// </summary>
	private void HandleOpenArenaMenu(NetPacket packet)
	{
		// Five fields in fixed order: current streak, best streak, score, wins and losses.
		packet.Read(out Hero.MyHero.m_Arena.contiwinnum);
		packet.Read(out Hero.MyHero.m_Arena.maxcontinum);
		packet.Read(out Hero.MyHero.m_Arena.score);
		packet.Read(out Hero.MyHero.m_Arena.winnum);
		packet.Read(out Hero.MyHero.m_Arena.losenum);
		MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_OPEN_MENU);
	}
	
	private void HandleUpdateArenaMenu(NetPacket packet)
	{
		// Previous list is dropped before reading, so a failed read leaves only the entries read
		// so far.
		fightPlayers.Clear();
		
		byte allplayerSize = 0;
		packet.Read(out allplayerSize);
		for(uint i=0;i<allplayerSize;i++)
		{
			FightPlayerData playerData=new FightPlayerData();
			packet.Read(out playerData.playerId);
			// Rank numbers are 1-based by packet order, e.g. the third entry read gets
			// playerNumber 3.
			playerData.playerNumber=i+1;
			packet.Read(out playerData.playerLevel);
			packet.Read(out playerData.playerClass);
			packet.Read(out playerData.playerName);
			packet.Read(out playerData.maxContinum);
			packet.Read(out playerData.winNum);
			packet.Read(out playerData.loseNum);
			packet.Read(out playerData.score);
			
			fightPlayers.Add(playerData);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_REFRESH_RANK);
	}
		
	/// <summary>
	/// 发送打开竞技场回放
	/// </summary>	
	public void SendOpenArenaHistory()
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_OPEN_ARENA_HISTORY_REQ);
		m_GameSession.SendPacket(packet);
	}
	/// <summary>
	/// 返回竞技场回放
	/// </summary>
	private void HandleOpenArenaHistory(NetPacket packet)
	{
		mineFightInfoList.Clear();
		uint allplayerSize;
		// The count here is a uint, while the menu update above uses a byte; each side must keep
		// its own width.
		packet.Read(out allplayerSize);
		for(uint i=0;i<allplayerSize;i++)
		{
			MineInfoData mineInfo=new MineInfoData();
			// Each record is winner then loser, each with id, class, name and best streak.
			packet.Read(out mineInfo.winerData.playerId);
			packet.Read(out mineInfo.winerData.playerClass);
			packet.Read(out mineInfo.winerData.playerName);
			packet.Read(out mineInfo.winerData.maxContinum);
			
			packet.Read(out mineInfo.losterData.playerId);
			packet.Read(out mineInfo.losterData.playerClass);
			packet.Read(out mineInfo.losterData.playerName);
			packet.Read(out mineInfo.losterData.maxContinum);
			
			mineFightInfoList.Add(mineInfo);
		}
		MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_OPEN_HISTORY);
	}

	/// <summary>
	/// 发送获取异步竞技信息
	/// </summary>
	public void SendGetAsyncArenaInfo()
	{
		NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_GET_ASYNCARENAINFO_REQ);
		m_GameSession.SendPacket(packet);
	}

	
	private void HandleBuyAsyncArenaTimesResp(NetPacket packet)
	{
		uint error;
		packet.Read(out error);
		// Same code pair as the random list: 518 pops a hint only, 500 reads the join count and
		// limit and refreshes the async view.
		if(error == 518)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);
		}
		else if(error == 500)
		{
			packet.Read(out Hero.MyHero.m_AsyncSmash.hasjoincount);
			packet.Read(out Hero.MyHero.m_AsyncSmash.joinlimit);
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000370), true);
			MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_ASYNC_OPEN);

		}	
	}
	
	private void HandleCheckAsyncArenaBuyTimes(NetPacket packet)
	{
		bool isCanBuy = false;
		uint cost = 0;
		uint times = 0;

		
		packet.Read(out isCanBuy);
	}

	/// <summary>
	/// 收到获取异步竞技后数据
	/// </summary>
	/// <param name="packet">Packet.</param>	
	private void HandleGetAsyncArenaInfo(NetPacket packet)
	{

		if(Hero.MyHero.m_AsyncSmash == null)
		{
			Hero.MyHero.m_AsyncSmash = new Hero.AsyncSmash();
		}


		// Full snapshot in fixed order; every counter on m_AsyncSmash is overwritten, replacing
		// any client-side increments made since the last snapshot.
		packet.Read(out Hero.MyHero.m_AsyncSmash.asyncscore);

		packet.Read(out Hero.MyHero.m_AsyncSmash.hasjoincount);

		packet.Read(out Hero.MyHero.m_AsyncSmash.joinlimit);

		packet.Read(out Hero.MyHero.m_AsyncSmash.contiwincount);

		packet.Read(out Hero.MyHero.m_AsyncSmash.wincount);

		packet.Read(out Hero.MyHero.m_AsyncSmash.rewardcount);

		packet.Read(out Hero.MyHero.m_AsyncSmash.maxrecord);

		packet.Read(out Hero.MyHero.m_AsyncSmash.arenasmashscore);
		
		packet.Read(out  Hero.MyHero.m_AsyncSmash.arenasmashKillNum);

		packet.Read(out Hero.MyHero.m_AsyncSmash.rewardFlag);
		//把战斗记录清掉
		Hero.MyHero.m_AsyncSmash.fightRecords.Clear();

		// Records are rebuilt from a byte count after the clear above, so the list mirrors the
		// server's list exactly.
		byte recordCount = 0;
		packet.Read(out recordCount);
		for(int i = 0; i < recordCount; ++i)
		{
			Hero.AsyncSmash.FightRecord fightRecord = new Hero.AsyncSmash.FightRecord();

			packet.Read(out fightRecord.playerName);

			packet.Read(out fightRecord.playerCls);

			packet.Read(out fightRecord.playerContWin);

			packet.Read(out fightRecord.isWin);

			packet.Read(out fightRecord.positive);

			packet.Read(out fightRecord.targetOldRank);

			packet.Read(out fightRecord.selfOldRank);

			packet.Read(out fightRecord.maxRank);

			Hero.MyHero.m_AsyncSmash.fightRecords.Add(fightRecord);


		}

		MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_ASYNC_OPEN);
	}
	/// <summary>
	///开始粉碎接收
	/// </summary>
	/// <param name="packet">Packet.</param>
	private void HandleArenaSmashBegin(NetPacket packet)
	{
		// Counters are reset only if m_AsyncSmash already exists; otherwise nothing is reset and
		// no event fires.
		if(Hero.MyHero.m_AsyncSmash != null)
		{
			Hero.MyHero.m_AsyncSmash.wincount = 0;
			Hero.MyHero.m_AsyncSmash.asyncscore = 0;
			Hero.MyHero.m_AsyncSmash.contiwincount = 0;
			Hero.MyHero.m_AsyncSmash.arenasmashscore = 0;
			Hero.MyHero.m_AsyncSmash.arenasmashKillNum = 0;
			// Rank list 10 is walked and each entry's data[5] is zeroed, so those cached rows
			// match the reset counters.
			if(ServerDataCache.Instance._rankListCache[10] != null)
			{
				foreach(UIItemData ruitem in ServerDataCache.Instance._rankListCache[10])
				{
					RankingItem rankdata = ruitem as RankingItem;
					rankdata.data[5] = 0;

				}

			}
			MPEventManager.Instance.AddNewEvent(MPETypes.ARENA_ASYNC_OPEN);//刷新主界面
		}
	}
	private void HandleArenaSmashOver(NetPacket packet)
	{
		// No fields are read; the ranking view is pushed on top of whatever form is showing.
		ZalleVik.MainUILayer.Instance.PushForm("BigSmashRankingView");
	}
	
	public void SendArenaRank(int type)
	{
		NetPacket packet=NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_ARENA_RANK_REQ);
		// Type is written as a full int, and the reply reads an int back.
		packet.Write(type);
		m_GameSession.SendPacket(packet);
	}
	
	private void HandleArenaRankResp(NetPacket packet)
	{
		int	 type;
		packet.Read(out type);
		// Reply type 2 gets one message; every other value gets the other.
		if(type==2)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000368),true);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000369),true);
		}
	}


    private void HandleJueDouChangResp(NetPacket packet)
    {
        uint delayTime;
        packet.Read(out delayTime);

        if (null != ShowPKForm.Instance)
        {
            // Deadline is server time plus 30 minus whole seconds of delay; e.g. 12500 ms becomes
            // 12, so the deadline is server time plus 18.
            ShowPKForm.Instance.m_MatchingTime = (int)Hero.MyHero.GameServerTime + (30 - (int)(delayTime / 1000));
        }
    }

    /// <summary>
    /// 发送延时开启决斗场
    /// </summary>
    public void SendJueDouChang() 
    {
        // Empty request; the server answers with the change notice handled by
        // HandleJueDouChangResp.
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Protocol._MSG_KJ_DELAY_ARENACHANGE_REQ);
        m_GameSession.SendPacket(packet);
    }
}
