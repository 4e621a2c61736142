/*
 * Lottery form where the player picks a three-digit number from three popup lists, chooses one of
 * three costs (silver, bound gold or an item) and sends a bless request. It also shows the
 * remaining counts, the player's own codes, past rounds and a personal search. Opening randomises
 * the digits, hooks attribute changes and marks the form dirty, and OnReset rebuilds the cost grid
 * and counters. Server replies arrive as MP events that refresh the info, history or search
 * panels, and flagWhichWnd records whether the shared history grid feeds the history panel (0) or
 * the search panel (1).
 */
using UnityEngine;
using ZalleVik;
using System;
using System.Collections;
using System.Collections.Generic;

public class LotteryView : TableForm
{

    public UIPopupList m_num1;
    public UIPopupList m_num2;
    public UIPopupList m_num3;

    public UIItemGrid m_needItemGrid;

    /// <summary>
    /// Set once the flip coroutines have started, so Update starts them only once per open; OnOpen
    /// clears it when cards exist.
    /// </summary>
    private bool IsAnimEnd = false;

    //unopen card and open card
    public List<GameObject> unOpenList = new List<GameObject>();
    /// <summary>
    /// Paired by index with unOpenList and read with the same index in Update, so it needs at least
    /// as many entries.
    /// </summary>
    public List<GameObject> hasOpenList = new List<GameObject>();
    //Animation play time
    private static float cardsRotateSpeed = 0.35f;

    public UILabel RemainTimes1;
    public UILabel RemainTimes2;

    public GameObject blessInfoWnd;
    public UILabel currNum;
    public UIScrollView blessInfoScoll;
    public UIItemGrid blessInfoGrid;

    //历史中奖详情
    public GameObject blessDetailWnd;

    //history
    public GameObject historyWnd;

    //search
    public GameObject searchWnd;

    public UIItemGrid historyBtnGrid;

    //history
    public UILabel historyCode;
    public UILabel historyPoolMoney;
    public UILabel historyPeopleNum;
    public UILabel historyGetRewardInfo;

    public UIScrollView historyScoll;

    //search
    public UIScrollView searchScoll;
    public UIItemGrid searchGrid;
    public UILabel currMoney;

    //which is opend
    private int flagWhichWnd;


    public UILabel lblTip;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_LOTTERY;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();

