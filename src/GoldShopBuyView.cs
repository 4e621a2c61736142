/*
 * Drives the gold-shop buy panel of an auction screen: the player picks a category, an equipment
 * filter or a searched item name, the view sends SendGetAuction for one page of listings, and it
 * redraws when the auction handler raises AUCTION_GET_ALL. The filter state (level range, part,
 * quality, chosen config id, id list) is kept in fields so that paging and a post-purchase refresh
 * can repeat the same query with a new offset. A selected listing enables the focus and buy
 * buttons. The buy window then clamps the quantity between 1 and the listed number before
 * SendBnAuction is sent. A static instance lets slot scripts call back into the open view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoldShopBuyView : ZalleVik.TableForm
{
    /// <summary>
    /// Indexes the three equipment-filter slots; ECT_COUNT is both the loop bound when defaults are
    /// built and the number of condition slots that are refreshed.
    /// </summary>
    public enum EquipConditionType : int
    {
        ECT_LEVEL = 0,
        ECT_PART = 1,
        ECT_QUALITY = 2,
        ECT_COUNT,
    }

    /// <summary>
    /// Level-stage ids stored under ECT_LEVEL; OnClickEquipConditionEnsure maps each one to a
    /// min/max level pair, and HLS_ALL (5) maps to 1-90.
    /// </summary>
    public enum HeroLevelStage : int
    {
        HLS_1_20 = 0,
        HLS_21_40 = 1,
        HLS_41_60 = 2,
        HLS_61_80 = 3,
        HLS_81_90 = 4,
        HLS_ALL = 5,
        HLS_COUNT,
    }

    // The "all" choices that the condition defaults hold.
    public enum EquipConditionPart : int
    {
        ALL = 100,
    }

    public enum EquipConditionQuality : int
    {
        ALL = 8,
    }

    // 左部
    public ZalleVik.UIItemGrid itemTypeGrid = null;

    // 右部
    public GameObject ItemOperationObj = null;
    // 装备选择条件
    public GameObject equipConditionObj = null;
    public ZalleVik.UIItemGrid equipConditionGrid = null;
    public GameObject equipConditionSelObj = null;
    public UISprite equipConditionSelSpr = null;
    public ZalleVik.UIItemGrid equipConditionSelGrid = null;
    public GameObject ensureBtnObj = null;
    // 道具
    public ZalleVik.UIItemGrid itemGrid = null;
    public GameObject noAnyItemObj = null;
    public UILabel noAnyItemLbl = null;
    public GameObject pageObj = null;
    public UILabel pageLbl = null;
    public GameObject focusBtnObj = null;
    public UILabel focusBtnLbl = null;
    public GameObject buyBtnObj = null;
    // 拍卖窗口
    public GameObject buyWndObj = null;
    public UISprite itemQuality = null;
    public UISprite itemIcon = null;
    public UILabel itemNum = null;
    public UIInput selectNum = null;
    public UILabel totalPrice = null;

    // 搜索窗体
    public GameObject searchObj = null;
    public UIInput searchInput = null;
    public UISprite searchBtnSpr = null;
    public GameObject searchPreviewObj = null;
    public ZalleVik.UIItemGrid searchPreviewGrid = null;
    public ZalleVik.UIItemGrid searchHistoryGrid = null;

    [HideInInspector]
    private uint selectConfigId = 0;
    /// <summary>
    /// Setting the id also swaps the search button sprite, but only while the search panel is
    /// active: 0 shows "AnNiu_2", any other id shows "AnNiu_1".
    /// </summary>
    public uint SelectConfigId
    {
        get { return selectConfigId; }
        set
        {
            selectConfigId = value;
            if (searchObj.activeSelf)
            {
                if (selectConfigId == 0)
                    searchBtnSpr.spriteName = "AnNiu_2";
                else
                    searchBtnSpr.spriteName = "AnNiu_1";
            }
        }
    }

    // 搜索结果带[]
    public List<uint> itemidList = new List<uint>();
    /// <summary>
    /// Holds the chosen id for each equipment condition. It is cleared and given defaults (level 5,
    /// part 100, quality 8) whenever an equipment category is selected, and SetEquipCondition only
    /// overwrites keys that are already present.
    /// </summary>
    public Dictionary<EquipConditionType, uint> equipSelectConditionDic = new Dictionary<EquipConditionType, uint>();
    [HideInInspector]
    public string[] heroLevelStage = new string[5];

    private PlayerClass[] playerClasses = new PlayerClass[]
    {
        PlayerClass.CLASS_ZHANSHI,
        PlayerClass.CLASS_AZHANSHI,
        PlayerClass.CLASS_MZHANSHI,
        PlayerClass.CLASS_DZHANSHI,
        PlayerClass.CLASS_LIEREN,
        PlayerClass.CLASS_ALIEREN,
        PlayerClass.CLASS_MLIEREN,
        PlayerClass.CLASS_DLIEREN,
        PlayerClass.CLASS_FASHI,
        PlayerClass.CLASS_AFASHI,
        PlayerClass.CLASS_MFASHI,
        PlayerClass.CLASS_DFASHI,
        PlayerClass.CLASS_ALL,
    };
    private ItemEquip.EQUIP_PART[] equipParts = new ItemEquip.EQUIP_PART[]
    {
        ItemEquip.EQUIP_PART.EP_WEAPON,
        ItemEquip.EQUIP_PART.EP_HAT,
        ItemEquip.EQUIP_PART.EP_CLOTHES,
        ItemEquip.EQUIP_PART.EP_SHOES,
        ItemEquip.EQUIP_PART.EP_NECKLACE,
        ItemEquip.EQUIP_PART.EP_RING,
        ItemEquip.EQUIP_PART.EP_WING,
        ItemEquip.EQUIP_PART.EP_ALL,
    };

    /// <summary>
    /// Current equipment filter sent with every equipment query; OnClose restores these defaults,
    /// and OnClickEquipConditionEnsure overwrites them.
    /// </summary>
    private uint minlevel = 1;
    private uint maxlevel = 90;
    private uint part = 100;
    public Transform[] buttons = null;

    private AuctionHandler.AuctionMerchandise m_selectBuyItem = null;
    /// <summary>
    /// Page count from the last AUCTION_GET_ALL; OnClickNext will not move past it.
    /// </summary>
    private int m_maxPageCount = 0;
    private EquipConditionSlot selectEquipCondition = null;
    public AuctionHandler.AuctionMerchandise SelectBuyItem
    {
        // A null value is ignored, so the previous selection and the visible buy button stay as
        // they are.
        set
        {
            if (value == null)
                return;

            m_selectBuyItem = value;
            buyBtnObj.SetActive(true);
            // 设置关注/取消关注按钮显示;
            if (Hero.MyHero.GameServerSession.m_AuctionHandler.m_auctionFocus.Find(i => i.m_auction.id == m_selectBuyItem.m_auction.id) != null)
                focusBtnLbl.text = DataManager.GetStringLangById(520000510);
            else
                focusBtnLbl.text = DataManager.GetStringLangById(520000509);
        }
    }
    /// <summary>
    /// Static, so the current page is shared by every instance and survives closing and reopening
    /// the view; the search and filter actions reset it to 1 themselves.
    /// </summary>
    public static uint pageNum = 1;
    public uint PageNum { get { return pageNum; } set { pageNum = value; } }

    public EquipConditionSlot SelectEquipCondition
    {
        // Clicking the condition slot that is already open closes its dropdown instead of
        // rebuilding it. Otherwise the old slot's arrow is reset, the new slot's arrow is raised,
        // and the option list is shown.
        set
        {
            if (value == null) return;
            if (selectEquipCondition != null)
            {
                selectEquipCondition.SetArrowDir(false);
                if (selectEquipCondition.nIndex == value.nIndex && equipConditionSelObj.activeSelf)
                {
                    equipConditionSelObj.SetActive(false);
                    return;
                }
            }
            selectEquipCondition = value;
            selectEquipCondition.SetArrowDir(true);

            DisplayEquipConditionByType();
            return;
        }
    }

    /// <summary>
    /// Builds the option list for the open condition slot and sizes the dropdown to it. Lists with
    /// fewer than 6 entries use one column, height (n-1)*42+60. Longer lists use two columns,
    /// height (ceil(n/2)-1)*42+60. For example, quality gives 4 entries and a 239x186 panel, parts
    /// give 8 entries and a 408x186 panel, and level stages give 6 entries and a 408x144 panel.
    /// </summary>
    public void DisplayEquipConditionByType()
    {
        List<ZalleVik.UIItemData> list = new List<ZalleVik.UIItemData>();
        // 等级
        if (selectEquipCondition.nIndex == 0)
        {
            // Level stages 0 through HLS_ALL, six entries whose ids are the stage numbers.
            for (uint nStage = 0; nStage < (uint)HeroLevelStage.HLS_COUNT; nStage++)
            {
                EquipConditionData data = new EquipConditionData();
                data.conditionType = 0;
                data._id = nStage;
                list.Add(data);
            }
        }
        // 部位
        else if (selectEquipCondition.nIndex == 1)
        {
            // One entry per value in equipParts, ending with EP_ALL; the id is the enum's numeric
            // value, which is what the query sends as the slot id.
            for (int nPart = 0; nPart < equipParts.Length; nPart++)
            {
                EquipConditionData data = new EquipConditionData();
                data.conditionType = 1;
                data._id = (uint)equipParts[nPart];
                list.Add(data);
            }
        }
        // 品质
        else if (selectEquipCondition.nIndex == 2)
        {
            // Walks 7, 5, 4 (6 is skipped), and the loop stops once the counter drops to 3; the
            // value 8 is then appended as the "all" choice.
            for (uint nQuality = 7; nQuality >= 4; nQuality--)
            {
                if (nQuality == 6)
                    continue;
                EquipConditionData data = new EquipConditionData();
                data.conditionType = 2;
                data._id = nQuality;
                list.Add(data);
            }
            EquipConditionData allData = new EquipConditionData();
            allData.conditionType = 2;
            allData._id = 8;
            list.Add(allData);
        }

        // Only reached for a slot index outside 0-2, which yields no options and hides the
        // dropdown.
        if (list.Count == 0)
        {
            equipConditionSelObj.SetActive(false);
            return;
        }

        equipConditionSelObj.SetActive(true);
        if (list.Count < 6)
        {
            if (selectEquipCondition.nIndex == 0)
                equipConditionSelObj.transform.localPosition = new Vector3(-440, selectEquipCondition.transform.localPosition.y + 53, 0);
            else
                equipConditionSelObj.transform.localPosition = new Vector3(-100, selectEquipCondition.transform.localPosition.y + 53, 0);
            equipConditionSelSpr.SetDimensions(239, (list.Count - 1) * 42 + 60);
            equipConditionSelGrid.transform.localPosition = new Vector3(120, -30, 0);
            equipConditionSelGrid.arrangement = UIGrid.Arrangement.Vertical;
            equipConditionSelGrid.maxPerLine = 0;
        }
        else
        {
            equipConditionSelObj.transform.localPosition = new Vector3(-315, selectEquipCondition.transform.localPosition.y + 53, 0);
            equipConditionSelSpr.SetDimensions(408, (Mathf.CeilToInt(list.Count / 2.0f) - 1) * 42 + 60);
            equipConditionSelGrid.transform.localPosition = new Vector3(107, -30, 0);
            equipConditionSelGrid.arrangement = UIGrid.Arrangement.Horizontal;
            equipConditionSelGrid.maxPerLine = 2;
        }
        equipConditionSelGrid.DataProvider = list;
    }

    /// <summary>
    /// Records an option chosen in the dropdown, closes it, and marks the open condition slot dirty
    /// so that it redraws with the new value. Selections for a type that has no dictionary entry
    /// yet are dropped.
    /// </summary>
    public void SetEquipCondition(EquipConditionData _data)
    {
        if (_data != null)
        {
            if (equipSelectConditionDic.ContainsKey((EquipConditionType)_data.conditionType))
            {
                equipSelectConditionDic[(EquipConditionType)_data.conditionType] = _data._id;
            }

            equipConditionSelObj.SetActive(false);
            if (selectEquipCondition != null)
            {
                selectEquipCondition.Dirty(true);
            }
        }
    }
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; it is null when no view exists.
    /// </summary>
    public static GoldShopBuyView Instance
    {
        get { return mInstance; }
    }

    protected override void Awake()
    {
        base.Awake();
        DataManager.ChangeButton(buttons);
        mInstance = this;
    }

    private void OnDestroy()
    {
        mInstance = null;
    }

    private static GoldShopBuyView mInstance = null;

    private GoldShopMainTypeSlot mSelectMainType = null;
    private GoldShopItemType mSelectType = null;
    private uint quality = 0;
    private uint classlimit = 0;
    private uint m_buyNum = 0;
    /// <summary>
    /// Toggles a main-category group open in the left tree. Reselecting the open group collapses it
    /// and leaves nothing selected. The grid is repositioned right away and again by the coroutine,
    /// three end-of-frame waits later.
    /// </summary>
    public GoldShopMainTypeSlot SelectMainType
    {
        set
        {
            if (value == null)
                return;

            StartCoroutine(WaitForTripleFrame());
            if (mSelectMainType != null)
            {
                mSelectMainType.SetGridActive(false);
                itemTypeGrid.Reposition();
                if (mSelectMainType.nIndex == value.nIndex)
                {
                    mSelectMainType = null;
                    return;
                }
            }
            mSelectMainType = value;
            mSelectMainType.SetGridActive(true);
            itemTypeGrid.Reposition();
            itemTypeGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Repositions the category grid again after three frames, once the expanded or collapsed
    /// children have settled.
    /// </summary>
    IEnumerator WaitForTripleFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        itemTypeGrid.Reposition();
    }

    /// <summary>
    /// Choosing a sub-category stores it and rebuilds the right side for it; null is ignored.
    /// </summary>
    public GoldShopItemType SelectType
    {
        set
        {
            if (value == null)
                return;
            mSelectType = value;
            RefreshItemGrid();
        }
    }

    /// <summary>
    /// Switches the right panel by category. Equipment (mainType 0) shows the condition filters
    /// with fresh defaults and waits for the confirm button. Any other category lists the auction
    /// templates whose catalog equals mainType+1 and whose subcatalog equals subType; for example,
    /// mainType 2 with subType 4 matches catalog 3, subcatalog 4.
    /// </summary>
    private void RefreshItemGrid()
    {
        noAnyItemObj.SetActive(false);
        // Equipment sub-type 23 hides the condition filters; every other equipment sub-type shows
        // them.
        if (mSelectType.mainType == 0 && mSelectType.subType != 23)
        {
            // 初始化装备选择条件
            equipConditionObj.SetActive(true);
        }
        if (mSelectType.mainType == 0 && mSelectType.subType == 23)
        {
            equipConditionObj.SetActive(false);
        }

        // 装备
        if (mSelectType.mainType == 0)
        {
            searchObj.SetActive(false);
            ItemOperationObj.SetActive(true);
            itemGrid.gameObject.SetActive(false);
            pageObj.SetActive(false);
            focusBtnObj.SetActive(false);
            buyBtnObj.SetActive(false);
            equipConditionSelObj.SetActive(false);
            ensureBtnObj.SetActive(true);

            // Rebuilding the defaults here means that switching equipment sub-types always starts
            // from level 1-90, every part and every quality.
            equipSelectConditionDic.Clear();
            for (EquipConditionType _type = EquipConditionType.ECT_LEVEL; _type < EquipConditionType.ECT_COUNT; _type++)
            {
                if (_type == EquipConditionType.ECT_LEVEL)
                {
                    equipSelectConditionDic.Add(_type, 5);
                }
                else if (_type == EquipConditionType.ECT_PART)
                {
                    equipSelectConditionDic.Add(_type, 100);
                }
                else if (_type == EquipConditionType.ECT_QUALITY)
                {
                    equipSelectConditionDic.Add(_type, 8);
                }
            }
            equipConditionGrid.RefreshSlots((int)EquipConditionType.ECT_COUNT);
        }
        else
        {
            searchObj.SetActive(false);
            ItemOperationObj.SetActive(true);
            itemGrid.gameObject.SetActive(true);
            pageObj.SetActive(false);
            focusBtnObj.SetActive(false);
            buyBtnObj.SetActive(false);
            equipConditionObj.SetActive(false);
            ensureBtnObj.SetActive(false);

            List<ZalleVik.UIItemData> configIdList = new List<ZalleVik.UIItemData>();
            foreach (var item in ItemAuctionEx.mTemplateList)
            {
                // Null template entries are skipped so that the catalog check cannot dereference
                // them.
                if (item.Value == null)
                    continue;
                if (item.Value.catalog == mSelectType.mainType + 1)
                {
                    if (item.Value.subcatalog == mSelectType.subType)
                        configIdList.Add(item.Value);
                }
            }
            itemGrid.DataProvider = configIdList;
            itemGrid.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Orders auction entries by ascending itemid. Both arguments are cast with "as", so both must
    /// be ItemAuction.
    /// </summary>
    int SortItemConfig(ZalleVik.UIItemData data1, ZalleVik.UIItemData data2)
    {
        ItemAuction item1 = data1 as ItemAuction;
        ItemAuction item2 = data2 as ItemAuction;
        if (item1.itemid > item2.itemid)
            return 1;
        else if (item1.itemid < item2.itemid)
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Resets the selection and shows the search form each time the view opens, so no category is
    /// expanded. The 8 passed to RefreshSlots is the number of category slots created.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        heroLevelStage[0] = "1-20";
        heroLevelStage[1] = "21-40";
        heroLevelStage[2] = "41-60";
        heroLevelStage[3] = "61-80";
        heroLevelStage[4] = "81-90";

        mSelectMainType = null;
        mSelectType = null;
        buyWndObj.SetActive(false);
        noAnyItemObj.SetActive(false);
        equipConditionObj.SetActive(false);

        itemTypeGrid.RefreshSlots(8);
        OnClickSearchForm();
        itemTypeGrid.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Restores the equipment filter defaults; pageNum and SelectConfigId are left as they are.
    /// </summary>
    protected override void OnClose()
    {
        minlevel = 1;
        maxlevel = 90;
        part = 100;
        quality = 0;
        classlimit = 0;
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// Events are ignored while the view is inactive, so results that arrive after the view is
    /// hidden do not touch its widgets.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
            return;

        if (args.Type == MPETypes.AUCTION_GET_ALL)
        {
            searchObj.SetActive(false);
            ItemOperationObj.SetActive(true);
            itemGrid.gameObject.SetActive(true);
            m_selectBuyItem = null;
            focusBtnObj.SetActive(false);
            buyBtnObj.SetActive(false);
            pageObj.SetActive(true);
            // Pages are rounded up: with 25 total listings and 10 per page this gives 3. When
            // there are no results the label shows 1 instead of 0, so it reads "1/1".
            m_maxPageCount = Mathf.CeilToInt(Hero.MyHero.GameServerSession.m_AuctionHandler.iGetTotalCount / (float)AuctionDef.EACH_PAGE_ITEM_COUNT);
            pageLbl.text = string.Format("{0}/{1}", pageNum, m_maxPageCount == 0 ? 1 : m_maxPageCount);

            if (Hero.MyHero.GameServerSession.m_AuctionHandler.m_auctionMerchandise.Count > 0)
            {
                noAnyItemObj.SetActive(false);
                List<ZalleVik.UIItemData> itemList = new List<ZalleVik.UIItemData>();
                // The grid's DataProvider takes UIItemData, so the merchandise entries are copied
                // into a list of that element type.
                Hero.MyHero.GameServerSession.m_AuctionHandler.m_auctionMerchandise.ForEach(i =>
                {
                    itemList.Add(i);
                });
                itemGrid.DataProvider = itemList;
                // Auto-selecting a slot is what sets SelectBuyItem and turns on the buy button for
                // the first entry.
                itemGrid.SelectAutoItemSlot();
            }
            else
            {
                itemGrid.DataProvider = null;
                noAnyItemObj.SetActive(true);
                noAnyItemLbl.text = DataManager.GetStringLangById(520000508);
            }
            itemGrid.GetComponent<UIScrollView>().ResetPosition();
        }
        if (args.Type == MPETypes.AUCTION_BUY_SUCC)
        {
            // If the current page held one entry or fewer before the refresh, it steps back a page
            // so that the refetch does not ask for a page the purchase may have emptied.
            if (pageNum > 1 && Hero.MyHero.GameServerSession.m_AuctionHandler.m_auctionMerchandise.Count <= 1)
                pageNum--;

            // Repeats whichever query produced the current list at the current page's offset
            // ((pageNum-1)*EACH_PAGE_ITEM_COUNT): the equipment filter first, then the id list,
            // then the single searched config id.
            if (mSelectType != null && mSelectType.mainType == 0)
            {
                if (classlimit == 0x8001)
                    classlimit = 0;
                if (part == 100)
                    part = 100;
                // Quality 8 is the "all" option in the dropdown and is sent to the server as 0.
                if (quality == 8)
                    quality = 0;
                List<uint> useIdList = new List<uint>();
                List<uint> slotIdList = new List<uint>();
                slotIdList.Add(part);
                Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 1, 1, 0, string.Empty, useIdList, slotIdList, false, minlevel, maxlevel, quality, mSelectType.heroClass);
            }
            else if (itemidList.Count > 0)
            {
                List<uint> slotIdList = new List<uint>();
                // Item-name queries send the ids with level bounds 0 to 1000 and a quality of 0
                // instead of the equipment filter.
                Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, itemidList, slotIdList, false, 0, 1000, 0, 0);
            }
            else if (SelectConfigId != 0)
            {
                List<uint> useIdList = new List<uint>();
                List<uint> slotIdList = new List<uint>();
                useIdList.Add(SelectConfigId);
                Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, useIdList, slotIdList, false, 0, 1000, 0, 0);
            }
        }
    }

    /// <summary>
    /// Closes the condition dropdown and clears the selected condition slot, so the next slot click
    /// opens a dropdown instead of toggling one.
    /// </summary>
    private void OnClickCloseSelPanel()
    {
        if (equipConditionSelObj.activeSelf)
            equipConditionSelObj.SetActive(false);
        if (selectEquipCondition != null)
        {
            selectEquipCondition.SetArrowDir(false);
            selectEquipCondition = null;
        }
    }

    /// <summary>
    /// Turns the dialog's choices into the equipment filter and requests page 1 (offset 0). For
    /// example, a level stage of 2 gives levels 41-60, and part 100 with quality 8 sends part 100
    /// and quality 0. An out argument is always assigned, so a missing part or quality key leaves
    /// that field at 0 before the early return.
    /// </summary>
    private void OnClickEquipConditionEnsure()
    {
        PageNum = 1;
        if (!equipSelectConditionDic.ContainsKey(EquipConditionType.ECT_LEVEL))
            return;
        switch (equipSelectConditionDic[EquipConditionType.ECT_LEVEL])
        {
            case 0:
                {
                    minlevel = 1;
                    maxlevel = 20;
                }
                break;
            case 1:
                {
                    minlevel = 21;
                    maxlevel = 40;
                }
                break;
            case 2:
                {
                    minlevel = 41;
                    maxlevel = 60;
                }
                break;
            case 3:
                {
                    minlevel = 61;
                    maxlevel = 80;
                }
                break;
            case 4:
                {
                    minlevel = 81;
                    maxlevel = 90;
                }
                break;
            case 5:
                {
                    minlevel = 1;
                    maxlevel = 90;
                }
                break;
        }

        if (!equipSelectConditionDic.TryGetValue(EquipConditionType.ECT_PART, out part))
            return;

        if (!equipSelectConditionDic.TryGetValue(EquipConditionType.ECT_QUALITY, out quality))
            return;
        if (classlimit == 0x8001)
            classlimit = 0;
        if (part == 100)
            part = 100;
        if (quality == 8)
            quality = 0;

        List<uint> useIdList = new List<uint>();
        List<uint> slotIdList = new List<uint>();
        slotIdList.Add(part);
        // mSelectType must be set here; the confirm button is only shown after an equipment
        // category has been chosen.
        Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction(0, AuctionDef.EACH_PAGE_ITEM_COUNT, 1, 1, 0, string.Empty, useIdList, slotIdList, false, minlevel, maxlevel, quality, mSelectType.heroClass);
    }

    /// <summary>
    /// Opens the search form, collapsing and deselecting any category, clearing the chosen id and
    /// the input text, and reloading the search history. It returns at once if the form is already
    /// open, so the history is then not reloaded.
    /// </summary>
    private void OnClickSearchForm()
    {
        if (searchObj.activeSelf)
            return;
        if (mSelectMainType != null)
        {
            mSelectMainType.IsSelected = false;
            mSelectMainType.SetGridActive(false);
            mSelectMainType = null;
            mSelectType = null;
            itemTypeGrid.Reposition();
        }
        mSelectType = null;
        searchObj.SetActive(true);
        searchPreviewObj.SetActive(false);
        ItemOperationObj.SetActive(false);
        SelectConfigId = 0;
        searchInput.OnValueChangeWithoutCallFunc(string.Empty);

        List<ZalleVik.UIItemData> list = new List<ZalleVik.UIItemData>();
        // 为了反序
        for (LinkedListNode<int> node = GameSetting.Instance.m_auctionSearchHistory.Last; node != null; node = node.Previous)
        {
            SearchItemData data = new SearchItemData();
            data.itemId = (uint)node.Value;
            data.isHistory = true;
            list.Add(data);
        }

        searchHistoryGrid.DataProvider = list;
    }

    /// <summary>
    /// Called when a preview or history entry is picked: it stores the id and writes that item's
    /// localized name into the input. An id not found in ItemPrototype leaves both unchanged.
    /// </summary>
    public void SetSearchInput(uint itemId)
    {
        searchPreviewObj.SetActive(false);
        ItemPrototype itemProto;
        if (ItemPrototype.mTemplateList.TryGetValue(itemId, out itemProto))
        {
            SelectConfigId = itemId;
            string itemName = DataManager.GetStringLangById(itemProto.nameId);
            searchInput.OnValueChangeWithoutCallFunc(itemName);
        }
    }

    /// <summary>
    /// Any typing clears the chosen id, so searching only works after an entry is picked from the
    /// preview. Each bracketed segment is cut out; for example, "[Sword] x" becomes " x". The loop
    /// stops when the first "]" comes before the first "[", as in "a]b[c]". Every auction template
    /// whose localized name contains the text goes into the preview list.
    /// </summary>
    public void OnSearchInputChange()
    {
        SelectConfigId = 0;
        string strItemName = searchInput.value.Trim();
        if (string.IsNullOrEmpty(strItemName))
        {
            searchPreviewObj.SetActive(false);
            return;
        }

        int index1 = -1;
        int index2 = -1;
        while ((index1 = strItemName.IndexOf("[")) > -1 && (index2 = strItemName.IndexOf("]")) > index1)
        {
            strItemName = strItemName.Remove(index1, index2 - index1 + 1);
        }
        searchInput.OnValueChangeWithoutCallFunc(strItemName);
        List<ZalleVik.UIItemData> list = new List<ZalleVik.UIItemData>();
        foreach (var item in ItemAuction.mTemplateList)
        {
            string name = DataManager.GetItemName(item.Value.itemid);

            if (name.Contains(strItemName))
            {
                SearchItemData data = new SearchItemData();
                data.itemId = item.Value.itemid;
                list.Add(data);
            }
        }

        if (list.Count == 0)
        {
            searchPreviewObj.SetActive(false);
            return;
        }

        searchPreviewObj.SetActive(true);
        searchPreviewGrid.DataProvider = list;
    }

    /// <summary>
    /// Searches only with an id picked from the preview or history. It saves that id to history and
    /// requests page 1 for that id alone. It clears itemidList so that paging and post-purchase
    /// refreshes use the single-id query.
    /// </summary>
    public void OnClickSearch()
    {
        if (SelectConfigId == 0)
            return;

        GameSetting.Instance.SaveAuctionSearchHistory(SelectConfigId);

        equipConditionObj.SetActive(false);
        ensureBtnObj.SetActive(false);
        PageNum = 1;
        List<uint> useIdList = new List<uint>();
        List<uint> slotIdList = new List<uint>();
        useIdList.Add(SelectConfigId);
        Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction(0, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, useIdList, slotIdList, false, 0, 1000, 0, 0);
        Instance.itemidList.Clear();
    }

    /// <summary>
    /// Steps back one page and repeats the active query at the new offset. For example, moving to
    /// page 2 requests entries from EACH_PAGE_ITEM_COUNT onward. Sub-type 23 sends slot ids 15, 16
    /// and 17 instead of the chosen part. With no category, id list or chosen id, the page number
    /// changes but nothing is requested.
    /// </summary>
    private void OnClickPrevious()
    {
        if (pageNum <= 1)
            return;

        pageNum--;
        if (mSelectType != null && mSelectType.mainType == 0 && mSelectType.subType != 23)
        {
            if (classlimit == 0x8001)
                classlimit = 0;
            if (part == 100)
                part = 100;
            if (quality == 8)
                quality = 0;
            List<uint> useIdList1 = new List<uint>();
            List<uint> slotIdList1 = new List<uint>();
            slotIdList1.Add(part);
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 1, 1, 0, string.Empty, useIdList1, slotIdList1, false, minlevel, maxlevel, quality, mSelectType.heroClass);
        }
        else if (mSelectType != null && mSelectType.mainType == 0 && mSelectType.subType == 23)
        {
            // 按套装属性搜索
            if (classlimit == 0x8001)
                classlimit = 0;
            if (quality == 8)
                quality = 0;
            List<uint> useIdList1 = new List<uint>();
            List<uint> slotIdList1 = new List<uint>();
            slotIdList1.Add(15);
            slotIdList1.Add(16);
            slotIdList1.Add(17);
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 1, 1, 0, string.Empty, useIdList1, slotIdList1, false, minlevel, maxlevel, quality, mSelectType.heroClass);
        }
        else if (itemidList.Count > 0)
        {
            List<uint> slotIdList1 = new List<uint>();
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, itemidList, slotIdList1, false, 0, 1000, 0, 0);
        }
        else if (SelectConfigId != 0)
        {
            List<uint> useIdList1 = new List<uint>();
            List<uint> slotIdList1 = new List<uint>();
            useIdList1.Add(SelectConfigId);
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, useIdList1, slotIdList1, false, 0, 1000, 0, 0);
        }
    }

    /// <summary>
    /// Mirror of OnClickPrevious that moves forward, bounded by the page count from the last
    /// result. When that count is 0, pageNum (at least 1) already meets the bound, so the button
    /// does nothing.
    /// </summary>
    private void OnClickNext()
    {
        if (pageNum >= m_maxPageCount)
            return;

        pageNum++;
        if (mSelectType != null && mSelectType.mainType == 0 && mSelectType.subType != 23)
        {
            if (classlimit == 0x8001)
                classlimit = 0;
            if (part == 100)
                part = 100;
            if (quality == 8)
                quality = 0;
            List<uint> useIdList1 = new List<uint>();
            List<uint> slotIdList1 = new List<uint>();
            slotIdList1.Add(part);
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 1, 1, 0, string.Empty, useIdList1, slotIdList1, false, minlevel, maxlevel, quality, mSelectType.heroClass);
        }
        else if (mSelectType != null && mSelectType.mainType == 0 && mSelectType.subType == 23)
        {
            // 按套装属性搜索
            if (classlimit == 0x8001)
                classlimit = 0;
            if (quality == 8)
                quality = 0;
            List<uint> useIdList1 = new List<uint>();
            List<uint> slotIdList1 = new List<uint>();
            slotIdList1.Add(15);
            slotIdList1.Add(16);
            slotIdList1.Add(17);
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 1, 1, 0, string.Empty, useIdList1, slotIdList1, false, minlevel, maxlevel, quality, mSelectType.heroClass);
        }
        else if (itemidList.Count > 0)
        {
            List<uint> slotIdList1 = new List<uint>();
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, itemidList, slotIdList1, false, 0, 1000, 0, 0);
        }
        else if (SelectConfigId != 0)
        {
            List<uint> useIdList1 = new List<uint>();
            List<uint> slotIdList1 = new List<uint>();
            useIdList1.Add(SelectConfigId);
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction((pageNum - 1) * AuctionDef.EACH_PAGE_ITEM_COUNT, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, useIdList1, slotIdList1, false, 0, 1000, 0, 0);
        }
    }

    /// <summary>
    /// Toggles focus for the selected listing: it asks the server to remove the focus if the
    /// auction id is already in the focus list, otherwise to add it. The local list is not changed
    /// here.
    /// </summary>
    private void OnClickFocus()
    {
        if (m_selectBuyItem == null)
            return;

        if (Hero.MyHero.GameServerSession.m_AuctionHandler.m_auctionFocus.
            Find(i => i.m_auction.id == m_selectBuyItem.m_auction.id) != null)
        {
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendFocusItem(false, m_selectBuyItem.m_auction.id);
        }
        else
        {
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendFocusItem(true, m_selectBuyItem.m_auction.id);
        }
    }

    /// <summary>
    /// Opens the buy window for the selected listing, showing its quality, icon and available
    /// number, and starts the quantity at 1 with a total of one buy-now price.
    /// </summary>
    private void OnClickBuyForm()
    {
        if (m_selectBuyItem == null)
            return;

        buyWndObj.SetActive(true);

        DataManager.GetItemQualitySprite(m_selectBuyItem.m_item.m_pProto.itemId, itemQuality);
        DataManager.GetItemIconPath(m_selectBuyItem.m_item.m_pProto.itemId, itemIcon);
        itemNum.text = m_selectBuyItem.m_auction.number.ToString();

        m_buyNum = 1;
        selectNum.value = m_buyNum.ToString();
        totalPrice.text = (m_selectBuyItem.m_auction.BNPrice * m_buyNum).ToString();
    }

    /// <summary>
    /// Writes the clamped quantity back into the input and recomputes the total as BNPrice times
    /// the quantity, for example 3 x 150 = 450. The total turns red when GetMoney(6) is below it.
    /// Callers must have a selected listing.
    /// </summary>
    private void OnAllValueChange()
    {
        selectNum.OnValueChangeWithoutCallFunc(m_buyNum.ToString());
        uint allPrice = m_selectBuyItem.m_auction.BNPrice * m_buyNum;
        totalPrice.text = allPrice.ToString();
        if (Hero.MyHero.GetMoney(6) < allPrice)
            totalPrice.color = Color.red;
        else
            totalPrice.color = Color.white;
    }

    /// <summary>
    /// Clamps the typed quantity into 1..number. Text that fails to parse becomes 0 and so 1;
    /// typing 50 when 12 are listed gives 12. An empty field is left alone so that it can be
    /// cleared while typing.
    /// </summary>
    public void OnInputChange()
    {
        if (m_selectBuyItem == null)
            return;
        if (selectNum.value == string.Empty)
            return;

        int inputNum;
        int.TryParse(selectNum.value.Trim(), out inputNum);
        if (inputNum < 1)
            m_buyNum = 1;
        else if (inputNum > m_selectBuyItem.m_auction.number)
            m_buyNum = m_selectBuyItem.m_auction.number;
        else
            m_buyNum = (uint)inputNum;
        OnAllValueChange();
    }

    /// <summary>
    /// Raises the quantity by one, stopping at the listed number.
    /// </summary>
    public void OnBtnAdd()
    {
        if (m_selectBuyItem == null)
            return;
        if (m_buyNum >= m_selectBuyItem.m_auction.number)
            return;
        m_buyNum++;
        OnAllValueChange();
    }

    /// <summary>
    /// Lowers the quantity by one, never below 1.
    /// </summary>
    public void OnBtnReduce()
    {
        if (m_selectBuyItem == null)
            return;
        if (m_buyNum <= 1)
            return;
        m_buyNum--;
        OnAllValueChange();
    }

    private void OnClickCancel()
    {
        buyWndObj.SetActive(false);
    }

    /// <summary>
    /// Sends the purchase of m_buyNum units of the selected auction. An empty quantity field shows
    /// a message box and keeps the window open. Otherwise the window closes first. With no free bag
    /// slot, the full-bag flow is shown instead and nothing is sent.
    /// </summary>
    private void OnClickBuy()
    {
        if (selectNum.value == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349), true);
            return;
        }
        buyWndObj.SetActive(false);
        if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < 1)
        {
            ZalleVik.Form.GotoFullBag();
            return;
        }
        Hero.MyHero.GameServerSession.m_AuctionHandler.SendBnAuction(m_selectBuyItem.m_auction.id, m_buyNum);
    }
}
