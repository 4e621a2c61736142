using ZalleVik;

// A row of the master list (MasterListView): a master the server offers (MasterHandler.HandleMasterLstResp),
// shown as the mentor page shows an apprentice (StudentItemSlot).
public class MasterItemSlot : UIItemSlot
{
    public UILabel lblname;
    public UILabel lbllv;
    public UISprite icon;
    public UILabel lblApprentice;

    protected override void OnReset()
    {
        base.OnReset();
        SocialMasterInfo master = GetItemData<SocialMasterInfo>();
        if (master != null)
        {
            IconSet.Instance.SetPlayerHeadIconClass(icon, (PlayerClass)master.cls);
            lblname.text = master.name;
            lbllv.text = master.lv.ToString();
            lblApprentice.text = master.CurApprenticeCount.ToString();
        }
    }
}
