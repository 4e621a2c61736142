/*
 * Form listing the team's roll entries. OnReset binds rollGrid to the team handler's
 * m_lstRollData, and blood events switch m_resultStep between Roll and Result and call
 * Dirty(true).
 */
using ZalleVik;

public class BloodResultView : TableForm
{
    public enum ResultStep
    {
        Roll,
        Result,
    }

    public static BloodResultView Instance;

    public UIItemGrid rollGrid;
    public ResultStep m_resultStep = ResultStep.Roll;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CreateFightView;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        // Cleared only if this is still the current instance, so a newer form's Awake assignment
        // is not undone.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override void OnOpen()
    {
        // Set before base.OnOpen so the first draw after opening starts at Roll.
        m_resultStep = ResultStep.Roll;
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        rollGrid.DataProvider = Hero.MyHero.GameServerSession.m_TeamHandler.m_lstRollData;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are ignored, so the step does not change.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.BLOOD_VIEW_FIRST)
        {
            m_resultStep = ResultStep.Roll;
            Dirty(true);
        }
        else if (args.Type == MPETypes.BLOOD_VIEW_ROll)
        {
            // A new roll keeps the current step and only redraws.
            Dirty(true);
        }
        else if (args.Type == MPETypes.BLOOD_ROLL_RESULT)
        {
            m_resultStep = ResultStep.Result;
            Dirty(true);
        }
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
