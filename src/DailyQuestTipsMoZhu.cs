/*
 * Tip form that keeps its guider data and shows its third description; a missing label or null
 * data leaves the text unchanged.
 */
using ZalleVik;

// Tip window of the world boss activity.
public class DailyQuestTipsMoZhu : Form
{
    public UILabel lblDesc;

    private GameGuiderData m_data;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_DAILYTIPMOZHU;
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
