/*
 * Runs the currency shop page for three shop kinds (arena, demon and master), chosen through
 * SetShopType or ProcessFuncOp. Choosing a kind sets isEnterFirst, so the next OnReset clears that
 * kind's cached list and asks the server for it. A later SHOP_UPDATA or MASTERUPDATE event marks
 * the form dirty, and that reset builds the grid through ShowData. Selecting a grid slot reaches
 * BigTypeChangeSelect, which fills the detail panel and sets the quantity to 1; the ResultNum
 * property reprices the total, and OnClickBuy checks the balance before it sends the purchase.
 * funopStr and targetSelectId hold a pending item to preselect once the list arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class ShopPvpView : TableForm
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance returns null before Awake and after
    /// destruction.
    /// </summary>
    static ShopPvpView mInstance;

    public UIItemGrid ShopGrid;

    public UILabel lblMoney;
    /// <summary>
    /// Filled by OnClickFirst from the grid's current child slots.
    /// </summary>
    public GoodsItemSlot[] allItemInfo;
    /// <summary>
    /// Slot last selected in ShopGrid; the ResultNum setter prices the total from its goods, and it
    /// does nothing while the slot or its goods is null.
    /// </summary>
    GoodsItemSlot curTypeSlot;

    public ShopItem goodsItem;
    public UILabel detail_Title;

    /// <summary>
    /// Balance in the current shop's currency, cached by ShowOwnMoney; the total-price colour
    /// compares against it, so it is only as fresh as the last reset.
    /// </summary>
    private uint ownNum;
    /// <summary>
    /// Non-null while a preselect request from ProcessFuncOp is pending; it is cleared when another
    /// item is shown or the form closes.
    /// </summary>
    private string funopStr = null;
    private uint targetSelectId = 0;

    /// <summary>
    /// 商品描述
    /// </summary>
    public UILabel lbl_des;

    /// <summary>
    /// While this is e_shop_none, OnReset returns early, so nothing is requested or drawn until
    /// SetShopType picks a kind.
    /// </summary>
    private ShopItem.ShopType curShopType = ShopItem.ShopType.e_shop_none;

    /// <summary>
    /// True when the next reset for a chosen kind should request a fresh list instead of drawing
    /// the cached one.
    /// </summary>
    bool isEnterFirst = false;

    List<UIItemData> m_listGoods = new List<UIItemData>();

    public UISprite sp_ownMoney;
    public UISprite sp_costMoney;
    public UILabel lbl_title;
    public UIInput input;
    public UILabel lbl_allPrice;


    public static ShopPvpView Instance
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
        // The grid starts with auto-select on; ShowData turns it off when it has to hold a
        // targeted item.
        ShopGrid.AutoSelect = true;
    }

    public void BigTypeChangeSelect(UIItemSlot selected)
    {
        // Selection events that arrive while the form is hidden are ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (selected != null)
        {
            this.curTypeSlot = (GoodsItemSlot)selected;
            this.goodsItem = this.curTypeSlot.goodsItem;
            if (goodsItem == null)
            {
                return;
            }
            // A pending target is dropped once a different item is shown: auto-select goes back on
            // and the target is cleared, so later refreshes stop jumping back to it.
            if (goodsItem.itemid != targetSelectId && funopStr != null)
            {
                if (!ShopGrid.AutoSelect)
                {
                    ShopGrid.AutoSelectReq(true);
                }
                funopStr = null;
                targetSelectId = 0;
            }

            // The title colour follows the item's quality, and the name and description come from
            // the prototype's text ids.
            ItemPrototype entry = ItemPrototype.GetEntry(curTypeSlot.goodsItem.itemid);
            detail_Title.color = DataManager.GetItemQualityTextColor(entry.quality);
            detail_Title.text = DataManager.GetStringLangById(entry.nameId);

            if (lbl_des != null)
            {
                lbl_des.text = DataManager.GetStringLangById(entry.baseDesc);
            }

            // Each new selection starts the quantity at 1.
            ResetInput();
        }
    }
    public override bool ReOpen()
    {
        return true;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    protected override void OnOpen()
    {
        // Set before base.OnOpen so that the first reset after opening requests a fresh list
        // rather than drawing the cache.
        isEnterFirst = true;
        base.OnOpen();
        // Both handlers added here are removed in OnClose; opening twice without a close would add
        // each one twice.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        ShopGrid._OnSelect += BigTypeChangeSelect;

        OnClickFirst();
    }

    protected override void OnClose()
    {
        base.OnClose();
        CancelInvoke("RefreshScView");
        // Going back to none makes OnReset do nothing until a shop kind is chosen again.
        curShopType = ShopItem.ShopType.e_shop_none;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
        ShopGrid._OnSelect -= BigTypeChangeSelect;
        CleanTarget();
    }

    void CleanTarget()
    {
        if (funopStr != null)
        {
            if (!ShopGrid.AutoSelect)
            {
                ShopGrid.AutoSelectReq(true);
            }
            funopStr = null;
            targetSelectId = 0;
        }
    }

    void OnClickFirst()
    {
        allItemInfo = ShopGrid.GetComponentsInChildren<GoodsItemSlot>();
        if (allItemInfo.Length > 1)
        {
            //选择最上面的那个
            allItemInfo[0].OnClickItem();
        }
        //重置坐标
        ShopGrid.GetComponent<UIScrollView>().ResetPosition();
    }

    public void SetShopType(ShopItem.ShopType type = ShopItem.ShopType.e_shop_none)
    {
        curShopType = type;
        isEnterFirst = true;
        // The reset that this requests takes the first-entry branch of OnReset.
        Dirty(true);
    }

    protected override void OnReset()
    {
        base.OnReset();

        if (curShopType == ShopItem.ShopType.e_shop_none)
        {
            return;
        }

        // First-entry branch: it clears the cached list for the kind, requests it by its numeric
        // list type and empties the grid. The reply's event marks the form dirty again, and that
        // reset runs ShowData.
        if (isEnterFirst)
        {
            isEnterFirst = false;
            if (curShopType == ShopItem.ShopType.e_shop_arena)
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistPvpMarket.Clear();
                Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(12);
            }
            else if (curShopType == ShopItem.ShopType.e_shop_demon)
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistDemonMarket.Clear();
                Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(9);
            }
            else if (curShopType == ShopItem.ShopType.e_shop_shisheng)
            {
                Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistMasterMarket.Clear();
                Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(10);
                // The master shop also requests the player's own master info, which ShowOwnMoney
                // reads as the balance.
                GameSession.Instance.m_masterHandler.SendGetMySelfInfo();
            }
            ShopGrid.DataProvider = null;
        }
        else
        {
            ShowData();
        }

        // The balance and currency display refresh on both branches.
        ShowOwnMoney();
        RefreshCurrencyNum();
    }

    void ShowData()
    {
        m_listGoods.Clear();
        // Picks the cached shop-entry id list that matches the current shop kind.
        List<uint> tg = null;
        if (curShopType == ShopItem.ShopType.e_shop_arena)
        {
            tg = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistPvpMarket;
        }
        else if (curShopType == ShopItem.ShopType.e_shop_demon)
        {
            tg = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistDemonMarket;
        }
        else if (curShopType == ShopItem.ShopType.e_shop_shisheng)
        {
            tg = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistMasterMarket;
        }
        for (int i = 0; i < tg.Count; ++i)
        {
            UIItemData uiID;
            // Ids with no entry in ShopItem.mTemplateList are skipped, so the grid can hold fewer
            // goods than the server listed.
            if (ShopItem.mTemplateList.TryGetValue(tg[i], out uiID))
            {
                m_listGoods.Add(uiID);
            }
        }

        UIItemData targetId = null;
        int targetIndex = 0;
        // The pending target is searched for only when a request is pending with a non-zero item
        // id; the first match wins.
        if (m_listGoods.Count > 0 && funopStr != null && targetSelectId != 0)
        {
            for (int i = 0; i < m_listGoods.Count; ++i)
            {
                if ((m_listGoods[i] as ShopItem).itemid == targetSelectId)
                {
                    targetId = m_listGoods[i];
                    targetIndex = i;
                    break;
                }
            }
        }

        // Target found: auto-select is turned off so the grid keeps the target selected, then the
        // view scrolls by its index. For example, a target at index 4 is selected and
        // SetDragAmount(4) is called.
        if (targetId != null)
        {
            ShopGrid.AutoSelect = false;
            ShopGrid.DataProvider = m_listGoods;
            ShopGrid.SelectItemSlotWithData(targetId, true);
            UIScrollView sc = ShopGrid.GetComponent<UIScrollView>();
            if (sc != null)
            {
                sc.SetDragAmount(targetIndex);
            }
        }
        else
        {
            // No target: the grid keeps the position of an existing selection, or resets its
            // position when there is none.
            ShopGrid.DataProvider = m_listGoods;
            UIScrollView sc = ShopGrid.GetComponent<UIScrollView>();
            if (ShopGrid.SelectIndex != -1 && sc != null)
            {
                ShopGrid.TargetSelectPos();
            }
            else
            {
                ShopGrid.InitPos();
            }
        }
    }

    void ShowOwnMoney()
    {
        if (curShopType == ShopItem.ShopType.e_shop_arena)
        {
            // Each branch sets the cached balance, both currency icons and the title text for its
            // shop kind.
            ownNum = (uint)Hero.MyHero.GetMoney((uint)CurrencyType.eArenaCurrency);
            DataManager.GetIconPathByMoneyType(sp_ownMoney, CurrencyType.eArenaCurrency);
            DataManager.GetIconPathByMoneyType(sp_costMoney, CurrencyType.eArenaCurrency);
            lbl_title.text = DataManager.GetStringLangById(510001551);
        }
        else if (curShopType == ShopItem.ShopType.e_shop_demon)
        {
            ownNum = (uint)Hero.MyHero.GetMoney((uint)CurrencyType.eDemonScore);
            DataManager.GetIconPathByMoneyType(sp_ownMoney, CurrencyType.eDemonScore);
            DataManager.GetIconPathByMoneyType(sp_costMoney, CurrencyType.eDemonScore);
            lbl_title.text = DataManager.GetStringLangById(510001552);
        }
        else if (curShopType == ShopItem.ShopType.e_shop_shisheng)
        {
            // The master score comes from the master handler's own info, not from GetMoney.
            ownNum = GameSession.Instance.m_masterHandler.m_selfInfo.shishengSore;
            DataManager.GetIconPathByMoneyType(sp_ownMoney, CurrencyType.eMasterShiSheng);
            DataManager.GetIconPathByMoneyType(sp_costMoney, CurrencyType.eMasterShiSheng);
            lbl_title.text = DataManager.GetStringLangById(510001553);
        }
        lblMoney.text = ownNum.ToString();
    }

    void OnClickBuy()
    {
        if (input.value == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(349), true);
            return;
        }

        // The balance is looked up per currency. Any currency not listed leaves ownMoney at 0, so any
        // price above 0 is refused.
        CurrencyType currencyt = (CurrencyType)goodsItem.currency;
        int ownMoney = 0;
        if (currencyt == CurrencyType.eSilver)
        {
            ownMoney = Hero.MyHero.GetMoney((uint)CurrencyType.eSilver);
        }
        else if (currencyt == CurrencyType.eBindGold)
        {
            ownMoney = Hero.MyHero.GetMoney((uint)CurrencyType.eBindGold);
        }
        else if (currencyt == CurrencyType.eGold)
        {
            ownMoney = Hero.MyHero.GetMoney((uint)CurrencyType.eGold);
        }
        else if (currencyt == CurrencyType.eGangContribute)
        {
            if (Hero.MyHero.m_gang == null)
            {
                ownMoney = 0;
            }
            else
            {
                ownMoney = Hero.MyHero.m_gang.GetGangContribute();
            }
        }
        else if (currencyt == CurrencyType.eMasterShiSheng)
        {
            ownMoney = (int)GameSession.Instance.m_masterHandler.m_selfInfo.shishengSore;
        }
        else if (currencyt == CurrencyType.eArenaCurrency)
        {
            ownMoney = Hero.MyHero.GetMoney((uint)currencyt);
        }
        else if (currencyt == CurrencyType.eDemonScore)
        {
            ownMoney = Hero.MyHero.GetMoney((uint)currencyt);
        }

        // Example: quantity 3 at price 50 gives 150, and a balance of 120 is less, so a shortfall
        // message for that currency appears and nothing is sent. C# compares int with uint as
        // long, so the check is exact.
        uint tprice = ResultNum * goodsItem.sellprice;

        if (ownMoney < tprice)
        {
            //弹提示款
            if (currencyt == CurrencyType.eSilver
                || currencyt == CurrencyType.eBindGold)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001554), true);
            }
            else if (currencyt == CurrencyType.eGold)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001273), true);
                // A gold shortfall also shows the charge prompt.
                UnityHelper.ShowChargeMsg();
            }
            else if (currencyt == CurrencyType.eGangContribute)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001274), true);
            }
            else if (currencyt == CurrencyType.eMasterShiSheng)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001275), true);
            }
            else if (currencyt == CurrencyType.eArenaCurrency)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001276), true);
            }
            else if (currencyt == CurrencyType.eDemonScore)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001550), true);
            }
            return;
        }

        // The purchase is sent with the shop entry id (goodsItem.id), not the item id, together
        // with the current quantity.
        uint shopId = goodsItem.id;
        Hero.MyHero.GameServerSession.m_ItemHandler.SendBuyItem(shopId, resultNum);
    }

    /// <summary>
    /// Setting the value reprices the total. For example, quantity 4 at price 25 shows 100, in red
    /// if it exceeds ownNum and otherwise in light grey (215/255, about 0.84 per channel).
    /// </summary>
    public uint ResultNum
    {
        get
        {
            return resultNum;
        }
        set
        {
            resultNum = value;
            if (this.curTypeSlot == null || this.curTypeSlot.goodsItem == null)
            {
                return;
            }

            uint sellNum = this.resultNum * this.curTypeSlot.goodsItem.sellprice;
            lbl_allPrice.text = sellNum.ToString();

            if (sellNum > ownNum)
            {
                lbl_allPrice.color = Color.red;
            }
            else
            {
                lbl_allPrice.color = new Color((float)0xD7 / 0xFF, (float)0xD7 / 0xFF, (float)0xD7 / 0xFF);
            }
        }
    }
    /// <summary>
    /// Backing field of ResultNum; writing it directly skips the repricing.
    /// </summary>
    public uint resultNum;

    void ResetInput()
    {
        ResultNum = 1;
        input.value = ResultNum.ToString();
    }

    /// <summary>
    /// Text that fails to parse gives 0, which RectifyNum raises to 1 and writes back to the input.
    /// </summary>
    public void InputNumChange()
    {
        if (input.value == string.Empty)
        {
            return;
        }

        int inputNum = 0;
        int.TryParse(input.value, out inputNum);
        ResultNum = (uint)inputNum;
        RectifyNum();
    }

    public void OnClickAddNum()
    {
        if (input.value == string.Empty) return;

        // Incrementing through the property reprices the total.
        ++ResultNum;

        RectifyNum();
    }

    public void OnClickReduceNum()
    {
        if (input.value == string.Empty) return;

        // At 1 the decrement gives 0 and RectifyNum restores 1, so the quantity cannot go below 1.
        if (ResultNum >= 1)
        {
            --ResultNum;
            RectifyNum();
        }
    }

    void RectifyNum()
    {
        // Enforces a lower bound of 1 and mirrors the value into the input field.
        if (ResultNum <= 1)
        {
            ResultNum = 1;
        }
        input.value = ResultNum.ToString(); ;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SHOP_PVP_VIEW;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SHOP_PVP_VIEW);
    }

    void mySelfOnAtrDataChanged(uint attrId)
    {
        // Attribute changes are handled only while the form is active.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // A change in any of these currencies marks the form dirty, so the balance and the list
        // refresh.
        if (attrId == (uint)PropertyDefine.ePropertySilver
            || attrId == (uint)PropertyDefine.ePropertyBindGold
            || attrId == (uint)PropertyDefine.ePropertyGold
            || attrId == (uint)PropertyDefine.eGangContribute
            || attrId == (uint)PropertyDefine.eArenaCurrency
            || attrId == (uint)PropertyDefine.eDemonScore)
        {
            Dirty(true);
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (args.Type == MPETypes.SHOP_UPDATA)
        {
            Dirty(true);
        }

        // Master info replies also refresh the form, which covers the master score that the
        // attribute handler does not watch.
        if (args.Type == MPETypes.MASTERUPDATE)
        {
            Dirty(true);
        }
    }

    /// <summary>
    /// The target is stored before SetShopType runs; an unrecognised name leaves the shop kind
    /// unchanged while the target stays stored.
    /// </summary>
    public void ProcessFuncOp(string funcOp, uint itemId)
    {
        funopStr = funcOp;
        targetSelectId = itemId;

        if (funcOp.CompareTo("ArenaShop") == 0)
        {
            SetShopType(ShopItem.ShopType.e_shop_arena);
        }
        else if (funcOp.CompareTo("ShiShengShop") == 0)
        {
            SetShopType(ShopItem.ShopType.e_shop_shisheng);
        }
        else if (funcOp.CompareTo("DemonShop") == 0)
        {
            SetShopType(ShopItem.ShopType.e_shop_demon);
        }
    }
}
