/*
 * Line list entry: its label marks the hero's current line in yellow. A click runs several checks,
 * then closes the world map and starts a cast-bar teleport to the same instance with the chosen
 * SID.
 */
using ZalleVik;
using UnityEngine;

public class ThreadItemSlot : UIItemSlot
{
    public UILabel name;
    private ThreadData data;
    protected override void OnReset()
    {
        base.OnReset();
        this.data = this.GetItemData<ThreadData>();
        if (this.data != null)
        {
            this.name.text = string.Format(DataManager.GetStringLangById(520000470u), this.data.threadNum);
            this.name.color = new Color32(255, 255, 255, 255);
            // The current line is detected by comparing the hero's SID with this line number, and
            // it uses a different format string.
            if (Hero.MyHero.InstanceID.SID == (int)this.data.threadNum)
            {
                this.name.color = new Color32(255, 255, 0, 255);
                this.name.text = string.Format(DataManager.GetStringLangById(520000468u), this.data.threadNum);
            }
        }
    }
    public override void OnClickItem()
    {
        if (this.data == null)
        {
            return;
        }
        // Each guard shows its own localized message and stops the switch; all must pass, in this
        // order.
        if (Hero.MyHero.selfValueMaskObject.GetI32Value(8u) != 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98330011u), true);
            return;
        }
        if (Hero.MyHero.ghostMapGUID.ghostGUID != 0ul)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(3033u), true);
            return;
        }
        if (Hero.MyHero.IsFollowLeader)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306002u), true);
            return;
        }
        if (!MainView.Instance.IsCanThread())
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000469u), true);
            return;
        }
        // Clicking the current line does nothing.
        if (Hero.MyHero.InstanceID.SID == (int)this.data.threadNum)
        {
            return;
        }
        // The world map is closed before the teleport cast starts.
        Form.SafeClose(FormType.FORM_TYPE_WORLDMAP);
        InstanceGUID instanceGUID = default(InstanceGUID);
        instanceGUID.instanceGUID = Hero.MyHero.InstanceID.instanceGUID;
        // Only SID changes; the instance GUID is copied from the hero, and the line number is
        // narrowed to ushort.
        instanceGUID.SID = (ushort)this.data.threadNum;
        CastbarForm castbarForm = HintUILayer.Instance.GetCastbarForm();
        // Auto-path info is cleared only when the cast bar accepts the teleport.
        if (castbarForm.ShowTeleportMap(true, instanceGUID, 4000, 98321029u))
        {
            Hero.MyHero.CleanAutoWayInfo();
        }
    }
}
