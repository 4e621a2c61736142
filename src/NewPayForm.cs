/*
 * Payment panel whose tabs switch to PayShopView or SystemVipForm; every reset refreshes the
 * currency counts it shows.
 */
using ZalleVik;

public class NewPayForm : TableForm
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_PAY;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    public void OnClickPayTog()
    {
        SetNextTable("PayShopView", true);
    }

    void OnClickVipTog()
    {
        SetNextTable("SystemVipForm", true);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