        // These handlers set itemType and fill the detail panels; OnDestroy removes them again.
        m_needItemGrid._OnSelect += OnSelectNeedItem;
        historyBtnGrid._OnSelect += OnSelectHistoryItem;
    }

    void OnDestroy()
    {
        m_needItemGrid._OnSelect -= OnSelectNeedItem;
        historyBtnGrid._OnSelect -= OnSelectHistoryItem;
    }

    /// <summary>
    /// Draws three digits from 0 to 9 and retries while all three are zero, so the preset number is
    /// 1 to 999. For example, 0,0,0 is redrawn, while 0,0,4 is kept and means 4.
    /// </summary>
    public void RandomInitVal()
    {
        while (true)
        {
            int nindex1 = UnityEngine.Random.Range(0, 10);
            int nindex2 = UnityEngine.Random.Range(0, 10);
            int nindex3 = UnityEngine.Random.Range(0, 10);
            if (!(nindex1 == 0 && nindex2 == 0 && nindex3 == 0))
            {
                m_num1.value = nindex1.ToString();
                m_num2.value = nindex2.ToString();
                m_num3.value = nindex3.ToString();
                break;
            }
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;

        NGUITools.SetActive(blessDetailWnd, false);
        NGUITools.SetActive(blessInfoWnd, false);

        // Defaults to the first cost (silver), which matches the auto-selected first slot of the
        // need grid.
        itemType = 1;
        m_needItemGrid.AutoSelect = true;
        RandomInitVal();
        lblTip.text = DataManager.GetStringLangById(97100643);
        // Starts in history mode, so the shared grid fills the history panel until a search reply
        // arrives.
        flagWhichWnd = 0;
        Dirty(true);
        // With no cards there is nothing to animate, so IsAnimEnd is left as it is.
        if (unOpenList.Count == 0)
        {
            return;
        }
        IsAnimEnd = false;

    }

    protected override void Update()
    {
        base.Update();
        if (unOpenList.Count == 0)
        {
            return;
        }
        if (true == IsAnimEnd)
        {
            return;
        }
        // Every card pair flips at the same time, each in its own coroutine.
        for (int i = 0; i < unOpenList.Count; i++)
        {
            StartCoroutine(WaitForRotation(unOpenList[i], hasOpenList[i]));
        }
        IsAnimEnd = true;
    }

    /// <summary>
    /// Two-stage flip. The back face turns from 180° to 90° (edge-on) over cardsRotateSpeed
    /// seconds, then the front face replaces it and turns from 90° to 0°, so a full flip takes 2 ×
    /// 0.35 s.
    /// </summary>
    public static IEnumerator WaitForRotation(GameObject unOpen, GameObject hasOpen)
    {
        unOpen.gameObject.SetActive(true);
        hasOpen.gameObject.SetActive(false);
        unOpen.transform.localEulerAngles = new Vector3(0, 180, 0);
        TweenRotation.Begin(unOpen, cardsRotateSpeed, Quaternion.Euler(0, 90, 0));
        yield return new WaitForSeconds(cardsRotateSpeed);
        // Skips the second half if the front face became active in the meantime.
        if (hasOpen.gameObject.activeSelf == false)
        {
            unOpen.gameObject.SetActive(false);
            hasOpen.gameObject.SetActive(true);
            hasOpen.transform.localEulerAngles = new Vector3(0, 90, 0);
            TweenRotation.Begin(hasOpen.gameObject, cardsRotateSpeed, Quaternion.Euler(Vector3.zero));
        }
    }

    private uint itemType;
    void OnSelectNeedItem(UIItemSlot selectItem)
    {
        if (selectItem == null)
        {
            return;
        }
        // Slot indices start at 0 while itemType starts at 1: slot 0 gives 1 (silver), 1 gives 2
        // (bound gold), 2 gives 3 (item).
        itemType = (uint)(selectItem.nIndex + 1);
    }

    protected override void OnClose()
    {
        base.OnClose();

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    protected override void OnReset()
    {
        base.OnReset();

        RefreshNeeds();

        RefreshBlessCount();
        ShowRedTip();
    }

    void ShowRedTip()
    {
    }

    private uint m_number;

    void RefreshNeeds()
    {
        // The entry order gives the itemType values that OnClickEnsure checks: silver 150000,
        // bound gold 50, and one of item 10232005.
        List<UIItemData> consumptions = new List<UIItemData>();

        UIGameItemData data1 = new UIGameItemData();
        data1.currencyType = CurrencyType.eSilver;
        data1.number = 150000;
        data1.bConsume = true;

        UIGameItemData data2 = new UIGameItemData();
        data2.currencyType = CurrencyType.eBindGold;
        data2.number = 50;
        data2.bConsume = true;

        UIGameItemData data3 = Item.CreateGameItemData(10232005, 1);
        data3.bConsume = true;


        consumptions.Add(data1);
        consumptions.Add(data2);
        consumptions.Add(data3);

        m_needItemGrid.DataProvider = consumptions;
        // When nothing is selected, slot 0 is picked and its select handler is fired, so itemType
        // follows the visible choice.
        if (m_needItemGrid.SelectItem == null)
        {
            GameItemSlot[] slots = m_needItemGrid.GetComponentsInChildren<GameItemSlot>();
            if (slots.Length > 0)
            {
                m_needItemGrid.SelectItem = slots[0];
                m_needItemGrid.SelectItemSlot(m_needItemGrid.SelectItem, true);
            }
        }
    }

    void RefreshBlessCount()
    {
        // bless_num packs two 4-bit counters, bits 0-3 and bits 4-7, each shown against a cap of
        // 2. For example, 0x21 gives count1 = 1 and count2 = 2, which display as 1/2 and 0/2 left.
        int blessNum = Hero.MyHero.selfValueMaskObject.GetI32Value((uint)eEntityAttr.bless_num);
        int count1 = blessNum & 0xf;
        int count2 = (blessNum & 0xf0) >> 4;

        RemainTimes1.text = string.Format(DataManager.GetStringLangById(510000942), 2 - count1, 2);
        RemainTimes2.text = string.Format(DataManager.GetStringLangById(510000942), 2 - count2, 2);
    }

    /// <summary>
    /// Reads the same packed counters as RefreshBlessCount. It returns false only when both are
    /// exactly 2 and the hero holds none of item 10232005, and true in every other case.
    /// </summary>
    public static bool CanLottery()
    {
        int blessNum = Hero.MyHero.selfValueMaskObject.GetI32Value((uint)eEntityAttr.bless_num);
        int count1 = blessNum & 0xf;
        int count2 = (blessNum & 0xf0) >> 4;

        uint l_uItemNumber = Hero.MyHero.GetItemStorage().GetItemCount(10232005, false); ;
        if (count1 == 2 && count2 == 2 && l_uItemNumber == 0)
        {
            return false;
        }

        return true;
    }

    void mySelfOnAtrDataChanged(uint attrId)
    {
        // Attribute changes that arrive while the form is inactive are ignored.
        if (gameObject.activeSelf == false)
            return;

        if (attrId == (uint)eEntityAttr.bless_num)
        {
            RefreshBlessCount();
        }

        // Changes to the three numbered bless attributes reset the whole form, not just the
        // counters.
        if (attrId == (uint)eEntityAttr.bless_num_1 ||
            attrId == (uint)eEntityAttr.bless_num_2 ||
            attrId == (uint)eEntityAttr.bless_num_3
            )
        {
            Dirty(true);
        }

    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
            return;

        //搜索界面刷新
        if (args.Type == MPETypes.BLESS_SEARCH_INFO_REFRESH)
        {
            // Switches to search mode before re-firing the selected history slot, so
            // OnSelectHistoryItem fills the search panel from that round's m_items.
            flagWhichWnd = 1;
            if (historyBtnGrid.SelectItem != null)
            {
                historyBtnGrid.SelectItemSlot(historyBtnGrid.SelectItem, true);
            }
        }

        //历史记录刷新
        if (args.Type == MPETypes.BLESS_HISTORY_INFO_REFRESH)
        {
            // History mode: the grid is rebound to the session's rounds, and selecting slot 0
            // fills the history panel with the first round.
            flagWhichWnd = 0;
            historyBtnGrid.DataProvider = Hero.MyHero.GameServerSession.blessHistorys;
            HisteryBtnInfoSlot[] slots = historyBtnGrid.GetComponentsInChildren<HisteryBtnInfoSlot>();
            if (slots.Length > 0)
            {
                historyBtnGrid.SelectItem = slots[0];
                historyBtnGrid.SelectItemSlot(historyBtnGrid.SelectItem, true);
            }
        }

        if (args.Type == MPETypes.BLESS_INFO_REFRESH)
        {
            RefreshBlessInfo();
        }

        // Item removals and count changes reset the form so the cost grid shows current holdings.
        if (args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            Dirty(true);
        }
    }

    /// <summary>
    /// Opens the own-codes panel and builds one BlessInfo per stored code; only code is filled,
    /// which is the only field BlessInfoSlot shows.
    /// </summary>
    void RefreshBlessInfo()
    {
        NGUITools.SetActive(blessInfoWnd, true);
        currNum.text = string.Format(DataManager.GetStringLangById(510000944), Hero.MyHero.GameServerSession.blessnum);
        List<UIItemData> datas = new List<UIItemData>();
        for (int index = 0; index < Hero.MyHero.GameServerSession.oldBlessCodes.Count; index++)
        {
            BlessInfo bi = new BlessInfo();
            bi.code = Hero.MyHero.GameServerSession.oldBlessCodes[index];
            datas.Add(bi);
        }
        blessInfoGrid.DataProvider = datas;

        blessInfoScoll.ResetPosition();
    }

    void OnSelectHistoryItem(UIItemSlot selectItem)
    {
        if (selectItem == null)
        {
            return;
        }
        BlessHistory bh = selectItem.GetItemData<BlessHistory>();
        if (bh == null)
        {
            return;
        }

        // flagWhichWnd decides which panel the selected round fills; any other value leaves both
        // panels as they are.
        if (flagWhichWnd == 0)
        {
            NGUITools.SetActive(historyWnd, true);
            NGUITools.SetActive(searchWnd, false);

            historyScoll.ResetPosition();
            historyCode.text = bh.code;
            historyPoolMoney.text = string.Format(DataManager.GetStringLangById(510000945), bh.poolmoney);
            historyPeopleNum.text = bh.peopleNum.ToString();
            if (bh.items != null)
            {
                // Joins one formatted line per winner (id, name, money). An empty list gives empty
                // text, while a null list leaves the previous text shown.
                string getRewardInfo = string.Empty;
                for (int index = 0; index < bh.items.Count; index++)
                {
                    getRewardInfo += string.Format(DataManager.GetStringLangById(510000946), bh.items[index].gsId, bh.items[index].name, bh.items[index].money);
                }
                historyGetRewardInfo.text = getRewardInfo;
            }
        }
        else if(flagWhichWnd == 1)
        {
            NGUITools.SetActive(historyWnd, false);
            NGUITools.SetActive(searchWnd, true);

            searchScoll.ResetPosition();
            searchGrid.DataProvider = bh.m_items;
            currMoney.text = string.Format(DataManager.GetStringLangById(510000947), bh.poolmoney);
        }
    }

    void OnClickEnsure()
    {
        // Combines the digits as hundreds, tens and units, so picks 3, 0, 7 give 307. A number of
        // 0 is refused with a message.
        m_number = uint.Parse(m_num3.value) + uint.Parse(m_num2.value) * 10 + uint.Parse(m_num1.value) * 100;
        if (m_number == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000949), true);
            return;
        }
        // Each cost is checked on the client before sending. A shortfall in money opens the buy
        // form for the missing amount; for example, 120000 silver held asks for 30000.
        switch (itemType)
        {
            case 1:
                if (Hero.MyHero.GetMoney((byte)COUNTER_TYPE.eSilver) < 150000)
                {
                    MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY).GetComponent<BuyForm>().Show((uint)CurrencyType.eSilver, 8, (uint)(150000 - Hero.MyHero.GetMoney((byte)COUNTER_TYPE.eSilver)));
                    return;
                }
                break;
            case 2:
                if (Hero.MyHero.GetMoney((byte)COUNTER_TYPE.eGold_Bindded) < 50)
                {
                    MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY).GetComponent<BuyForm>().Show((uint)CurrencyType.eBindGold, 8, (uint)(50 - Hero.MyHero.GetMoney((byte)COUNTER_TYPE.eGold_Bindded)));
                    return;
                }
                break;
            case 3:
                if (Hero.MyHero.GetItemStorage().GetItemCount(10232005, false) == 0)
                {
                    HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510000950), DataManager.GetItemName(10232005)), true);
                    // With no item held, the item guide for 10232005 opens after the message.
                    MainUILayer.Instance.PushFormOne("ItemGuideView").GetComponent<ItemGuideView>().Show(10232005);
                    return;
                }
                break;
            // Any other itemType is sent without a local check.
            default:
                break;
        }
        // Sends the payment type and number; the results come back through the MP events above.
        Hero.MyHero.GameServerSession.SendBless((byte)itemType, m_number);
    }

    void OnClickDisBox()
    {
        // Shows the tip window for the fixed item 13500000.
        GameTipItem item = MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
        UIGameItemData data = Item.CreateGameItemData(13500000, 1);
        item.SetItem(data.pItem, 7);
    }

    void OnClickHistory()
    {
        // The detail window opens at once, and its contents are filled when
        // BLESS_HISTORY_INFO_REFRESH arrives.
        NGUITools.SetActive(blessDetailWnd, true);
        Hero.MyHero.GameServerSession.SendBlessHistory();
    }

    void OnClickMineNum()
    {
        // The reply arrives as BLESS_INFO_REFRESH, which opens the own-codes panel.
        Hero.MyHero.GameServerSession.SendBlessInfo();
    }

    void OnClickSearch()
    {
        // The reply arrives as BLESS_SEARCH_INFO_REFRESH, which switches the detail window to
        // search mode.
        Hero.MyHero.GameServerSession.SendBlessSelfHistory();
    }

    /// <summary>
    /// Closing takes two steps: from search mode it goes back to the history panel, and only from
    /// history mode does it hide the detail window.
    /// </summary>
    void OnCloseHistory()
    {
        //历史记录打开了关
        if (flagWhichWnd == 0)
        {
            NGUITools.SetActive(blessDetailWnd, false);
        }
        //查询打开了关
        else if (flagWhichWnd == 1)
        {
            flagWhichWnd = 0;
            NGUITools.SetActive(historyWnd, true);
            NGUITools.SetActive(searchWnd, false);

        }
    }

    void OnCloseMineInfo()
    {
        NGUITools.SetActive(blessInfoWnd, false);
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_LOTTERY);
    }
}
