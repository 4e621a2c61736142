/*
 * Drives the gang boss panel. It lists every boss difficulty config in a grid. Selecting one
 * stores it in selectBossDiff, shows the gang's gold against that difficulty's cost and draws the
 * boss model. Changing the difficulty goes through OnClickChangeDiff, which checks role, the
 * current difficulty and timing before opening a confirm dialog; the confirm button sends the new
 * difficulty to the server. A reward viewer lists difficulties from GangBossReward, and its slots
 * call back through the static Instance into ResetRewards to fill the kill and rank reward grids.
 * Instance and the grid's select handler are both set in OnOpen and cleared in OnClose.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class GangBuildBossForm : TableForm
{
	private GameObject bossGo;

	public UITexture bossModel;

	public UIScrollView scoll;

	public UIItemGrid bossDiffGrid;

	public GameObject needMoneyObj;

	public UILabel needMoneyNum;

	private GangBossConfig selectBossDiff;

	public GameObject changeDiffObj;

	public UILabel changeDiffTitle;

	public UILabel changeDiffNeed;

	public UILabel changeDiffDesc;

	public GameObject rewardCheckObj;

	public UIItemGrid rewardCheckDiffGrid;

	public UIItemGrid rewardCheckBaseGrid;

	public UIItemGrid rewardCheckRankGrid;

	public Transform[] buttons;

	public GameObject infoObj;

	/// <summary>
	/// Set in OnOpen and reset to null in OnClose; reward difficulty slots check it for null before
	/// calling ResetRewards.
	/// </summary>
	public static GangBuildBossForm Instance
	{
		get
		{
			return GangBuildBossForm.mInstance;
		}
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		GangBuildBossForm.mInstance = this;
		// Paired with the removal in OnClose; without it, every reopen would add another handler
		// and OnSelect would run more than once per selection.
		this.bossDiffGrid._OnSelect += this.OnSelect;
		this.changeDiffObj.SetActive(false);
		this.rewardCheckObj.SetActive(false);
		this.RefreshCurrencyNum();
		// Fills the difficulty grid with all boss configs and scrolls it back to the start.
		this.RefreshInstanceData();
	}

	protected override void Awake()
	{
		base.Awake();
		DataManager.ChangeButton(this.buttons);
	}

	/// <summary>
	/// Replaces the preview with the model of the selected difficulty's boss; needs selectBossDiff
	/// to be set, which OnSelect does before calling.
	/// </summary>
	private void DrawBossModel()
	{
		if (this.bossGo != null)
		{
			// The old model is destroyed first, so switching difficulties never leaves two models
			// under the texture.
			UnityEngine.Object.DestroyImmediate(this.bossGo);
			this.bossGo = null;
		}
		// The texture stays hidden until LoadFinished runs, and stays hidden if no model path is
		// found for the boss.
		this.bossModel.gameObject.SetActive(false);
		string modelPath = null;
		CreaturePrototype creaturePrototype;
		if (CreaturePrototype.mTemplateDir.TryGetValue(this.selectBossDiff.bossId, out creaturePrototype))
		{
			modelPath = DataManager.GetAssetPathById(creaturePrototype.ModelID);
		}
		if (string.IsNullOrEmpty(modelPath))
		{
			return;
		}
		this.bossGo = FormManager.DrawModel(this, this.bossModel, modelPath, new LoadFinishedProcessor.LoadFinishedCallback(this.LoadFinished), -1);
		if (this.bossGo != null)
		{
			NGUITools.SetLayer(this.bossGo, LayerMask.NameToLayer("EffectLayer"));
			if (this.bossModel.gameObject.GetComponent<PanelWithMouse>() == null)
			{
				this.bossModel.gameObject.AddComponent<PanelWithMouse>();
			}
			// Mouse input on the texture drives the model's first child.
			this.bossModel.gameObject.GetComponent<PanelWithMouse>().target = this.bossGo.gameObject.transform.GetChild(0);
			Animation[] animations = this.bossGo.GetComponentsInChildren<Animation>();
			// Only the first animation that has an idle clip is played; the method returns right
			// after starting it.
			for (int i = 0; i < animations.Length; i++)
			{
				if (animations[i].GetClip("idle") != null)
				{
					animations[i].Play("idle", PlayMode.StopAll);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Load callback: moves the loaded object to the effect layer and only now makes the texture
	/// visible.
	/// </summary>
	private void LoadFinished(UnityEngine.Object obj, LoadFinishedProcessor _params)
	{
		GameObject loadedObject = (GameObject)obj;
		NGUITools.SetLayer(loadedObject, LayerMask.NameToLayer("EffectLayer"));
		this.bossModel.gameObject.SetActive(true);
	}

	public override FormType GetFormType()
	{
		return FormType.FORM_TYPE_GANG_INSTANCE;
	}

	protected override void OnReset()
	{
		base.OnReset();
	}

	protected override void OnMPEventHandler(MPEventArgs args)
	{
		// Gang info changes rebuild the list only while the form is active.
		if (base.gameObject.activeSelf && args.Type == MPETypes.GANG_INFO_UPDATE)
		{
			this.RefreshInstanceData();
		}
	}

	private void OnSelect(UIItemSlot select)
	{
		AudioController.Play("ui_45");
		// A null slot clears the selection and leaves the labels and model as they were.
		if (select == null)
		{
			this.selectBossDiff = null;
			return;
		}
		this.selectBossDiff = select.GetItemData<GangBossConfig>();
		// Shows gang gold against the cost; for example, 1200 gold with a 5000 cost gives
		// "1200/5000".
		this.needMoneyNum.text = string.Format("{0}/{1}", Hero.MyHero.m_gang.m_gangInfo.gold, this.selectBossDiff.needMoney);
		this.DrawBossModel();
	}

	protected override void OnClose()
	{
		base.OnClose();
		if (this.bossGo != null)
		{
			UnityEngine.Object.DestroyImmediate(this.bossGo);
			this.bossGo = null;
		}
		// Cleared so reward slots stop calling into a closed form.
		GangBuildBossForm.mInstance = null;
		this.bossDiffGrid._OnSelect -= this.OnSelect;
	}

	private void RefreshInstanceData()
	{
		List<UIItemData> list = new List<UIItemData>();
		// Each GangBossConfig entry becomes one slot, in the dictionary's enumeration order.
		foreach (KeyValuePair<uint, GangBossConfig> current in GangBossConfig.mTemplateList)
		{
			list.Add(current.Value);
		}
		this.bossDiffGrid.DataProvider = list;
		this.bossDiffGrid.SelectAutoItemSlot();
		this.scoll.ResetPosition();
	}

	/// <summary>
	/// Shows the cost of the gang's current difficulty; a bossDiff of 0 hides the panel, and a
	/// difficulty missing from the configs leaves the label unchanged.
	/// </summary>
	private void RefreshNeeds()
	{
		if (Hero.MyHero.m_gang.m_gangInfo.bossDiff == 0u)
		{
			this.needMoneyObj.SetActive(false);
			return;
		}
		this.needMoneyObj.SetActive(true);
		GangBossConfig gangBossConfig;
		if (GangBossConfig.mTemplateList.TryGetValue(Hero.MyHero.m_gang.m_gangInfo.bossDiff, out gangBossConfig))
		{
			this.needMoneyNum.text = string.Format("{0}/{1}", Hero.MyHero.m_gang.m_gangInfo.gold, gangBossConfig.needMoney);
		}
	}

	private void OnClickUpdate()
	{
		// A result of 0 means no matching building NPC, so nothing happens.
		int npcId = DataManager.GetNpcGangBuildBySubType(1u, 0);
		if (npcId == 0)
		{
			return;
		}
		// Walks the hero to that NPC in the hero's own gang, then closes every form above the main
		// view.
		Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, 3u);
		MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
	}

	/// <summary>
	/// True only when the daily guide has a matching entry, that entry's module config exists, and
	/// the server time falls in the five minutes before the module starts.
	/// </summary>
	private bool isOpenBoss()
	{
		GameGuiderData dailyQuestListByAwardType = this.GetDailyQuestListByAwardType(GG_EverydayMustDo.AwardType.GIVE_ALL);
		if (dailyQuestListByAwardType != null)
		{
			Struct_ModuleConfig struct_ModuleConfig = null;
			Struct_ModuleConfig.mTemplateList.TryGetValue((int)dailyQuestListByAwardType.configId, out struct_ModuleConfig);
			if (struct_ModuleConfig != null)
			{
				return this.GetShowDiffTime(struct_ModuleConfig);
			}
		}
		return false;
	}

	public bool GetShowDiffTime(Struct_ModuleConfig struct_ModuleConfig)
	{
		// startOpenTime[0] packs hour and minute as hour.minute; for example, 20.30 gives hour 20
		// and minute RoundToInt(2030) % 100 = 30.
		DateTime dateTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
		int startHour = (int)struct_ModuleConfig.startOpenTime[0];
		int startMinute = Mathf.RoundToInt(struct_ModuleConfig.startOpenTime[0] * 100f) % 100;
		DateTime startTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, startHour, startMinute, 0);
		TimeSpan sinceStart = dateTime - startTime;
		// True when the start is 0 to 300 seconds away; for example, 20:27 against a 20:30 start
		// gives -180 s (true), while 20:31 gives +60 s (false).
		return sinceStart.TotalSeconds <= 0.0 && sinceStart.TotalSeconds >= -300.0;
	}

	/// <summary>
	/// Returns the first entry in m_gg_data[0] that passes the award filter and has ggtype 36, or
	/// null when none does.
	/// </summary>
	public GameGuiderData GetDailyQuestListByAwardType(GG_EverydayMustDo.AwardType awardType)
	{
		List<GameGuiderData> list = new List<GameGuiderData>();
		for (int i = 0; i < Hero.MyHero.m_gg_data[0].Count; i++)
		{
			GameGuiderData gameGuiderData = Hero.MyHero.m_gg_data[0][i];
			// GIVE_ALL skips the filter and keeps every entry.
			if (awardType == GG_EverydayMustDo.AwardType.GIVE_ALL)
			{
				list.Add(gameGuiderData);
			}
			else
			{
				// Other types keep an entry when any '|'-separated number in awardtype shares a
				// bit with the flag; for example, "2|4" against flag 4 matches on its second part.
				string[] awardFlags = gameGuiderData.awardtype.Split(new char[]{ '|' });
				for (int j = 0; j < awardFlags.Length; j++)
				{
					if ((uint.Parse(awardFlags[j]) & (uint)awardType) != 0u)
					{
						list.Add(gameGuiderData);
						break;
					}
				}
			}
		}
		GameGuiderData result = null;
		for (int k = 0; k < list.Count; k++)
		{
			if (list[k].ggtype == 36u)
			{
				result = list[k];
				break;
			}
		}
		return result;
	}

	private void OnClickChangeDiff()
	{
		if (this.selectBossDiff == null)
		{
			return;
		}
		// Only gang masters and sub-masters may change the difficulty; everyone else gets a
		// message.
		if (Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_MASTER && Hero.MyHero.m_gang.GetMySelfTitle() != GANG_TITLE_TYPE.TT_SUBMASTER)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98324052u), true);
			return;
		}
		// Picking the difficulty already in use does nothing.
		if (this.selectBossDiff.diff == Hero.MyHero.m_gang.m_gangInfo.bossDiff)
		{
			return;
		}
		if (SubMenu.isOpenGangMatch)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98324053u), true);
			return;
		}
		// Changes are refused in the five minutes before the boss opens, with the same message as
		// during a gang match.
		if (this.isOpenBoss())
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98324053u), true);
			return;
		}
		this.changeDiffObj.SetActive(true);
		this.changeDiffTitle.text = string.Format(DataManager.GetStringLangById(520000561u), DataManager.GetCreatureName(this.selectBossDiff.bossId));
		this.changeDiffNeed.text = string.Format("{0}/{1}", Hero.MyHero.m_gang.m_gangInfo.gold, this.selectBossDiff.needMoney);
		// The description depends on whether the gang's gold covers the cost.
		this.changeDiffDesc.text = ((Hero.MyHero.m_gang.m_gangInfo.gold >= this.selectBossDiff.needMoney) ? DataManager.GetStringLangById(98324032u) : DataManager.GetStringLangById(98324026u));
	}

	private void OnClickWenhao()
	{
		FAQForm fAQForm = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
		fAQForm.ShowDATA(FAQTYPE.GangBoss);
	}

	private void OnClickWenhaoCacel()
	{
		if (this.infoObj != null)
		{
			this.infoObj.SetActive(false);
		}
	}

	private void OnClickConfirmChange()
	{
		// The dialog closes first, so it also closes when the checks below stop the request.
		this.OnClickCancelChange();
		if (this.selectBossDiff == null)
		{
			return;
		}
		// The gang match is checked again because it may have started while the dialog was open.
		if (SubMenu.isOpenGangMatch)
		{
			return;
		}
		Hero.MyHero.GameServerSession.m_GangHandler.SendChangeGangBossDiff(this.selectBossDiff.diff);
	}

	private void OnClickCancelChange()
	{
		this.changeDiffObj.SetActive(false);
	}

	private void OnClickCheckReward()
	{
		// Opens the reward viewer with one slot per GangBossReward entry; clicking a slot calls
		// ResetRewards for that difficulty.
		this.rewardCheckObj.SetActive(true);
		List<UIItemData> list = new List<UIItemData>();
		foreach (KeyValuePair<uint, GangBossReward> current in GangBossReward.mTemplateList)
		{
			list.Add(current.Value);
		}
		this.rewardCheckDiffGrid.DataProvider = list;
		this.rewardCheckDiffGrid.SelectAutoItemSlot();
	}

	private void OnClickCloseCheckReward()
	{
		this.rewardCheckObj.SetActive(false);
	}

	/// <summary>
	/// Fills the viewer's base grid with the kill reward and its rank grid with labelled rank
	/// tiers; an unknown diffId leaves both grids unchanged.
	/// </summary>
	public void ResetRewards(uint diffId)
	{
		GangBossReward gangBossReward;
		if (GangBossReward.mTemplateList.TryGetValue(diffId, out gangBossReward))
		{
			List<UIItemData> killRewards = new List<UIItemData>();
			UIGameItemData killReward = Item.CreateGameItemData(gangBossReward.killReward, 1u);
			if (killReward != null)
			{
				killRewards.Add(killReward);
			}
			this.rewardCheckBaseGrid.DataProvider = killRewards;
			List<UIItemData> rankRewards = new List<UIItemData>();
			int rankRewardType = 0;
			// rankReward must parse as an integer naming the ArenaReward type; otherwise the rank
			// grid receives an empty list.
			if (int.TryParse(gangBossReward.rankReward, out rankRewardType))
			{
				for (int i = 0; i < ArenaReward.mTemplateList.Count; i++)
				{
					if ((long)ArenaReward.mTemplateList[i].type == (long)rankRewardType)
					{
						rankRewards.Add(ArenaReward.mTemplateList[i]);
					}
				}
				// Sorting by needScore ascending lets each tier's label start just after the tier
				// before it.
				rankRewards.Sort(new Comparison<UIItemData>(this.ArenaSmashSort));
				// The first tier is labelled with its score alone.
				if (rankRewards.Count > 0)
				{
					((ArenaReward)rankRewards[0]).needScoreStr = ((ArenaReward)rankRewards[0]).needScore.ToString();
				}
				for (int j = 1; j < rankRewards.Count; j++)
				{
					ArenaReward prevReward = rankRewards[j - 1] as ArenaReward;
					ArenaReward reward = rankRewards[j] as ArenaReward;
					// Labels become ranges: needScores 1, 3, 10 give "1", "2-3", "4-10", while a
					// step of 1, such as 3 then 4, gives just "4".
					if (reward.needScore - prevReward.needScore > 1u)
					{
						reward.needScoreStr = prevReward.needScore + 1u + "-" + reward.needScore;
					}
					else
					{
						reward.needScoreStr = reward.needScore.ToString();
					}
				}
			}
			this.rewardCheckRankGrid.DataProvider = rankRewards;
		}
	}

	/// <summary>
	/// Orders by needScore ascending; it never returns 0, so equal scores report -1.
	/// </summary>
	private int ArenaSmashSort(UIItemData smash1_1, UIItemData smash2_1)
	{
		ArenaReward arenaReward = smash1_1 as ArenaReward;
		ArenaReward arenaReward2 = smash2_1 as ArenaReward;
		if (arenaReward.needScore <= arenaReward2.needScore)
		{
			return -1;
		}
		return 1;
	}

	private void OnClickClose()
	{
		Form.SafeClose(FormType.FORM_TYPE_GANG_INSTANCE);
	}

	private void OnClickMoneyDes1()
	{
		// Opens the currency tip for gang gold.
		GameTipMoney gameTipMoney = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
		gameTipMoney.SetMoney(CurrencyType.eGangGold);
	}

	private static GangBuildBossForm mInstance = null;
}
