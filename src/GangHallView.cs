/*
 * Drives the guild hall window: the member list, leader labels, the message log, the member-count
 * labels and a per-member action menu. OnOpen asks the server for member data. OnReset rebuilds
 * the sorted member list and every label from Hero.MyHero.m_gang. OnMPEventHandler calls Dirty or
 * patches single labels when guild events arrive. Selecting a row stores the member in
 * mySelectPlayerInfo and opens GBMenu, and every menu handler and confirmation callback reads that
 * shared field when it runs.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class GangHallView : TableForm
{
	public static GangHallView Instance;
	public GameObject btnGangApply;
	public GameObject isHaveApplyPlayer;
	public UIItemGrid DiscipleGrid;
	public UILabel gangMemberNum;
	public UILabel gangLeader;
	public UILabel gangSecondLeader;
	public UILabel textList;
	public GameObject GBMenu;
	public UILabel playerName;
	public UISprite menuBg;
	public UIGrid menuGrid;
	public GameObject playerInfoObj;
	public GameObject whisperObj;
	public GameObject makeTeamObj;
	public GameObject makeFriendObj;
	public UILabel makeFriendLab;
	public GameObject setMasterObj;
	public GameObject setSubMasterObj;
	public UILabel setSubMasterLab;
	public GameObject getOutObj;

	public GameObject MountObj;

	public UILabel lblMaxNum;
	public GameObject changeGangObj;

	public UISprite autoJoinGouXuan;
	public GameObject autoJoinObj;

	/// <summary>
	/// Rebuilt from m_gang.m_members by PrepareData on each reset and handed to DiscipleGrid as its
	/// data provider.
	/// </summary>
	public List<UIItemData> m_memeber = new List<UIItemData>();
	/// <summary>
	/// Set by OnSelectPlayer; confirmation callbacks read it when the player confirms, not when the
	/// prompt opened.
	/// </summary>
	private GangMember mySelectPlayerInfo; //选中的帮派成员

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_GANG;
	}

	public override bool ReOpen()
	{
		return true;
	}

	protected override void Start()
	{
		Instance = this;
		// The grid reports row clicks to OnSelectPlayer, so the menu can open only after this
		// runs.
		DiscipleGrid._OnSelect = this.OnSelectPlayer;
		Dirty();
	}

	private void OnSelectPlayer(UIItemSlot select)
	{
		if (select == null)
		{
			return;
		}

		// Assigned before the self check, so picking your own row still replaces the stored
		// selection even though no menu opens.
		mySelectPlayerInfo = select.GetItemData<GangMember>();
		if (mySelectPlayerInfo == null)
		{
			return;
		}
			
		// Rows for the hero's own entry never open the action menu.
		if (mySelectPlayerInfo.playerId == Hero.MyHero.GuidLow)
		{
			return;
		}

		ShowMenu();
	}

	protected override void OnOpen()
	{
		base.OnOpen();

		MountObj.SetActive(false);

		// Hides any action menu left open from a previous visit.
		OnClickCloseMenuPanel();

		Hero.MyHero.GameServerSession.m_GangHandler.SendGetGangMemberInfo();

		// A value of 0 hides the auto-accept tick and 1 shows it; any other value leaves the tick
		// as it was.
		if (Hero.MyHero.m_gang.m_gangInfo.nAutoAcceptType == 0)
		{
			autoJoinGouXuan.gameObject.SetActive(false);
		}
		else if (Hero.MyHero.m_gang.m_gangInfo.nAutoAcceptType == 1)
		{
			autoJoinGouXuan.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// True only when lastTime is non-zero and the server time is strictly later than lastTime plus
	/// the given hours. Example: with hours 48, a last-online time 47 hours ago gives false, and
	/// one 49 hours ago gives true.
	/// </summary>
	public bool CanChangeGang(int hours, uint lastTime)
	{
		if (lastTime == 0)
		{
			return false;
		}

		DateTime now = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
		DateTime last = UnityHelper.ConvertIntDatetime(lastTime);

		last = last.AddHours(hours);

		if (now > last)
		{
			return true;
		}

		return false;
	}

	protected override void OnReset()
	{
		if (Hero.MyHero.m_gang != null)
		{
			PrepareData();
			DiscipleGrid.DataProvider = m_memeber;
			UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(DiscipleGrid.gameObject);
			
			// Shows the member count over param[0] of the level template for the guild's level,
			// e.g. "18/30".
			gangMemberNum.text = Hero.MyHero.m_gang.m_members.Count.ToString() + "/" + GangLevelConfig.mTemplateList[Hero.MyHero.m_gang.m_gangInfo.level].param[0].ToString();
			
			gangLeader.text = Hero.MyHero.m_gang.m_gangInfo.mastername;
			
			// Starts with a language string; a member with title 2 overwrites it, and if several
			// match, the last one iterated wins.
			gangSecondLeader.text = DataManager.GetStringLangById(510001371);
			
			foreach (var _member in Hero.MyHero.m_gang.m_members)
			{
				if(_member.Value.title == 2)
				{
					gangSecondLeader.text = _member.Value.playerName;
				}
			}
			
			GANG_TITLE_TYPE myTitle = Hero.MyHero.m_gang.GetMySelfTitle();
			// Only master and sub-master see the apply button, the auto-join toggle and the
			// pending-applicant marker.
			if (myTitle == GANG_TITLE_TYPE.TT_MASTER || myTitle == GANG_TITLE_TYPE.TT_SUBMASTER)
			{
				btnGangApply.SetActive(true);
				NGUITools.SetActive(autoJoinObj, true);
				isHaveApplyPlayer.SetActive(HaveApplyPlayer());
			}
			else
			{
				btnGangApply.SetActive(false);
				NGUITools.SetActive(autoJoinObj, false);
			}
			
			string text = string.Empty;
			// Walks the log from the last entry to the first, so the newest message, stored last,
			// is shown on top.
			for (int i = Hero.MyHero.m_gang.m_GangMsg.Count - 1; i >= 0; --i)
			{
				text += Hero.MyHero.m_gang.m_GangMsg[i];
				text += "\n";
			}
			textList.text = text;

			// Only the first member with title 1 is checked. The impeach button is hidden while
			// that member is online and shown once they have been offline over 48 hours. If no
			// member has title 1, the button keeps its previous state.
			foreach (var _member in Hero.MyHero.m_gang.m_members)
			{
				if (_member.Value.title == 1)
				{
					if (_member.Value.isOnline)
					{
						changeGangObj.SetActive(false);
					}
					else
					{
						changeGangObj.SetActive(CanChangeGang(48, _member.Value.lastOnlineTime));
					}

					break;
				}
			}
		}
		else
		{
			// With no guild the impeach button is hidden and the max label is left as it was.
			changeGangObj.SetActive(false);
			return;
		}

		// Reached only when the hero has a guild, because the no-guild branch returns early.
		RefreshMaxLabel();
	}

	private void OnClickChangeGang()
	{
		//"是否确认弹劾"
		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98345001), DataManager.GetCommandName(CommandName.eOK), (MessageBox messageBox) =>
			{
				// Runs only when the player picks OK; cancel passes a null callback.
				Hero.MyHero.GameServerSession.m_GangHandler.SendGangImpeach();
			} , DataManager.GetCommandName(CommandName.eCancel), null);
	}

	private void RefreshMaxLabel()
	{
		// Produces online/members/limit, e.g. "12/30/50".
		lblMaxNum.text = string.Format("{0}/{1}/{2}", Hero.MyHero.m_gang.GetOnlineNum().ToString(), Hero.MyHero.m_gang.GetMemberCount(), Hero.MyHero.m_gang.GetLimitMaxNum());
	}

	public void OnClickBuyNum()
	{
		Struct_ModuleConfig m_ModuleData = null;
		// Config 122 holds the purchase rules; if it is missing the click does nothing.
		Struct_ModuleConfig.mTemplateList.TryGetValue(122, out m_ModuleData);
		if (m_ModuleData == null)
		{
			return;
		}

		// Blocks when the purchase would go over the cap; reaching it exactly is allowed. Example:
		// extAddNum 10 plus changeNum 5 against limitnum 12 gives 15 > 12, so it is refused.
		if (Hero.MyHero.m_gang.m_gangInfo.extAddNum + m_ModuleData.changeNum > m_ModuleData.limitnum)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335176), false);//已经达到购买上限
			return;
		}

		// Both checks run on the client before any prompt; only the confirmation sends the
		// request.
		if (Hero.MyHero.GetMoney(m_ModuleData.currencyType) < m_ModuleData.needMoney)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335313), false);
			return;
		}

		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(520000627),
		                                  DataManager.GetCommandName(CommandName.eOK), ConfirmSellMsg,
		                                  DataManager.GetCommandName(CommandName.eCancel), null);
	}

	void ConfirmSellMsg(MessageBox messageBox)
	{
		Hero.MyHero.GameServerSession.m_GangHandler.SendBuyExtNum();
	}

	public void OnClickExit()
	{
//	    帮派战中,显示"无法在这时退出帮派"
		if(Hero.MyHero.m_gang != null)
		{
			// Leaving is refused while the hero is on a gang-battle map.
			if (Hero.MyHero.mapInfo.maptype == (uint)MapType.MAP_TYPE_GANGBATTLE)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000269), true);
				return;
			}
			
			GANG_TITLE_TYPE myTitle = Hero.MyHero.m_gang.GetMySelfTitle();
			// The master gets a separate prompt with its own button labels; both prompts lead to
			// OnQuitGang.
			if (myTitle == GANG_TITLE_TYPE.TT_MASTER)
			{
				MessageManager.Instance.PopMsgBox(
					DataManager.GetStringLangById(97100243),
					DataManager.GetStringLangById(510001372),
					OnQuitGang,
					DataManager.GetStringLangById(510001373),
					null);
			}
			else
			{
				//"是否确认退出"
				MessageManager.Instance.PopMsgBox(
					DataManager.GetStringLangById(97100242),
					DataManager.GetCommandName(CommandName.eOK),
					OnQuitGang,
					DataManager.GetCommandName(CommandName.eCancel),
					null);
			}
		}
	}

	private void OnQuitGang(MessageBox messageBox)
	{
		Hero.MyHero.GameServerSession.m_GangHandler.SendQuitGang();
	}

	private void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_GANG);
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events are ignored while the window is inactive.
		if (!gameObject.activeSelf) return;
		if(args.Type == MPETypes.GANG_MEMBER_UPDATE
		   || args.Type == MPETypes.GANG_MEMBER_UPDATE_ONE
		   || args.Type == MPETypes.GANG_INFO)
		{
			Dirty();
		}
		
		if (args.Type == MPETypes.GANG_DELETE)
		{
			//帮派解散
			Form.SafeClose(FormType.FORM_TYPE_SYSTEM);
		}
		if (args.Type == MPETypes.GANG_AUTO_ADD)
		{
			Dirty();
		}
		if(args.Type == MPETypes.GANG_MSG_INVITE)
		{
			Dirty();
		}
		if(args.Type == MPETypes.GANG_MAX_NUM)
		{
			Dirty();
		}
		if (args.Type == MPETypes.GANG_MSG)
		{
			// Updates only the message label and uses the same newest-first order as OnReset,
			// without a full rebuild.
			string text = string.Empty;
			for (int i = Hero.MyHero.m_gang.m_GangMsg.Count - 1; i >= 0; --i)
			{
				text += Hero.MyHero.m_gang.m_GangMsg[i];
				text += "\n";
			}
			textList.text = text;
		}
		if (args.Type == MPETypes.SKILL_UPGRADE)
		{
			// Reapplies the auto-accept tick from the stored flag, as OnOpen does.
			if (Hero.MyHero.m_gang.m_gangInfo.nAutoAcceptType == 0)
			{
				autoJoinGouXuan.gameObject.SetActive(false);
			}
			else if (Hero.MyHero.m_gang.m_gangInfo.nAutoAcceptType == 1)
			{
				autoJoinGouXuan.gameObject.SetActive(true);
			}
		}
	}

	void OnClickDynamic()
	{
		MainUILayer.Instance.PushForm("GangInfoView");
	}

	void OnClickGoGangCreate()
	{
		// Starts auto-travel to NPC 1070 and then closes the system form.
		Hero.MyHero.AutoWayToNpc(1070, null);
		Form.SafeClose(FormType.FORM_TYPE_SYSTEM);
	}

	public void ShowMenu()
	{
		GBMenu.SetActive(true);
		playerName.text = mySelectPlayerInfo.playerName;
		GANG_TITLE_TYPE myTitle = Hero.MyHero.m_gang.GetMySelfTitle();
		if (myTitle == GANG_TITLE_TYPE.TT_MASTER)
		{
			setMasterObj.SetActive(true);
			
			// Below the sub-master cap, the master can appoint; at the cap, the button is shown
			// only for a current sub-master, with the label switched to the dismiss text.
			if (Hero.MyHero.m_gang.GetTitileNum(GANG_TITLE_TYPE.TT_SUBMASTER) < Gang.GetTitleMaxNum(GANG_TITLE_TYPE.TT_SUBMASTER))
			{
				setSubMasterObj.SetActive(true);
				setSubMasterLab.text = DataManager.GetStringLangById(510001374);
			}
			else
			{
				if (Gang.GetTitle(mySelectPlayerInfo.title) == GANG_TITLE_TYPE.TT_SUBMASTER)
				{
					setSubMasterObj.SetActive(true);
					setSubMasterLab.text = DataManager.GetStringLangById(510001375);
				}
				else
				{
					setSubMasterObj.SetActive(false);
				}
			}
			
			// The kick entry is shown to both master and sub-master; ordinary members get none of
			// the title entries.
			getOutObj.SetActive(true);
		}
		else if (myTitle == GANG_TITLE_TYPE.TT_SUBMASTER)
		{
			setMasterObj.SetActive(false);
			setSubMasterObj.SetActive(false);
			getOutObj.SetActive(true);
		}
		else
		{
			setMasterObj.SetActive(false);
			setSubMasterObj.SetActive(false);
			getOutObj.SetActive(false);
		}
		
		makeFriendLab.text = DataManager.GetStringLangById(510001376);
		// The friend entry's label switches when the selected member is already in the friend
		// list; OnClickAddFriend uses the same test to choose between remove and add.
		foreach (SocialItemData _ela in Hero.MyHero.m_Social._FriendList)
		{
			if (_ela.m_socialGuid == mySelectPlayerInfo.playerId)
			{
				makeFriendLab.text = DataManager.GetStringLangById(510001377);
				break;
			}
		}
		
		menuGrid.repositionNow = true;
		
		
		int visibleCount = 0;
		UIButtonMessage[] buttons = menuGrid.GetComponentsInChildren<UIButtonMessage>();
		for (int i = 0; i < buttons.Length; ++i)
		{
			// activeSelf picks up the SetActive calls just made above, so only entries visible for
			// this selection are counted.
			if (buttons[i] != null && buttons[i].gameObject.activeSelf)
			{
				visibleCount += 1;
			}
		}
		
		// Shrinks the 388-high background by 40 for each of eight slots left unused. Example: 5
		// visible entries give 388 - 40 * 3 = 268.
		menuBg.SetDimensions(162, 388 - 40 * (8 - visibleCount));
	}
	
	private void PrepareData()
	{
		m_memeber.Clear();
		foreach (var _pair in Hero.MyHero.m_gang.m_members)
		{
			m_memeber.Add(_pair.Value);
		}
		
		m_memeber.Sort(SortCompare);
	}

	/// <summary>
	/// Returns false unless the hero has a guild with info, a non-zero guild id and a master or
	/// sub-master title.
	/// </summary>
	public static bool HaveApplyPlayer()//申请加入帮派的玩家列表是否不为空
	{
		if (Hero.MyHero.m_gang != null)
		{
			if (Hero.MyHero.m_gang.m_gangInfo != null)
			{
				if (Hero.MyHero.m_gangId != 0)
				{
					if (Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_MASTER ||
					    Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_SUBMASTER)
					{
						return Hero.MyHero.m_gang.gangApplyList.Count > 0;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Rows sort by descending priority: 100 for being online, plus 4 minus the low four bits of
	/// the title. Example: an online title-1 member scores 103 and an offline title-2 member scores
	/// 2, so the online member comes first. Equal scores return 0.
	/// </summary>
	public static int SortCompare(UIItemData item1, UIItemData item2)
	{
		int priority1 = 0;
		int priority2 = 0;

        GangMember item = (GangMember)item1;
        GangMember item_ = (GangMember)item2;

		if (item.isOnline)
		{
			priority1 += 100;
		}
		
		if (item_.isOnline)
		{
			priority2 += 100;
		}
		
		priority1 += 4 - (item.title & 0xf);
		priority2 += 4 - (item_.title & 0xf);
		
		if (priority1 > priority2)
		{
			return -1;
		}
		else if (priority1 == priority2)
		{
			return 0;
		}

		return 1;
	}

	void OnClickCloseMenuPanel()
	{
		GBMenu.SetActive(false);
	}

	private void OnClickCheckPlayerInfo()
	{
		if (mySelectPlayerInfo == null)
		{
			return;
		}

		if (mySelectPlayerInfo.isOnline)
		{
			// Builds a player guid from the member id, then casts it to uint for the request.
			ulong UnitId = (ulong)ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, mySelectPlayerInfo.playerId);
			GameSession.Instance.m_CharacterHandler.SendCheckOtherPlayer((uint)UnitId);
		}
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000276), true);
		}

		// The menu closes whether or not the request was sent.
		GBMenu.SetActive(false);
	}

	private void OnClickMenuChat()
	{
		// Closes before the checks, so the menu goes away even when nothing is selected.
		GBMenu.SetActive(false);
		if (mySelectPlayerInfo == null)
		{
			return;
		}

		if (!mySelectPlayerInfo.isOnline)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000266)
			                               , true);
			return;
		}

		SocialForm.GoToChat(new SocialItemData{ 
			m_socialGuid = mySelectPlayerInfo.playerId,
			m_strName = mySelectPlayerInfo.playerName,
			m_level = mySelectPlayerInfo.level,
			m_class = mySelectPlayerInfo.cls});
	}

	void OnClickInviteTeam()
	{
		if (mySelectPlayerInfo != null)
		{
			ulong UnitId = (ulong)ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, mySelectPlayerInfo.playerId);
			Hero.MyHero.GameServerSession.m_TeamHandler.SendTeamInvite((uint)UnitId);
		}

		GBMenu.SetActive(false);
	}

	void OnClickAddFriend()
	{
		if (mySelectPlayerInfo == null)
		{
			return;
		}
		GBMenu.SetActive(false);
		// Acts as a toggle: an existing friend is removed, and anyone else is sent a friend
		// request.
		foreach (SocialItemData _ela in Hero.MyHero.m_Social._FriendList)
		{
			if (_ela.m_socialGuid == mySelectPlayerInfo.playerId)
			{
				Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialDel(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, mySelectPlayerInfo.playerId), 0);
				return;
			}
		}

		Hero.MyHero.GameServerSession.m_ChatSocialHandler.SendSocialAdd(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, mySelectPlayerInfo.playerId), (byte)SocialRelation.FRIEND);
	}

	private void OnClickSetMaster()
	{
		GBMenu.SetActive(false);
		if (mySelectPlayerInfo != null)
		{
			MessageManager.Instance.PopMsgBox(
				DataManager.GetStringLangById(40000100),
				DataManager.GetCommandName(CommandName.eOK),
				TransferOk,
				DataManager.GetCommandName(CommandName.eCancel),
				null);
		}
	}

	void TransferOk(MessageBox box)
	{
		// Sends the master title to whoever is selected at the moment of confirming.
		Hero.MyHero.GameServerSession.m_GangHandler.SendChangeTitle(mySelectPlayerInfo.playerId, mySelectPlayerInfo.playerName, (int)GANG_TITLE_TYPE.TT_MASTER);
	}

	private void OnClickSetSubMaster()
	{
		GBMenu.SetActive(false);
		// A current sub-master is offered demotion to member; anyone else is offered promotion to
		// sub-master.
		if (Gang.GetTitle(mySelectPlayerInfo.title) == GANG_TITLE_TYPE.TT_SUBMASTER)
		{
			string text = string.Format(DataManager.GetStringLangById(510001378), mySelectPlayerInfo.playerName);
			MessageManager.Instance.PopMsgBox(
				text,
				DataManager.GetCommandName(CommandName.eOK),
				(MessageBox box) =>
				{
					Hero.MyHero.GameServerSession.m_GangHandler.SendChangeTitle(mySelectPlayerInfo.playerId, mySelectPlayerInfo.playerName, (int)GANG_TITLE_TYPE.TT_MEMBER);
				},
				DataManager.GetCommandName(CommandName.eCancel),
				null);
		}
		else
		{
			string text = string.Format(DataManager.GetStringLangById(510001379), mySelectPlayerInfo.playerName);
			MessageManager.Instance.PopMsgBox(
				text,
				DataManager.GetCommandName(CommandName.eOK),
				(MessageBox box) =>
				{
					Hero.MyHero.GameServerSession.m_GangHandler.SendChangeTitle(mySelectPlayerInfo.playerId, mySelectPlayerInfo.playerName, (int)GANG_TITLE_TYPE.TT_SUBMASTER);
				},
				DataManager.GetCommandName(CommandName.eCancel),
				null);				
		}
	}
	
	public void OnClickTickOut()
	{
		OnClickCloseMenuPanel();

		if (mySelectPlayerInfo == null)
		{
			return;
		}

		//"您确定要将此成员开除吗?"
		MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000275), DataManager.GetCommandName(CommandName.eOK), TickOut, DataManager.GetCommandName(CommandName.eCancel), null);
	}
	
	private void TickOut(MessageBox messageBox)
	{
		Hero.MyHero.GameServerSession.m_GangHandler.SendKickMember(mySelectPlayerInfo.playerId, mySelectPlayerInfo.playerName);
	}

	void InviteMount()
	{
		OnClickCloseMenuPanel();

		//是否已经有坐骑
		int nRide = Hero.MyHero.GetI32Value(EUnitFields.UNIT_FIELD_MOUNTID);
		// Stops without sending when the hero has no mount id, no pet template for its pet id, or
		// a non-zero team id.
		if (nRide == 0)
		{
			return;
		}

		ItemPet item = null;
		ItemPet.mTemplateList.TryGetValue((uint)Hero.MyHero.GetI32Value(EUnitFields.UNIT_FIELD_PETID), out item);
		if (item == null)
		{
			return;
		}

		//自己是否已经是组队队长
		int id = Hero.MyHero.GetI32Value(EUnitFields.UNIT_FIELD_TEAMID);
		if (id != 0)
		{
			return;
		}

		GameSession.Instance.m_TeamHandler.SendMountInvite(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, mySelectPlayerInfo.playerId));
	}
	
	private void OnClickAutoJoin()
	{
		// A visible tick means auto-accept is on, so the click sends 0, otherwise 1. The tick
		// itself is not changed here; it is redrawn from the stored flag.
		if (autoJoinGouXuan.gameObject.activeSelf)
		{
			Hero.MyHero.GameServerSession.m_GangHandler.SendGangPeopleAutoJoin(Hero.MyHero.m_gangId, Hero.MyHero.GuidLow, 0);		
		}
		else
		{			
			Hero.MyHero.GameServerSession.m_GangHandler.SendGangPeopleAutoJoin(Hero.MyHero.m_gangId, Hero.MyHero.GuidLow, 1);
		}
	}
}
