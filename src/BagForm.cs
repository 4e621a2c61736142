/*
 * Runs the character bag window. It shows equipped items, bag slots filtered by tab, the hero's
 * fight attributes, a star-mark summary, and a sell mode that moves items from a candidate grid to
 * a selection grid while previewing the return. Storage events and attribute callbacks call
 * Dirty(true), and OnReset rebuilds the equip grid, bag list, attribute grid and labels from the
 * hero's item storage. Bag tabs work in two steps: PrepareItemData fills m_bagItemList by page
 * class, then the OnClickShow*Bag methods filter that list by prototype type into whichever grid
 * is active. In sell mode, InitSellView, the auto-select methods and UpdateSellGrid keep the three
 * sell lists in step, and ConfirmSell sends the chosen slots and counts to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class BagForm : TableForm
{
    /// <summary>
    /// Set in OnOpen and cleared in OnClose, so it is non-null only while the form is open.
    /// </summary>
    public static BagForm Instance = null;
    public UIItemGrid m_equipSlotGrid;
    public UILabel lbl_fight;
    public UIScrollView scollView;
    public UIItemGrid m_bagSlotGrid;
    public UILabel lbl_bag_capacity;
    public GameObject bagCapacityAddObj;

    public UIScrollView sell_scollView;
    public GameObject sell_red;
    public UIItemGrid sell_rightGrid;
    public UIItemGrid sell_centerGrid;
    public UIItemGrid sell_rewardGird;
    /// <summary>
    /// Sell mode has three lists. This one holds the sellable candidates, sell_centerList holds the
    /// items picked for sale, and sell_rewardList holds the preview of what selling them returns.
    /// </summary>
    public List<UIItemData> sell_rightList = new List<UIItemData>();
    public List<UIItemData> sell_centerList = new List<UIItemData>();
    public List<UIItemData> sell_rewardList = new List<UIItemData>();

    /// <summary>
    /// Currency type given to the single currency entry that UpdateSellReward adds to the reward
    /// preview.
    /// </summary>
    private CurrencyType Sell_Money_Type = CurrencyType.eSilver;

    private List<UIItemData> m_listEquipItem = new List<UIItemData>();
    private List<UIItemData> m_bagItemList = new List<UIItemData>();
    private List<UIItemData> m_bagEquipItemList = new List<UIItemData>();
    private List<UIItemData> m_bagDrugItemList = new List<UIItemData>(); 
    private List<UIItemData> m_bagAwardItemList = new List<UIItemData>();
    private List<UIItemData> m_bagMaterialsItemList = new List<UIItemData>();
    private List<UIItemData> m_bagOtherItemList = new List<UIItemData>();
    /// <summary>
    /// Page class shown by the previous refresh. PrepareItemData compares it with currType to tell
    /// when the page changed.
    /// </summary>
    private ItemPrototype.PageClass lastType;
    private ItemPrototype.PageClass currType;
    //btn
    public UIToggle[] bagTog;
    public UIToggle[] bagTog1;
    private Item _selectItem;

    public GameObject goSellView;
    public GameObject goBagView;

    public UIItemGrid mintMarkAttributeGrid;

    public GameObject yinJiTipsObj;
    public UILabel yinJiJieMianTitel;
    public UISprite yinJiJieMianIcon;
    public UISprite yinJiJieMianIcon1;
    public UILabel goYinjiJieMian;

    /// <summary>
    /// True while the sell view is open. OnClickConfirmSell does nothing unless it is set, and
    /// changing page or closing the form clears it.
    /// </summary>
    public static bool isItemCheck = false;

    /// <summary>
    /// Index 0 is the white-equipment auto-select check mark and index 1 is the green one.
    /// </summary>
    public UISprite[] m_AutoSprite;
    public bool m_AutoSelectWhiteEquip = false;
    public bool m_AutoSelectGreenEquip = false;

    public UIToggle equipTog;
    public UIToggle attrTog;
    public GameObject go_equip;
    public GameObject go_attr;
    private List<UIItemData> m_listAttri = new List<UIItemData>();
    public UIItemGrid m_gridAttr;
        
    public enum LeftTogType
    {
        EquipObj,
        AttrObj,
    }
    private LeftTogType curLeftType = LeftTogType.EquipObj;

    /// <summary>
    /// One EquipSlotData per entry of ItemDef.itemPartsSort, filled by RefreshEquips and read by
    /// SetYinJiJieMian.
    /// </summary>
    List<UIItemData> equips = new List<UIItemData>();
    private void SetAutoSelectState()
    {
    }

    /// <summary>
    /// Flips the white-equipment flag and shows or hides its check mark. The setting is saved
    /// before OnAutoSelectWhite runs because that method reads GameSetting, not the field. Turning
    /// the flag off does not move any item back to the candidate list.
    /// </summary>
    private void OnClickSetAutoWhiteEquip()
    {
        if (m_AutoSelectWhiteEquip)
        {
            m_AutoSelectWhiteEquip = false;
        }
        else
        {
            m_AutoSelectWhiteEquip = true;
        }
        m_AutoSprite[0].gameObject.SetActive(m_AutoSelectWhiteEquip);
        
        GameSetting.Instance.m_SellAutoSelectWhiteEquip = m_AutoSelectWhiteEquip;
        GameSetting.Instance.Save();
        OnAutoSelectWhite();
    }
    /// <summary>
    /// Green-equipment counterpart of OnClickSetAutoWhiteEquip: it saves the setting first, then
    /// OnAutoSelectGreen reads it. Turning the flag off does not undo earlier selections.
    /// </summary>
    private void OnClickSetAutoGreenEquip()
    {
        if (m_AutoSelectGreenEquip)
        {
            m_AutoSelectGreenEquip = false;
        }
        else
        {
            m_AutoSelectGreenEquip = true;
        }
        m_AutoSprite[1].gameObject.SetActive(m_AutoSelectGreenEquip);
        
        GameSetting.Instance.m_SellAutoSelectGreenEquip = m_AutoSelectGreenEquip;
        GameSetting.Instance.Save();
        OnAutoSelectGreen();
    }



    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BAG_FORM;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_BAG_FORM);
    }

    /// <summary>
    /// Makes the equip and attribute panes mutually exclusive, setting each toggle and object to
    /// the opposite of the other. It is a no-op when equipTog is not assigned.
    /// </summary>
    void ShowEquipTog(bool isShow)
    {
        if (equipTog == null)
            return;

        equipTog.value = isShow;
        attrTog.value = !isShow;

        go_equip.SetActive(isShow);
        go_attr.SetActive(!isShow);
    }
    /// <summary>
    /// Plays the click sound, records the equip pane as current and shows it. OnOpen calls this to
    /// start every open on the equip pane.
    /// </summary>
    public void OnClickEquipTog()
    {
        AudioController.Play("ui_45");
        SetLeftType(LeftTogType.EquipObj);
        ShowEquipTog(true);
    }
    void OnClickAttrTog()
    {
        AudioController.Play("ui_45");
        SetLeftType(LeftTogType.AttrObj);
        ShowEquipTog(false);
    }

    /// <summary>
    /// Only records the choice; ShowEquipTog does the visible switch.
    /// </summary>
    public void SetLeftType(LeftTogType type = LeftTogType.EquipObj)
    {
        curLeftType = type;
    }
    public override bool ReOpen()
    {
        return true;
    }
    /// <summary>
    /// Order matters here. Page types and isItemCheck are reset before anything reads them, and the
    /// hero attribute handler added here is removed in OnClose, so each open adds it once.
    /// RefreshEquips must run before SetYinJiJieMian, which reads equips and isEquipedItem.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        Instance = this;
        OnClickEquipTog();
        OnClickShowAllBag();
        lastType = ItemPrototype.PageClass.e_PageAll;
        currType = ItemPrototype.PageClass.e_PageAll;
        isItemCheck = false;
        Hero.MyHero.onAttrDataChanged += MyOnAtrDataChanged;

        ShowSellView(false);
        Dirty(true);
        yinJiTipsObj.SetActive(false);
        SetMintMarkAttributeGrid();
        RefreshEquips();
        SetYinJiJieMian();
        // Wraps the localized text in [u]...[/u] so the label renders it underlined.
        goYinjiJieMian.text = string.Format("[u]{0}[/u]", DataManager.GetStringLangById(352));
    }

    /// <summary>
    /// Switches between bag view and sell view. On returning to the bag, the bag scroll view is
    /// reset to its start.
    /// </summary>
    void ShowSellView(bool isShow)
    {
        OnOpenSellView(isShow);
        goBagView.SetActive(!isShow);
        if (!isShow)
        {
            scollView.ResetPosition();
        }

    }

    /// <summary>
    /// Rebuilds the reward preview from sell_centerList. Each item gives currency equal to sell
    /// count times sell price. When its prototype has an ItemEquip entry, the preview also adds
    /// that entry's split money, its split item, the refund for the strength config at strengthen
    /// level plus wing level, and one entry per gem. For example, 3 units at price 10 plus a split
    /// money of 5 add 35 to the currency entry. Items without an ItemEquip entry contribute only
    /// the sale money.
    /// </summary>
    public void UpdateSellReward()
    {
        // With nothing selected the grid is emptied, but sell_rewardList keeps its old entries
        // until the next non-empty rebuild clears it.
        if (sell_centerList.Count == 0 )
        {
            sell_rewardGird.DataProvider = null;
        }
        else
        {
            sell_rewardList.Clear();
            Dictionary<uint, uint> dDestroyItemIdDic = new Dictionary<uint, uint>();
            UIGameItemData currency = new UIGameItemData();
            currency.currencyType = Sell_Money_Type;
            for (int i = 0; i < sell_centerList.Count; i++)
            {
                Item item = sell_centerList[i] as Item; ;
                uint number = item.GetSellNum() * item.GetSellPrice();
                ItemEquip itemEquip = ItemEquip.GetEntry(item.m_pProto.itemId);
                if (itemEquip != null)
                {
                    number += itemEquip.splitmoneynummin;
                    // The split item needs both an item id and a count. It is merged by item id
                    // with any entry already in the list, including gem entries, so the same item
                    // appears once with a summed number.
                    if (itemEquip.splititemid != 0 && itemEquip.splititemnummin != 0)
                    {
                        bool exist = false;
                        for (int j = 0; j < sell_rewardList.Count; j++)
                        {
                            UIGameItemData data = sell_rewardList[j] as UIGameItemData;
                            if (data.pItem.m_pProto.itemId == itemEquip.splititemid)
                            {
                                data.number += itemEquip.splititemnummin;
                                sell_rewardList[j] = data;
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            UIGameItemData data = Item.CreateGameItemData(itemEquip.splititemid, itemEquip.splititemnummin);
                            if (data != null)
                            {
                                sell_rewardList.Add(data);
                            }
                        }
                    }
                    
                    ItemStrengthConfig dItemStrengthConfig;
                    // The config key is the sum of the two levels. For example, strengthen level 5
                    // with wing level 2 looks up key 7. With no matching key, the item gives no
                    // strength refund.
                    if(ItemStrengthConfig.mTemplateList.TryGetValue(item.GetEquipStrengthenLevel() + item.GetWingExLv(), out dItemStrengthConfig))
                    {
                        number += dItemStrengthConfig.returnSliver;
                        // Refund items are summed per item id in dDestroyItemIdDic and added only
                        // after all items are processed, so several items returning the same id
                        // show as one entry.
                        if (dItemStrengthConfig.returnItemCount > 0 )
                        {
                            if (!dDestroyItemIdDic.ContainsKey(dItemStrengthConfig.returnItemId))
                            {
                                dDestroyItemIdDic.Add(dItemStrengthConfig.returnItemId, dItemStrengthConfig.returnItemCount);
                            }
                            else
                            {
                                dDestroyItemIdDic[dItemStrengthConfig.returnItemId] += dItemStrengthConfig.returnItemCount;
                            }
                        }

                    }
                    // Each of the six gem slots with a non-zero id adds its own entry of count 1.
                    // These entries are not merged, so two equal gems appear twice.
                    for (int j = 0; j < 6; ++j)
                    {
                        if (item.m_gemId[j] != 0)
                        {
                            UIGameItemData data = Item.CreateGameItemData(item.m_gemId[j], 1);
                            if (data != null)
                            {
                                sell_rewardList.Add(data);
                            }
                        }
                    }

                }
                currency.number += number;
            }
            // The currency entry is added after the split and gem entries, and only when the total
            // is positive, so an all-zero sale shows no money line.
            if (currency.number > 0)
            {
                sell_rewardList.Add(currency);
            }

            foreach (var item in dDestroyItemIdDic)
            {
                UIGameItemData data = Item.CreateGameItemData(item.Key,item.Value);
                if (data != null)
                {
                    sell_rewardList.Add(data);
                }
            }
            sell_rewardGird.DataProvider = sell_rewardList;
            sell_rewardGird.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Shows or hides the sell panel. Nothing else is initialised here.
    /// </summary>
    void OnOpenSellView(bool isShow)
    {
        goSellView.SetActive(isShow);
        if (!isShow) return;
    }
    void OnClickTypeTip()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400001039), true);
    }
    /// <summary>
    /// Enters sell mode. Both tab sets are forced to "all", and isItemCheck is set so confirm
    /// works. InitSellView fills the candidates from m_bagItemList, which holds only the current
    /// page class. The saved auto-select flags are then loaded into the fields and check marks, and
    /// applied to the fresh candidate list.
    /// </summary>
    void OnClickEnterSellView()
    {
        bagTog[0].value = true;
        bagTog[1].value = false;
        bagTog[2].value = false;
        bagTog[3].value = false;
        bagTog[4].value = false;
        bagTog[5].value = false;
        isItemCheck = true;
        ShowSellView(true);
        InitSellView();

        bagTog1[0].value = true;
        bagTog1[1].value = false;
        bagTog1[2].value = false;
        bagTog1[3].value = false;
        bagTog1[4].value = false;
        bagTog1[5].value = false;
        
        m_AutoSelectWhiteEquip = GameSetting.Instance.m_SellAutoSelectWhiteEquip;
        m_AutoSelectGreenEquip = GameSetting.Instance.m_SellAutoSelectGreenEquip;

        m_AutoSprite[0].gameObject.SetActive(m_AutoSelectWhiteEquip);
        m_AutoSprite[1].gameObject.SetActive(m_AutoSelectGreenEquip);
        
        OnAutoSelectWhite();
        OnAutoSelectGreen();
    }

    /// <summary>
    /// When the saved white flag is on, moves every candidate with quality 1 that CanEquip reports
    /// true into the sell selection. Matches are gathered in the foreach first and removed in a
    /// second loop, because removing from sell_rightList while enumerating it would throw.
    /// </summary>
    void OnAutoSelectWhite()
    {
        if (GameSetting.Instance.m_SellAutoSelectWhiteEquip == true)
        {
            foreach (UIItemData data in sell_rightList)
            {
                if (data == null) continue;
                Item item = (Item)data;
                if (item.GetQuality() == 1 && item.CanEquip())
                {
                    sell_centerList.Add(item);
                }
            }
            // Removes every selected item from the candidates, including items picked earlier.
            // After this no item is in both lists.
            for (int i = 0; i < sell_centerList.Count; ++i)
            {
                if (sell_rightList.Contains(sell_centerList[i]))
                {
                    sell_rightList.Remove(sell_centerList[i]);
                }
            }
            UpdateSellGrid();
        }
    }
    /// <summary>
    /// Same as OnAutoSelectWhite but for quality 2. The two methods can run back to back, each
    /// adding its own quality to the selection.
    /// </summary>
    void OnAutoSelectGreen()
    {
        if (GameSetting.Instance.m_SellAutoSelectGreenEquip == true)
        {
            foreach (UIItemData data in sell_rightList)
            {
                if (data == null) continue;
                Item item = (Item)data;
                if (item.GetQuality() == 2 && item.CanEquip())
                {
                    sell_centerList.Add(item);
                }
            }
            for (int i = 0; i < sell_centerList.Count; ++i)
            {
                if (sell_rightList.Contains(sell_centerList[i]))
                {
                    sell_rightList.Remove(sell_centerList[i]);
                }
            }
            UpdateSellGrid();
        }
    }

    /// <summary>
    /// Builds the candidate list from the current bag page. Items whose prototype sale field is 0
    /// are skipped. The sell count of every other item is preset to its full stack via GetOverlap,
    /// so selling a stack sells all of it.
    /// </summary>
    void InitSellView()
    {
        sell_rightList.Clear();
        sell_centerList.Clear();
        foreach (UIItemData data in m_bagItemList)
        {
            if (data == null) continue;
            Item item = (Item)data;
            if (item.m_pProto.sale == 0)
            {
                continue;
            }
            item.SetSellNum(item.GetOverlap());
            sell_rightList.Add(item);
        }
        UpdateSellGrid();
        sell_scollView.ResetPosition();
    }

    /// <summary>
    /// Single refresh point for sell mode. It pushes the selection grid, re-applies the checked
    /// recycle tab to the candidate grid, and rebuilds the reward preview.
    /// </summary>
    public void UpdateSellGrid()
    {
        sell_centerGrid.DataProvider = sell_centerList;

        OnClickUpdateRecycleBag();
        UpdateSellReward();
        // If the selection is at least as tall as the panel, the view scrolls to the far end on y
        // (drag amount 1) so newly added items are visible. Otherwise it resets to the start.
        UIScrollView scrollView = sell_centerGrid.GetComponent<UIScrollView>();
        if (scrollView.panel != null)
        {
            scrollView.CalculateEnable();
            if (scrollView.bounds.size.y >= scrollView.panel.GetViewSize().y)
            {
                scrollView.SetDragAmount(0, 1, false);
            }
            else
            {
                scrollView.ResetPosition();
            }
        }
        
    }

    /// <summary>
    /// Checks the whole selection before sending. If any item has prototype quality 4 or higher, a
    /// confirm box opens whose OK button leads to ConfirmSell, and nothing is sent yet. An empty
    /// selection only shows a hint.
    /// </summary>
    void OnClickConfirmSell()
    {
        if (isItemCheck)
        {
            if (sell_centerList.Count != 0)
            {
                foreach (Item item in sell_centerList)
                {
                    if (item.m_pProto.quality >= 4)
                    {
                        MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100726), DataManager.GetCommandName(CommandName.eOK), new Response(ConfirmSellMsg), DataManager.GetCommandName(CommandName.eCancel), null);
                        return;
                    }
                }

                ConfirmSell();
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400001040), true);
            }
        }

    }
    /// <summary>
    /// Response callback for the high-quality confirm box. The box itself is not used.
    /// </summary>
    void ConfirmSellMsg(MessageBox messageBox)
    {
        ConfirmSell();
    }
    /// <summary>
    /// Sends two parallel lists, where index i of id is the bag slot and index i of number is the
    /// count to sell from that slot.
    /// </summary>
    void ConfirmSell()
    {
        List<uint> id = new List<uint>();
        List<uint> number = new List<uint>();
        foreach (Item item in sell_centerList)
        {
            id.Add(item.GetSlot());
            number.Add(item.GetSellNum());
        }
        Hero.MyHero.GameServerSession.m_ItemHandler.SendSellMulItem(id, number);
    }

    /// <summary>
    /// Leaves sell mode. UpdateSellGrid runs while the sell lists are still full, so the grids are
    /// redrawn before the lists are cleared. Then the bag view returns and the bag tabs are reset
    /// to "all".
    /// </summary>
    public void OnClickCloseSellView()
    {
        bagTog1[0].value = true;
        bagTog1[1].value = false;
        bagTog1[2].value = false;
        bagTog1[3].value = false;
        bagTog1[4].value = false;
        bagTog1[5].value = false;
        UpdateSellGrid();
        isItemCheck = false;
        sell_rightList.Clear();
        sell_centerList.Clear();
        ShowSellView(false);        
        bagTog[0].value = true;
        bagTog[1].value = false;
        bagTog[2].value = false;
        bagTog[3].value = false;
        bagTog[4].value = false;
        bagTog[5].value = false;
        
    }

    /// <summary>
    /// Builds the equip grid in a fixed order: equip slots 0 to 5, then 15 to 17, then 13, giving
    /// ten entries. The grid shows them in this add order.
    /// </summary>
    public void PrepareEquipItemData()
    {
        m_listEquipItem.Clear();
     
        for (uint i = 0; i < 6; i++)
        {
            if (Hero.MyHero.GetItemStorage() != null)
            {
                uint itemSlotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(i);
                m_listEquipItem.Add(Hero.MyHero.GetItemStorage().GetItem(itemSlotId));
            }
             
         }
 
        for (uint i = 15;  i <= 17  ; i++)
        {
             if ( Hero.MyHero.GetItemStorage() != null)
             {
                 uint itemSlotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(i);
                 m_listEquipItem.Add(Hero.MyHero.GetItemStorage().GetItem(itemSlotId));
             }
        }
 
         uint isItemSlotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(13);

         m_listEquipItem.Add(Hero.MyHero.GetItemStorage().GetItem(isItemSlotId));

        m_equipSlotGrid.DataProvider = m_listEquipItem;
    }

    /// <summary>
    /// Counts bag items on one page class. Bag slots start at 20 and run to 20 + capacity,
    /// exclusive; for example, capacity 100 scans 20 to 119. With bbind set, bound items are
    /// skipped. Unlike PrepareItemData, e_PageAll is not special-cased and is compared with each
    /// item's page class.
    /// </summary>
    public static uint PrepareItemNumData(ItemPrototype.PageClass pageType,bool bbind = false)
    {
        uint itemCount = 0;
        if (Hero.MyHero != null && Hero.MyHero.GetItemStorage() != null)
        {
            for (uint i = 20; i < 20 + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
            {
                Item item = Hero.MyHero.GetItemStorage().GetItem(i);
                if (item != null)
                {
                    if (bbind)
                    {
                        if (item.IsBinded())
                        {
                            continue;
                        }
                    }

                    if (pageType == Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType))
                    {
                        itemCount++;
                    }
                }
            }
        }
        return itemCount;
    }
    /// <summary>
    /// Same scan as PrepareItemNumData, but it counts only items with prototype quality 4 or
    /// higher. Bound items are always excluded here, whatever bbind says.
    /// </summary>
    public static uint PrepareItemNumDataByPurpleAbove(ItemPrototype.PageClass pageType, bool bbind = false)
    {
        uint itemCount = 0;
        if (Hero.MyHero != null && Hero.MyHero.GetItemStorage() != null)
        {
            for (uint i = 20; i < 20 + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
            {
                Item item = Hero.MyHero.GetItemStorage().GetItem(i);
                if (item != null)
                {
                    if (bbind)
                    {
                        if (item.IsBinded())
                        {
                            continue;
                        }
                    }

                    if (pageType == Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType) && item.m_pProto.quality >= 4 && !item.IsBinded())
                    {
                        itemCount++;
                    }
                }
            }
        }
        return itemCount;
    }

    /// <summary>
    /// Rebuilds m_bagItemList for currType from bag slots 20 to 20 + capacity, exclusive. e_PageAll
    /// takes every non-empty slot. OnClickUpdateBag then re-applies the checked tab, so the grid
    /// shows page class and tab filters together.
    /// </summary>
    void PrepareItemData()
    {
        
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null)
        {
            return;
        }
        // On a page change the scroll returns to the start and sell checking is turned off.
        // lastType is then synced, so this runs once per change.
        if (lastType != currType)
        {
            scollView.ResetPosition();
            isItemCheck = false;
            lastType = currType;
        }
        m_bagItemList.Clear();
        for (uint i = 20; i < 20 + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            if (item != null)
            {
                if (currType == ItemPrototype.PageClass.e_PageAll)
                {
                    m_bagItemList.Add(item);
                }
                else
                {
                    if (currType == Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType))
                    {
                        m_bagItemList.Add(item);
                    }
                }

                
            }

        }

        // The enlarge button shows only while the bag can still grow past its current capacity.
        if (Hero.MyHero.GetItemStorage().GetMaxCapacity() > Hero.MyHero.GetItemStorage().GetBagCapacity())
        {
            bagCapacityAddObj.SetActive(true);
        }
        else
        {
            bagCapacityAddObj.SetActive(false);
        }

        OnClickUpdateBag();

    }
    /// <summary>
    /// Subscribes to the hero's self attribute object once per component lifetime. OnDestroy
    /// removes it, unlike the open/close pair used for onAttrDataChanged.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnSelfAtrDataChanged;
    }

    public void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnSelfAtrDataChanged;
    }

    /// <summary>
    /// Ignores changes while the form is hidden. Otherwise ids 16, 17 and 18 mark the form dirty.
    /// </summary>
    void myOnSelfAtrDataChanged(uint attrId)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (attrId == 16
            || attrId == 17
            || attrId == 18)
        {
            Dirty(true);
        }
    }
    /// <summary>
    /// Undoes the per-open state from OnOpen, including the hero attribute subscription, so a later
    /// reopen does not add a second handler.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        Instance = null;
        isItemCheck = false;
        Hero.MyHero.onAttrDataChanged -= MyOnAtrDataChanged;
    }
    /// <summary>
    /// Rebuilds everything the window shows from current hero data. The capacity label is filled
    /// with used slots first, then total bag capacity.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        PrepareAttrData();
        RefreshCurrencyNum();
        PrepareEquipItemData();
        PrepareItemData();
        lbl_fight.text = string.Format(DataManager.GetStringLangById(520000531), GameSession.Instance.m_ItemHandler.m_EquipFight);
		lbl_bag_capacity.text = string.Format(DataManager.GetStringLangById(520000532), Hero.MyHero.GetItemStorage().GetUsedBagCapacity(),Hero.MyHero.GetItemStorage().GetBagCapacity());
    }
    /// <summary>
    /// Lists fight attributes by index. Only the first 15 are taken, or fewer if the array is
    /// shorter, and index 5 is skipped, so at most 14 entries appear. Each entry's id is its index.
    /// </summary>
    private void PrepareAttrData()
    {
        if (m_gridAttr == null) return;
        m_listAttri.Clear();

        for (int i = 0; i < UnitDef.FIGHT_ATTRIBUTES.Length && i < 15; i++)
        {
            if (i == 5) { continue; }
            int value = Hero.MyHero.m_FightAttValues[i];

            AttrRandPair pair = new AttrRandPair();
            pair.id = (uint)i;
            pair.curVal = value;
            m_listAttri.Add(pair);
        }
        m_gridAttr.DataProvider = m_listAttri;
    }

    

    /// <summary>
    /// Scans a fixed slot range from 20 to 621, whatever the bag's current capacity. It returns
    /// true at the first item of type 25 or 27, the same types the award tab shows.
    /// </summary>
    public static bool HaveGiftInBag()
    {
        for (uint i = 20; i < 622; i++)
        {
            if ( Hero.MyHero.GetItemStorage() != null)
            {
                Item item = Hero.MyHero.GetItemStorage().GetItem(i);
                if (item != null)
                {
                    if (item.GetItemType() == 25 ||
                        item.GetItemType() == 27)
                    {
                        return true;
                    }
                }
            }
           
        }

        return false;
    }
    /// <summary>
    /// Any item load, add, remove, swap, sell or storage upgrade event marks the form dirty, so the
    /// bag is rebuilt after the change.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes mpeType = args.Type;
        if (mpeType == MPETypes.ITEMSTORAGE_LOAD || mpeType == MPETypes.ITEM_REMOVE || mpeType == MPETypes.ITEMSTORAGE_SWAP 
            || mpeType == MPETypes.ITEM_SELL || mpeType == MPETypes.ITEM_ADD)
        {
            Dirty(true);
        }
        else if (mpeType == MPETypes.ITEMSTORAGE_UPGRADE)
        {
            Dirty(true);
        }
    }
    /// <summary>
    /// Covers ids 16 to 19, one more than myOnSelfAtrDataChanged. Unlike that handler it does not
    /// check whether the form is active.
    /// </summary>
    private void MyOnAtrDataChanged(uint attrId)
    {
        if (attrId == 18 || attrId == 16
            || attrId == 17
            || attrId == 19)
        {
            Dirty(true);
        }
    }


    /// <summary>
    /// Each page button stores the old page in lastType before setting the new one, so
    /// PrepareItemData sees the change and resets scroll and sell checking.
    /// </summary>
    void OnClickDisAllItem()
    {
        lastType = currType;
        currType = ItemPrototype.PageClass.e_PageAll;
        PrepareItemData();
    }
    void OnClickEquipItem()
    {
        lastType = currType;
        currType = ItemPrototype.PageClass.e_PageEquip;
        PrepareItemData();
    }
    void OnClickPropertyItem()
    {
        lastType = currType;
        currType = ItemPrototype.PageClass.e_PageItem;
        PrepareItemData();
    }

    void OnClickOtherItem()
    {
        lastType = currType;
        currType = ItemPrototype.PageClass.e_PageOther;
        PrepareItemData();
    }

    /// <summary>
    /// Clears the storage's check-equip data before asking the server to arrange the bag.
    /// </summary>
    void OnClickArrange()
    {
        Hero.MyHero.GetItemStorage().ClearCheckEquipData();
        GameSession.Instance.m_ItemHandler.SendArrangeItem(ItemDef.StorageType.eStorageBag);
    }

    /// <summary>
    /// Re-applies the first checked bag tab, in index order. If none is checked, the grid keeps its
    /// previous content.
    /// </summary>
    void OnClickUpdateBag()
    {
        if (this.bagTog[0].value)
        {
            OnClickShowAllBag();
        }
        else if (this.bagTog[1].value)
        {
            OnClickShowEquipBag();
        }
        else if (this.bagTog[2].value)
        {
            OnClickShowDrugBag();
        }
        else if (this.bagTog[3].value)
        {
            OnClickShowMaterialsBag();
        }
        else if (this.bagTog[4].value)
        {
            OnClickShowAwardBag();
        }
        else if (this.bagTog[5].value)
        {
            OnClickShowOtherBag();
        }

    }

    /// <summary>
    /// Same routing as OnClickUpdateBag but driven by the sell-view tabs, bagTog1.
    /// </summary>
    void OnClickUpdateRecycleBag()
    {
        if (this.bagTog1[0].value)
        {
            OnClickShowAllBag();
        }
        else if (this.bagTog1[1].value)
        {
            OnClickShowEquipBag();
        }
        else if (this.bagTog1[2].value)
        {
            OnClickShowDrugBag();
        }
        else if (this.bagTog1[3].value)
        {
            OnClickShowMaterialsBag();
        }
        else if (this.bagTog1[4].value)
        {
            OnClickShowAwardBag();
        }
        else if (this.bagTog1[5].value)
        {
            OnClickShowOtherBag();
        }
    }

    /// <summary>
    /// Needs at least 80 of money type 3. If that is short, a hint is shown, and when money type 2
    /// has 80 or more, OnClickAddBindGold is called instead. Otherwise one storage upgrade is
    /// requested.
    /// </summary>
    void ConfirmEnlargeInventory(MessageBox messageBox)
    {
        if (Hero.MyHero.GetMoney(3) < 80)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000075), true);

            if (Hero.MyHero.GetMoney(2) >= 80)
            {
                OnClickAddBindGold();
            }

            return;
        }
        Hero.MyHero.GameServerSession.m_ItemHandler.SendUpgradeItemStorage(1);
        
    }
    /// <summary>
    /// The prompt text is formatted with the number of slots still available to add, max capacity
    /// minus current capacity.
    /// </summary>
    public void OnClickAddCapacity()
    {

        string desc = string.Format(DataManager.GetStringLangById(510001203), (Hero.MyHero.GetItemStorage().GetMaxCapacity() - Hero.MyHero.GetItemStorage().GetBagCapacity()));
        MessageManager.Instance.PopMsgBox(desc, DataManager.GetCommandName(CommandName.eOK), new Response(ConfirmEnlargeInventory), DataManager.GetCommandName(CommandName.eCancel), null);

    }

    /// <summary>
    /// Passes the request to a CharacterBagForm at or above this object. If there is none, it does
    /// nothing.
    /// </summary>
    void OnClickStrength()
    {
        CharacterBagForm characterBag = this.GetComponentInParent<CharacterBagForm>();
        if (characterBag != null)
        {
            characterBag.OnClickHelpStrength();
        }

    }



    /// <summary>
    /// Each OnClickShow*Bag method checks whether the bag grid is active in the hierarchy. If it
    /// is, the method sets bagTog and fills m_bagSlotGrid from m_bagItemList. If not, it sets
    /// bagTog1 and fills sell_rightGrid from sell_rightList.
    /// </summary>
    void OnClickShowAllBag()
    {
        AudioController.Play("ui_45");
        ResetViewPostion();
        if (m_bagSlotGrid.gameObject.activeInHierarchy)
        {
            this.bagTog[0].value = true;
            this.bagTog[1].value = false;
            this.bagTog[2].value = false;
            this.bagTog[3].value = false;
            this.bagTog[4].value = false;
            this.bagTog[5].value = false;
            m_bagSlotGrid.DataProvider = m_bagItemList;
        }
        else
        {
            bagTog1[0].value = true;
            bagTog1[1].value = false;
            bagTog1[2].value = false;
            bagTog1[3].value = false;
            bagTog1[4].value = false;
            bagTog1[5].value = false;
            sell_rightGrid.DataProvider = sell_rightList;
        }
        
    }
    /// <summary>
    /// The equipment tab takes type 11 except subtype 7, which the drug tab shows. The same list is
    /// cleared and reused for whichever grid is active.
    /// </summary>
    void OnClickShowEquipBag()
    {
        AudioController.Play("ui_45");
        this.m_bagEquipItemList.Clear();
        ResetViewPostion();

        if (m_bagSlotGrid.gameObject.activeInHierarchy)
        {
            this.bagTog[0].value = false;
            this.bagTog[1].value = true;
            this.bagTog[2].value = false;
            this.bagTog[3].value = false;
            this.bagTog[4].value = false;
            this.bagTog[5].value = false;

            foreach (Item item in m_bagItemList)
            {
                if (item.m_pProto.type == 11
                    && item.m_pProto.subType != 7)
                {
                    m_bagEquipItemList.Add(item);
                }
            }
            m_bagSlotGrid.DataProvider = m_bagEquipItemList;
        }
        else
        {
            bagTog1[0].value = false;
            bagTog1[1].value = true;
            bagTog1[2].value = false;
            bagTog1[3].value = false;
            bagTog1[4].value = false;
            bagTog1[5].value = false;
            foreach (Item item in sell_rightList)
            {
                if (item.m_pProto.type == 11
                    && item.m_pProto.subType != 7)
                {
                    m_bagEquipItemList.Add(item);
                }
            }
            sell_rightGrid.DataProvider = m_bagEquipItemList;
        }
    }
    /// <summary>
    /// Drug tab: type 14 plus type 11 subtype 7.
    /// </summary>
    void OnClickShowDrugBag()
    {
        AudioController.Play("ui_45");
        this.m_bagDrugItemList.Clear();
        ResetViewPostion();

        if (m_bagSlotGrid.gameObject.activeInHierarchy)
        {
            this.bagTog[0].value = false;
            this.bagTog[1].value = false;
            this.bagTog[2].value = true;
            this.bagTog[3].value = false;
            this.bagTog[4].value = false;
            this.bagTog[5].value = false;
            foreach (Item item in m_bagItemList)
            {
                if (item.m_pProto.type == 14
                    || (item.m_pProto.type == 11
                    && item.m_pProto.subType == 7))
                {
                    m_bagDrugItemList.Add(item);
                }
            }
            m_bagSlotGrid.DataProvider = m_bagDrugItemList;
        }
        else
        {
            bagTog1[0].value = false;
            bagTog1[1].value = false;
            bagTog1[2].value = true;
            bagTog1[3].value = false;
            bagTog1[4].value = false;
            bagTog1[5].value = false;
            foreach (Item item in sell_rightList)
            {
                if (item.m_pProto.type == 14
                    || (item.m_pProto.type == 11
                    && item.m_pProto.subType == 7))
                {
                    m_bagDrugItemList.Add(item);
                }
            }
            sell_rightGrid.DataProvider = m_bagDrugItemList;
        }
    }
    /// <summary>
    /// Materials tab: types 13, 31 and 32.
    /// </summary>
    void OnClickShowMaterialsBag()
    {
        AudioController.Play("ui_45");
        this.m_bagMaterialsItemList.Clear();
        ResetViewPostion();
        if (m_bagSlotGrid.gameObject.activeInHierarchy)
        {
            this.bagTog[0].value = false;
            this.bagTog[1].value = false;
            this.bagTog[2].value = false;
            this.bagTog[3].value = true;
            this.bagTog[4].value = false;
            this.bagTog[5].value = false;
            foreach (Item item in m_bagItemList)
            {
                if (item.m_pProto.type == 13 
                    || item.m_pProto.type == 31
                    || item.m_pProto.type == 32)
                {
					m_bagMaterialsItemList.Add(item);
				}
			}
			m_bagSlotGrid.DataProvider = m_bagMaterialsItemList;
        }
        else
        {
            bagTog1[0].value = false;
            bagTog1[1].value = false;
            bagTog1[2].value = false;
            bagTog1[3].value = true;
            bagTog1[4].value = false;
            bagTog1[5].value = false;
            foreach (Item item in sell_rightList)
            {
                if (item.m_pProto.type == 13
                    || item.m_pProto.type == 31
                    || item.m_pProto.type == 32)
                {
                    m_bagMaterialsItemList.Add(item);
                }
            }
            sell_rightGrid.DataProvider = m_bagMaterialsItemList;
        }
    }
    /// <summary>
    /// Award tab: types 25 and 27, the same types HaveGiftInBag looks for.
    /// </summary>
    void OnClickShowAwardBag()
    {
        AudioController.Play("ui_45");
        m_bagAwardItemList.Clear();
        ResetViewPostion();
        if (m_bagSlotGrid.gameObject.activeInHierarchy)
        {
            this.bagTog[0].value = false;
            this.bagTog[1].value = false;
            this.bagTog[2].value = false;
            this.bagTog[3].value = false;
            this.bagTog[4].value = true;
            this.bagTog[5].value = false;
            foreach (Item item in m_bagItemList)
            {
                if (item.m_pProto.type == 25
                    || item.m_pProto.type == 27)
                {
                    m_bagAwardItemList.Add(item);
                }
            }
            m_bagSlotGrid.DataProvider = m_bagAwardItemList;
        }
        else
        {
            bagTog1[0].value = false;
            bagTog1[1].value = false;
            bagTog1[2].value = false;
            bagTog1[3].value = false;
            bagTog1[4].value = true;
            bagTog1[5].value = false;
            foreach (Item item in sell_rightList)
            {
                if (item.m_pProto.type == 25
                    || item.m_pProto.type == 27)
                {
                    m_bagAwardItemList.Add(item);
                }
            }
            sell_rightGrid.DataProvider = m_bagAwardItemList;
        }
    }
    /// <summary>
    /// Other tab: everything not in the other tabs. Type 21 is excluded here and matched by no
    /// other tab, so such items appear only under "all".
    /// </summary>
    void OnClickShowOtherBag()
    {
        AudioController.Play("ui_45");
        m_bagOtherItemList.Clear();
        ResetViewPostion();
        if (m_bagSlotGrid.gameObject.activeInHierarchy)
        {
            this.bagTog[0].value = false;
            this.bagTog[1].value = false;
            this.bagTog[2].value = false;
            this.bagTog[3].value = false;
            this.bagTog[4].value = false;
            this.bagTog[5].value = true;

			foreach (Item item in m_bagItemList)
			{
				if (item.m_pProto.type != 25
					&& item.m_pProto.type != 27
					&& item.m_pProto.type != 13
					&& item.m_pProto.type != 14
					&& item.m_pProto.type != 21
					&& item.m_pProto.type != 11
                    && item.m_pProto.type != 31
                    && item.m_pProto.type != 32)
				{
					m_bagOtherItemList.Add(item);
				}
			}
            m_bagSlotGrid.DataProvider = m_bagOtherItemList;
        }
        else
        {
            bagTog1[0].value = false;
            bagTog1[1].value = false;
            bagTog1[2].value = false;
            bagTog1[3].value = false;
            bagTog1[4].value = false;
            bagTog1[5].value = true;
            foreach (Item item in sell_rightList)
            {
                if (item.m_pProto.type != 25
                    && item.m_pProto.type != 27
                    && item.m_pProto.type != 13
                    && item.m_pProto.type != 14
                    && item.m_pProto.type != 21
                    && item.m_pProto.type != 11
                    && item.m_pProto.type != 31
                    && item.m_pProto.type != 32)
                {
                    m_bagOtherItemList.Add(item);
                }
            }
            sell_rightGrid.DataProvider = m_bagOtherItemList;
        }
    }
    /// <summary>
    /// Resets the nearest UIScrollView found at or above scollView's game object, if one exists.
    /// </summary>
    void ResetViewPostion()
    {
        UIScrollView uiscollView = NGUITools.FindInParents<UIScrollView>(scollView.gameObject);
        if (uiscollView != null)
            uiscollView.ResetPosition();
    }

    /// <summary>
    /// Stops if the entry check for 120 fails. Otherwise it closes this bag form before pushing the
    /// system equip form, then opens that form's equip star page.
    /// </summary>
    public void OnClickOpenYinJiView()
    {
        if (!UnityHelper.CheckCanEnter(120, true))
        {
            return;
        }

        yinJiTipsObj.SetActive(false);
        Form.SafeClose(this);
        SystemEquipView systemEquipView = (MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_EQUIPE)) as SystemEquipView;
        systemEquipView.OnClickEquipStar();

    }
    /// <summary>
    /// Opens the tips panel and refreshes its grid, slot data and summary in the same order OnOpen
    /// uses.
    /// </summary>
    void OnClickOpenYinJiTips()
    {
        
        yinJiTipsObj.SetActive(true);
        SetMintMarkAttributeGrid();
        RefreshEquips();
        SetYinJiJieMian();
    
    }
    void CloseYinJiTips()
    {
        yinJiTipsObj.SetActive(false);
    }
    /// <summary>
    /// Lists star-equip templates that have any non-zero attribute value. The first attribute wins;
    /// the second is used only when the first value is 0. For example, attrvalue1 = 0 and
    /// attrvalue2 = 50 gives attrtype2 with 50.
    /// </summary>
    void SetMintMarkAttributeGrid()
    {
        List<UIItemData> dataList = new List<UIItemData>();
        
        dataList.Clear();
        foreach (CharacterStarEquip el in CharacterStarEquip.mTemplateList.Values)
        {
            if (el.attrvalue1 != 0 || el.attrvalue2 !=0)
            {
                AttrRandPair attr = new AttrRandPair();
                attr.nameId = el.nameid;
                attr.id = el.id;

                if (el.attrvalue1 != 0)
                {
                    attr.typeNum = el.attrtype1;
                    attr.attribute = el.attrvalue1;
                }
                else if (el.attrvalue2 != 0)
                {
                    attr.typeNum = el.attrtype2;
                    attr.attribute = el.attrvalue2;
                }

                dataList.Add(attr);
            }
            
        }
        
        mintMarkAttributeGrid.DataProvider = dataList;

    }
    /// <summary>
    /// Builds one entry per part in ItemDef.itemPartsSort. The part value is used as the storage
    /// slot to look up and as the index into the hero's star arrays. nextStarLevel gets the
    /// template with id + 1, or stays unset when there is none. Afterwards isEquipedItem is true
    /// only if every entry has a non-zero star id, and only then are the entries sorted.
    /// </summary>
    public void RefreshEquips()
    {
        equips.Clear();

        for (uint i = 0; i < ItemDef.itemPartsSort.Length; i++)
        {
            EquipSlotData equipSlotData = new EquipSlotData();

            equipSlotData.partId = (uint)(EquipType)ItemDef.itemPartsSort[i];
            if (Hero.MyHero.GetItemStorage() != null)
            {
                Item item = Hero.MyHero.GetItemStorage().GetItem((uint)ItemDef.itemPartsSort[i]);
                if (item != null)
                {
                    equipSlotData.equipedItem = item;
                }
            }
            if (Hero.MyHero.m_CharacterStar != null)
            {
                if (Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]] != null)
                {
                    equipSlotData.currentPercent = Hero.MyHero.m_CharacterStar.percent[(int)ItemDef.itemPartsSort[i]];
                    equipSlotData.currenetStar = Hero.MyHero.m_CharacterStar.pStarEquip[(int)ItemDef.itemPartsSort[i]];
                    equipSlotData.currentFighting = Hero.MyHero.m_CharacterStar.fighting[(int)ItemDef.itemPartsSort[i]];
                    equipSlotData.maxPercent = Hero.MyHero.m_CharacterStar.maxpercent[(int)ItemDef.itemPartsSort[i]];
                    CharacterStarEquip.mTemplateList.TryGetValue(equipSlotData.currenetStar.id + 1, out equipSlotData.nextStarLevel);
                }
            }
            equips.Add(equipSlotData);

            
        }

        foreach (EquipSlotData data in equips)
        {
            // Stops at the first part with star id 0. A later non-zero part cannot set the flag
            // back to true.
            if (data.currenetStar.id == 0)
            {
                isEquipedItem = false;
                break;
            }
            else
            {
                isEquipedItem = true;
            }
        }
        
        if (isEquipedItem == true)
        {
            
            equips.Sort(SortEquips);
        }
    }
    /// <summary>
    /// Written by RefreshEquips and read by SetYinJiJieMian to choose between the stage display and
    /// the default one.
    /// </summary>
    private bool isEquipedItem = true;
    /// <summary>
    /// Pairs are ordered by ascending star id.
    /// </summary>
    int SortEquips(UIItemData m_a, UIItemData m_b)
    {
        EquipSlotData a = (EquipSlotData)m_a;
        EquipSlotData b = (EquipSlotData)m_b;
        // Either branch compares star ids in ascending order, so equips[0] ends up as the part
        // with the lowest star id.
        if (a.currenetStar.id - 1 != 0 && b.currenetStar.id - 1 != 0)
        {
            if (a.currenetStar.id < b.currenetStar.id)
            {
                return -1;
            }
            else if (a.currenetStar.id > b.currenetStar.id)
            {
                return 1;
            }
            else
            {
                return 0;
            }

        }
        else
        {
            return a.currenetStar.id.CompareTo(b.currenetStar.id);
        }
    }

    /// <summary>
    /// When every part has a star, the summary shows the lowest stage, from equips[0] after
    /// sorting. Otherwise it shows the default title and the first icon.
    /// </summary>
    public void SetYinJiJieMian()
    {
        if (isEquipedItem == true)
        {
            if (equips != null)
            {
                EquipSlotData equipSlotData = (EquipSlotData)equips[0];
                CharacterStarEquip characterStarEquip = null;
                if (CharacterStarEquip.mTemplateList.TryGetValue(equipSlotData.currenetStar.id, out characterStarEquip))
                {
                    if (yinJiJieMianTitel != null)
                    {
                        yinJiJieMianTitel.color = DataManager.GetStarLevelColorByLevel(equipSlotData.currenetStar.id);
                        yinJiJieMianTitel.text = DataManager.GetStringLangById(characterStarEquip.nameid);
                        // Icons step once every three star ids: (id - 1) / 3 + 1 uses integer
                        // division, so ids 1 to 3 give yinji_1, 4 to 6 give yinji_2, and 7 gives
                        // yinji_3.
                        yinJiJieMianIcon.spriteName = "yinji_" + ((((EquipSlotData)equips[0]).currenetStar.id - 1) / 3 + 1);
                        yinJiJieMianIcon1.spriteName = "yinji_" + ((((EquipSlotData)equips[0]).currenetStar.id - 1) / 3 + 1);
                       
                        
                    }

                }
            }
        }
        else
        {
            yinJiJieMianTitel.color = DataManager.GetStarLevelColorByLevel(0);
            yinJiJieMianTitel.text = DataManager.GetStringLangById(97100529);
            yinJiJieMianIcon.spriteName = "yinji_1";
            yinJiJieMianIcon1.spriteName = "yinji_1";
        }
    }

}
