/*
 * Builds the arena screen and the list rows it fills: ranking rows, reward-tier rows,
 * fight-history rows, and a separate animated combat-power popup. FightAreaView refreshes itself
 * from MPEvent messages (history, menu data, rank) and polls the activity window once a second
 * through ShowTime. ShowTime sets m_isStart, which OnClickJoinFight needs before it sends a join
 * request. A history row's generated text is stored in MineInfoData.str, and OnClickShare later
 * copies that text into the chat input. FightValue counts the change up digit by digit through
 * sprite-based item grids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine; 
#region 竞技场
/// <summary>
/// 竞技场悬赏条目
/// </summary>
public class FightAreaRewardDetailSlot : UIItemSlot
{
    public UILabel name;
    public UIItemGrid rewardGrid;
    protected override void OnReset()
    {
        base.OnReset();
        // The row data is an AttrRandPair built by RefreshRewardDetail. Its id is the template id,
        // read here as a 1-based position in ArenaReward.mTemplateList (id 3 reads index 2). This
        // works only while template ids match list order.
        var t = GetItemData<AttrRandPair>();
        if (t != null)
        {
            ArenaReward template = ArenaReward.mTemplateList[(int)t.id - 1];
            name.text = string.Format(DataManager.GetStringLangById(510000801),template.needScore);
            //item
            List<UIItemData> rewardData = new List<UIItemData>(); 
            // itemid and itemcount are parallel arrays: entry i pairs item itemid[i] with amount
            // itemcount[i]. Entries where CreateGameItemData returns null are skipped, so the grid
            // can hold fewer cells than the array length.
            for (int i = 0; i < template.itemid.Length; i++)
            {
                UIGameItemData data = Item.CreateGameItemData(template.itemid[i], template.itemcount[i]);
                if(data!=null)
                    rewardData.Add(data);
            }
            // Currency is added as one extra cell after the items. It appears only when the amount
            // is positive.
            if (template.money > 0)
            {
                UIGameItemData data = new UIGameItemData(); 
                data.currencyType = (CurrencyType)(int)template.moneytype;
                data.number = template.money; 
                rewardData.Add(data);
            }
            rewardGrid.DataProvider = rewardData;
        }
    } 
}

/// <summary>
/// 竞技场排行榜
/// </summary>
public class FightAreaSlot : UIItemSlot
{
    public UILabel num;
    public UISprite icon;
    public UILabel name;
    public UILabel level;
    public UILabel winNum;
    public UILabel score;
    private FightPlayerData playerDa;

    protected override void OnReset()
    {
        base.OnReset();
        playerDa = GetItemData<FightPlayerData>();
        if (playerDa != null)
        {
            num.text = playerDa.playerNumber.ToString();
            IconSet.Instance.SetPlayerHeadIconClass(this.icon, (PlayerClass)(int)playerDa.playerClass);
            name.text = playerDa.playerName;
            level.text = playerDa.playerLevel.ToString();
            // winNum and score are checked for null so this slot class can serve prefabs that
            // leave those labels unassigned.
            if (winNum != null)
            {
                winNum.text = string.Format(DataManager.GetStringLangById(510000802),playerDa.maxContinum);
            }
            if (score != null)
            {
                score.text = string.Format(DataManager.GetStringLangById(510000514), playerDa.score);
            }
        }
    }
}

/// <summary>
/// One fight-history entry. str starts empty; FightDetailMine.OnReset fills it with the displayed
/// sentence, and OnClickShare reads it.
/// </summary>
public class MineInfoData : UIItemData
{
	public string str;
	public FightPlayerData winerData = new FightPlayerData ();
	public FightPlayerData losterData = new FightPlayerData ();
	
}

public class FightPlayerData : UIItemData
{
	public uint playerId;
	public uint playerNumber;
	public uint playerLevel;
	public uint playerClass;
	public string playerName;
	public uint maxContinum;
	public uint winNum;
	public uint loseNum;
	public uint score;
}
public class FightAreaView : TableForm
{
    public UILabel myScoreTitle;
    public UILabel rankingTitle;
    public GameObject btnRewardDes;
    public GameObject btnRecord;
    public GameObject btnStart;
    public UIItemGrid fightPlayerGrid; 
    public UISprite icon;
    public UILabel name;
    public UILabel level;
    public UILabel score;
    public UILabel getEnemyLevel;
    public UILabel maxWinNum;
    public UILabel winNum; 
    public UILabel rank;
    public UILabel cooldown; 

    public GameObject historyTip;
    public GameObject noHistoryObj;
    public UIItemGrid historyInfoGrid;
    public UISprite btnHistorySpr;
    private MineInfoData _myShareInfo;

    public GameObject rewardDetailObj;
    public UIItemGrid rewardDetailGrid;
    public UISprite btnSpr;
    /// <summary>
    /// endTime1 is set in OnOpen to today's closing hour of module 14. endTime2 is not assigned
    /// anywhere in this class.
    /// </summary>
    private uint endTime1;
    private uint endTime2;
    Struct_ModuleConfig active1;
    /// <summary>
    /// True while the arena activity window is open, as last seen by ShowRemain. OnClickJoinFight
    /// refuses to join while it is false.
    /// </summary>
    bool m_isStart;
    protected override void Awake()
    {
        base.Awake();
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FIGHT_AREA;
    }
    public override bool ReOpen()
    {
        return true;
    }
    #region SendMessages

    /// <summary>
    /// 监听自己属性改变
    /// </summary>
    private void mySelfAttrChanged(uint attrId)
    {
        // Changes arriving while the window is hidden are ignored. Only attribute ids 16 to 19
        // lead to a currency refresh.
        if (!gameObject.activeInHierarchy) return;
        if (attrId == 16 || attrId == 17 || attrId == 18 || attrId == 19)
        {
            RefreshCurrencyNum();
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // This subscription, the repeating ShowTime and the grid selection handler are all removed
        // in OnClose. Opening without closing would register them twice.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfAttrChanged;
        RefreshCurrencyNum();
        SetBtns();
        historyInfoGrid._OnSelect += OnSelectChange;
        // The rank label starts with the placeholder text that RefreshFightRank also uses for
        // players outside the top 50. It keeps that text until the player's own entry is found.
        rank.text = DataManager.GetStringLangById(98335183);
        NGUITools.SetActive(historyTip, false);
        NGUITools.SetActive(rewardDetailObj, false);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerOpenForm(GetFormType());
        System.DateTime dateTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
        // Module config 14 gives the closing hour in endCloseTime[0]. It is combined with today's
        // server date (minutes and seconds zero) and turned into a Unix timestamp.
        if (Struct_ModuleConfig.mTemplateList.TryGetValue(14, out active1))
        { 
            System.DateTime endTimeDate = new System.DateTime(
             dateTime.Year, dateTime.Month, dateTime.Day, (int)active1.endCloseTime[0], 0, 0);
            this.endTime1 = UnityHelper.DateTimeToUnixTimestamp(endTimeDate); 
        }
    }
    /// <summary>
    /// With false, the reward and start buttons are hidden and the countdown is cleared. With the
    /// default true, the buttons are shown, m_isStart is reset and ShowTime runs at once, then
    /// every second.
    /// </summary>
    public void SetBtns(bool isInit = true)
    {
        if (!isInit)
        {
            btnRewardDes.SetActive(false);
            btnStart.SetActive(false);
            cooldown.text = string.Empty;
        }
        else
        {
            btnRewardDes.SetActive(true);
            btnStart.SetActive(true);
            m_isStart = false;
            // InvokeRepeating finds the method by its string name, so renaming ShowTime silently
            // stops the countdown.
            InvokeRepeating("ShowTime", 0, 1);
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshMineFightData();  
        RefreshFightRank(); 
    }

    protected override void OnClose()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfAttrChanged;
        // Stops the once-a-second ShowTime started by SetBtns.
        CancelInvoke("ShowTime");
        historyInfoGrid._OnSelect -= OnSelectChange;
        base.OnClose();
    }

    private void OnSelectChange(UIItemSlot select)
    {
        if (select == null)
            return;

        // Choosing a history row makes it the share source and switches the share button to its
        // active sprite. OpenMineFightInfo clears the choice again.
        _myShareInfo = select.GetItemData<MineInfoData>();
        btnHistorySpr.spriteName = "AnNiu_1";
    }

    void OpenMineFightInfo()
    {
        // Reopening the history resets the share selection, so OnClickShare does nothing until a
        // row is picked.
        _myShareInfo = null;
        btnHistorySpr.spriteName = "AnNiu_2";
        NGUITools.SetActive(historyTip,true);
        if (Hero.MyHero.GameServerSession.m_ArenaHandler.mineFightInfoList.Count > 0)
        {
            noHistoryObj.SetActive(false);
            historyInfoGrid.DataProvider = Hero.MyHero.GameServerSession.m_ArenaHandler.mineFightInfoList;
        }
        else
        {
            noHistoryObj.SetActive(true);
            historyInfoGrid.DataProvider = null;
        }
    }

    void OnClickCloseRecord()
    {
        NGUITools.SetActive(historyTip,false);
    }

    void RefreshMineFightData()
    {
        uint myScore = Hero.MyHero.m_Arena.score;
        // Level bands 18–45, 46–70, 71–100 and 101–140 each get their own description of opponent
        // level. Levels outside every band show an empty label.
        if (Hero.MyHero.Level >= 18 && Hero.MyHero.Level <= 45)
        {
            getEnemyLevel.text = DataManager.GetStringLangById(510000804);
        }
        else if (Hero.MyHero.Level >= 46 && Hero.MyHero.Level <= 70)
        {
            getEnemyLevel.text = DataManager.GetStringLangById(510000805);
        }
        else if (Hero.MyHero.Level >= 71 && Hero.MyHero.Level <= 100)
        {
            getEnemyLevel.text = DataManager.GetStringLangById(510000806);
        }
        else if (Hero.MyHero.Level >= 101 && Hero.MyHero.Level <= 140)
        {
            getEnemyLevel.text = DataManager.GetStringLangById(510000807);
        }
        else
        {
            getEnemyLevel.text = string.Empty;
        }
        maxWinNum.text = Hero.MyHero.m_Arena.maxcontinum.ToString();
        winNum.text = Hero.MyHero.m_Arena.contiwinnum.ToString();
    }

    void RefreshFightRank()
    {
        List<UIItemData> fightRank = new List<UIItemData>();
        FightPlayerData itemData = new FightPlayerData();
        // The grid shows only the first 20 entries, but the loop scans the whole list to find the
        // player's own entry. Every entry is cast to FightPlayerData, so the list must hold only
        // that type.
        for (int i = 0; i < Hero.MyHero.GameServerSession.m_ArenaHandler.fightPlayers.Count; i++)
        {
            if (i < 20)
            {
                fightRank.Add(Hero.MyHero.GameServerSession.m_ArenaHandler.fightPlayers[i]);
            }
            itemData = (FightPlayerData)Hero.MyHero.GameServerSession.m_ArenaHandler.fightPlayers[i];
            if (itemData.playerId == Hero.MyHero.selectGUID)
            {
                // A position of 50 or better shows the number; anything worse shows the
                // placeholder text. If the player is not in the list, the label keeps its previous
                // text.
                if (itemData.playerNumber <= 50)
                {
                    rank.text = itemData.playerNumber.ToString();
                }
                else
                {
                    rank.text = DataManager.GetStringLangById(98335183);
                }
            }
        }
        fightPlayerGrid.DataProvider = fightRank;
        IconSet.Instance.SetPlayerHeadIconClass(this.icon, Hero.MyHero.Class);
        name.text = Hero.MyHero.Name;
        level.text = Hero.MyHero.Level.ToString();
        score.text = Hero.MyHero.m_Arena.score.ToString();
    }
    public void RefreshArenaScore()
    {
        score.text = Hero.MyHero.m_Arena.score.ToString();
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events for a hidden window are dropped. The checks below are separate ifs, so each event
        // type is tested on its own.
        if (!this.gameObject.activeSelf) return;
        //请求打开战斗信息
        if (args.Type == MPETypes.ARENA_OPEN_HISTORY)
        {
            OpenMineFightInfo();
        }
        //刷新数据
        if (args.Type == MPETypes.ARENA_OPEN_MENU)
        {
            RefreshMineFightData();
        }
        //刷新排名排行
        if (args.Type == MPETypes.ARENA_REFRESH_RANK)
        {
            RefreshFightRank();
        }

    }
    #endregion

    #region BtnFunction
    //打开对战消息窗口
    private void OnClickOpenMineFightInfo()
    {
        Hero.MyHero.GameServerSession.m_ArenaHandler.SendOpenArenaHistory();
    }

    //进入战斗
    private void OnClickJoinFight()
    {
        //检测条件
        if (!UnityHelper.CheckCanEnter(14, true))
        {
            return;
        }
        if (Hero.MyHero.GetU32Value(24) != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001469), true);
            return;
        }
        if(!m_isStart)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000808), true);
            return;
        }
        //组队
        if (Hero.MyHero.m_Team != null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100678), true);
            return;
        }
        // A join request goes out only when arenaType equals eArenaCount, and only after the
        // player confirms the dialog. Any other arena state falls through without feedback.
        if (Hero.MyHero.m_Arena.arenaType == ArenaType.eArenaCount)
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(510000809), DataManager.GetCommandName(CommandName.eOK), delegate(MessageBox box)
            {
                Hero.MyHero.GameServerSession.m_ArenaHandler.SendJoinArena(0, ArenaType.eArenaTypeBegin, false);
            }, DataManager.GetCommandName(CommandName.eCancel));
        }
        
    }
    private void RefreshRewardDetail()
    {
        List<UIItemData> fightRank = new List<UIItemData>();
        for (int i = 0; i < ArenaReward.mTemplateList.Count; i++)
        {
            // Only templates with type 1 become reward rows. Each row carries just the template
            // id, and FightAreaRewardDetailSlot looks the template up again.
            if (ArenaReward.mTemplateList[i].type == 1)
            {
                AttrRandPair _item = new AttrRandPair();
                _item.id = ArenaReward.mTemplateList[i].id;
                fightRank.Add(_item);
            }
        }
        rewardDetailGrid.DataProvider = fightRank;
    }
    private void OnClickRewardDetail()
    {
        NGUITools.SetActive(rewardDetailObj, true);
        RefreshRewardDetail();
    }
    private void OnClickCloseReward()
    {
        NGUITools.SetActive(rewardDetailObj, false);
    }

    private void OnClickClose()
    {
        // The server is told the form closed before the local close, mirroring SendPlayerOpenForm
        // in OnOpen.
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerCloseForm(GetFormType());
        Form.SafeClose(FormType.FORM_TYPE_FIGHT_AREA);
    }
    #endregion
    //分享按钮
    private void OnClickShare()
    {
        if (_myShareInfo != null && !string.IsNullOrEmpty(_myShareInfo.str))
        {
            ChatForm form = ZalleVik.MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHAT) as ChatForm;
            // Colour and markup symbols are stripped from the stored history sentence. A localized
            // placeholder text is replaced with the hero's name, and a localized suffix is
            // appended.
            form.m_input_chat.value = NGUIText.StripSymbols(_myShareInfo.str).Replace(
                DataManager.GetStringLangById(510000812), Hero.MyHero.Name)
                + DataManager.GetStringLangById(510000813);
        }
    }

    private void ShowTime()
    {
        // Invoked by name from SetBtns; 14 is the same module id used in OnOpen and
        // OnClickJoinFight.
        ShowRemain(14);   
    }
	void ShowRemain(int id)
	{
		float beginTimeFloat = UnityHelper.GetModuleConfigBeginTimeFloat((Struct_ModuleConfig.EModule)id);
		
		// A negative value means the activity is running. Its magnitude is the time left, so -125
		// passes 125 to floatRemainTimeString.
		if (beginTimeFloat < 0)
		{
			cooldown.text = string.Format(DataManager.GetStringLangById(510000814),
			                              (UnityHelper.floatRemainTimeString(-1 * beginTimeFloat,false)));
            m_isStart = true;
            btnSpr.spriteName = "AnNiu_1";
            myScoreTitle.text = DataManager.GetStringLangById(510000815);
            rankingTitle.text = DataManager.GetStringLangById(510000816);
		}
		else
		{
            // Before the window opens, the countdown shows the time until the start.
            if (!m_isStart)
            {
                cooldown.text = string.Format(DataManager.GetStringLangById(510000817),
                              (UnityHelper.floatRemainTimeString(beginTimeFloat)));

            }
            else
            {
                // If the window was open on the last tick and has now ended, the end text is shown
                // and the arena queue is left when arenaType is 0. m_isStart is cleared and the
                // timer stops, so the label stays fixed after this.
                cooldown.text = DataManager.GetStringLangById(510000818);
                if ((int)Hero.MyHero.m_Arena.arenaType == 0)
                {
                    Hero.MyHero.GameServerSession.m_ArenaHandler.SendQuitArenaQueue(Hero.MyHero.m_Arena.arenaType);
                    
                }
                m_isStart = false;
                CancelInvoke("ShowTime");
            }
            btnSpr.spriteName = "AnNiu_2";
            myScoreTitle.text = DataManager.GetStringLangById(510000819);
            rankingTitle.text = DataManager.GetStringLangById(510000820);
		}
	}
}
#endregion
public class FightDetailMine : UIItemSlot 
{
	public UILabel info; 
	MineInfoData mineInfo;
	protected override void OnReset ()
	{
		base.OnReset ();
		
		mineInfo = GetItemData<MineInfoData>();
		if(mineInfo!=null)
		{
			string str;
			// The sentence is written from the hero's side. When the hero won, it names the loser
			// and uses the winner's streak. Otherwise it names the winner and uses the loser's
			// streak. A streak of 1 or less uses the shorter text without a count.
			if(mineInfo.winerData.playerId == (uint)Hero.MyHero.Guid)
			{
				if(mineInfo.winerData.maxContinum>1)
				{
					str = string.Format(DataManager.GetStringLangById(510000821),
					                    mineInfo.losterData.playerName,
					                    mineInfo.winerData.maxContinum);
				}
				else
				{
					str = string.Format(DataManager.GetStringLangById(510000822),
					                    mineInfo.losterData.playerName);
				}
			}
			else
			{
				if(mineInfo.losterData.maxContinum>1)
				{
					str = string.Format(DataManager.GetStringLangById(510000823),
					                    mineInfo.winerData.playerName,
					                    mineInfo.losterData.maxContinum);
				}
				else
				{
					str = string.Format(DataManager.GetStringLangById(510000824),
					                    mineInfo.winerData.playerName);
				}
			}
			// Kept on the data so OnClickShare can reuse the exact displayed sentence.
			mineInfo.str = str;
			info.text=str;
		}
	}
}
public class FightNegValueItemSlot : UIItemSlot
{
    public UISprite icon;
    protected override void OnReset()
    {
        // An nIndex of -1 returns before base.OnReset, so that slot is left untouched.
        if (nIndex == -1) return;
        base.OnReset();
        NumData data = GetItemData<NumData>();
        // Each cell shows one digit as a sprite: digit 7 gives "zhanli_neg_7". A data.num outside
        // 0–9 names a sprite that may not exist.
        icon.spriteName = "zhanli_neg_" + data.num;
        icon.MakePixelPerfect();
    }
}
public class FightPosValueItemSlot : UIItemSlot
{
    public UISprite icon;
    protected override void OnReset()
    {
        if (nIndex == -1) return;
        base.OnReset();
        NumData data = GetItemData<NumData>();
        // Same as the negative slot with the positive sprite set: digit 3 gives "zhanli_3".
        icon.spriteName = "zhanli_" + data.num;
        icon.MakePixelPerfect();
    }
}
public class FightValue : Form
{
    public UISprite m_Arrow;
    public UISprite m_FightName;
    public UISprite m_Sign;
    public UIItemGrid m_PosNums;
    public UIItemGrid m_NegNums;
    private UIPanel m_basePanel;
    /// <summary>
    /// One shared list is cleared and refilled on every animation step, then assigned to the active
    /// grid again.
    /// </summary>
    List<UIItemData> m_value = new List<UIItemData>();
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FIGHT_VALUE;
    }

    IEnumerator ShowFightEffect(bool isAdd,int value)
    {
        string iOldStr;
        if (isAdd)
        {
            iOldStr = value.ToString();
        }
        else
        {
            iOldStr = Mathf.Abs(value).ToString();
        }
        int maxNum = Mathf.Abs(value);
        // Counts up to the absolute value over at most 31 steps, starting 30 below it. For 125 it
        // shows 95, 96 … 125; for 12 it shows 0 … 12.
        for (int j = (maxNum > 30 ? maxNum - 30 : 0); j <= maxNum; j++)
        {
            string jStr = j.ToString();
            int[] cOld = new int[jStr.Length];
            m_value.Clear();
            // Splits the current count into decimal digits, one NumData per character: 105 gives
            // 1, 0, 5.
            for (int i = 0; i < cOld.Length; i++)
            {
                NumData data = new NumData();
                int.TryParse(jStr.Substring(i, 1), out data.num);
                m_value.Add(data);
            }
            
            if (isAdd)
            {
                m_PosNums.DataProvider = m_value;
            }
            else
            {
                m_NegNums.DataProvider = m_value;
            }
            // On the final number, CloseForm is scheduled. The loop still waits one more step
            // before ending.
            if (j == maxNum)
                StartCoroutine(CloseForm());
            // Each step waits 1/maxNum seconds, so larger changes count faster: 125 waits 0.008 s
            // a step.
            yield return new WaitForSeconds(1.0f / maxNum);
        }
    }

    IEnumerator CloseForm()
    {
        yield return new WaitForSeconds(1.5f);
        // Hides the popup by moving it to the inactive layer rather than deactivating or
        // destroying it.
        this.gameObject.layer = FormManager.Instance.unActiveLayerMask;
    }
    public void ShowFight(int value,int pos)
    {
        // A UIPanel is fetched once, added if missing, and cached. It is then reset to full
        // opacity at depth 1000 on every call.
        if (m_basePanel == null)
        {
            m_basePanel = gameObject.GetComponent<UIPanel>();
            if (m_basePanel == null)
                m_basePanel = gameObject.AddComponent<UIPanel>();
        }
        m_basePanel.alpha = 1.0f;
        m_basePanel.depth = 1000;

        // Stopping all coroutines cancels a running count and a pending CloseForm, so a new value
        // replaces the old animation.
        StopAllCoroutines();
        // Only positive values use the increase sprites. Zero and negatives take the decrease
        // branch, which counts the absolute value.
        if (value > 0)
        {
            NGUITools.SetActive(m_PosNums.gameObject, true);
            NGUITools.SetActive(m_NegNums.gameObject, false);
            StartCoroutine(ShowFightEffect(true, value));
            m_Arrow.spriteName = "jiantou";
            m_FightName.spriteName = "zhandouli";
            m_Sign.spriteName = "zhanli_add";
            m_Arrow.MakePixelPerfect();
            m_Sign.MakePixelPerfect();
        }
        else
        {
            NGUITools.SetActive(m_PosNums.gameObject, false);
            NGUITools.SetActive(m_NegNums.gameObject, true);
            StartCoroutine(ShowFightEffect(false, value));
            m_Arrow.spriteName = "jiantou_down";
            m_FightName.spriteName = "zhandouli_down";
            m_Sign.spriteName = "zhanli_minus";
            m_Arrow.MakePixelPerfect();
            m_Sign.MakePixelPerfect();
        }
    }
}
