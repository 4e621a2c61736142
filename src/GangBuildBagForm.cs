/*
 * Hosts the gang bag tables. Opening refreshes the currency display and shows the bank table, and
 * the buttons switch between the bank and contribute tables, close the form, or open the gang
 * contribution money tip.
 */
using ZalleVik;

public class GangBuildBagForm : TableForm
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_BANK_ALL_SYS;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        RefreshCurrencyNum();
        this.SetNextTable("GangBankForm", false);
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    //该界面上的button操作
    public void OnClickBag()
    {
        this.SetNextTable("GangBankForm", false);
    }

    void OnClickContribute()
    {
        this.SetNextTable("GangBankContributeForm", false);
    }
    void OnClickClose()
    {
        this.SafeClose();
    }
    /// <summary>
    /// Pushes the money tip form and sets it to the gang contribution currency.
    /// </summary>
    void OnClickMoneyDes1()
    {
        GameTipMoney gm = MainUILayer.Instance.PushForm("MoneyTips") as GameTipMoney;
        gm.SetMoney(CurrencyType.eGangContribute);
    }
}
