/*
 * Shows one attribute as a floating bubble. ShowBox fills the labels the same way as the attribute
 * slot. When a UIPanel is present, it then resets position and alpha and starts WaitExc, which
 * moves the object upward and fades it out. Update watches the panel alpha and, once the fade is
 * near zero, snaps alpha and position back so the next ShowBox starts from rest.
 */
using System.Collections.Generic;
using System.Collections;
using ZalleVik;
using UnityEngine;


public class BubAttrForm : Form
{
    public UILabel lblName;
    public UILabel lblValue;
    public void ShowBox(AttrRandPair attrData)
    {
        if (attrData == null || attrData.id == 5)
        {
            gameObject.SetActive(false);
            return;
        }


        if (attrData.isadd == false)
        {
            if (lblName != null)
            {
                lblName.text = UnitDef.FIGHT_ATTRIBUTES[attrData.id] + ":";
            }
            if (lblValue != null)
            {
                lblValue.text = attrData.curVal.ToString();
            }
        }
        else
        {
            if (lblName != null)
            {
                lblName.text = UnitDef.FIGHT_ATTRIBUTES[attrData.id] + ":";
            }
            if (lblValue != null)
            {
                lblValue.text = "+" + attrData.addValue.ToString();
                lblValue.color = Color.green;
            }
        }

        // Without a UIPanel the labels are filled but nothing rises or fades.
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            transform.localPosition = Vector3.zero;
            panel.alpha = 1;
            StartCoroutine(WaitExc());
        }
    }

    public IEnumerator WaitExc()
    {
        TweenPosition.Begin(this.gameObject, 2f, new Vector3(0f, 160f, 0f));
        // The 2 s move and the 0.5 s fade start 1.5 s apart, so both end at 2 s, with the fade
        // finishing as the bubble reaches y = 160.
        yield return new WaitForSeconds(1.5f);
        TweenAlpha.Begin(this.gameObject, 0.5f, 0f);
    }

    protected override void Update()
    {
        UIPanel panel = gameObject.GetComponent<UIPanel>();

        if (panel != null && panel.alpha < 0.00001f)
        {
            panel.alpha = 0;
            transform.localPosition = Vector3.zero;
        }
    }
}
