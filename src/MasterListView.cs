/*
 * Lists candidate masters from the handler's m_lstMaster and sends a request for the one the
 * player selects.
 */
using ZalleVik;

public class MasterListView : TableForm
{
    public const string VIEW_NAME = "MasterListView";

    public UIItemGrid gridMaster;
    public UILabel lblEmpty;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_MASTERLIST;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnReset()
    {
        base.OnReset();
        // The grid is rebound on every reset, so it shows whatever the handler holds at that
        // moment; an empty list shows lblEmpty instead.
        gridMaster.DataProvider = GameSession.Instance.m_masterHandler.m_lstMaster;
        if (lblEmpty != null)
        {
            lblEmpty.gameObject.SetActive(GameSession.Instance.m_masterHandler.m_lstMaster.Count == 0);
        }
    }

    void OnClickBaiShi()
    {
        // With no row selected, the player gets a hint and no request goes out.
        if (gridMaster.SelectItem == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001004), true);
            return;
        }
        SocialMasterInfo master = gridMaster.SelectItem.GetItemData<SocialMasterInfo>();
        GameSession.Instance.m_masterHandler.SendMasterBaiShi(master.guid);
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
