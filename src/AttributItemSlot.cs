/*
 * Shows one attribute row from an AttrRandPair, with an icon picked by attribute id. The row shows
 * either the current value, or the hero's current value plus a green bonus. Row backgrounds
 * alternate by nIndex, and data that is null or has the EROLE_GUEST id hides the whole row.
 */
using UnityEngine;


public class AttributItemSlot : ZalleVik.UIItemSlot
{
    public UISprite bg;
    public UILabel lblName;
    public UILabel lblValue;
    public UISprite icon;
    public GameObject BG;
    public UISprite bg1;
    public UISprite bg2;

    protected override void OnReset()
    {
        if (bg != null)
        {
            // Only even rows show bg, and those alternate between white and grey: nIndex 0 and 4
            // give white, while 2 and 6 give grey because 2/2 = 1 is odd.
            if (nIndex % 2 == 0)
            {
                bg.gameObject.SetActive(true);
                if (nIndex / 2 % 2 == 0)
                {
                    bg.color = Color.white;
                }
                else
                {
                    bg.color = new Color(180.0f / 255, 180.0f / 255, 180.0f / 255);
                }
            }
            else
            {
                bg.gameObject.SetActive(false);
            }
        }
        base.OnReset();
        SetBg();
        AttrRandPair itemData = this.GetItemData<AttrRandPair>();
        // This check runs after the background setup, so a row that gets hidden has still had its
        // backgrounds updated.
        if (itemData == null || itemData.id == (uint)ENUM_ATTRIBUTE.EROLE_GUEST)
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (!itemData.isadd)
        {
            if (lblName != null)
            {
                lblName.text = UnitDef.FIGHT_ATTRIBUTES[itemData.id] + ":";
            }

            if (lblValue != null)
            {
                lblValue.text = itemData.curVal.ToString();
            }
        }
        else
        {
            if (lblName != null)
            {
                // Guards the index into m_FightAttValues; when there is no stored value for this
                // id, only the name is shown.
                if (Hero.MyHero.m_FightAttValues.Length > itemData.id)
                {
                    lblName.text = UnitDef.FIGHT_ATTRIBUTES[itemData.id] + ": " + Hero.MyHero.m_FightAttValues[itemData.id];
                }
                else
                {
                    lblName.text = UnitDef.FIGHT_ATTRIBUTES[itemData.id] + ":";
                }
            }

            if (lblValue != null)
            {
                lblValue.text = "+" + itemData.addValue.ToString();
                lblValue.color = Color.green;
            }
        }

        if (icon != null)
        {
            icon.spriteName = UnitDef.FIGHT_ATTRIBUTES_ICON[(int)itemData.id];
        }
    }

    void SetBg()
    {
        if (BG != null)
        {
            if (nIndex % 2 == 0)
            {
                BG.SetActive(true);
                // Multiples of four keep whatever colors bg1 and bg2 already have; the other even
                // rows (2, 6, 10) get the warm grey tint.
                if (nIndex % 4 == 0)
                {
                }
                else
                {
                    bg1.color = new Color32(178, 170, 159, 255);
                    bg2.color = new Color32(178, 170, 159, 255);
                }
            }
            else
            {
                BG.SetActive(false);
            }
        }
    }
}
