/*
 * Runs a single shop entry that trades experience for a purchase. Opening tells the server the
 * shop form is open and requests the experience-exchange shop list; closing reports it shut. VIP
 * level, money and exchange-count changes, along with shop updates, call Dirty(). OnReset reads
 * the exchange count and rebuilds the labels from the ShopItem template keyed by BeliefShopId.
 * Item-storage loads and limit updates also use up every stacked copy of one item and make
 * MaxLevelForm redraw its numbers.
 */
using System;
using UnityEngine;
using ZalleVik;

public class ExpExchangeForm :TableForm
{
    public static ExpExchangeForm mInstance;
    public uint targetitemid = 0u;
    public ShopItem goodsItem = null;
    public UILabel lbl_costPrice;
    public UILabel lbl_ownExp;
    public UILabel lbl_buyTime;
    private uint hasExchangeNum = 0u;
    public UILabel lbl_hasExchange;
    public UISprite iconNum1;
    public UISprite iconNum2;

    /// <summary>
    /// Template id of the item that OnMPEventHandler uses automatically whenever it is in storage.
    /// </summary>
    private const uint ITEM_USE_ADDPOINT_ID = 10400101u;

    protected override void Awake()
    {
        base.Awake();

        mInstance = this;
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
    }

    void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (attrId == (uint)enAttrType.eatVipLevel || attrId == (uint)enAttrType.eatMoney || attrId == (uint)enAttrType.eatShopAddId)
        {
            Dirty();
        }
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_EXP_EXCHANGE);
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_EXP_EXCHANGE;
    }


    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerOpenForm(FormType.FORM_TYPE_SHOP);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType((uint)ShopItem.ShopType.e_shop_expexchange, false, false);
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerCloseForm(FormType.FORM_TYPE_SHOP);
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // The exchange count is a hero attribute, read on each reset and compared against
        // needGanglevel by OnClickExpExchang.
        hasExchangeNum = Hero.MyHero.selfValueMaskObject.GetU32Value((uint)enAttrType.eatShopAddId);
        lbl_hasExchange.text = string.Format(DataManager.GetStringLangById(510000505), hasExchangeNum);
        
        PrepareData();
    }
    
    private void ShowShopItem()
    {
        if (goodsItem == null)
        {
            return;
        }
        
        if (lbl_buyTime != null)
        {
            lbl_buyTime.text = string.Format(DataManager.GetStringLangById(98335220), goodsItem.vipLevel);
        }
    }

    /// <summary>
    /// If the template is missing, nothing changes and goodsItem keeps its last value.
    /// </summary>
    void PrepareData()
    {
        UIItemData data;
        if (ShopItem.mTemplateList.TryGetValue(GameSession.Instance.m_ItemHandler.BeliefShopId, out data))
        {
            goodsItem = data as ShopItem;
            RefreshNeedItems();
            ShowShopItem();
        }
    }

    void RefreshNeedItems()
    {
        // Owned experience is red below the price and green otherwise, using [RRGGBBAA]...[-]
        // label markup. At 10000 or more it is shown in units of ten thousand with integer
        // division, so 25999 becomes 2 through format 510000455.
        uint expNum = (uint)Hero.MyHero.GetMoney(CurrencyType.eExp);
        string expColor = expNum < goodsItem.sellprice ? "FF0000FF" : "00FF00FF";
        string expString = expNum < 10000 ? expNum.ToString() : string.Format(DataManager.GetStringLangById(510000455), expNum / 10000);

        lbl_ownExp.text = string.Format("[{0}]{1}[-]", expColor, expString);
        lbl_costPrice.text = string.Format("{0}", goodsItem.sellprice);
    }

    /// <summary>
    /// Checks run in order. An exchange count equal to needGanglevel shows message 510000910; a
    /// hero level below vipLevel or too little experience shows 510000496. A passing click buys one
    /// and requests the shop list again so counts refresh.
    /// </summary>
    void OnClickExpExchang()
    {
        if (goodsItem == null)
        {
            return;
        }
        if (hasExchangeNum == goodsItem.needGanglevel)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000910), true);
            return;
        }
        if (Hero.MyHero.GetLevel() < goodsItem.vipLevel)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000496), true);
            return;
        }
        if (Hero.MyHero.GetMoney(CurrencyType.eExp) < goodsItem.sellprice)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000496), true);
            return;
        }
        Hero.MyHero.GameServerSession.m_ItemHandler.SendBuyItem(goodsItem.id,1);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType((uint)ShopItem.ShopType.e_shop_expexchange, false, false);
    }

    void OnClickFAQ()
    {
        FAQForm faq = (FAQForm)MainUILayer.Instance.PushForm("UIFAQ");
        faq.ShowDATA(FAQTYPE.expExchange);
    }

    void ShowVipLevel(uint level)
    {
    }

    /// <summary>
    /// Returns 14 for the digit 1 and 20 for any other value.
    /// </summary>
    private static int GetNumIconWidth(int num)
    {
        int width = 0;
        switch (num)
        {
            case 1:
                width = 14;
                break;
            default:
                width = 20;
                break;
        }
        return width;
    }

    /// <summary>
    /// One event can hit several branches: SHOP_UPDATE_LIMIT marks the form dirty, uses the item,
    /// requests paragon info and refreshes MaxLevelForm.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (args.Type == MPETypes.SHOP_UPDATA || args.Type == MPETypes.SHOP_UPDATE_LIMIT)
        {
            Dirty();
        }
        if (args.Type == MPETypes.ITEMSTORAGE_LOAD || args.Type == MPETypes.SHOP_UPDATE_LIMIT)
        {
            Item itemOwn = Hero.MyHero.GetItemStorage().GetItemById(ITEM_USE_ADDPOINT_ID);
            if (itemOwn != null)
            {
                // The whole stack is used in one request, and an empty stack sends nothing.
                uint stackCount = itemOwn.GetOverlap();
                if (stackCount > 0)
                {
                    Hero.MyHero.GameServerSession.m_ItemHandler.SendUseItem(itemOwn.GetSlot(),itemOwn.GetGuid(),null,stackCount);
                }
            }
        }
        if (args.Type == MPETypes.SHOP_UPDATE_LIMIT)
        {
            Hero.MyHero.GameServerSession.m_ParagonHandler.SendGetParagonInfo();
        }
        if (args.Type == MPETypes.ITEM_CHANGE_COUNT ||
            args.Type == MPETypes.SHOP_UPDATE_LIMIT ||
            args.Type == MPETypes.PARAGON_INFO ||
            args.Type == MPETypes.PLAYER_REFRESH_POINT_INFO)
        {
            if (MaxLevelForm.mInstance != null)
            {
                MaxLevelForm.mInstance.ShowNum();
            }
        }
    }
}
