/*
 * Kill-hint form driven by SetHint, which uses Invoke on a timer to close itself.
 */
using ZalleVik;

public class KillHintForm : Form
{
    public UILabel lblKillNum;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_KILL_HINT;
    }

    // Shows the kill streak for showSeconds, then closes.
    public void SetHint(uint killNum, float showSeconds)
    {
        lblKillNum.text = killNum.ToString();
        // Cancelling first restarts the timer. A new hint during the display window therefore gets
        // its full time instead of closing on the old timer.
        CancelInvoke("CloseHint");
        Invoke("CloseHint", showSeconds);
    }

    void CloseHint()
    {
        SafeClose();
    }
}
