/*
 * Answers a pending request for the player identified by guid: agree sends true and refuse sends
 * false through the master handler, and either button then closes the view.
 */
using ZalleVik;

public class MasterAgreeView : Form
{
    public const string VIEW_NAME = "MasterAgreeView";

    public UILabel lblName;
    public ulong guid;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MASTER_AGREE;
    }

    void OnClickAgree()
    {
        GameSession.Instance.m_masterHandler.SendMasterBaiShiRsponse(true, guid, 0);
        SafeClose();
    }

    void OnClickRefuse()
    {
        GameSession.Instance.m_masterHandler.SendMasterBaiShiRsponse(false, guid, 0);
        SafeClose();
    }
}
