/*
 * Runs a two-panel shop form, one panel for buying and one for selling, with prices paid in a
 * currency read as money type 3. Opening either panel through InitBuyForm or InitSaleForm clears
 * the selection and asks the server for the shop list. When the DIAMOND_SHOP_LIST event arrives,
 * it fills the type grid for the buy panel or the bag-item grid for the sale panel. Every
 * selection goes through the SelectBuyOrSaleItem setter, which redraws only the panel that is
 * shown. The static instance lives from Awake to OnDestroy, and the sale-grid selection handler is
 * added in OnOpen and removed in OnClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiamondShopView : ZalleVik.TableForm
{
    public GameObject buyObj;
    public ZalleVik.UIItemGrid itemTypeGrid;
    public ZalleVik.UIItemGrid itemBuyGrid;
    public UILabel itemHasNum;
    public GameObject buyBtnObj;
    public UISprite buyBtnSpr;
    public GameObject saleObj;
    public ZalleVik.UIItemGrid itemSaleGrid;
    public GameObject itemInfoObj;
    public UILabel itemName;
    public UILabel itemNum;
    public UILabel itemDesc;
    public UISprite itemPriceWaveSpr;
    public UILabel itemPriceWaveLbl;
    public UIInput itemChangeNum;
    public UILabel itemCurPrice;
    public GameObject gonoScale;
    /// <summary>
    /// Set in Awake and set back to null in OnDestroy, so Instance returns null whenever no view is
    /// alive.
    /// </summary>
    static private DiamondShopView mInstance = null;
    /// <summary>
    /// The main-type slot whose sub grid is expanded. Null means every slot is collapsed.
    /// </summary>
    private DiamondShopMainTypeSlot mSelectMainType = null;
    private ShopDiamondType mSelectType = null;
    /// <summary>
    /// The bag item picked in the sale grid. It supplies the stack size that bounds the sale
    /// quantity and the slot that is sent when selling.
    /// </summary>
    private Item selectSaleItem = null;

    /// <summary>
    /// The shop entry for the current selection in either panel. OnMPEventHandler reads this
    /// backing field directly instead of going through the property.
    /// </summary>
    private ItemHandler.ShopItemDiamond selectBuyOrSaleItem = null;

    static public DiamondShopView Instance
    {
        get
        {
            return mInstance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    private void OnDestroy()
    {
        mInstance = null;
    }

    /// <summary>
    /// Works as a toggle. Choosing the slot with the same nIndex as the expanded one collapses it
    /// and leaves none selected, while choosing another slot collapses the old one and expands the
    /// new one. For example, with slot 2 expanded, choosing 2 leaves none expanded and choosing 3
    /// expands 3. Reposition runs after every change so the grid lays out the new slot heights. A
    /// null value is ignored.
    /// </summary>
    public DiamondShopMainTypeSlot SelectMainType
    {
        set
        {
            if (value == null)
            {
                return;
            }
            if (mSelectMainType != null)
            {
                mSelectMainType.SetGridActive(false);
                if (mSelectMainType.nIndex == value.nIndex)
                {
                    mSelectMainType = null;
                    itemTypeGrid.Reposition();
                    return;
                }
            }
            mSelectMainType = value;
            mSelectMainType.SetGridActive(true);
            itemTypeGrid.Reposition();
        }
    }

    public ShopDiamondType SelectType
    {
        set
        {
            if (value == null)
            {
                return;
            }
            // Storing the type comes first because RefreshItemGrid filters by mSelectType's
            // mainType and subType.
            mSelectType = value;
            RefreshItemGrid();
        }
    }

    public ItemHandler.ShopItemDiamond SelectBuyOrSaleItem
    {
        get
        {
            return selectBuyOrSaleItem;
        }

        set
        {
            // Only the panel that is shown is redrawn, and the buy panel is checked first. If
            // neither panel is active, the value is stored without any redraw.
            selectBuyOrSaleItem = value;
            if (buyObj.activeSelf)
            {
                RefreshBuyState();
            }
            else if (saleObj.activeSelf)
            {
                RefreshSaleState();
            }
        }
    }

    private void RefreshItemGrid()
    {
        // Resets the scroll so the new list starts at the top instead of keeping the old scroll
        // offset.
        itemBuyGrid.GetComponent<UIScrollView>().ResetPosition();
        List<ZalleVik.UIItemData> datas = new List<ZalleVik.UIItemData>();
        foreach (var types in ShopBindDiamond.mTemplateList)
        {
            if (types.Value.labclassType == mSelectType.mainType && types.Value.sublabclassType == mSelectType.subType)
            {
                datas.Add(types.Value);
            }
        }

        datas.Sort(SortItemBuyGrid);
        itemBuyGrid.DataProvider = datas;

        // If no slot gets auto-selected, for example when no template matches the type, the
        // selection is cleared so RefreshBuyState hides the buy button.
        if (!itemBuyGrid.SelectAutoItemSlot())
        {
            SelectBuyOrSaleItem = null;
        }
    }

    /// <summary>
    /// Sorts ascending by order. Equal orders return 0, and List.Sort is not stable, so tied
    /// entries can come out in any order.
    /// </summary>
    private int SortItemBuyGrid(ZalleVik.UIItemData _data1, ZalleVik.UIItemData _data2)
    {
        ShopBindDiamond data1 = _data1 as ShopBindDiamond;
        ShopBindDiamond data2 = _data2 as ShopBindDiamond;
        if (data1.order > data2.order)
        {
            return 1;
        }
        else if (data1.order < data2.order)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// With no selection, the owned-count label is cleared and the buy button is hidden. Otherwise
    /// the button uses "AnNiu_1", and switches to "AnNiu_2" when stock itemNum is 0 or when the
    /// count in _shopDiamondLimit has reached a nonzero limitNum. For example, limitNum 5 with a
    /// count of 5 gives "AnNiu_2", while limitNum 0 never limits. Only the sprite changes here, and
    /// OnClickBuy repeats these checks.
    /// </summary>
    private void RefreshBuyState()
    {
        if (SelectBuyOrSaleItem == null)
        {
            itemHasNum.text = string.Empty;
            buyBtnObj.SetActive(false);
            return;
        }
        itemHasNum.text = string.Format(DataManager.GetStringLangById(520000516u), Hero.MyHero.GetItemStorage().GetItemCount(SelectBuyOrSaleItem.itemid, false));
        buyBtnObj.SetActive(true);
        buyBtnSpr.spriteName = "AnNiu_1";
        if (SelectBuyOrSaleItem.itemNum == 0)
        {
            buyBtnSpr.spriteName = "AnNiu_2";
        }
        else
        {
            uint bnum;
            if (Hero.MyHero.GameServerSession.m_ItemHandler._shopDiamondLimit.TryGetValue(SelectBuyOrSaleItem.itemid, out bnum))
            {
                if (SelectBuyOrSaleItem.limitNum > 0 && bnum >= SelectBuyOrSaleItem.limitNum)
                {
                    buyBtnSpr.spriteName = "AnNiu_2";
                }
            }
        }
    }

    /// <summary>
    /// Turns on auto-select for the sale grid, subscribes to its selection, tells the server the
    /// shop form is open, and hides gonoScale until RefreshSaleData finds the bag empty.
    /// </summary>
    protected override void OnOpen()
    {
        base.OnOpen();
        itemSaleGrid.AutoSelect = true;
        itemSaleGrid._OnSelect += OnSelectSaleItem;
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerOpenForm(ZalleVik.FormType.FORM_TYPE_SHOP);
        NGUITools.SetActive(gonoScale, false);
    }

    /// <summary>
    /// Sorts ascending by mainType.
    /// </summary>
    private int SortMainType(ZalleVik.UIItemData data1, ZalleVik.UIItemData data2)
    {
        ShopDiamondType type1 = data1 as ShopDiamondType;
        ShopDiamondType type2 = data2 as ShopDiamondType;
        if (type1.mainType > type2.mainType)
        {
            return 1;
        }
        else if (type1.mainType < type2.mainType)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// The fields are cleared directly, because the SelectMainType and SelectType setters ignore
    /// null. SelectBuyOrSaleItem is cleared before the panels are switched, so that redraw applies
    /// to whichever panel was active before.
    /// </summary>
    public void InitBuyForm()
    {
        mSelectMainType = null;
        mSelectType = null;
        SelectBuyOrSaleItem = null;
        buyObj.SetActive(true);
        saleObj.SetActive(false);
        // The grids stay as they are until the DIAMOND_SHOP_LIST event calls RefreshBuyData.
        Hero.MyHero.GameServerSession.m_ItemHandler.SendVenderGetShopItemListDiamond();
    }

    /// <summary>
    /// Builds one ShopDiamondType for each key of mTemplateTypeDic with only mainType set, sorts
    /// the list, and auto-selects a slot.
    /// </summary>
    private void RefreshBuyData()
    {
        List<ZalleVik.UIItemData> datas = new List<ZalleVik.UIItemData>();
        foreach (var types in ShopBindDiamond.mTemplateTypeDic)
        {
            ShopDiamondType type = new ShopDiamondType();
            type.mainType = types.Key;
            datas.Add(type);
        }

        datas.Sort(SortMainType);
        itemTypeGrid.DataProvider = datas;
        itemTypeGrid.SelectAutoItemSlot();
    }

    /// <summary>
    /// Sorts bag items ascending by prototype item id.
    /// </summary>
    private int SortBagItem(ZalleVik.UIItemData data1, ZalleVik.UIItemData data2)
    {
        Item item1 = data1 as Item;
        Item item2 = data2 as Item;
        if (item1.m_pProto.itemId > item2.m_pProto.itemId)
        {
            return 1;
        }
        else if (item1.m_pProto.itemId < item2.m_pProto.itemId)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Ignored while the form is inactive or the slot is null. If the slot holds no Item,
    /// selectSaleItem becomes null but SelectBuyOrSaleItem keeps its old value. An item missing
    /// from _shopItemDiamonds clears the selection, so the sale panel shows its placeholder.
    /// </summary>
    private void OnSelectSaleItem(ZalleVik.UIItemSlot select)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (select == null)
        {
            return;
        }
        selectSaleItem = select.GetItemData<Item>();
        if (selectSaleItem != null)
        {
            ItemHandler.ShopItemDiamond shopitem;
            if (Hero.MyHero.GameServerSession.m_ItemHandler._shopItemDiamonds.TryGetValue(selectSaleItem.m_pProto.itemId, out shopitem))
            {
                SelectBuyOrSaleItem = shopitem;
            }
            else
            {
                SelectBuyOrSaleItem = null;
            }
        }
    }

    public void InitSaleForm()
    {
        selectSaleItem = null;
        SelectBuyOrSaleItem = null;
        buyObj.SetActive(false);
        saleObj.SetActive(true);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendVenderGetShopItemListDiamond();
    }

    /// <summary>
    /// Scans storage indices 20 through 319. It skips empty slots, bound items, and items with no
    /// entry in mTemplateList, then sorts the rest by item id.
    /// </summary>
    private void RefreshSaleData()
    {
        List<ZalleVik.UIItemData> datas = new List<ZalleVik.UIItemData>();
        for (uint i = 20u; i < 320u; i++)
        {
            Item item = Hero.MyHero.GetItemStorage().GetItem(i);
            if (item == null)
            {
                continue;
            }
            if (item.IsBinded())
            {
                continue;
            }
            if (!ShopBindDiamond.mTemplateList.ContainsKey(item.m_pProto.itemId))
            {
                continue;
            }

            datas.Add(item);
        }
        datas.Sort(SortBagItem);
        itemSaleGrid.DataProvider = datas;
        // When nothing can be auto-selected, both selection fields are cleared and gonoScale is
        // shown. Otherwise gonoScale is hidden.
        if (!itemSaleGrid.SelectAutoItemSlot())
        {
            selectSaleItem = null;
            SelectBuyOrSaleItem = null;
            NGUITools.SetActive(gonoScale, true);
        }
        else
        {
            NGUITools.SetActive(gonoScale, false);
        }
    }

    /// <summary>
    /// Shows a placeholder unless both the bag item and its shop entry are set. The fluctuation
    /// value is divided by 100 and shown with two decimals, so -250 becomes "2.50%" with the "down"
    /// sprite, and 0 shows no sprite. The quantity is then reset to 1, and the price to 1 × price.
    /// </summary>
    private void RefreshSaleState()
    {
        if (selectSaleItem == null || SelectBuyOrSaleItem == null)
        {
            itemInfoObj.SetActive(true);
            itemName.text = string.Empty;
            itemDesc.text = DataManager.GetStringLangById(98316160u);
            itemPriceWaveSpr.spriteName = string.Empty;
            itemPriceWaveLbl.text = "0.00%";
            itemChangeNum.OnValueChangeWithoutCallFunc("0");
            itemCurPrice.text = "0";
            itemNum.text = string.Empty;
        }
        else
        {
            itemInfoObj.SetActive(true);
            itemName.text = DataManager.GetItemName(SelectBuyOrSaleItem.itemid);
            itemDesc.text = DataManager.GetItemDescription(SelectBuyOrSaleItem.itemid);
            // num first holds the stack count for the label and is then reused as the starting
            // quantity of 1.
            uint num = selectSaleItem.GetOverlap();
            itemNum.text = string.Format(DataManager.GetStringLangById(520000515u), num);
            itemPriceWaveLbl.text = string.Format("{0:F2}%", Mathf.Abs((float)SelectBuyOrSaleItem.fluctPercent) / 100.0f);
            itemPriceWaveSpr.spriteName = SelectBuyOrSaleItem.fluctPercent > 0 ? "up" : "down";
            if (SelectBuyOrSaleItem.fluctPercent == 0)
            {
                itemPriceWaveSpr.spriteName = string.Empty;
            }
            num = 1;
            itemChangeNum.OnValueChangeWithoutCallFunc(num.ToString());
            ChangInput((int)num);
            itemCurPrice.text = (num * SelectBuyOrSaleItem.price).ToString();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Removes the handler added in OnOpen, so reopening the form does not subscribe it twice.
        itemSaleGrid._OnSelect -= OnSelectSaleItem;
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerCloseForm(ZalleVik.FormType.FORM_TYPE_SHOP);
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// Events are ignored while the form is inactive. A list event fills whichever panel is shown,
    /// and bag changes rebuild the sale list only while the sale panel is shown.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.DIAMOND_SHOP_LIST)
        {
            if (buyObj.activeSelf)
            {
                RefreshBuyData();
            }
            else if (saleObj.activeSelf)
            {
                RefreshSaleData();
            }
        }
        if (args.Type == MPETypes.DIAMOND_SHOP_ITEM_REFRESH)
        {
            // Acts only when args.UID matches the selected item id. It fetches the entry from
            // _shopItemDiamonds again so stock and price are current, and clears the selection if
            // the entry is gone.
            if (selectBuyOrSaleItem != null)
            {
                if (args.UID == selectBuyOrSaleItem.itemid)
                {
                    ItemHandler.ShopItemDiamond shopitem;
                    if (Hero.MyHero.GameServerSession.m_ItemHandler._shopItemDiamonds.TryGetValue(selectBuyOrSaleItem.itemid, out shopitem))
                    {
                        SelectBuyOrSaleItem = shopitem;
                    }
                    else
                    {
                        SelectBuyOrSaleItem = null;
                    }
                }
            }
        }

        if (args.Type == MPETypes.ITEM_ADD || args.Type == MPETypes.ITEM_REMOVE || args.Type == MPETypes.ITEM_CHANGE_COUNT)
        {
            if (saleObj.activeSelf)
            {
                RefreshSaleData();
            }
        }
    }

    /// <summary>
    /// Checks run in this order: a selection exists, there is a free bag slot, the purchase limit,
    /// stock, and then money type 3. A failed check shows a message or the full-bag form and stops.
    /// </summary>
    private void OnClickBuy()
    {
        if (SelectBuyOrSaleItem == null)
        {
            return;
        }

        if (Hero.MyHero.GetItemStorage().GetFreeBagNum() < 1)
        {
            ZalleVik.Form.GotoFullBag();
            return;
        }

        uint bnum;
        if (Hero.MyHero.GameServerSession.m_ItemHandler._shopDiamondLimit.TryGetValue(SelectBuyOrSaleItem.itemid, out bnum))
        {
            if (SelectBuyOrSaleItem.limitNum > 0 && bnum >= SelectBuyOrSaleItem.limitNum)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316138u), true);
                return;
            }
        }

        if (SelectBuyOrSaleItem.itemNum == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316139u), true);
            return;
        }

        if (Hero.MyHero.GetMoney(3u) < (long)SelectBuyOrSaleItem.price)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000009u), DataManager.GetCurrencyTypeName(CurrencyType.eBindGold)), true);
            // Opens the buy form for the shortfall. For example, a price of 100 with 30 held asks
            // for 70.
            BuyForm buyform = (BuyForm)ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_BUY);
            buyform.Show(3u, 8, SelectBuyOrSaleItem.price - (uint)Hero.MyHero.GetMoney(3u));
        }
        else
        {
            Hero.MyHero.GameServerSession.m_ItemHandler.SendShopDiamondBuy(SelectBuyOrSaleItem.itemid);
        }
    }

    /// <summary>
    /// Clamps the typed quantity to between 1 and the stack size. For example, "0" or "-4" becomes
    /// 1, and "12" with a stack of 10 becomes 10. The clamped value is written back, and the price
    /// is quantity × price, so 3 × 40 shows 120. Text that does not parse is left as typed.
    /// </summary>
    public void OnInputValueChange()
    {
        if (itemChangeNum.value == string.Empty)
        {
            return;
        }

        int quantity;
        if (int.TryParse(itemChangeNum.value.Trim(), out quantity))
        {
            if (selectSaleItem != null && SelectBuyOrSaleItem != null)
            {
                uint stackSize = selectSaleItem.GetOverlap();
                if (quantity <= 0)
                {
                    quantity = 1;
                    itemChangeNum.OnValueChangeWithoutCallFunc(quantity.ToString());
                }
                else if (quantity > stackSize)
                {
                    quantity = (int)stackSize;
                    itemChangeNum.OnValueChangeWithoutCallFunc(quantity.ToString());
                }
                ChangInput(quantity);
                itemCurPrice.text = (quantity * SelectBuyOrSaleItem.price).ToString();
            }
        }
    }

    /// <summary>
    /// Raises the quantity by one but stops at the stack size, then updates the price the same way
    /// the input handler does.
    /// </summary>
    public void OnClickAdd()
    {
        int quantity;
        if (int.TryParse(itemChangeNum.value.Trim(), out quantity))
        {
            if (selectSaleItem != null && SelectBuyOrSaleItem != null)
            {
                if (quantity >= selectSaleItem.GetOverlap())
                {
                    return;
                }
                quantity += 1;
                itemChangeNum.OnValueChangeWithoutCallFunc(quantity.ToString());
                ChangInput(quantity);
                itemCurPrice.text = (quantity * SelectBuyOrSaleItem.price).ToString();
            }
        }
    }

    /// <summary>
    /// Lowers the quantity by one but stops at 1, then updates the price.
    /// </summary>
    public void OnClickReduce()
    {
        int quantity;
        if (int.TryParse(itemChangeNum.value.Trim(), out quantity))
        {
            if (selectSaleItem != null && SelectBuyOrSaleItem != null)
            {
                if (quantity <= 1)
                {
                    return;
                }
                quantity -= 1;
                itemChangeNum.OnValueChangeWithoutCallFunc(quantity.ToString());
                ChangInput(quantity);
                itemCurPrice.text = (quantity * SelectBuyOrSaleItem.price).ToString();
            }
        }
    }

    /// <summary>
    /// An empty field shows a message. Otherwise it sends the bag slot and whatever quantity parses
    /// from the field. The quantity is clamped only by the input, add and reduce handlers, not
    /// here.
    /// </summary>
    private void OnClickSale()
    {
        if (itemChangeNum.value == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349u), true);
            return;
        }

        if (selectSaleItem == null)
        {
            return;
        }

        if (SelectBuyOrSaleItem == null)
        {
            return;
        }

        int quantity;
        if (int.TryParse(itemChangeNum.value.Trim(), out quantity))
        {
            Hero.MyHero.GameServerSession.m_ItemHandler.SendShopDiamondSell(selectSaleItem.GetSlot(), (uint)quantity);
        }
    }

    private void ChangInput(int quantity)
    {
        if (quantity == 1)
        {
        }
    }
}
