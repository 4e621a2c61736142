/*
 * Main shop window that hosts tab pages (normal, black, VIP, PvP and blind gem) through
 * SetNextTable and shows the gold, silver and bound gold balances. Opening it selects the normal
 * tab, requests the normal and mystery shop lists and tells the server that the form opened;
 * closing tells the server that it closed. Shop update events record when the normal or black list
 * last arrived and mark the form dirty, and each reset refreshes the currency display.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class ShopView : TableForm
{
    public ShopItem.ShopType m_ShopType;

    public UILabel lblGold;
    public UILabel lblSilver;
    public UILabel lblBindGold;

    public static ShopView mInstance;
    /// <summary>
    /// Realtime since startup at the last black-shop update, recorded in OnMPEventHandler.
    /// </summary>
    private float m_openTimeVip;
    /// <summary>
    /// Realtime since startup at the last normal-shop update.
    /// </summary>
    public float m_openTimeShop;

    List<UIItemData> m_listGoods = new List<UIItemData>();

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SHOP;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        // Subscribed in Awake and removed in OnDestroy, so the handler lives as long as the
        // component and checks activeSelf itself.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
    }

    public override void Open()
    {
        base.Open();
        OnClickShopNormal();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType((uint)ShopItem.ShopType.e_shop_normal);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType((uint)ShopItem.ShopType.e_shop_mystery);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerOpenForm(GetFormType());
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.GameServerSession.m_ItemHandler.SendPlayerCloseForm(GetFormType());
    }

    protected override void OnReset()
    {
        showMoney();
    }

    void showMoney()
    {
        RefreshCurrencyNum();
    }

    void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SHOP);
    }

    void OnSelectFashion(UIItemSlot selectItem)
    {
        if (selectItem != null)
        {
            GoodsItemSlot item = (GoodsItemSlot)selectItem;
            if (item != null)
            {
            }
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
            // The event's UID carries the shop type that was updated.
            if (args.UID == (ulong)Hero.eShopType.e_shop_normal)
            {
                m_openTimeShop = Time.realtimeSinceStartup;
            }
            else if (args.UID == (ulong)Hero.eShopType.e_shop_black)
            {
                m_openTimeVip = Time.realtimeSinceStartup;
            }
            Dirty(true);
        }
    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }

        // Only gold, silver and bound gold changes refresh the balances shown here.
        if (attrId == (uint)PropertyDefine.ePropertySilver || attrId == (uint)PropertyDefine.ePropertyBindGold || attrId == (uint)PropertyDefine.ePropertyGold)
        {
            showMoney();
        }
    }

    void OnClickRecharge()
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetCommonName(CommonName.eWaitingDel) , true);
    }

    void OnClickGetGold()
    {

    }

    void OnClickGetSilver()
    {
        MainUILayer.Instance.PushForm("GoldExchangeView");
    }

    public void OnClickShopNormal()
    {
        SetNextTable("ShopNormalView");
    }

    public void OnClickBlackShop()
    {
        SetNextTable("ShopBlackView");
    }

    void OnClickVIPShop()
    {
        SetNextTable("ShopVipView");
    }

    void OnClickPvpShop()
    {
        // The page comes back through an as-cast and is skipped when it is not a ShopPvpView;
        // otherwise it is set to the arena shop, so its next reset requests the arena list.
        ShopPvpView form = SetNextTable("ShopPvpView", true) as ShopPvpView;
        if (form != null)
        {
            form.SetShopType(ShopItem.ShopType.e_shop_arena);
        }
    }

    public void OnClickBlindGemView()
    {
        SetNextTable("BlindGemView");
    }

    public override bool IsShowCamera3DScene()
    {
        return false;
    }
}
