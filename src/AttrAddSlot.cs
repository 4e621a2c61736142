/*
 * Fills a grid slot from an AttrRandPair. The name label takes the attribute name from
 * UnitDef.FIGHT_ATTRIBUTES, the value label shows either curVal or a green "+addValue" depending
 * on isadd, and the icon sprite is looked up in FIGHT_ATTRIBUTES_ICON by the same id. UI
 * references left unset are skipped.
 */
using ZalleVik;
using UnityEngine;


public class AttrAddSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblValue;
    public UISprite icon;
    protected override void OnReset()
    {
        base.OnReset();    
        
        AttrRandPair attrPair = GetItemData<AttrRandPair>();

        // A missing item or an id of 5 deactivates the whole slot, so no label or icon is touched
        // for it.
        if (attrPair == null || attrPair.id == 5)
        {
            gameObject.SetActive(false);
            return;
        }


        if ( attrPair.isadd == false)
        {
            if (lblName != null)
            {
                lblName.text = UnitDef.FIGHT_ATTRIBUTES[attrPair.id] + ":";
            }
            if (lblValue != null)
            {
                lblValue.text = attrPair.curVal.ToString();
            }
        }
        else 
        {
            if (lblName != null)
            {
                lblName.text = UnitDef.FIGHT_ATTRIBUTES[attrPair.id] + ":";
            }
            if (lblValue != null)
            {
                lblValue.text = "+" + attrPair.addValue.ToString();
                // Only the increase branch sets a color; the curVal branch leaves whatever color
                // the label already had.
                lblValue.color = Color.green;
            }
        }

        if (icon != null)
        {
            icon.spriteName = UnitDef.FIGHT_ATTRIBUTES_ICON[attrPair.id];
        }
    }
}
