/*
 * Lists the gang's shared bag, lets the player take items out by paying gang contribution, upload
 * unbound epic-or-better items from their own bag with a count and price, and delete several gang
 * items at once when they hold the delete authority. The filter and search handlers call Dirty(),
 * and OnReset then rebuilds gangBankItemDataList through PrepareBankItemData and hands it to
 * itemBagGrid. Picking a bank slot stores the item and its slot id for OnGetItem, and gang item
 * events refresh the list and close the take tip if that slot goes away. The same file holds the
 * bank slot renderer and the boss clear ranking row, its packet loader and its slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class GangBankForm : TableForm
{
    /// <summary>
    /// itemBagGrid shows gangBankItemDataList; OnOpen sets its select callback and switches it
    /// between single and multiple selection for destroy mode.
    /// </summary>
    public UIScrollView itemBagScroll;
    public UIItemGrid itemBagGrid;

    public UILabel contributeLabel;
    public UILabel buildName;
    public UILabel searchLabel;
    public GameObject gbRedCanUpgrade;

    public GameObject getfrombankTip;
    public GangBankItemSlot getGangBankSlot;
    /// <summary>
    /// Set together with selectGangItemSlotId in OpenGetBankItem, and OnGetItem needs both to be
    /// set before it sends anything.
    /// </summary>
    private GangItem m_selectGangItem = null;
    public GameObject uptobankTip;
    public GameObject itemGameObj;
    public GameObject hintGameObj;

    public UIScrollView itemStorageBagScroll;
    public UIItemGrid itemStorageBagGrid;

    /// <summary>
    /// Rebuilt from scratch by PrepareBankItemData, so it only ever holds the items that pass the
    /// current page filter or search.
    /// </summary>
    public List<UIItemData> gangBankItemDataList = new List<UIItemData>();
    /// <summary>
    /// -1 means no bank slot is selected; a GANG_ITEM_REMOVE event for the stored slot resets it to
    /// -1.
    /// </summary>
    private int selectGangItemSlotId = -1;

    /// <summary>
    /// Upload candidates from the player's own bag, rebuilt by PrepareItemStorage each time the
    /// upload tip opens or refreshes.
    /// </summary>
    public List<UIItemData> itemStrogeItemDataList = new List<UIItemData>();

    /// <summary>
    /// Page filter for the bank list; PrepareBankItemData ignores it while search text is active.
    /// </summary>
    private ItemPrototype.PageClass e_bankItem = ItemPrototype.PageClass.e_PageEquip;
    /// <summary>
    /// Separate page filter for the upload list, so switching one tab row never changes the other
    /// list.
    /// </summary>
    private ItemPrototype.PageClass e_UpBankItem = ItemPrototype.PageClass.e_PageEquip;

    /// <summary>
    /// Placeholder text read from the search label on open; PrepareBankItemData treats it like
    /// empty text, meaning no search.
    /// </summary>
    private string defaultStr = string.Empty;

    /// <summary>
    /// Static, so the value is shared by every instance; OnOpen resets it. While true the bank grid
    /// is in multi-select for deletion, and taking out or uploading items is blocked.
    /// </summary>
    public static bool isDestroyState = false;
    public UISprite m_imgItem;
    public UISprite m_imgQualityItem;
    public UILabel m_itemName;
    public UIInput m_itemUpPriceLabel;
    public UIInput m_itemUpNumLabel;
    public UILabel m_minUpPriceLabel;
    public UISprite btnDestroySpr;
    public UILabel btnDestroyLbl;
    public UISprite btnSaveSpr;
    public UILabel btnSaveLbl;
    /// <summary>
    /// Upload price; the price handlers keep it at least minAuctionPrice * m_itemUpNum, e.g. 50
    /// each for 3 items gives a floor of 150.
    /// </summary>
    private uint m_itemUpPrice;
    /// <summary>
    /// Upload count; kept between 1 and the selected stack size by the count handlers.
    /// </summary>
    private uint m_itemUpNum;
    private Item m_SelectItemStorage;
    /// <summary>
    /// Bank capacity, taken from param[0] of the bag building's level config in OnReset.
    /// </summary>
    private uint allGrid = 0;
    /// <summary>
    /// Occupied gang slots, counted over every non-null slot before any filter, so it matches the
    /// real usage and not the visible list.
    /// </summary>
    private uint useGrid = 0;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Opening the form always starts in single-select mode with both tips hidden, then asks for a
    /// reset so the list is rebuilt.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        itemBagGrid._OnSelect = OnBankItemSelect;
        itemBagGrid.canSelectMultiple = false;
        // The selection is cleared here because the grid and the static destroy flag can still
        // hold state from an earlier opening.
        itemBagGrid.mMultipleSelect.Clear();
        isDestroyState = false;
        btnSaveSpr.spriteName = "AnNiu(Da)";
        RefreshBtnState();
        NGUITools.SetActive(getfrombankTip, false);
        NGUITools.SetActive(uptobankTip, false);
        // Must be read before any search, because afterwards the label shows what the player
        // typed.
        defaultStr = searchLabel.text;
        Dirty();
        itemBagScroll.ResetPosition();
    }

    /// <summary>
    /// Counts used slots and fills the visible list. With no search text (empty or the placeholder)
    /// it keeps items whose page class equals e_bankItem. With search text it keeps any item whose
    /// localized name contains the text, whatever its page. IndexOf(string) is case-sensitive and
    /// uses the current culture. Items with no prototype still count in useGrid but are never
    /// listed.
    /// </summary>
    private void PrepareBankItemData()
    {
        useGrid = 0;
        gangBankItemDataList.Clear();
        for (int i = 0; i < GangItem.MAX_GANG_ITEMS - 5; i++)
        {
            GangItem item = Hero.MyHero.m_gang.m_gangItems[i];
            if (item == null) continue;
            {
                useGrid += 1;
                ItemPrototype proto = null;
                if (ItemPrototype.mTemplateList.TryGetValue(item.itemId, out proto))
                {
                    if (searchLabel.text == string.Empty || defaultStr == searchLabel.text)
                    {
                        if (Item.GetPageClass((ItemPrototype._CLASS)proto.type, (ItemPrototype._SUB_CLASS)proto.subType) == e_bankItem)
                        {
                            gangBankItemDataList.Add(item);
                        }
                    }
                    else
                    {
                        string itemName = DataManager.GetItemName(item.itemId);
                        if (itemName.IndexOf(searchLabel.text) != -1)
                            gangBankItemDataList.Add(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// PrepareBankItemData has to run before the capacity label is formatted, because that label
    /// uses the useGrid it just counted.
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        PrepareBankItemData();
        itemBagGrid.DataProvider = gangBankItemDataList;
        allGrid = Hero.MyHero.m_gang.m_gangBuild.buildlevelConfig[(int)GangLevelConfig.BUILD_TYPE.BUILD_BAG].param[0];
        // Formats used and total bank slots, e.g. 12 and 40.
        btnSaveLbl.text = string.Format(DataManager.GetStringLangById(510001320), useGrid, allGrid);
        contributeLabel.text = Hero.MyHero.m_gang.GetGangContribute().ToString();
        buildName.text = string.Format(DataManager.GetStringLangById(510001321), Hero.MyHero.m_gang.m_gangBuild.buildlevel[(int)GangLevelConfig.BUILD_TYPE.BUILD_BAG], UnitDef.GANG_BUILD_NAME[(int)GangLevelConfig.BUILD_TYPE.BUILD_BAG]);
        gbRedCanUpgrade.SetActive(GangBuildChariotForm.CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE.BUILD_BAG));
    }

    /// <summary>
    /// In destroy mode the grid's multi-select records the pick, so only the destroy button is
    /// refreshed, switching between its cancel and confirm labels. A null slot means deselection
    /// and hides the take tip.
    /// </summary>
    private void OnBankItemSelect(UIItemSlot itemSlot)
    {
        if (isDestroyState)
        {
            RefreshBtnState();
            return;
        }
        if (itemSlot != null)
        {
            NGUITools.SetActive(getfrombankTip, true);
            GangBankItemSlot slot = itemSlot as GangBankItemSlot;
            OpenGetBankItem(slot._bankItemData);
        }
        else
        {
            NGUITools.SetActive(getfrombankTip, false);
        }
    }

    /// <summary>
    /// The three bank filter handlers clear the search text, since a search would otherwise
    /// override the page filter. Clicking the tab that is already active only plays the sound.
    /// </summary>
    private void OnClickBankItemEquipFilter()
    {

        AudioController.Play("ui_45");
        if (e_bankItem != ItemPrototype.PageClass.e_PageEquip)
        {
            searchLabel.text = string.Empty;
            e_bankItem = ItemPrototype.PageClass.e_PageEquip;
            Dirty();
            itemBagScroll.ResetPosition();
        }
    }

    private void OnClickBankItemItemFilter()
    {
        AudioController.Play("ui_45");
        if (e_bankItem != ItemPrototype.PageClass.e_PageItem)
        {
            searchLabel.text = string.Empty;
            e_bankItem = ItemPrototype.PageClass.e_PageItem;
            Dirty();
            itemBagScroll.ResetPosition();
        }
    }

    private void OnClickBankItemOthermFilter()
    {
        AudioController.Play("ui_45");
        if (e_bankItem != ItemPrototype.PageClass.e_PageOther)
        {
            searchLabel.text = string.Empty;
            e_bankItem = ItemPrototype.PageClass.e_PageOther;
            Dirty();
            itemBagScroll.ResetPosition();
        }
    }

    /// <summary>
    /// Trimmed text that ends up empty falls back to the page filter in PrepareBankItemData.
    /// </summary>
    private void OnClickSearch()
    {
        searchLabel.text = searchLabel.text.Trim();
        Dirty();
        itemBagScroll.ResetPosition();
    }

    /// <summary>
    /// getGangBankSlot is shown with the same renderer as the grid slots, and the item and slot id
    /// are kept for OnGetItem.
    /// </summary>
    private void OpenGetBankItem(GangItem itemData)
    {
        getGangBankSlot.Dirty();
        NGUITools.SetActive(getGangBankSlot.gameObject, true);
        getGangBankSlot.ShowItemData(itemData);
        m_selectGangItem = itemData;
        selectGangItemSlotId = (int)itemData.slotId;
    }

    void OnCloseGetItem()
    {
        NGUITools.SetActive(getfrombankTip, false);
    }

    /// <summary>
    /// Sends the take-out request only when a slot is selected, the item price fits the player's
    /// gang contribution, and the player's bag has a free slot.
    /// </summary>
    void OnGetItem()
    {
        if (selectGangItemSlotId == -1 || m_selectGangItem == null) return;

        //检查物品贡献度是否足够和 玩家是否有空余位置
        if (m_selectGangItem.price > Hero.MyHero.m_gang.GetGangContribute())
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(510001322), m_selectGangItem.price), true);
            return;
        }
        if (Hero.MyHero.GetItemStorage().GetFreeBagNum() == 0)
        {
            // A full bag opens the full-bag flow instead of sending the request.
            ZalleVik.Form.GotoFullBag();
            return;
        }
        Hero.MyHero.GameServerSession.m_GangHandler.SendGangItemDown(selectGangItemSlotId);
    }

    /// <summary>
    /// Upload is refused while destroy mode is active, so the two selection flows never overlap.
    /// </summary>
    private void OnClickUp()
    {
        if (isDestroyState)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100606), true);
            return;
        }

        NGUITools.SetActive(uptobankTip, true);
        OpenUpBankTip();
        itemStorageBagScroll.ResetPosition();
    }

    /// <summary>
    /// Scans bag slot indices from 0 to capacity + 20. It keeps items on the e_UpBankItem page that
    /// are not bound and are at least epic quality.
    /// </summary>
    private void PrepareItemStorage()
    {
        if (Hero.MyHero == null || Hero.MyHero.GetItemStorage() == null) return;

        itemStrogeItemDataList.Clear();

        for (uint i = 0, count = Hero.MyHero.GetItemStorage().GetBagCapacity() + 20; i < count; i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            if (item != null && Item.GetPageClass((ItemPrototype._CLASS)item.m_pProto.type, (ItemPrototype._SUB_CLASS)item.m_pProto.subType) == e_UpBankItem
                && item.GetBindType() != (uint)GameProtocol.PROTO_ENUM_BOOLTYPE.PROTO_ENUM_BOOLTYPE_TRUE
                    && item.GetQuality() >= (uint)GameProtocol.PROTO_ENUM_ITEM_QUALITY.PROTO_ENUM_ITEM_QUALITY_EPIC)
            {
                itemStrogeItemDataList.Add(item);
            }
        }
    }

    /// <summary>
    /// The select handler is assigned only once. The list is rebuilt each time, and the item panel
    /// or the empty hint is shown depending on whether any candidates remain.
    /// </summary>
    private void OpenUpBankTip()
    {
        if (itemStorageBagGrid._OnSelect == null)
            itemStorageBagGrid._OnSelect = OnBankItemStorageSelect;

        PrepareItemStorage();
        itemStorageBagGrid.AutoSelect = true;
        itemStorageBagGrid.DataProvider = itemStrogeItemDataList;

        //tips显示
        if (itemStrogeItemDataList.Count > 0)
        {
            NGUITools.SetActive(itemGameObj, true);
            NGUITools.SetActive(hintGameObj, false);
        }
        else
        {
            NGUITools.SetActive(itemGameObj, false);
            NGUITools.SetActive(hintGameObj, true);
        }
    }

    /// <summary>
    /// Selecting an item sets the count to the whole stack and the price to the minimum for that
    /// count. For example, a stack of 4 with minAuctionPrice 25 gives a count of 4 and a price of
    /// 100. Deselecting zeroes the fields.
    /// </summary>
    private void OnBankItemStorageSelect(UIItemSlot itemSlot)
    {
        if (itemSlot != null)
        {
            m_SelectItemStorage = itemSlot.GetItemData<Item>();
            DataManager.GetItemIconPath(m_SelectItemStorage.GetItemId(), m_imgItem);
            DataManager.GetItemQualitySprite(m_SelectItemStorage.GetItemId(), m_imgQualityItem);
            m_itemName.text = DataManager.GetItemName(m_SelectItemStorage.m_pProto.itemId);
            m_itemName.color = DataManager.GetItemQualityTextColor(m_SelectItemStorage.m_pProto.quality);
            m_itemUpNum = m_SelectItemStorage.GetOverlap();
            m_itemUpNumLabel.value = m_itemUpNum.ToString();
            m_itemUpPrice = m_SelectItemStorage.m_pProto.minAuctionPrice * m_itemUpNum;
            m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
            m_minUpPriceLabel.text = m_SelectItemStorage.m_pProto.minAuctionPrice.ToString();
        }
        else
        {
            m_itemName.text = string.Empty;
            m_itemUpNum = 0;
            m_itemUpNumLabel.value = m_itemUpNum.ToString();
            m_itemUpPrice = 0;
            m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
            m_minUpPriceLabel.text = m_itemUpPrice.ToString();
        }
    }

    /// <summary>
    /// The upload filters rebuild the list directly through OpenUpBankTip, because that list is not
    /// part of OnReset.
    /// </summary>
    private void OnClickItemStorageEquipFilter()
    {
        if (e_UpBankItem != ItemPrototype.PageClass.e_PageEquip)
        {
            e_UpBankItem = ItemPrototype.PageClass.e_PageEquip;
            OpenUpBankTip();
            itemStorageBagScroll.ResetPosition();
        }
    }

    private void OnClickItemStoragItemFilter()
    {
        if (e_UpBankItem != ItemPrototype.PageClass.e_PageItem)
        {
            e_UpBankItem = ItemPrototype.PageClass.e_PageItem;
            OpenUpBankTip();
            itemStorageBagScroll.ResetPosition();
        }
    }

    private void OnClickItemStoragOthermFilter()
    {
        if (e_UpBankItem != ItemPrototype.PageClass.e_PageOther)
        {
            e_UpBankItem = ItemPrototype.PageClass.e_PageOther;
            OpenUpBankTip();
            itemStorageBagScroll.ResetPosition();
        }
    }

    /// <summary>
    /// Raises the count up to the stack size and lifts the price only when it falls below the new
    /// minimum. With a minimum of 50, going from 2 to 3 items turns a price of 120 into 150, while
    /// a price of 200 stays.
    /// </summary>
    public void OnClickUpNum()
    {
        if (m_itemUpNumLabel.value == string.Empty)
            return;
        if (m_SelectItemStorage == null)
            return;
        if (m_itemUpNum < m_SelectItemStorage.GetOverlap())
        {
            m_itemUpNum++;
            m_itemUpNumLabel.value = m_itemUpNum.ToString();
            if (m_itemUpPrice < m_itemUpNum * m_SelectItemStorage.m_pProto.minAuctionPrice)
            {
                m_itemUpPrice = m_itemUpNum * m_SelectItemStorage.m_pProto.minAuctionPrice;
                m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
            }
        }
    }

    /// <summary>
    /// Lowers the count down to 1. The price stays, since a lower count only lowers the minimum.
    /// </summary>
    public void OnClickDownNum()
    {
        if (m_itemUpNumLabel.value == string.Empty)
            return;
        if (m_SelectItemStorage == null)
            return;
        if (m_itemUpNum > 1)
        {
            m_itemUpNum--;
            m_itemUpNumLabel.value = m_itemUpNum.ToString();
        }
    }

    /// <summary>
    /// Parses the typed count and clamps it to between 1 and the stack size, so "0" becomes 1 and
    /// "99" becomes 5 for a stack of 5. The result is written back without firing this handler
    /// again. Input that is not a number makes int.Parse throw, and the count then keeps its old
    /// value.
    /// </summary>
    public void OnChangeNum()
    {
        if (m_itemUpNumLabel.value == string.Empty)
            return;
        if (m_SelectItemStorage == null)
        {
            m_itemUpNumLabel.value = "0";
            return;
        }
        try
        {
            int value = int.Parse(m_itemUpNumLabel.value);
            value = (int)Mathf.Clamp(value, 1, m_SelectItemStorage.GetOverlap());
            m_itemUpNum = (uint)value;
            m_itemUpNumLabel.OnValueChangeWithoutCallFunc(value.ToString());
        }
        catch
        {
            
        }
    }

    /// <summary>
    /// The price has no upper bound here.
    /// </summary>
    public void OnClickUpPrice()
    {
        if (m_itemUpPriceLabel.value == string.Empty)
            return;
        if (m_SelectItemStorage == null)
            return;
        m_itemUpPrice++;
        m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
    }

    /// <summary>
    /// The price cannot go below minAuctionPrice * m_itemUpNum.
    /// </summary>
    public void OnClickDownPrice()
    {
        if (m_itemUpPriceLabel.value == string.Empty)
            return;
        if (m_SelectItemStorage == null)
            return;
        if (m_itemUpPrice > m_SelectItemStorage.m_pProto.minAuctionPrice * m_itemUpNum)
        {
            m_itemUpPrice--;
            m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
        }
    }

    /// <summary>
    /// Typed prices below the minimum snap up to it: with a minimum of 50 and 3 items, "100"
    /// becomes 150, and "200" is kept. Input that does not parse restores the last valid price.
    /// </summary>
    public void OnChangePrice()
    {
        if (m_itemUpPriceLabel.value == string.Empty)
            return;
        if (m_SelectItemStorage == null)
        {
            m_itemUpPriceLabel.value = "0";
            return;
        }
        try
        {
            int value = int.Parse(m_itemUpPriceLabel.value);
            if (value < m_SelectItemStorage.m_pProto.minAuctionPrice * m_itemUpNum)
            {
                m_itemUpPrice = m_SelectItemStorage.m_pProto.minAuctionPrice * m_itemUpNum;
                m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
            }
            else
            {
                m_itemUpPrice = (uint)value;
            }
        }
        catch
        {
            m_itemUpPriceLabel.value = m_itemUpPrice.ToString();
        }
    }

    /// <summary>
    /// Checks the inputs, bank capacity and binding in order, then sends the bag slot, count and
    /// price. Capacity uses the useGrid value from the last reset.
    /// </summary>
    void OnClickOkUp()
    {
        if (m_SelectItemStorage == null)
            return;

        if (m_itemUpPriceLabel.value == string.Empty || m_itemUpNumLabel.value == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349), true); //数量或价格输入错误
            return;
        }
        if (useGrid == allGrid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001323), true); //军团仓库已满，无法上传物品
            return;
        }
        if (m_SelectItemStorage.IsBinded())
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000592), true); //绑定物品不能上交
            return;
        }

        Hero.MyHero.GameServerSession.m_GangHandler.SendGangItemUp(m_SelectItemStorage.GetSlot(), m_itemUpNum, m_itemUpPrice);
    }

    void OnCloseUpItem()
    {
        NGUITools.SetActive(uptobankTip, false);
    }
    /// <summary>
    /// Changes to the player's bag refresh the upload list only while its tip is visible. Any gang
    /// item change rebuilds the bank list, and removal of the selected slot also closes the take
    /// tip.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (args.Type == MPETypes.ITEM_ADD
                || args.Type == MPETypes.ITEM_REMOVE
                || args.Type == MPETypes.ITEM_UPDATE)
        {
            if (uptobankTip.activeSelf)
            {
                OpenUpBankTip();
            }
        }
        if (args.Type == MPETypes.GANG_ITEM_ADD || args.Type == MPETypes.GANG_ITEM_REMOVE || args.Type == MPETypes.GANG_ITEM_REMOVES)
        {
            Dirty();
        }
        if (args.Type == MPETypes.GANG_ITEM_REMOVE)
        {
            //判断更新的slotId是否是当前选中的slot
            if (selectGangItemSlotId == (int)args.UID)
            {
                NGUITools.SetActive(getfrombankTip, false);
                selectGangItemSlotId = -1;
            }
        }
    }

    /// <summary>
    /// Three label states: not in destroy mode, in destroy mode with nothing selected, and in
    /// destroy mode with a selection.
    /// </summary>
    void RefreshBtnState()
    {
        if (!isDestroyState)
        {
            btnDestroySpr.spriteName = "AnNiu_1";
            btnDestroyLbl.text = DataManager.GetStringLangById(510001324); //销毁物品
        }
        else if (itemBagGrid.mMultipleSelect.Count == 0)
        {
            btnDestroySpr.spriteName = "AnNiu_2";
            btnDestroyLbl.text = DataManager.GetStringLangById(510001325); //取消销毁
        }
        else
        {
            btnDestroySpr.spriteName = "AnNiu(Da)";
            btnDestroyLbl.text = DataManager.GetStringLangById(510001326); //确认销毁
        }
    }

    /// <summary>
    /// Requires the delete-item authority bit. The first press enters multi-select mode. The second
    /// press either asks for confirmation when items are selected or leaves the mode directly when
    /// none are.
    /// </summary>
    void OnClickDestry()
    {
        if ((Hero.MyHero.m_gang.GetMySelfAutho() & GameProtocol.GANG_TITLE_AUTHORITY.GTAUTHORITY_DELETE_GANG_ITEM) == 0)//删除物品
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001327),true);//军团权限不足
            return;
        }

        if (!isDestroyState)
        {
            btnSaveSpr.spriteName = "AnNiu_2";
            isDestroyState = true;
            itemBagGrid.canSelectMultiple = true;
            itemBagGrid.mMultipleSelect.Clear();
            RefreshBtnState();
            // The same list is assigned again after the selection mode changes.
            itemBagGrid.DataProvider = gangBankItemDataList;
        }
        else
        {
            btnSaveSpr.spriteName = "AnNiu(Da)";
            //有选中道具才发送指令
            if (itemBagGrid.mMultipleSelect.Count > 0)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(97100605),
                    DataManager.GetCommandName(CommandName.eOK),
                    delegate (MessageBox box)
                    {
                        // Gathers the gang slot ids of the chosen slots, skipping slots without
                        // GangItem data, and sends them in one delete request.
                        List<UInt32> slotIds = new List<uint>();
                        foreach (UIItemSlot slot in this.itemBagGrid.mMultipleSelect)
                        {
                            GangItem gangItem = slot.GetItemData<GangItem>();
                            if (gangItem != null)
                            {
                                slotIds.Add(gangItem.slotId);
                            }
                        }
                        Hero.MyHero.GameServerSession.m_GangHandler.SendGangDeleteItems(slotIds);
                        isDestroyState = false;
                        itemBagGrid.canSelectMultiple = false;
                        itemBagGrid.mMultipleSelect.Clear();
                        RefreshBtnState();
                        itemBagGrid.DataProvider = gangBankItemDataList;
                    },
                    DataManager.GetCommandName(CommandName.eCancel),
                    null);
            }
            else
            {
                isDestroyState = false;
                itemBagGrid.canSelectMultiple = false;
                itemBagGrid.mMultipleSelect.Clear();
                RefreshBtnState();
                itemBagGrid.DataProvider = gangBankItemDataList;
            }
        }
    }

    /// <summary>
    /// Finds the bag building's NPC, where 0 means none was found. The hero then walks there, with
    /// the gang bag form set to open on arrival, and forms are closed down to the main view.
    /// </summary>
    void OnClickUpdate()
    {
        int npcIndex = DataManager.GetNpcGangBuildBySubType(1, 0);
        if (npcIndex == 0) return;
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcIndex, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, (uint)FormType.FORM_TYPE_GANG_BAG);
        MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);
    }
}

/// <summary>
/// Shows one GangItem. OnReset takes the data bound to the slot, and the form also calls
/// ShowItemData directly for the take tip. When no prototype exists it returns early and leaves the
/// previous labels in place. itemContributeName is optional.
/// </summary>
public class GangBankItemSlot : UIItemSlot
{
    public UILabel itemNameLabel;
    public UILabel itemNumLabel;
    public UILabel itemPriceLabel;
    public UILabel itemContributeName;
    public UISprite m_imgItem;
    public UISprite m_imgQualityItem;
    public GameObject checkObj;

    [HideInInspector]
    public GangItem _bankItemData;

    protected override void OnReset()
    {
        base.OnReset();
        _bankItemData = GetItemData<GangItem>();
        if (_bankItemData == null)
            return;
        ShowItemData(_bankItemData);
    }

    public void ShowItemData(GangItem bankItemData)
    {
        ItemPrototype proto = null;
        if (!ItemPrototype.mTemplateList.TryGetValue(bankItemData.itemId, out proto))
        {
            return;
        }
        itemNameLabel.text = DataManager.GetItemName(bankItemData.itemId);
        itemNameLabel.color = DataManager.GetItemQualityTextColor(DataManager.GetItemQuality(bankItemData.itemId));
        itemPriceLabel.text = bankItemData.price.ToString();
        if (itemContributeName != null)
        {
            itemContributeName.text = bankItemData.playerName;
        }
        itemNumLabel.text = string.Format(DataManager.GetStringLangById(510001328), bankItemData.itemNum.ToString());
        DataManager.GetIconPath(proto.iconId, m_imgItem);
        DataManager.GetItemQualitySprite(bankItemData.itemId, m_imgQualityItem);
    }
}

/// <summary>
/// One ranking row; LoadPlayerByPacket fills its fields in declaration order.
/// </summary>
public class GangBossPlayer : UIItemData
{
    public byte rank;
    public UInt32 guidLow;
    public string name;
    public UInt32 level;
    public UInt32 cls;
    public UInt32 fight;
    public UInt32 reward;
    public UInt32 selfRank;
    public UInt32 beliefLevel;
}

//封魔副本总排行榜
public class GangBossClearRank
{
    /// <summary>
    /// Keyed by guidLow, so a repeated guid overwrites the earlier row and the map can hold fewer
    /// rows than the packet count.
    /// </summary>
    public Dictionary<UInt32, UIItemData> playerInfo = new Dictionary<uint, UIItemData>();

    /// <summary>
    /// Reads a one-byte count, so at most 255 rows, then reads each row's fields in the fixed
    /// packet order. It clears the old rows first, pushes the clear form and raises the event that
    /// signals the data is ready.
    /// </summary>
    public void LoadPlayerByPacket(NetPacket pack)
    {
        byte count = 0;
        pack.Read(out count);
        playerInfo.Clear();
        for (UInt32 i = 0; i < count; i++)
        {
            GangBossPlayer player = new GangBossPlayer();
            pack.Read(out player.rank);
            pack.Read(out player.guidLow);
            pack.Read(out player.name);
            pack.Read(out player.level);
            pack.Read(out player.cls);
            pack.Read(out player.fight);
            pack.Read(out player.reward);
            pack.Read(out player.selfRank);
            pack.Read(out player.beliefLevel);

            playerInfo[player.guidLow] = player;
        }
        GangBossClearForm form = (GangBossClearForm)MainUILayer.Instance.PushForm("GangBossClearForm");
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_BOSS_CLEAR_SHOW);
    }
}

/// <summary>
/// A slot without data hides itself. The belief level is shown after conversion through
/// GetNowCultivateRealmAndLevel.
/// </summary>
public class GangBossClearSlot : UIItemSlot
{
    public UISprite sp_icon;
    public UILabel lbl_name;
    public UILabel lbl_level;
    public UILabel lbl_fight;
    public UILabel lbl_rank;
    public UILabel lbl_rward;
    public UILabel lbl_belieflevel;
    public GangBossPlayer data = null;
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<GangBossPlayer>();
        if (data == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        lbl_rank.text = data.rank.ToString();
        lbl_name.text = data.name;
        lbl_level.text = data.level.ToString();
        sp_icon.atlas = IconSet.Instance.GetPlayerHeadIconAtlas();
        sp_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.cls);
        lbl_fight.text = data.fight.ToString();
        lbl_rward.text = data.reward.ToString();
        uint selfLevel = Hero.MyHero.GetNowCultivateRealmAndLevel(data.beliefLevel);
        lbl_belieflevel.text = string.Format(DataManager.GetStringLangById(510001329), selfLevel);
    }
}
