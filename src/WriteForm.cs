using ZalleVik;

/// <summary>
/// A text input box that passes the typed value, together with the form itself, to the caller's
/// callback on OK. Closing clears the callback.
/// </summary>
public class WriteForm : Form
{
    public delegate void WriteEndFun(string text, Form form);

    public UILabel lblTitle;
    public UIInput m_inpute;
    public WriteEndFun m_callbk;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_WRITE;
    }

    protected override void OnClose()
    {
        base.OnClose();
        m_callbk = null;
    }

    void OnClickOK()
    {
        if (m_callbk != null)
        {
            // OK does not close the form by itself.
            m_callbk(m_inpute.value, this);
        }
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
