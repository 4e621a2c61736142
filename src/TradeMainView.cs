using ZalleVik;

public class TradeMainView : TableForm
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_TradeMain;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        RefreshCurrencyNum();
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    void OnClickDiamondShop()
    {
        DiamondShopView form = SetNextTable("DiamondShopView", true) as DiamondShopView;
        if (form != null)
        {
            form.InitBuyForm();
        }
    }

    void OnClickDiamondSale()
    {
        DiamondShopView form = SetNextTable("DiamondShopView", true) as DiamondShopView;
        if (form != null)
        {
            form.InitSaleForm();
        }
    }

    void OnClickGoldShop()
    {
        SetNextTable("GoldShopBuyView", true);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
