/*
 * Renders one attribute row of an equipment panel from an AttrRandPair. Each reset first decides
 * whether the row shows at all, then builds the name from UnitDef.FIGHT_ATTRIBUTES and writes the
 * value into whichever optional labels are assigned. isOnlyCurVal picks between a base-plus-bonus
 * layout and a current-value-only one, and isadd picks flat numbers or percentages. The add-value
 * labels use NGUI color markup, grey for the base and green for the bonus, with [-] closing each
 * color, and lblAddValue finally takes the name's color.
 */
using ZalleVik;
using UnityEngine;

public class EquipAttributItemSlot : UIItemSlot
{
    public UILabel lblName;

    public UILabel lblValue;

    public UILabel m_lblName1;

    public UILabel m_lblAddValue1;
    public UILabel lblAddValue;

    /// <summary>
    /// Set the first time an id-8 row with only a flat current value is drawn and never cleared, so
    /// later resets of the same slot show that value in grey rather than as a green bonus.
    /// </summary>
    private bool isBaoJi = false;
    /// <summary>
    /// Starts both add-value labels empty; either may be unassigned, hence the null checks.
    /// </summary>
    void Awake()
    {
        if (lblAddValue != null)
        {
            lblAddValue.text = string.Empty;
        }
        if (m_lblAddValue1 != null)
        {
            m_lblAddValue1.text = string.Empty;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        var data = GetItemData<AttrRandPair>();

        // Id 5 is never shown, and a row with both values zero hides the whole object unless
        // isShowZero asks for it.
        if (data == null || data.id == 5)
        {
            gameObject.SetActive(false);
            return;
        }

        if (data.curVal == 0 && data.addValue == 0 && !data.isShowZero)
        {
            gameObject.SetActive(false);
            return;
        }

        // Ids past the end of the name table get a placeholder instead of an index error.
        if (data.id >= UnitDef.FIGHT_ATTRIBUTES.Length)
            lblName.text = "??? :";
        else
        {
            if (data.isTuZhi)
            {
                lblName.text = UnitDef.FIGHT_ATTRIBUTES[data.id] + DataManager.GetStringLangById(80011) + ":";
            }
            else
            {
                if (lblName != null)
                {
                    lblName.text = UnitDef.FIGHT_ATTRIBUTES[data.id] + ":";
                }
                if (m_lblName1 != null)
                {
                    m_lblName1.text = UnitDef.FIGHT_ATTRIBUTES[data.id] + ":";
                }
            }
                if (lblAddValue != null)
                {
                    // The rate color comes from diffValue and is applied only when lblAddValue
                    // exists.
                    lblName.color = DataManager.GetRateColor((uint)data.diffValue);
                }      
        }

        if (lblValue != null)
            lblValue.text = data.curVal.ToString();

        if ((lblAddValue != null || m_lblAddValue1 != null))
        {
            // -1 selects the base-plus-bonus layout; any other value shows curVal alone.
            if (data.isOnlyCurVal == -1)
            {
                // isadd chooses flat values here; the else branch formats percentages.
                if (data.isadd)
                {
                    if (data.curVal != 0 && data.addValue != 0)
                    {
                        if (lblAddValue != null)
                            lblAddValue.text = string.Format("{0} +{1}[-]", data.curVal, data.addValue);
                        if (m_lblAddValue1 != null)
                        {
                            if (data.id == 8)
                            {
                                // Id 8 derives its base from diffValue instead of curVal:
                                // diffValue 300 with addValue 120 shows grey 180 and green +120.
                                m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}[-] [0C7A0AFF]+{1}[-]",data.diffValue- data.addValue, data.addValue);
                            }
                            else{
                                m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}[-] [0C7A0AFF]+{1}[-]", data.curVal, data.addValue);
                            }  
                        }
                    }
                    else if (data.curVal == 0 && data.addValue != 0)
                    {                       
                        if (lblAddValue != null)
                            lblAddValue.text = string.Format("+{0}[-]", data.addValue);
                        if (m_lblAddValue1 != null)
                        {
                            m_lblAddValue1.text = string.Format("[0C7A0AFF]+{0}[-]", data.addValue);
                        }
                    }
                    else if (data.curVal != 0 && data.addValue == 0)
                    {
                        if (lblAddValue != null)
                            lblAddValue.text = string.Format("{0}", data.curVal);
                        if (m_lblAddValue1 != null)
                        {
                            m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}", data.curVal);
                            if (data.id == 8&&!isBaoJi)
                            {
                                m_lblAddValue1.text = string.Format("[0C7A0AFF]+{0}", data.curVal);
                                isBaoJi = true;
                            }
                        }
                    }
                    else
                    {
                        // Reached only when both values are zero, which passes the early exit only
                        // with isShowZero set.
                        if (lblAddValue != null)
                            lblAddValue.text = "??";
                        if (m_lblAddValue1 != null)
                        {
                            m_lblAddValue1.text = "??";
                        }
                    }
                }
                else
                {
                    // Percentage branch: values are stored in hundredths, so an addValue of 250
                    // shows as 2.5%.
                    if (data.curVal != 0 && data.addValue != 0)
                    {
                        if (lblAddValue != null)
                            lblAddValue.text = string.Format("{0} *{1}%[-]", data.curVal, (float)data.addValue / 100f);
                        if (m_lblAddValue1 != null)
                            m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}[-] [0C7A0AFF]*{1}%[-]", data.curVal, (float)data.addValue / 100f);
                    }
                    else if (data.curVal == 0 && data.addValue != 0)
                    {
                        if (lblAddValue != null)
                            lblAddValue.text = string.Format("+{0}%[-]", (float)data.addValue / 100f);
                        if (m_lblAddValue1 != null)
                            m_lblAddValue1.text = string.Format("[0C7A0AFF]+{0}%[-]", (float)data.addValue / 100f);
                    }
                    else if (data.curVal != 0 && data.addValue == 0)
                    {
                        // With no bonus, curVal itself is the percentage: 1250 shows as 12.5%.
                        if (lblAddValue != null)
                            lblAddValue.text = string.Format("{0}%", (float)data.curVal / 100f);
                        if (m_lblAddValue1 != null)
                            m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}%", (float)data.curVal / 100f);
                    }
                    else
                    {
                        if (lblAddValue != null)
                            lblAddValue.text = "??";
                        if (m_lblAddValue1 != null)
                        {
                            m_lblAddValue1.text = "??";
                        }
                    }
                }
            }
            else
            {
                if (data.isadd)
                {
                    if (lblAddValue != null)
                        lblAddValue.text = string.Format("{0}", data.curVal);
                    if (m_lblAddValue1 != null)
                        m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}", data.curVal);
                }
                else
                {
                    if (lblAddValue != null)
                        lblAddValue.text = string.Format("{0}%", (float)data.curVal / 100f);
                    if (m_lblAddValue1 != null)
                        m_lblAddValue1.text = string.Format("[3A3A3AFF]{0}%", (float)data.curVal / 100f);
                }
 
                ItemActiveAttr templete = null;
                // In this layout the name is recolored by rate only for ids that have an
                // active-attribute template.
                if (ItemActiveAttr.mTemplateList.TryGetValue(data.id, out templete))
                {
                    lblName.color = DataManager.GetRateColor((uint)data.diffValue);
                }
            }
        
            // Copies the name's color, whichever branch set it, onto the add-value label.
            if (lblAddValue != null)
                lblAddValue.color = lblName.color;
        }        
    }
}
