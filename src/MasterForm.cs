/*
 * Master panel with two tabs. Each open asks the server for master info and for the player's own
 * info, and the tab buttons switch the table to MyMasterForm or MyStudentView.
 */
using ZalleVik;

public class MasterForm : TableForm
{
    public static MasterForm Instance;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MASTER;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        GameSession.Instance.m_masterHandler.SendMasterInfo();
        GameSession.Instance.m_masterHandler.SendGetMySelfInfo();
    }

    void OnDestroy()
    {
        // Clears the static only if it still points here, so destroying an older copy leaves a
        // newer one registered.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnClickMyMaster()
    {
        SetNextTable("MyMasterForm", true);
    }

    public void OnClickMyStudent()
    {
        SetNextTable("MyStudentView", true);
    }
}
