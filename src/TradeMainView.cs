/*
 * The trade hub form. Its tabs open the diamond shop in buy or sale mode, or the gold shop. The
 * currency display is refreshed on open and on reset.
 */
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

    // The diamond tab, switched to at once; while it shows already, the switch returns nothing.
    DiamondShopView DiamondShop()
    {
        SetNextTable("DiamondShopView", true);
        return ActiveForm() as DiamondShopView;
    }

    void OnClickDiamondShop()
    {
        // When the switch yields no DiamondShopView, the shop keeps whatever mode it already had.
        DiamondShopView form = DiamondShop();
        if (form != null)
        {
            form.InitBuyForm();
        }
    }

    void OnClickDiamondSale()
    {
        DiamondShopView form = DiamondShop();
        if (form != null)
        {
            form.InitSaleForm();
        }
    }

    void OnClickGoldShop()
    {
        // The gold tab needs no setup after switching.
        SetNextTable("GoldShopBuyView", true);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
