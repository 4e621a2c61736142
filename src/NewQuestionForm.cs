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

    void OnClickAnswer()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_ANSWER);
    }

    void OnClickFillPicture()
    {
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_FillPICTURE);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
