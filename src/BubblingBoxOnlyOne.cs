/*
 * Shows one hint in one of two layouts, chosen by isShowTips1: a single coloured label, or a pair
 * of labels filled from a '|'-separated string. ShowBox switches between the two layout roots,
 * prepares the panel, rewinds the tween pair for the chosen layout and restarts WaitExc. WaitExc
 * plays those tweens forward, holds, plays them back, clears HintUILayer.Instance.oldText and
 * moves the object to FormManager's inactive layer instead of deactivating it. Because
 * StopAllCoroutines runs before the restart, a new call replaces the pending hide from an earlier
 * one.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;

public class BubblingBoxOnlyOne : Form
{
    public UILabel tipsLabel;
    public TweenScale scale;
    public TweenAlpha alpha;

    public UILabel tipsLabel1;
    public UILabel tipsLabel2;
    public TweenScale scale1;
    public TweenAlpha alpha1;

    public GameObject tips1Obj;
    public GameObject tips2Obj;

    private UIPanel m_basePanel;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BUBBLINGBOXONLYONE;
    }

    public void ShowBox(string tips, Color color, bool isShowTips1 = true)
    {
        tips1Obj.SetActive(isShowTips1);
        tips2Obj.SetActive(!isShowTips1);

        if (m_basePanel == null)
        {
            m_basePanel = this.gameObject.GetComponent<UIPanel>();
            if (m_basePanel == null)
            {
                m_basePanel = this.gameObject.AddComponent<UIPanel>();
            }
        }
        // Opacity is reset because an earlier hint may have left the panel faded. Depth 10000
        // keeps it drawn over other panels with a lower depth.
        m_basePanel.alpha = 1;
        m_basePanel.depth = 10000;
        if (isShowTips1)
        {
            if (!string.IsNullOrEmpty(tips))
            {
                NGUITools.SetActive(tipsLabel.gameObject, true);
                tipsLabel.text = tips;
                tipsLabel.color = color;
            }
            else
            {
                NGUITools.SetActive(tipsLabel.gameObject, false);
            }
            // Rewinding the tweens makes PlayForward replay the whole animation, even if the
            // previous hint was caught mid-tween.
            scale.ResetToBeginning();
            alpha.ResetToBeginning();
        }
        else
        {
            if (!string.IsNullOrEmpty(tips))
            {        
                NGUITools.SetActive(tipsLabel1.gameObject, true);
                // The text splits on '|'. "A|B" fills both labels, "A" hides tipsLabel2, and
                // "A|B|C" drops "C". "|B" leaves tipsLabel1 empty.
                string[] sArray = tips.Split(new char[] { '|' });
                if(sArray.Length < 2)
                {
                    tipsLabel1.text = sArray[0];
                    tipsLabel2.gameObject.SetActive(false);
                }
                else
                {
                    tipsLabel1.text = sArray[0];
                    tipsLabel2.gameObject.SetActive(true);
                    tipsLabel2.text = sArray[1];
                }
            }
            else
            {
                // tipsLabel2 is left in its earlier state when tips is empty.
                NGUITools.SetActive(tipsLabel1.gameObject, false);
            }
            scale1.ResetToBeginning();
            alpha1.ResetToBeginning();
        }
        StopAllCoroutines();

        StartCoroutine(WaitExc(isShowTips1));
    }

    /// <summary>
    /// Both branches follow the same timeline: 1.8 s visible, then 0.2 s of reversed tweens, so the
    /// layer change lands about 2 s after ShowBox. Only the tween pair differs between them.
    /// </summary>
    public IEnumerator WaitExc(bool isShowTips1)
    {
        if (isShowTips1)
        {
            scale.PlayForward();
            alpha.PlayForward();
            yield return new WaitForSeconds(1.8f);
            scale.PlayReverse();
            alpha.PlayReverse();
            yield return new WaitForSeconds(0.2f);

            HintUILayer.Instance.oldText = string.Empty;
            this.gameObject.layer = ZalleVik.FormManager.Instance.unActiveLayerMask;
        }
        else
        {
            scale1.PlayForward();
            alpha1.PlayForward();
            yield return new WaitForSeconds(1.8f);
            scale1.PlayReverse();
            alpha1.PlayReverse();
            yield return new WaitForSeconds(0.2f);

            HintUILayer.Instance.oldText = string.Empty;
            this.gameObject.layer = ZalleVik.FormManager.Instance.unActiveLayerMask;
        }
    }

    /// <summary>
    /// An empty string hides the box at once through the layer change, but a running WaitExc is not
    /// stopped and will still clear oldText later.
    /// </summary>
    public void SetTips(string tips)
    {
        if (!string.IsNullOrEmpty(tips))
        {
            tipsLabel.text = tips;
        }
        else
        {
            this.gameObject.layer = ZalleVik.FormManager.Instance.unActiveLayerMask;
        }
    }

}
