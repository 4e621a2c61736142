/*
 * Renders one attribute row from its AttrRandPair data, and hides the slot when there is no data
 * or the attribute is max move speed.
 */
using ZalleVik;

public class BaseAttributeItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblBaseAttr;

	protected override void OnReset()
	{
		base.OnReset();

        AttrRandPair data = GetItemData<AttrRandPair>();
        if (data == null || data.id == (uint)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAX_MOVE_SPEED)
        {
            gameObject.SetActive(false);
            return;
        }

        lblName.text = UnitDef.FIGHT_ATTRIBUTES[data.id] + ":";

	    if (data.addValue != 0)
	    {

            // The bonus is wrapped in NGUI color markup, so curVal 120 with addValue 15 shows as
            // 120(15) with the (15) in green.
            lblBaseAttr.text = string.Format("{0}[00ff00]({1})[-]", data.curVal, data.addValue);
	    }
	    else
	    {
            lblBaseAttr.text = data.curVal.ToString();
	    }

	}
}
