/*
 * Binds the notice grid to ServerDataCache's noticeCache when RefreshMoney is called, and shows
 * lblEmpty only while that cache is empty.
 */
using ZalleVik;

public class NewNoticeForm : Form
{
    public UIItemGrid noticeGrid;
    public UILabel lblEmpty;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_NOTICE_FORM;
    }

    public void RefreshMoney(bool isAutoOpen)
    {
        noticeGrid.DataProvider = ServerDataCache.Instance.noticeCache;
        if (lblEmpty != null)
        {
            lblEmpty.gameObject.SetActive(ServerDataCache.Instance.noticeCache.Count == 0);
        }
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
