/*
 * Grid row for one washed attribute of an item, picked by the slot index. It shows the attribute
 * name, the current value, the wash limit in parentheses, a signed change marker, and a progress
 * bar of current over limit.
 */
using UnityEngine;
using ZalleVik;
public class WashAttrItemSlot : UIItemSlot
{
    /// <summary>
    /// Marker value for the last change: when the change equals it, no number is shown and the text
    /// stays white.
    /// </summary>
    const int FullGradeValue = 268435455;

    public UILabel lblAttName;
    public UILabel lblCurrent;
    public UILabel lblMax;
    //描述洗练品质-金白绿红蓝紫
    public UILabel lblWashValue;
    public UISlider progress;

    void Awake()
    {
    }
    void OnDestroy()
    {
    }
    protected override void OnReset()
    {
        if (this.nIndex == -1)
        {
            return;
        }
        base.OnReset();
        Item data = this.GetItemData<Item>();

        if (data == null)
        {
            // With no item, the row hides itself.
            NGUITools.SetActive(this.gameObject, false);
            return;
        }

        lblAttName.text = UnitDef.FIGHT_ATTRIBUTES[this.nIndex] + ":";
        lblCurrent.text = data.m_randomAttrs[this.nIndex].ToString();
        lblMax.text = string.Format("({0})", data.m_pItemWashLimit.limit[this.nIndex]);

        // Values above 90% of the limit colour both labels yellow; with limit 200, a current value
        // of 181 qualifies and 180 does not.
        Color c = data.m_randomAttrs[this.nIndex] > data.m_pItemWashLimit.limit[this.nIndex] * 0.9f ? new Color(1f, 0.8f, 0f) : Color.white;
        lblCurrent.color = lblMax.color = c;

        // A positive change shows a green plus and the number, a negative one shows red text with
        // the number's own minus, and zero shows 0 in white.
        if (data.m_randomAttributeValue[this.nIndex] > 0)
        {
            if (data.m_randomAttributeValue[this.nIndex] == FullGradeValue)
            {
                this.lblWashValue.text = string.Empty;
                this.lblWashValue.color = Color.white;
            }
            else
            {
                this.lblWashValue.text = "+";
                this.lblWashValue.color = Color.green;
            }
        }
        else if (data.m_randomAttributeValue[this.nIndex] < 0)
        {
            this.lblWashValue.text = string.Empty;
            this.lblWashValue.color = Color.red;
        }
        else
        {
            this.lblWashValue.text = string.Empty;
            this.lblWashValue.color = Color.white;
        }
        lblWashValue.text += data.m_randomAttributeValue[this.nIndex] == FullGradeValue ? string.Empty : data.m_randomAttributeValue[this.nIndex].ToString();
        // The ratio is clamped to 0..1, so a value above the limit shows a full bar.
        float rate = (float)data.m_randomAttrs[this.nIndex] / (float)data.m_pItemWashLimit.limit[this.nIndex];
        if (rate > 1f)
        {
            rate = 1f;
        }
        if (rate < 0f)
        {
            rate = 0f;
        }
        progress.value = rate;
    }
}
