/*
 * Grid slot for one class on the role creator. OnReset shows the class name and icon, and
 * SwitchSlectSprite shows the selected or unselected sprite depending on whether RoleCreatorView's
 * changeClassGrid selects this slot.
 */
using ZalleVik;

public class RoleCreateChangeClassSlot : UIItemSlot
{
    public UISprite notSeleSpr;
    public UISprite seleSpr;
    public UILabel lblName;

    private HeroCreateInfo clas;

    protected override void OnReset()
    {
        base.OnReset();
        clas = GetItemData<HeroCreateInfo>();
        if (clas == null)
        {
            return;
        }
        if (lblName != null)
        {
            lblName.text = DataManager.GetStringLangById(clas.nameid);
        }
        // Both sprites use the same name, "icon2_class_" plus the index; only which of them is
        // active changes.
        notSeleSpr.spriteName = "icon2_class_" + clas.index;
        seleSpr.spriteName = "icon2_class_" + clas.index;
        SwitchSlectSprite();
    }

    public void SwitchSlectSprite()
    {
        if (clas == null)
        {
            return;
        }
        // Without an open RoleCreatorView the slot shows as not selected.
        bool selected = RoleCreatorView.Instance != null && RoleCreatorView.Instance.changeClassGrid.SelectItem == this;
        notSeleSpr.gameObject.SetActive(!selected);
        seleSpr.gameObject.SetActive(selected);
    }
}
