/*
 * Activity menu form. Each click handler pushes the chosen form onto MainUILayer and then closes
 * this one, and every reset refreshes the currency display.
 */
using ZalleVik;

public class SystemActiveView : TableForm {

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_ACTIVE;
    }

    protected override void OnOpen()
    {
       
        base.OnOpen();
        Dirty(true);
    }       

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    void OnClickFightArea()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FIGHT_AREA);
        OnClickClose();
    }

    void OnClickBiaoJu()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BIAOJU);
        OnClickClose();
    }

    void OnClickArena()
    {
        // The arena form is pushed by name, not by FormType.
        MainUILayer.Instance.PushForm("PVPViewNew");
        OnClickClose();
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SYSTEM_ACTIVE);
    }
}
