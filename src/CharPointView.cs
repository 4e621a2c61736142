/// <summary>
/// Shows three currency balances with their icons, and its buttons open a shop or currency tip
/// form. OnReset writes the balances: two come from Hero.MyHero.GetMoney and the third from the
/// master handler's self info. OnOpen requests fresh self info and subscribes to the hero's
/// attribute-change event, and OnClose removes that subscription. While the panel is active, a
/// master update or one of six attribute changes calls Dirty(true).
/// </summary>
public class CharPointView : ZalleVik.TableForm
{
    /// <summary>
    /// Awake sets this to the most recently awakened instance, and nothing here clears it.
    /// </summary>
    public static CharPointView mInstance;

    public UILabel lbl_demonMoney;
    public UILabel lbl_areaMoney;
    public UILabel lbl_teacherMoney;

    public UISprite sp_demon;
    public UISprite sp_area;
    public UISprite sp_teacher;

    #region override func

    protected override void OnReset()
    {
        base.OnReset();
        lbl_demonMoney.text = Hero.MyHero.GetMoney(11u).ToString();
        lbl_areaMoney.text = Hero.MyHero.GetMoney(4u).ToString();
        // This balance is not a hero money value but a field of the master handler's self info,
        // which OnOpen asks the server to send.
        lbl_teacherMoney.text = GameSession.Instance.m_masterHandler.m_selfInfo.shishengSore.ToString();
        DataManager.GetIconPathByMoneyType(sp_demon, CurrencyType.eDemonScore, true);
        DataManager.GetIconPathByMoneyType(sp_area, CurrencyType.eArenaCurrency, true);
        DataManager.GetIconPathByMoneyType(sp_teacher, CurrencyType.eMasterShiSheng, true);
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        GameSession.Instance.m_masterHandler.SendGetMySelfInfo();
        // This subscription is removed in OnClose, so the two must stay paired, because each extra
        // += would add another call per attribute change.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += this.mySelfOnAtrDataChanged;

    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (this.gameObject.activeSelf == false)
            return;

        if (args.Type == MPETypes.MASTERUPDATE)
        {
            Dirty(true);
        }
    }

    public override bool ReOpen()
    {
        return true;
    }

    public void ShowContent(bool bshowGame)
    {

    }

    protected override void OnClose()
    {
        base.OnClose();

        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= this.mySelfOnAtrDataChanged;
    }

    #endregion


    #region Button func

    /// <summary>
    /// All three shop buttons push the same ShopPvpView form and differ only in the ShopType passed
    /// to SetShopType.
    /// </summary>
    private void OnClickShopPvpView()
    {
        AudioController.Play("ui_45");
        ShopPvpView pvp = ZalleVik.MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;
        pvp.SetShopType(ShopItem.ShopType.e_shop_arena);
    }

    private void OnClickShopMasterView()
    {
        AudioController.Play("ui_45");
        ShopPvpView pvp = ZalleVik.MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;
        pvp.SetShopType(ShopItem.ShopType.e_shop_shisheng);
    }

    private void OnClickShopMaterialView()
    {
        AudioController.Play("ui_45");
        ShopPvpView pvp = ZalleVik.MainUILayer.Instance.PushForm("ShopPvpView") as ShopPvpView;
        pvp.SetShopType(ShopItem.ShopType.e_shop_demon);
    }


    /// <summary>
    /// The three tip buttons push the MoneyTips form with the currencies whose icons OnReset sets
    /// on sp_demon, sp_area and sp_teacher, in that order.
    /// </summary>
    private void OnClickMoneyDes1()
    {
        GameTipMoney back = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        back.SetMoney(CurrencyType.eDemonScore);
    }
    private void OnClickMoneyDes2()
    {
        GameTipMoney back = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        back.SetMoney(CurrencyType.eArenaCurrency);
    }

    private void OnClickMoneyDes3()
    {
        GameTipMoney back = ZalleVik.MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        back.SetMoney(CurrencyType.eMasterShiSheng);
    }

    #endregion


    private void mySelfOnAtrDataChanged(uint attrId)
    {
        if (this.gameObject.activeSelf == false)
            return;
        // Only these six attribute ids call Dirty(true), and any other id leaves the panel
        // unchanged.
        if (attrId == 24u || attrId == 20u || attrId == 16u
            || attrId == 17u || attrId == 18u || attrId == 19u)
        {
            Dirty(true);
        }
    }

}
