using ZalleVik;

public class HelpStrengthForm : TableForm
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_HELP_STRENGTH;
    }

    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_HELP_STRENGTH);
    }
}
