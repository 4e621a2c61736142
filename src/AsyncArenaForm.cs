/*
 * Drives the asynchronous arena window. On open it subscribes to history selection and hero
 * attribute changes, then asks the server for the opponent list, ranking list 9, the hero's rank
 * and the arena info. Server replies arrive as MP events that refresh the opponent list, reward
 * preview or ranking, or mark the form dirty so OnReset redraws the hero's panel. Four child
 * panels in formObj are switched by SetTitleName or toggled by the reward-detail and history
 * buttons. _myShareInfo carries the selected history record from the grid's select callback to the
 * share button.
 */
using static Hero;
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class AsyncArenaForm : TableForm
{
    public UILabel title;
    public UIItemGrid refreshFightList;
    public UISprite mineIcon;
    public UILabel mineLevel;
    public UILabel mineName;
    public UILabel mineCultivateLevel;
    public UILabel rank;
    public UILabel fight;
    public UILabel score;
    public GameObject refreshObj;
    public UILabel refreshTip;
    public GameObject rewardObj;
    public UIItemGrid rewardGrid;
    public UILabel remainTimes;
    public UIItemGrid rewardDetailGrid;
    public UIItemGrid topPlayersGrid;
    public UIItemGrid playersGrid;
    public UILabel mineNumber;
    public UILabel mineHeroFight;
    public GameObject noHistoryObj;
    public UIItemGrid historyInfoGrid;
    public UISprite btnHistorySpr;
    /// <summary>
    /// Panels are indexed 0 to 3 and SetTitleName shows only the chosen one. The click handlers use
    /// index 1 for reward detail, 2 for the rank list and 3 for fight history.
    /// </summary>
    public GameObject[] formObj = new GameObject[4];
    /// <summary>
    /// Set only by selecting a history row and cleared each time the history panel opens, so
    /// sharing needs a fresh selection.
    /// </summary>
    private AsyncSmash.FightRecord _myShareInfo;

    protected override void Awake()
    {
        base.Awake();
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_ARENA;
    }

    public override bool ReOpen()
    {
        return true;
    }

    private void OnSelectChange(UIItemSlot select)
    {
        if (select == null)
        {
            return;
        }
        this._myShareInfo = select.GetItemData<AsyncSmash.FightRecord>();
        this.btnHistorySpr.spriteName = "AnNiu_1";
    }

    private void mySelfAttrChanged(uint attrId)
    {
        if (base.gameObject.activeInHierarchy)
        {
            // Only attribute ids 0x10 through 0x13 trigger a currency refresh, and only while the
            // form is active in the hierarchy.
            if (((attrId == 0x10) || (attrId == 0x11)) || ((attrId == 0x12) || (attrId == 0x13)))
            {
                this.RefreshCurrencyNum();
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // These removals mirror the subscriptions in OnOpen. Keeping both sides in step avoids
        // duplicate handlers after reopening and callbacks into a closed form.
        this.historyInfoGrid._OnSelect -= new UIItemGrid.OnSelect(this.OnSelectChange);
        MyHero.selfValueMaskObject.onAttrDataChanged -= new BitMaskObject.OnAttrDataChanged(this.mySelfAttrChanged);
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        this.historyInfoGrid._OnSelect += new UIItemGrid.OnSelect(this.OnSelectChange);
        MyHero.selfValueMaskObject.onAttrDataChanged += new BitMaskObject.OnAttrDataChanged(this.mySelfAttrChanged);
        this.RefreshCurrencyNum();
        this.SetTitleName(0);
        // These requests are answered asynchronously, and OnMPEventHandler turns the replies into
        // refreshes.
        MyHero.GameServerSession.m_ArenaHandler.SendArenaAsyncRand(false);
        MyHero.GameServerSession.SendGetRankingList(9);
        MyHero.GameServerSession.SendGetRank(9);
        MyHero.GameServerSession.m_ArenaHandler.SendGetAsyncArenaInfo();
    }

    private void SetTitleName(int ii)
    {
        for (int i = 0; i < this.formObj.Length; i++)
        {
            this.formObj[i].SetActive(i == ii);
        }
        // Case 1 leaves the title unchanged. Any other index outside 0 to 2 only switches panels.
        switch (ii)
        {
            case 0:
                this.title.text = DataManager.GetStringLangById(510001452);
                break;

            case 1:
                break;

            case 2:
                this.title.text = DataManager.GetStringLangById(510001454);
                break;

            default:
                return;
        }
    }

    private void RefreshMineInfo()
    {
        IconSet.Instance.SetPlayerHeadIconClass(this.mineIcon, MyHero.Class);
        this.mineLevel.text = MyHero.Level.ToString();
        this.mineName.text = MyHero.Name;
        uint nowCultivateRealmAndLevel = MyHero.GetNowCultivateRealmAndLevel(0);
        this.mineCultivateLevel.text = string.Format(DataManager.GetStringLangById(510001456), nowCultivateRealmAndLevel);
        this.fight.text = MyHero.m_Fighting.ToString();
        this.score.text = MyHero.m_AsyncSmash.asyncscore.ToString();
        TimeAndMax max = null;
        // remainTimes is updated only when a record under key 0 exists; otherwise it keeps its
        // previous text.
        if (MyHero.m_MapInstanceTime.TryGetValue(0, out max))
        {
            this.remainTimes.text = string.Format(DataManager.GetStringLangById(510001457), max._time, max._maxTime);
        }
        this.mineHeroFight.text = MyHero.m_Fighting.ToString();
    }

    private void RefreshFightList()
    {
        // A null or empty cache leaves the grid's previous list in place, but the reward preview
        // is refreshed either way.
        if ((MyHero._asyncRandListCache != null) && (MyHero._asyncRandListCache.Count != 0))
        {
            this.refreshFightList.DataProvider = MyHero._asyncRandListCache;
        }
        this.RefreshRandReward();
    }

    private void RefreshRandReward()
    {
        ArenaReward reward = null;
        // The first template with type 4 supplies the preview. If there is none, the grid keeps
        // its old contents.
        foreach (ArenaReward item in ArenaReward.mTemplateList)
        {
            if (item.type == 4)
            {
                reward = item;
                break;
            }
        }
        if (reward != null)
        {
            List<UIItemData> dataProvider = new List<UIItemData>();
            // Unlike ArenaRewardDetailSlot, this always adds the currency entry first, even when
            // money is 0.
            UIGameItemData data = new UIGameItemData {
                currencyType = (CurrencyType)reward.moneytype,
                number = reward.money
            };
            dataProvider.Add(data);
            for (int i = 0; i < reward.itemid.Length; i++)
            {
                UIGameItemData itemData = Item.CreateGameItemData((uint)reward.itemid[i], (uint)reward.itemcount[i]);
                if (itemData != null)
                {
                    dataProvider.Add(itemData);
                }
            }
            this.rewardGrid.DataProvider = dataProvider;
        }
        // The win count is capped at 3 for display, so 5 wins shows 3. OnClickReward uses the same
        // threshold of 3.
        this.refreshTip.text = string.Format(DataManager.GetStringLangById(98303000), (MyHero.asyncWinCount <= 3) ? MyHero.asyncWinCount : 3);
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (base.gameObject.activeSelf)
        {
            // The first three checks are independent of each other; only the last two form an
            // if/else pair. Events are ignored while the form's object is inactive.
            if (args.Type == MPETypes.ARENA_ASYNC_OPEN)
            {
                base.Dirty(true);
            }
            if (args.Type == MPETypes.ARENA_REFRESH_RANKLIST)
            {
                this.RefreshFightList();
            }
            if (args.Type == MPETypes.ARENA_RAND_FIGHT_REWARD)
            {
                this.RefreshRandReward();
            }
            if (args.Type == MPETypes.ARENA_ASYNC_RANKLIST_LOAD_LIST)
            {
                this.RefreshRankList();
            }
            else if (args.Type == MPETypes.UPDATA_INSTANCE_NUM)
            {
                base.Dirty(true);
            }
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Without arena info nothing is drawn. A later ARENA_ASYNC_OPEN or UPDATA_INSTANCE_NUM
        // event marks the form dirty so this runs again.
        if (MyHero.m_AsyncSmash == null)
        {
            Debuger.Log("data not get");
        }
        else
        {
            this.RefreshMineInfo();
            this.RefreshFightList();
        }
    }

    private void OnClickRefreshRankList()
    {
        bool allFought = true;
        // A null cache does nothing. An empty or fully fought list is refreshed at once. Any
        // unfought opponent first opens a confirmation showing the cost from module config 0x4a;
        // if that config is absent, no dialog opens and nothing is sent.
        if (MyHero._asyncRandListCache != null)
        {
            foreach (FightRandItem item in MyHero._asyncRandListCache)
            {
                if (!item.isFight)
                {
                    allFought = false;
                }
            }
            if (!allFought)
            {
                Struct_ModuleConfig store;
                if (Struct_ModuleConfig.mTemplateList.TryGetValue(0x4a, out store))
                {
                    string content = string.Format(DataManager.GetStringLangById(94200000), store.needMoney);
                    MessageManager.Instance.PopMsgBox(content, DataManager.GetCommandName(CommandName.eOK), new Response(this.EnsureRefresh), DataManager.GetCommandName(CommandName.eCancel), null);
                }
            }
            else
            {
                MyHero.GameServerSession.m_ArenaHandler.SendArenaAsyncRand(true);
            }
        }
    }

    private void EnsureRefresh(MessageBox messagebox)
    {
        // The confirm callback checks money type 1 against 0x2710. When the hero is short, it
        // opens the buy form for the shortfall, for example 4000 gives 0x2710 - 4000 = 6000;
        // otherwise it sends the refresh request.
        uint silver = (uint)MyHero.GetMoney(1);
        if (silver < 0x2710)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510001458), DataManager.GetCurrencyTypeName(CurrencyType.eSilver)), true);
            BuyForm form = (BuyForm) MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            form.Show(1, 8, 0x2710 - silver);
        }
        else
        {
            MyHero.GameServerSession.m_ArenaHandler.SendArenaAsyncRand(true);
        }
    }

    private void OnClickReward()
    {
        if (MyHero.asyncWinCount >= 3)
        {
            MyHero.GameServerSession.m_ArenaHandler.SendGetAsyncReward();
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001459), true);
        }
    }

    private void OnClickAddEnterNum()
    {
    }

    private void RefreshRewardDetailData()
    {
        List<UIItemData> dataProvider = new List<UIItemData>();
        // Lists every type-2 template in template order. curVal 2 lets ArenaRewardDetailSlot tell
        // whether the next template has the same type.
        for (int i = 0; i < ArenaReward.mTemplateList.Count; i++)
        {
            if (ArenaReward.mTemplateList[i].type == 2)
            {
                AttrRandPair item = new AttrRandPair {
                    id = ArenaReward.mTemplateList[i].id,
                    curVal = 2
                };
                dataProvider.Add(item);
            }
        }
        this.rewardDetailGrid.DataProvider = dataProvider;
    }

    private void OnClickRewardDetail()
    {
        this.formObj[1].SetActive(true);
        this.RefreshRewardDetailData();
    }

    private void OnClickCloseReward()
    {
        this.formObj[1].SetActive(false);
    }

    private void RefreshRankList()
    {
        List<UIItemData> list = new List<UIItemData>();
        // The top grid gets at most the first three entries of ranking list 9, and the full list
        // fills playersGrid. The cache is expected to hold an entry for key 9 when this runs.
        for (int i = 0; (i < 3) && (i < ServerDataCache.Instance._rankListCache[9].Count); i++)
        {
            list.Add(ServerDataCache.Instance._rankListCache[9][i]);
        }
        this.topPlayersGrid.DataProvider = list;
        this.playersGrid.DataProvider = ServerDataCache.Instance._rankListCache[9];
        // A rank of 0 is shown as a fixed localized string instead of a number in both labels.
        if (MyHero.asyncRank != 0)
        {
            this.rank.text = MyHero.asyncRank.ToString();
            this.mineNumber.text = MyHero.asyncRank.ToString();
        }
        else
        {
            this.rank.text = DataManager.GetStringLangById(510001464);
            this.mineNumber.text = DataManager.GetStringLangById(510001464);
        }
        if (MyHero.m_AsyncSmash != null)
        {
            // maxrecord is overwritten when it is 0 or when asyncRank is numerically smaller, so
            // lower ranks count as better.
            if ((MyHero.m_AsyncSmash.maxrecord == 0) || (MyHero.asyncRank < MyHero.m_AsyncSmash.maxrecord))
            {
                MyHero.m_AsyncSmash.maxrecord = MyHero.asyncRank;
            }
        }
    }

    private void OnClickRankList()
    {
        this.SetTitleName(2);
        this.RefreshRankList();
    }

    private void OnClickFightRecord()
    {
        this.formObj[3].SetActive(true);
        this._myShareInfo = null;
        this.btnHistorySpr.spriteName = "AnNiu_2";
        if (MyHero.m_AsyncSmash.fightRecords.Count > 0)
        {
            this.noHistoryObj.SetActive(false);
            this.historyInfoGrid.DataProvider = MyHero.m_AsyncSmash.fightRecords;
        }
        else
        {
            this.noHistoryObj.SetActive(true);
            this.historyInfoGrid.DataProvider = null;
        }
    }

    private void OnClickCloseRecord()
    {
        this.formObj[3].SetActive(false);
    }

    private void OnClickShare()
    {
        // The share text comes from record.str, which ArenaDetailMineSlot sets when it draws the
        // row. NGUI symbols are stripped, a localized token is replaced with the hero's name and a
        // localized suffix is appended before the text goes into the chat input.
        if ((this._myShareInfo != null) && (!string.IsNullOrEmpty(this._myShareInfo.str)))
        {
            ChatForm form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CHAT) as ChatForm;
            form.m_input_chat.value = NGUIText.StripSymbols(this._myShareInfo.str).Replace(DataManager.GetStringLangById(510001461), MyHero.Name) + DataManager.GetStringLangById(510001462);
        }
    }

    private void OnClickClose()
    {
        // While the rank panel is showing, close returns to panel 0 instead of closing the form.
        if (this.formObj[2].activeSelf)
        {
            this.SetTitleName(0);
        }
        else
        {
            base.SafeClose();
        }
    }

    private void OnClickRankReward()
    {
        DateTime time = UnityHelper.ConvertIntDatetime(MyHero.GameServerTime);
        // The low 8 bits of rewardFlag are compared with today's day of month from server time.
        // For example, a low byte of 15 on the 15th shows a hint and sends no request.
        if ((MyHero.m_AsyncSmash.rewardFlag & 0xff) == time.Day)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001463), true);
        }
        else
        {
            MyHero.GameServerSession.m_ArenaHandler.SendArenaRank(9);
        }
    }

    private void OnClickBuyTimes()
    {
        MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_ASYNCARENA_BUY_ENTER_TIMES);
    }
}
