/*
 * Question panel that allows reopening and closes from its close button.
 */
using ZalleVik;

public class NewQuestionForm : TableForm
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_QUESTION_FORM;
    }

    public override bool ReOpen()
    {
        return true;
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
