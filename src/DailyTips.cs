/*
 * Tip form that stores the given guider data and puts its des3 text in the label when both label
 * and data exist.
 */
using ZalleVik;

// Tip window of one daily activity.
public class DailyTips : Form
{
    public UILabel lblDesc;

    private GameGuiderData m_data;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_DAILYTIP;
    }

    public void SetItem(GameGuiderData data)
    {
        m_data = data;
        if (lblDesc != null && data != null)
        {
            lblDesc.text = data.des3;
        }
    }
}
