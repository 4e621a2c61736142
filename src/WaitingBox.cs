using ZalleVik;

/// <summary>
/// Shows a tip text and closes itself once a caller's check returns true, running that check on
/// every Update.
/// </summary>
public class WaitingBox : Form
{
    public delegate bool IsCanCloseDelegate();

    public UILabel lblTips;

    private IsCanCloseDelegate m_CanClose;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_WAITINGBOX;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    /// <summary>
    /// If canClose is null, the box stays open until Dismiss is called.
    /// </summary>
    public void SetTips(string text, IsCanCloseDelegate canClose)
    {
        m_CanClose = canClose;
        if (lblTips != null)
        {
            lblTips.text = text ?? string.Empty;
        }
    }

    public void Dismiss()
    {
        // The check is cleared first so that Update cannot start a second dismissal.
        m_CanClose = null;
        // The box is popped only when it is the topmost form of its stack; otherwise it closes
        // itself directly.
        if (baseLayerStack != null && baseLayerStack.IsTopmostFormType(GetFormType()))
        {
            baseLayerStack.PopForm();
        }
        else
        {
            Close();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (m_CanClose != null && m_CanClose())
        {
            Dismiss();
        }
    }
}
