/*
 * Shows another member's class icon and level in a slot, leaving both untouched when the slot has
 * no data.
 */
using GameUITeamInfo;
using ZalleVik;
public class OtherMemSlot : UIItemSlot
{
    private TeamOtherMemData data;
    public UISprite sp_cls;
    public UILabel lbl_level;
    protected override void OnReset()
    {
        base.OnReset();
        this.data = this.GetItemData<TeamOtherMemData>();
        if (this.data != null)
        {
            // Example: class 3 selects the sprite "icon2_class_3".
            this.sp_cls.spriteName = "icon2_class_" + this.data.cls;
            this.lbl_level.text = this.data.level.ToString();
        }
    }
}
