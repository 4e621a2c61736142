/*
 * Shows the gang quest building panel: building name and level, quest level cap, remaining quest
 * count, reward bonus, quest refresh cost, a countdown, and a grid of the current gang quests with
 * their scaled rewards. Opening the form subscribes to hero attribute changes, starts a
 * once-per-second countdown, and requests the quest list from the server if none is cached;
 * closing undoes both. A GANG_QUEST_LIST event marks the form dirty, and OnReset is where the
 * labels and quest grid are filled. Refreshing quests costs diamonds, is limited to one click per
 * second, and asks for confirmation when a high-star quest that is not in state 2 would be lost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

//帮派任务form
public class GangBuildQuestForm : TableForm {

	public UILabel gangBuildName;
	public UILabel currAddState;
	public UILabel currHighLevel;
	public UILabel currFinishNum;

	public UIItemGrid gangQuestGrid;

	public UILabel refreshLabel;
	public UILabel refreshNeedMoney;
	public GameObject gbRedCanUpgrade;

	GangLevelConfig gangLevelConfig = null;
	/// <summary>
	/// Static handle to the instance that most recently ran Awake.
	/// </summary>
	public static GangBuildQuestForm mInstance = null;
	/// <summary>
	/// False for one second after each refresh click; OnClickRefresh ignores clicks while it is
	/// false.
	/// </summary>
	private bool isRefresh = true;


	protected override void Awake()
	{
		base.Awake();
		mInstance=this;
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		// Paired with the removal in OnClose; a new delegate with the same target and method
		// removes the matching subscription.
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged += new BitMaskObject.OnAttrDataChanged(mySelfOnAtrDataChanged);
		// RefreshTime runs at once and then every second until OnClose cancels it.
		InvokeRepeating("RefreshTime",0.0f,1.0f);

		// The request is only sent when no list is cached; until the list arrives OnReset fills
		// the labels but leaves the grid alone.
		if (Hero.MyHero.gangQuestList == null) {
			Hero.MyHero.GameServerSession.m_GangHandler.SendGetGangQuestList();
		}
	}

	protected override void OnClose()
	{
		base.OnClose();
		CancelInvoke("RefreshTime");
		Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= new BitMaskObject.OnAttrDataChanged(mySelfOnAtrDataChanged);
	}

	void OnClickAddTiems()
	{
		Hero.MyHero.GameServerSession.SendBuyInstanceTimes (VipService.VIPSERVICETYPE.VIPSERVICETYPE_GANG_QUEST_BUY_TIMES);
	}

	/// <summary>
	/// Only jewel, money and gang devotion changes update the currency display; other attribute ids
	/// are ignored.
	/// </summary>
	void mySelfOnAtrDataChanged(uint attrId)
	{
		switch (attrId)
		{
		case (uint)PlayerPropOffset.JEWEL:
		case (uint)PlayerPropOffset.MONEY:
		case (uint)PlayerPropOffset.GANG_DEVOTION:
                RefreshCurrencyNum(); 
			break;
		}
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_GANG_QUEST;
	}
	
	protected override void OnReset()
	{
		base.OnReset();
        RefreshCurrencyNum();

		gbRedCanUpgrade.SetActive (GangBuildChariotForm.CheckCanUpgradeFor (GangLevelConfig.BUILD_TYPE.BUILD_QUEST));
		//帮派大厅详细信息
		gangBuildName.text = string.Format(DataManager.GetStringLangById((uint)FontType.GANGROOM_BUILD_POSTFIX),
		                                   Hero.MyHero.m_gang.m_gangBuild.buildlevel[(int)GangLevelConfig.BUILD_TYPE.BUILD_QUEST],
		                                   UnitDef.GANG_BUILD_NAME[(int)GangLevelConfig.BUILD_TYPE.BUILD_QUEST]);

		// Kept in a field because OnClickRefresh reads the refresh cost from it, so OnClickRefresh
		// relies on OnReset having run first.
		gangLevelConfig = Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig [(uint)GangLevelConfig.BUILD_TYPE.BUILD_QUEST];

		currHighLevel.text = string.Format(DataManager.GetStringLangById((uint)FontType.GANG_BUILD_QUEST_LEVEL) , Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig[(uint)GangLevelConfig.BUILD_TYPE.BUILD_QUEST].param[0]);
		// The first value shown is gangQuestCount minus the hero's finished count.
		currFinishNum.text = string.Format(DataManager.GetStringLangById((uint)FontType.GANG_BUILD_QUEST_FINISH_NEED), GangHandler.gangQuestCount - Hero.MyHero.gangQuestFinishedCount, Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig[(uint)GangLevelConfig.BUILD_TYPE.BUILD_QUEST].param[2]);
		currAddState.text = string.Format(DataManager.GetStringLangById((uint)FontType.GANG_BUILD_QUEST_ADD), Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig[(uint)GangLevelConfig.BUILD_TYPE.BUILD_QUEST].param[(int)GangLevelConfig.BUILD_QUEST_PARAM.BUILD_QUEST_ADD_EXT]);

		refreshNeedMoney.text = gangLevelConfig.param [(int)GangLevelConfig.BUILD_QUEST_PARAM.BUILD_QUEST_REFRESH_MONEY].ToString ();

		if (Hero.MyHero.gangQuestList == null)
			return;


		// Turns the bonus percentage into a multiplier, so a parameter of 20 gives 20 / 100 + 1 =
		// 1.2.
		float scale = (float)Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig [(uint)GangLevelConfig.BUILD_TYPE.BUILD_QUEST].param [(int)GangLevelConfig.BUILD_QUEST_PARAM.BUILD_QUEST_ADD_EXT] / 100 + 1;

		List<UIItemData> questList = new List<UIItemData> ();
		for (int i = 0; i<Hero.MyHero.gangQuestList.Count; i++) {	

			// A fresh copy for each quest keeps one quest's star multiplier from carrying into the
			// next.
			float triggerScale = scale;
			uint questId = Hero.MyHero.gangQuestList[i].questid;


			QuestPrototype data = DataManager.GetQuestPrototype (questId);
			// Quests with no prototype are left out of the grid.
			if (data != null) {
				GangQuestSlotData info = new GangQuestSlotData ();
				info.questId = questId;
				info.questStarLevel = Hero.MyHero.gangQuestList [i].star;
				info.questName = DataManager.GetQuestNamebyId (questId);
				info.questDesc = DataManager.GetQuestDescbyId (questId);
				QuestStar star = null;
				// With no star template the base multiplier is kept; otherwise a scale of 1.2 and
				// a star time of 150 give 1.2 * 1.5 = 1.8.
				if(QuestStar.mTemplateList.TryGetValue(info.questStarLevel , out star))
				{
					triggerScale *= ((float)star.time / 100);
				}

				// Follows next_quest_id to the end of the chain, stopping early at a missing link,
				// so rewards are taken from the last quest found.
				QuestPrototype temp = data;
				while (temp.next_quest_id != 0) {
					QuestPrototype next = null;
					if (!QuestPrototype.mTemplateList.TryGetValue(temp.next_quest_id , out next))
						break;
					temp = next;
				}

				info.rewardList = DataManager.GetQuestRewardItem (temp.Id , triggerScale);

				info.questState = Hero.MyHero.gangQuestList [i].state;

				questList.Add (info);
			}
		}

		gangQuestGrid.DataProvider = questList;
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Events are ignored while the form is inactive.
		if (!this.gameObject.activeSelf)
			return;

		if (args.Type == MPETypes.GANG_QUEST_LIST) {
			Dirty (true);
		}
	}

	void OnClickUpdate()
	{
		int npcId = DataManager.GetNpcGangBuildBySubType (1u, 0);
		Hero.MyHero.AutoWayToGangNpc (Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM,2u);
		//关闭到主界面
		MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
	}

	void OnClickRefresh()
	{
		// The cooldown check comes before the money check, so even a click that cannot be afforded
		// starts the one-second cooldown.
		if (!isRefresh) {
			return;
		}

		// When the main view is active the cooldown runs there, so it still finishes if this form
		// is hidden; Unity stops a coroutine when its host object is deactivated.
		if(MainView.Instance != null && MainView.Instance.gameObject.activeInHierarchy)
		{
			MainView.Instance.StartCoroutine(WaitOneSecond());
		}
		else
		{
			StartCoroutine(WaitOneSecond());
		}

		// Without enough diamonds, a message and a buy window for the needed amount are shown and
		// no request is sent.
		if (Hero.MyHero.GetMoney (MoneyType.Diamond)<gangLevelConfig.param [(int)GangLevelConfig.BUILD_QUEST_PARAM.BUILD_QUEST_REFRESH_MONEY]) {
			
			HintUILayer.Instance.PopMsgBox (DataManager.GetStringLangById ((uint)FontType.GETMONEY_NOT_ENOUGH), true);
			BuyForm buyForm = (BuyForm)MainUILayer.Instance.PushForm ("BuyWnd");
			buyForm.Show (MoneyType.Diamond, (int)Reason_IGC.GangBuild_QuestRefresh, gangLevelConfig.param [(int)GangLevelConfig.BUILD_QUEST_PARAM.BUILD_QUEST_REFRESH_MONEY]);
			return;
		}
		// Any quest with star level 4 or more and a state other than 2 triggers the confirmation
		// box; its OK button calls ClickRefresh, which sends the same request.
		for (int i = 0; i<gangQuestGrid.DataProvider.Count; i++) {
			GangQuestSlotData ii = gangQuestGrid.DataProvider [i] as GangQuestSlotData;
			if ( ii != null) {
				if(ii.questStarLevel >= 4 && ii.questState != 2)
				{
					MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById((uint)FontType.GANGQUEST_REFRESH_CONFIRM),DataManager.GetCommandName(CommandName.eOK),
					                                  new Response(ClickRefresh),DataManager.GetCommandName(CommandName.eCancel),null);
					return;
				}
			}
		}
		Hero.MyHero.GameServerSession.m_GangHandler.SendRefreshGangQuest();
	}

	IEnumerator WaitOneSecond()
	{
		isRefresh = false;
		yield return new WaitForSeconds(1);
		isRefresh = true;
	}

	public void ClickRefresh(MessageBox messageBox)
	{
		Hero.MyHero.GameServerSession.m_GangHandler.SendRefreshGangQuest();
	}

	public void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_GANG_QUEST);
	}

	void RefreshTime()
	{
		// Nothing is shown until lastTime is nonzero.
		if (GangHandler.lastTime != 0) {
			Int32 timeCount = 0; 
			timeCount = (Int32)(Hero.MyHero.GameServerTime - GangHandler.lastTime);
			// The countdown starts from 1800 + 30 seconds; after 100 seconds it is 1730, shown as
			// 00:28:50.
			Int32 totalTime = 1800 - timeCount + 30;

			Int32 hour = totalTime/3600;
			Int32 miniute = (totalTime - hour*3600)/60;
			Int32 second = totalTime - (miniute*60+hour*3600);
			// A negative elapsed time, meaning server time is behind lastTime, shows 00:00:00.
			if(timeCount >= 0)
			{
				refreshLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",hour,miniute,second);
			}
			else
			{
				refreshLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",0,0,0);
			}
		}
	}

}
