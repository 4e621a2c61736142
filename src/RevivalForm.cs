/*
 * Revival point window. Opening it asks the server for revival data, and each REVIVAL_INFO event
 * marks the form dirty, so OnReset refills the count label and the point grid from the hero. The
 * selected grid slot's RevivalPoint is kept in currPointSelect, and mInstance points at the live
 * form.
 */
using ZalleVik;

public class RevivalForm : TableForm
{
    public static RevivalForm mInstance;

    public UIItemGrid pointGrid;
    public UILabel lblRevivalNum;

    public RevivalPoint currPointSelect;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_REVIVAL;
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        // Subscribed in Awake and removed in OnDestroy, so the grid holds no handler of a
        // destroyed form.
        pointGrid._OnSelect += OnSelectPoint;
    }

    void OnDestroy()
    {
        pointGrid._OnSelect -= OnSelectPoint;
        // Cleared only while it still points at this form.
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.GameServerSession.m_CharacterHandler.SendOpenRevivalForm();
    }

    protected override void OnReset()
    {
        base.OnReset();
        lblRevivalNum.text = Hero.MyHero.currRevivalNum.ToString();
        pointGrid.DataProvider = Hero.MyHero.m_revivalPoints;
    }

    void OnSelectPoint(UIItemSlot selected)
    {
        // A deselect passes null and clears the choice.
        currPointSelect = selected != null ? selected.GetItemData<RevivalPoint>() : null;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the form is hidden are ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (args.Type == MPETypes.REVIVAL_INFO)
        {
            Dirty(true);
        }
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
