/*
 * Shows one attribute change as a name and a signed value, using NGUI colour tags: red when
 * negative, green with a plus sign when positive; a zero value hides the slot.
 */
using ZalleVik;

public class EquipCompareSlot : UIItemSlot
{
    public UILabel attName;
    public UILabel attNum;

    private AttrRandPair attrData;

    protected override void OnReset()
    {
        base.OnReset();

        attrData = GetItemData<AttrRandPair>();
        string str = string.Empty;
  
        // When isadd is set, curVal is in hundredths of a percent, so 250 shows as "+2.5%" and
        // -150 as "-1.5%"; otherwise the raw number is shown.
        if (!attrData.isadd)
        {
            if (attrData.curVal < 0)
                str = "[FF0000]"+attrData.curVal+"[-]";
            else if (attrData.curVal > 0)
                str = "[00FF00]+" + attrData.curVal + "[-]";
            else
            {
                gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            if (attrData.curVal < 0)
                str = "[FF0000]" + (attrData.curVal / 100.0f) + "%[-]" ;
            else if (attrData.curVal > 0)
                str = "[00FF00]+" +  (attrData.curVal / 100.0f) + "%[-]";
            else
            {
                gameObject.SetActive(false);
                return;
            }
        }

        
        attName.text = UnitDef.FIGHT_ATTRIBUTES[attrData.id] + " : ";
        attNum.text = str;
    }
}
