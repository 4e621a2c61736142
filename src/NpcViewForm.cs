/*
 * Shows an NPC's dialog panel: its name, a model texture, the chat text, and a list of guide
 * buttons built from the NPC prototype's funGuide ids. OnReset calls ShowBaseInfo, which reads the
 * current NPC from ServerDataCache and fills the labels, avatar and button grid. Clicking a guide
 * button closes the form and starts the ExeFun coroutine on AppGame, which runs the button's
 * openform script step by step. Steps can open forms, call methods on them, wait, path to NPCs or
 * maps, or run the team and instance entry checks further down. Gang-goods update events are
 * handled separately in OnMPEventHandler while the form is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
using SP = ZalleVik;

public class NpcViewForm : SP.Form
{
    public enum E_CURPHASE
    {
        E_UNDEF = 0,
        E_STARTCHAT,
        E_DAILOGLIST,
        E_ACCEPTTASK,
        E_CHECKTASK,
        E_FINISHTASK,
        E_GAIN_EXP_MONEY
    }

    public UILabel m_curDialogContent;

    public UITexture m_tex_model;

    /// <summary>
    /// Destroyed immediately and cleared in OnClose whenever it is set.
    /// </summary>
    GameObject go = null;

    public UILabel m_curNpcName;

    ChatMenu m_chatMenuStr;

    List<ZalleVik.UIItemData> m_npcDailogList = new List<ZalleVik.UIItemData>();

    List<ZalleVik.UIItemData> m_RewardItemList = new List<ZalleVik.UIItemData>();

    /// <summary>
    /// Set by ShowBaseInfo; the quest, GiveCristal and LoadComplete paths read it, so ShowBaseInfo
    /// must run before any of them.
    /// </summary>
    Npc m_npc = null;

    /// <summary>
    /// Stays empty until DrawAvatar loads a texture. It remembers that bundle path so OnClickClose
    /// unloads the same bundle.
    /// </summary>
    string m_npcTargetPath = string.Empty;

    public ZalleVik.UIItemGrid needItemGrid;

	public Transform gbBtnGuide;

	public ZalleVik.UIItemGrid grideBtn;

    public UISprite bk2;

    // 当前阶段
    public E_CURPHASE m_curPhase = E_CURPHASE.E_UNDEF;
	/// <summary>
	/// Baseline position of the guide panel, captured once in Awake. ShowBaseInfo offsets from it
	/// each time, so repeated resets do not stack the shift.
	/// </summary>
	Vector3 m_oldPoint;

	/// <summary>
	/// Static, so it outlives this form; within this class it is set to true only in Secret, just
	/// before the create-team request.
	/// </summary>
	static public bool isGoTrialCreateTeam = false;

			
    uint minQuickFinishedGangVipLevel = uint.MaxValue;

	public override SP.FormType GetFormType()
	{
		return SP.FormType.FORM_TYPE_NPCDAILG;
	}

	protected override void Start()
	{
		
	}

    // 当form尝试在已经显示的状态下再次打开时，会走到这里，如果返回true，则会再次优先调用onclose->onopen，相当于打开了两次，如果返回false，则直接退出打开函数。
    // 一般情况下，对于一个单例的form，再次打开时不应当reload，对于可以多开的form，再次打开时需要reload。这里要思考一下手游里哪些form是单例，哪些是多开
    // 一般单例的form不会再次打开
    // 多开的form一般是
    // 1、动画表现强烈的popuis，这种不能阻塞必须接受输入的需求
    // 2、形式（至少从现在看上去）比较自由，多个实例形态相似的form（比如customform）
    // 虽然代码兼容多开，但设计时最好不要多开
    public override bool ReOpen()
    {
        return false;
    }
	void OnDestroy()
	{
        isClickNPC_secret = false;
	}

	/// <summary>
	/// The subscribe here pairs with the unsubscribe in OnClose, so an open/close cycle leaves at
	/// most one handler on the grid.
	/// </summary>
	protected override void OnOpen()
	{
		base.OnOpen();
        grideBtn._OnSelect += OnSelectBtnFunItemChange;
	}

	protected override void OnClose()
	{
		base.OnClose();
		if(go!=null)
		{
			DestroyImmediate(go);
			go = null;
		}
        grideBtn._OnSelect -= OnSelectBtnFunItemChange;
	}

	protected override void OnReset()
	{
		ShowBaseInfo();
	}

	protected override void Awake()
	{
		base.Awake();
		// Read in Awake, before any ShowBaseInfo call has moved the panel.
		m_oldPoint = gbBtnGuide.transform.localPosition;
	}

	public void ShowBaseInfo()
	{
		// The NPC comes from the NpcController on the cached dialog list's GameObject, not from a
		// parameter.
		NpcDialogQuestList npcDialogQuestList = ServerDataCache.Instance._npcDialogQuestList;
		m_npc = npcDialogQuestList.gameObject.GetComponent<NpcController>().GetLocatable<Npc>();
		m_curNpcName.text = m_npc.Name + ">>";
		DrawAvatar(m_npc.m_NpcPrototype.ModelID);
		// If the NPC's chat menu id has no template, m_chatMenuStr stays null and the dialog text
		// is cleared below.
		ChatMenu.mTemplateList.TryGetValue(m_npc.m_NpcPrototype.Chat_menu, out m_chatMenuStr);
		if(m_chatMenuStr != null)
		{
			m_curDialogContent.text = m_chatMenuStr.strNpc1;
		}
		else
		{
			m_curDialogContent.text = string.Empty;
		}
        // The guide string is '|'-separated ids. Entries that are not numeric, and ids with no
        // NpcGuide template, are skipped, so "12|x|34" yields at most two buttons.
        if (m_npc.m_NpcPrototype.funGuide != string.Empty)
        {
			gbBtnGuide.gameObject.SetActive(true);
			string str = m_npc.m_NpcPrototype.funGuide;
			string[] tempStr = str.Split('|');
			List<SP.UIItemData> itemDataList = new List<SP.UIItemData>();
			for (int i = 0; tempStr != null && i < tempStr.Length; i++)
			{
				if (!UnityHelper.IsNumberic(tempStr[i]))
				{
					continue;
				}
				uint GuideId = uint.Parse(tempStr[i]);
				NpcGuide npcGuild;
				if(NpcGuide.mTemplateList.TryGetValue(GuideId, out npcGuild))
				{  
					itemDataList.Add(npcGuild);
				}
			}
			grideBtn.DataProvider = itemDataList;
        	// Background height and panel position scale with the button count. With 3 buttons the
        	// height is 90+66*3 = 288 and the panel rises 40+62*2 = 164 above m_oldPoint. With 1
        	// button the height is 156 and the offset is 40.
        	bk2.SetDimensions(220, 90+66*itemDataList.Count);
			gbBtnGuide.transform.localPosition = new Vector3(m_oldPoint.x,m_oldPoint.y+40f+62*(itemDataList.Count-1),0);
        }
        else
        {
            gbBtnGuide.gameObject.SetActive(false);
		}
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
        // Events are ignored while this form's GameObject is inactive.
        if(!this.gameObject.activeSelf)
        {
            return;
        }
		// A message string is picked from the gang-goods state. Every state except active shows
		// that message and then calls GangGoodsFun. The active state opens the freight view
		// instead, unless the hero is in another gang.
		if(args.Type == MPETypes.GANG_GOODS_UPDATE)
		{
			uint strId = 0u;
			switch (GameSession.Instance.m_GangHandler.m_GanggoodsState)
			{
				case GANGGOODS_STATE.GGS_ACTIVED:
					if (GameSession.Instance.m_GangHandler.m_numFill < 5u)
						strId = 98307008;
					else
						strId = 98307009;
					break;
				case GANGGOODS_STATE.GGS_INACTIVE:
					
					
					break;
				case GANGGOODS_STATE.GGS_COMPLETE:
					strId = 98307010;
					break;
			}
			if (GameSession.Instance.m_GangHandler.m_GanggoodsState != GANGGOODS_STATE.GGS_ACTIVED)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(strId), true);
				GangGoodsFun();
			}

			if (GameSession.Instance.m_GangHandler.m_GanggoodsState == GANGGOODS_STATE.GGS_ACTIVED)
			{
				if (Hero.MyHero.IsInOtherGang)
				{
					HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100727), true);
				}
				else
				{
					FreightView form1 = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FREIGHT_VIEW) as FreightView;
					form1.ReadData(true,GameSession.Instance.m_GangHandler.m_lstGangGoodsdata,GameSession.Instance.m_GangHandler.m_goodsState);
				}
			}
		}
	}

	/// <summary>
	/// Acts on the current gang-goods state. In the active state it opens the freight view, but
	/// only while m_numFill is under 5. In the inactive state it asks the server to activate.
	/// </summary>
	void GangGoodsFun()
	{
		if (GameSession.Instance.m_GangHandler.m_GanggoodsState == GANGGOODS_STATE.GGS_ACTIVED)
		{
			if (GameSession.Instance.m_GangHandler.m_numFill < 5u)
			{
				FreightView form1 = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FREIGHT_VIEW) as FreightView;
				form1.ReadData(true, GameSession.Instance.m_GangHandler.m_lstGangGoodsdata, GameSession.Instance.m_GangHandler.m_goodsState);
			}
		}
		else if (GameSession.Instance.m_GangHandler.m_GanggoodsState == GANGGOODS_STATE.GGS_INACTIVE)
		{
			GameSession.Instance.m_GangHandler.SendGangGoodsActive();
		}
	}

	void HandleHeroMyHeroonAttrDataChanged(uint type)
	{
	}

	/// <summary>
	/// Rejected silently in four cases: no slot, no NpcGuide data, openform "0", or a nonzero
	/// moduleId that fails the entry or open-time checks. A moduleId of 0 skips both module checks.
	/// </summary>
	public void OnSelectBtnFunItemChange(SP.UIItemSlot selected)
	{
        if (selected == null)
        {
            return;
        }
        NpcGuide itemData = selected.GetItemData<NpcGuide>();
        if (itemData == null)
        {
            return;
        }
        if (itemData.openform == "0")
        {
            return;
        }
        if (itemData.moduleId != 0)
        {	
			if(!UnityHelper.CheckCanEnter((int)itemData.moduleId))
			{
				return;
			}
			if(!UnityHelper.CheckCanEnterByOpenTime((int)itemData.moduleId))
			{
				return;
			}
        }
		if (itemData.openform == "check_gang|w_FreightView")
		{
			// For this script, gang goods info is requested before the script runs; the gang check
			// and freight view step follow in ExeFun.
			GameSession.Instance.m_GangHandler.SendGangGoodsInfo();
		}
        // The form is closed before the script starts. The coroutine runs on AppGame.Instance, so
        // it keeps going after this form is gone.
        OnClickClose();
        string txt = itemData.openform;
        AppGame.Instance.StartCoroutine(ExeFun(txt, itemData.moduleId, itemData));
	}
	
	/// <summary>
	/// Runs a guide script. Steps are split on '|', and fields within a step on '_'; step[0] names
	/// the command. For example "check_gang|w_FreightView" runs a gang check and then opens
	/// FreightView. Form holds the last opened form so that later "c" and "fc" steps can act on it.
	/// A "break" inside the if-chain exits the whole step loop and skips the remaining steps. A
	/// "yield break" ends the coroutine.
	/// </summary>
	IEnumerator ExeFun(string txt, uint moduleId, NpcGuide itemData)
	{
		SP.Form form = null;
		string[] steps = txt.Split('|');
		string itemname = string.Empty;
		// When bchoose is set, the localized name is looked up once here and matched against label
		// text after each step.
		if(itemData.bchoose)
		{
			itemname = DataManager.GetStringLangById(itemData.chooseNameId);
		}
		for(int i = 0; i < steps.Length; i++)
		{
			string[] step = steps[i].Split('_');
			if(step[0].CompareTo("w") == 0)
			{
                if (step[1] == "WeeklyRewardQuest")
                {
                    // Quest log key 100 is checked before the accept request and again after it.
                    // The hero only travels to the quester if the log exists at the second check.
                    if (Hero.MyHero.m_QuestLogs[100u] == null)
                    {
                        Hero.MyHero.GameServerSession.m_QuestHandler.SendRingQuestAccept();
                    }
                    if (Hero.MyHero.m_QuestLogs[100u] != null)
                    {
                        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                        Hero.MyHero.GoToQuester(Hero.MyHero.m_QuestLogs[100u].m_questProto.Id);
                    }
                }
                else if (step[1] == "TeamInfoForm")
                {
					Hero.MyHero.isTeamGuid = true;
					form = SP.MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL);
					if(form as TeamHallForm != null)
					{
						(form as TeamHallForm).SetNextTable("TeamInfoForm", true);
						(form as TeamHallForm).lbl_title.text = DataManager.GetStringLangById(510000463);
					}
                }
				else if(step[1] == "FreightView")
				{
					// When gang goods are complete, a message is shown and the break ends the
					// script without opening the form.
					if (GameSession.Instance.m_GangHandler.m_GanggoodsState == GANGGOODS_STATE.GGS_COMPLETE)
					{
						HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335108), true);
						break;
					}
					form = SP.MainUILayer.Instance.PushForm(step[1]);
				}
                else if (step[1] == "ShopGemView")
                {
                    ShopGemView shopGemView = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SHOP_PVP_VIEW) as ShopGemView;
                    // These shop steps consume the next script step, steps[i+1], as the argument
                    // to ProcessFuncOp, then end the coroutine so that argument is never run as a
                    // step.
                    shopGemView.ProcessFuncOp(steps[i+1], itemData.chooseNameId);
                    yield break;
                }
                else if (step[1] == "ShopPvpView")
                {
                    ShopPvpView shopPvpView = MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;               
                    shopPvpView.ProcessFuncOp(steps[i + 1], itemData.chooseNameId);
                    yield break;
                }
				else
				{				
                	form = SP.MainUILayer.Instance.PushForm(step[1]);
				}
			}
			else if(step[0].CompareTo("c") == 0)
			{
				// Calls the named method through Invoke with zero delay on every Form found under
				// the last opened form, including the form itself.
				if(form != null)
				{
					SP.Form[] subForms = form.gameObject.GetComponentsInChildren<SP.Form>();
					for(int j = 0; j < subForms.Length; j++)
					{
						subForms[j].Invoke(step[1], 0);
					}
				}
			}
			else if(step[0].CompareTo("wait") == 0)
			{
				// The value is in milliseconds: "wait_500" pauses for 0.5 s.
				yield return new WaitForSeconds(float.Parse(step[1])/1000);
			}
			else if(step[0].CompareTo("fc") == 0)
			{
				// "fc_A_B" finds a transform named A under the last opened form and looks up its
				// child B. It clicks an UIItemSlot on that child if present, otherwise sends the
				// UIButtonMessage's functionName. Only the first A that has child B is used.
				Transform[] trans = form.gameObject.GetComponentsInChildren<Transform>();
				for(int j = 0; j < trans.Length; j++)
				{
					if((trans[j]).name.CompareTo(step[1]) == 0)
					{
						Transform child = trans[j].transform.Find(step[2]);
						if(child != null)
						{
							GameObject go = child.gameObject;
							SP.UIItemSlot btn = go.GetComponent<SP.UIItemSlot>();
							if (btn != null)
							{
								btn.OnClickItem();
							}
							else
							{
								UIButtonMessage _ui = go.GetComponent<UIButtonMessage>();
								if (_ui != null)
								{
									go.SendMessage(_ui.functionName, SendMessageOptions.DontRequireReceiver);
								}
							}
							break;
						}
					}
				}
			}
			else if(step[0].CompareTo("quest") == 0)
			{
				// Opens this NPC's own function by its prototype NpcType, then pops the top form.
				NpcController.OpenNpcFunction(m_npc, (NpcPrototype.NPCFlags)(int)m_npc.m_NpcPrototype.NpcType);
				MainUILayer.Instance.PopForm();
			}
			else if(step[0].CompareTo("npc") == 0)
			{
				uint npcId = uint.Parse(step[1]);
                if (Hero.MyHero.mapInfo != null)
                {
                    // Auto-pathing is skipped with a message on map types 2 and 3. If mapInfo is
                    // null, nothing happens.
                    if (Hero.MyHero.mapInfo.maptype != 2 && Hero.MyHero.mapInfo.maptype != 3)
                    {
						
                        Hero.MyHero.AutoWayToNpc(npcId);
                    }
                    else
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000341));
                    }
                }
			}
			else if(step[0].CompareTo("map") == 0)
			{
				ushort mapId = ushort.Parse(step[1]);
				// Paths to the first HelpPoint whose mapid matches, in the template list's
				// enumeration order.
				foreach(KeyValuePair<uint, HelpPoint> kv in HelpPoint.mTemplateList)
				{
					if(kv.Value.mapid == mapId)
					{
						Hero.MyHero.AutoWayToPosition(mapId, new Vector3(kv.Value.x,kv.Value.y,kv.Value.z),0f);
						break;
					}
				}
			}
			else if(step[0].CompareTo("check") == 0)
			{
				// The gang check lets the script continue only when the hero has a gang whose info
				// Id equals the hero's InstanceID.UID; otherwise the break ends the script.
				if(step[1].CompareTo("gang") == 0)
				{
					if(Hero.MyHero.m_gang == null)
					{
						break;
					}
					else if(Hero.MyHero.m_gang.m_gangInfo.Id != Hero.MyHero.InstanceID.UID)
					{
						break;
					}
				}
			}
			else if(step[0].CompareTo("instance") == 0)
			{
				// Subtypes not listed below are ignored. The world-boss form reads two more
				// fields, "instance_<type>_<mapId>_<moduleId>".
				MapInfo.EMAPSUBTYPE instanceType = (MapInfo.EMAPSUBTYPE)(int)uint.Parse(step[1]);
				switch(instanceType)
				{
                case MapInfo.EMAPSUBTYPE.MST_BLOOD_INS:
					OnClickBloodInstance();
					break;
				case MapInfo.EMAPSUBTYPE.MST_BIAOCHE:
					OnClickChanllengeBiaoChe();
					break;
				case MapInfo.EMAPSUBTYPE.MST_MINE_REFRESH:
					OnClickEvilPretend();
					break;
				case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER:
					OnClickEnterNine();
					break;
				case MapInfo.EMAPSUBTYPE.MST_WORLD_BOSS:
					OnClickEnterWorldBoss(uint.Parse(step[2]), uint.Parse(step[3]));
					break;
				}
			}
			else if(step[0].CompareTo("ExitInstance") == 0)
			{
				OnClickLeaveDungeon();
			}
			else if(step[0].CompareTo("huoyun") == 0)
			{
				GameSession.Instance.m_GangHandler.SendGangGoodsInfo();
			}
			else if(step[0].CompareTo("changeclass") == 0)
			{
				CharacterBagForm characterbagform = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHARACTER_BAG) as CharacterBagForm;
				characterbagform.OnClickBelieve();
				form = characterbagform;
			}
			else if(step[0].CompareTo("close") == 0)
			{
				OnClickClose();
			}
			else if(step[0].CompareTo("secret") == 0)
			{
				OnClickSecret();
			}
			else if(step[0].CompareTo("secretAddTimes") == 0)
			{
				OnClickSecretAddTimes();
			}
			else if(step[0].CompareTo("bloodAddTimes") == 0)
			{
				OnClickBloodAddTimes();
			}
			else if(step[0].CompareTo("ringQuestAddTimes") == 0)
			{
				OnClickRingQuestAddTimes();
			}
			else if(step[0].CompareTo("baishi") == 0)
			{
				MyMasterForm.OnClickMasterlst();
			}
			else if(step[0].CompareTo("soutu") == 0)
			{
				MyStudentView.OnClickShowQuest();
			}
			else if(step[0].CompareTo("ShareQuest") == 0)
			{
				Hero.MyHero.GameServerSession.m_QuestHandler.SendGetStudentQuestInfo();
			}
			else if(step[0].CompareTo("GiveCristal") == 0)
			{
				// Only in the league-war map of the fighting subtype, and only when the player's
				// battlefield faction matches this NPC's faction. The give request is sent only
				// when the stone count is positive; the count is formatted into the message.
				if(Hero.MyHero.mapInfo.maptype == (int)MapInfo.EMAPTYPE.MAP_LEAGUE_WAR 
				   && Hero.MyHero.mapInfo.subType == (int)MapInfo.EMAPSUBTYPE.MST_LEAGUE_FIGHTING)
				{
					int playerfaction = Hero.MyHero.GetI32Value((int)PlayerInt.PLAYER_FIELD_BATTLEFIELD_FACTION);
					if(playerfaction == m_npc.m_NpcPrototype.Faction)
					{	
						int cristalNum = Hero.MyHero.selfValueMaskObject.GetI32Value((int)PlayerInt.LEG_VALUE_INT32_DEMON_STONE);
						string strMsg = "";
						if(cristalNum > 0)
						{
							strMsg = string.Format(DataManager.GetStringLangById(98309001),cristalNum);
							Hero.MyHero.GameServerSession.m_leagueHandler.SendGiveCristal();
						}
						else
						{
							strMsg = DataManager.GetStringLangById(98309000);
						}
						HintUILayer.Instance.PopMsgBox(strMsg);
					}
				}
			}
			else if(step[0].CompareTo("GuaJiInstance") == 0)
			{
				if(Hero.MyHero.GetItemStorage().GetFreeBagNum() < 3)
				{
					HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001563));
				}
				// moduleId comes from the clicked guide item and is used as the key into the
				// module config list.
				Struct_ModuleConfig itemConfig = Struct_ModuleConfig.mTemplateList[(int)moduleId]; 
				if(Hero.MyHero.m_Team == null)
				{
					// Level range is inclusive on both ends: minLv <= Level <= maxLv.
					if (!(itemConfig.minLv <= Hero.MyHero.Level && Hero.MyHero.Level <= itemConfig.maxLv))
					{
						HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011));
						yield break;
					}
					Hero.MyHero.GameServerSession.SendTeleportGuaJi();
				}
				else
				{
					// Each team member's lastLevel is checked first. The first member below minLv
					// or above maxLv is named in a message and the script ends. The hero's own
					// level is checked after that.
					foreach(KeyValuePair<ulong, Character_Info> kp in Hero.MyHero.m_Team.m_members)
					{
						if(itemConfig.minLv > kp.Value.lastLevel)
						{
							HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000622),kp.Value.name));
							yield break;
						}
						if(kp.Value.lastLevel > itemConfig.maxLv)
						{
							HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000623),kp.Value.name));
							yield break;
						}
					}
					if (!(itemConfig.minLv <= Hero.MyHero.Level && Hero.MyHero.Level <= itemConfig.maxLv))
					{
						HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98337011));
						yield break;
					}
					Hero.MyHero.GameServerSession.SendTeleportGuaJiTeam();
				}
			}
			else if(step[0].CompareTo("Faq") == 0)
			{
				FAQTYPE type = (FAQTYPE)(int)uint.Parse(step[1]);
				FAQForm faq = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
				faq.ShowDATA(type);
				// A zero-second wait yields at least one frame before the next step.
				yield return new WaitForSeconds(0);
			}
			// Runs after every step, not just the last. It waits 0.4 s, then clicks the first
			// label in the top form whose text equals itemname and scrolls its scroll view to the
			// slot's nIndex.
			if(itemData.bchoose)
			{
				yield return new WaitForSeconds(0.4f);
				if(MainUILayer.Instance.TopForm() != null)
				{
					UILabel[] arrUILabel = MainUILayer.Instance.TopForm().gameObject.GetComponentsInChildren<UILabel>();
					if(arrUILabel != null)
					{
						for(int j = 0; j < arrUILabel.Length; j++)
						{
							if(arrUILabel[j].text.CompareTo(itemname) == 0)
							{
								SP.UIItemSlot btn = arrUILabel[j].gameObject.GetComponentInParent<SP.UIItemSlot>();
								if(btn != null)
								{
									btn.OnClickItem();
									UIScrollView _uiScrollView = btn.GetComponentInParent<UIScrollView>();
									if(_uiScrollView != null)
									{
										_uiScrollView.SetDragAmount(btn.nIndex);
									}
								}
								break;
							}
						}
					}
				}
			}
		}
	}

    void OnClickRingQuestAddTimes()
    {
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_QUEST_RING_BUY_TIMES);
    }

    void OnClickBloodAddTimes()
    {
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_BLOOD_BUY_ENTER_TIMES);
    }

    void OnClickSecretAddTimes()
    {
        // The static flag is set before the buy request and reset in OnDestroy.
        isClickNPC_secret = true;
        Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_RIFT_TRIAL_BUY_TIMES);
    }

    public static bool isClickNPC_secret = false;

    void OnClickSecret()
    {
		Secret();
    }

	/// <summary>
	/// Without a team, a rift-trial team is created unless the map type is 2, 3, 8, 9 or 10. A
	/// non-leader only gets a message. A leader starts auto-match unless matching is already
	/// running. The leader then needs a TT_TEMP team to speak and send the team quest accept.
	/// </summary>
	void Secret()
	{
		if (Hero.MyHero.m_Team == null)
		{
			if (Hero.MyHero.mapInfo.maptype == 2 || Hero.MyHero.mapInfo.maptype == 10 || Hero.MyHero.mapInfo.maptype == 9 || Hero.MyHero.mapInfo.maptype == 8 || Hero.MyHero.mapInfo.maptype == 3)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100676));
				return;
			}
			isGoTrialCreateTeam = true;
			GameSession.Instance.m_TeamHandler.SendCreateFTeam(TeamDef.TeamTargetType.TTT_RIFT_TRIAL);
			return;
		}
		else if (Hero.MyHero.m_Team.m_leaderGuid != Hero.MyHero.Guid)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321003));
			return;
		}
		else if (TeamHandler.m_isMathing)
		{
		}
		else
		{
			TeamMainForm.Instance.OnClickAutoMatch();
		}
		if (Hero.MyHero.m_Team.m_teamType != TeamDef.TeamType.TT_TEMP)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321032));
			return;
		}
		TeamMainForm.Instance.OnClickSpeak();
		Hero.MyHero.GameServerSession.m_QuestHandler.SendQuestTeamAccept();
	}
    /// <summary>
    /// Requires, in order: a team, being its leader, a map type other than 2, the blood instance
    /// open time, and at least 3 members. Only then is the fixed map id challenged.
    /// </summary>
    void OnClickBloodInstance()
    {
        if (Hero.MyHero.m_Team == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000582));
            return;
        }
        else if (Hero.MyHero.Guid != Hero.MyHero.m_Team.m_leaderGuid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000583));
            return;
        }
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 2)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000101), DataManager.GetCommandName(CommandName.eOK), null);   
            return;
        }
		Struct_ModuleConfig.EModule emodule = Struct_ModuleConfig.EModule.BloodInstance;
		if(!UnityHelper.CheckCanEnterByOpenTime((int)emodule))
		{
			return;
		}
		if(Hero.MyHero.m_Team.m_members.Count < 3)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98200996));
			return;
		}
        uint mapId = 552;
        Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(mapId);
    }

	/// <summary>
	/// Checks run in order: team, TT_TEMP type, leader, map type not 2, open time, config present,
	/// 2 to 5 members (skipped in debug), remaining count, entry permission, and every member's
	/// lastLevel at least minLv. The first failure returns.
	/// </summary>
	void OnClickChanllengeBiaoChe()
	{
		if (Hero.MyHero.m_Team == null)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000518));
			return;
		}
		else if (Hero.MyHero.m_Team.m_teamType != TeamDef.TeamType.TT_TEMP)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98321032));
			return;
		}
		else if (Hero.MyHero.Guid != Hero.MyHero.m_Team.m_leaderGuid)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000519));
			return;
		}
		if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == 2)
		{
			MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000101), DataManager.GetCommandName(CommandName.eOK), null);   
			return;
		}
		Struct_ModuleConfig.EModule emodule = Struct_ModuleConfig.EModule.BIAOCHE_INS;
		if(!UnityHelper.CheckCanEnterByOpenTime((int)emodule))
		{
			return;
		}
		Struct_ModuleConfig _modConfig = null;
		if(!Struct_ModuleConfig.mTemplateList.TryGetValue((int)emodule, out _modConfig))
		{
			return;
		}
		if (!AppStart.Instance.isDebug)
		{
			if (Hero.MyHero.m_Team.m_members.Count < 2)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98312020));
				return;
			}
			else if (Hero.MyHero.m_Team.m_members.Count > 5)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98312021));
				return;
			}
		}

		if(!UnityHelper.CheckCanEnterByRemainCount(MapInfo.EMAPSUBTYPE.MST_BIAOCHE))
		{
			return;
		}
		if(!UnityHelper.CheckCanEnter((int)emodule))
		{
			return;
		}
		foreach(KeyValuePair<ulong, Character_Info> kp in Hero.MyHero.m_Team.m_members)
		{
			if(kp.Value.lastLevel < _modConfig.minLv)
			{
				HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98312015), kp.Value.name));
				return;
			}
		}

		uint mapId = MapInfo.GetMapId(39);
		// The request is sent only when GetMapId returns a nonzero id.
		if(mapId != 0)
		{
			Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(mapId);
		}
	}

	/// <summary>
	/// With a team it opens the team form. Otherwise it opens the team hall on the TeamInfoForm tab
	/// with its own title.
	/// </summary>
	void OnClickEvilPretend()
	{
		if(Hero.MyHero.m_Team != null)
		{
			MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_MY_TEAM);
		}
		else
		{
			TeamHallForm hallForm = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
			if(hallForm != null)
			{
				hallForm.SetNextTable("TeamInfoForm", true);
				hallForm.lbl_title.text = DataManager.GetStringLangById(510000797);
			}
		}
	}
	/// <summary>
	/// Tints every material of every renderer under the loaded object with the NPC colour. Fully
	/// transparent black is treated as white. Reading Renderer.materials gives per-renderer
	/// material instances, so shared materials are not changed. Two named models are also turned 12
	/// degrees about the up axis.
	/// </summary>
	void LoadComplete(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		Color color = FashionComponet.ToColor(m_npc.m_NpcPrototype.npcColor);
		if(color == new Color(0,0,0,0))
		{
			color = Color.white;
		}
		Renderer[] renders = (obj as GameObject).GetComponentsInChildren<Renderer>();
		for(int i = 0; i < renders.Length;i++)
		{
			for(int j = 0;j < renders[i].materials.Length;j++)
			{
				renders[i].materials[j].SetColor("_DiffuseColor", color);
			}
		}
		NGUITools.SetActive(m_tex_model.gameObject, true);
		if(obj.name == "8114_npc_long(Clone)" || obj.name == "8051_npc_mengyan(Clone)")
		{
			GameObject shizhe =  obj as GameObject;
			shizhe.transform.Rotate(Vector3.up, -12);
		}
	}

	void DrawAvatar(uint pathId)
	{
		string path = DataManager.GetResourceDBPath(pathId);
		// An empty resource path hides the model texture and loads nothing.
		if(path == string.Empty)
		{
			NGUITools.SetActive(m_tex_model.gameObject, false);
			return;
		}
		NGUITools.SetActive(m_tex_model.gameObject, true);
		LoadFinishedUITexture _params = new LoadFinishedUITexture();
		_params._holder = this.gameObject;
		_params._uiTexture = m_tex_model;
		_params._callBack = null;
		// The path is stored before the load so OnClickClose can unload this bundle.
		m_npcTargetPath = "Texture/npc/t_"+ path;
		ResourceManager.Instance.LoadObjectBundle(m_npcTargetPath, _params);
	}

	public void OnClickClose()
	{
		// The bundle is unloaded before the form closes. If DrawAvatar never loaded one,
		// m_npcTargetPath is still empty.
		ResourceManager.Instance.UnLoadObjectBundle(m_npcTargetPath);
		SP.Form.SafeClose(this);
	}
	void OnClickGetReward()
	{
		GameSession.Instance.m_BiaoJuHandler.SendGainPrize();
		Form.SafeClose(this);
	}
	void OnClickShowGame()
	{
		Form.SafeClose(this);
		MainUILayer.Instance.PushForm("IntegralActivityMainView");
	}
    public void OnClickLeaveDungeon()
    {
        if (InstanceInfo.Instance != null)
        {
            InstanceInfo.Instance.OnClickLeaveDungeon();
        }
    }

    /// <summary>
    /// Open-time gating uses moduleId. A solo hero sends a single-player challenge; a hero in a
    /// team sends the team-leader challenge.
    /// </summary>
    void OnClickEnterWorldBoss(uint mapId, uint moduleId)
    {
		if(!UnityHelper.CheckCanEnterByOpenTime((int)moduleId))
		{
			return;
		}
        if (Hero.MyHero.m_Team == null)
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendOneCanChallenge(mapId);
        }
        else
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(mapId);
        }
    }
    /// <summary>
    /// Public and static, so the chosen tower map id stays readable after this form closes.
    /// </summary>
    public static uint nextTowerMapid = 0;
    /// <summary>
    /// Tower maps are collected in template enumeration order. Outside a tower the first one is
    /// chosen. Inside a tower it tries the current id + 1 (for example 3005 gives 3006) and falls
    /// back to the first if that id is not a tower map.
    /// </summary>
    void OnClickEnterNine()
    {
        List<uint> nineTowerMapIdsort = new List<uint>();
        nineTowerMapIdsort.Clear();
        foreach (KeyValuePair<uint, MapInfo> kv in MapInfo.mTemplateList)
        {
            if (kv.Value.subType == (int)MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER)
            {
                nineTowerMapIdsort.Add(kv.Value.id);
            }
        }
        if (Hero.MyHero.mapInfo.subType != (int)MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER)
        {
            nextTowerMapid = nineTowerMapIdsort[0];
        }
        else
        {
            nextTowerMapid = Hero.MyHero.mapInfo.id + 1;
            if (!nineTowerMapIdsort.Contains(nextTowerMapid))
            {
                nextTowerMapid = nineTowerMapIdsort[0];
            }
        }
		if(!UnityHelper.CheckCanEnter((int)Struct_ModuleConfig.EModule.Mul_Tower))
		{
			return;
		}
		// The begin-time check applies only when entering from outside a tower; moving to the next
		// floor skips it.
		if(Hero.MyHero.mapInfo.subType != (int)MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER)
		{
			float time = UnityHelper.GetModuleConfigBeginTimeFloat(Struct_ModuleConfig.EModule.Mul_Tower);
			if(time > 0)
			{
				string text = DataManager.GetStringLangById(400000206); 
				HintUILayer.Instance.PopMsgBox(text);
				return;
			}
		}
        MapInstanceAttr mapInstanceArr;
        if (MapInstanceAttr.mTemplateList.TryGetValue(nextTowerMapid, out mapInstanceArr))
        {
            // Only the first required item slot is checked, and only when both its id and count
            // are nonzero.
            if (mapInstanceArr.needItemId[0] != 0 && mapInstanceArr.needItemNum[0] != 0)
            {
                uint nownum = (Hero.MyHero.GetItemStorage()).GetItemCount(mapInstanceArr.needItemId[0]);
                uint needItemnum = mapInstanceArr.needItemNum[0];
                if (nownum < needItemnum)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98301001));
                    return;
                }
            }
        }
		// At least 3 free bag slots are needed. The message differs depending on whether the hero
		// is already inside a tower.
		if(Hero.MyHero.GetItemStorage().GetFreeBagNum() < 3)
        {
			if(Hero.MyHero.mapInfo.subType != (int)MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER)
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98301000));
			}
			else
			{
				HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98301002));
			}
            return;
        }
        // A solo hero, or one already inside a tower, sends the direct tower request. A hero in a
        // team outside a tower sends the leader challenge.
        if (Hero.MyHero.m_Team == null || Hero.MyHero.mapInfo.subType == (int)MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER)
        {
            GameSession.Instance.SendEnterTowerReq(nextTowerMapid);
        }
        else
        {
            Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(nextTowerMapid);
        }
    }
}
