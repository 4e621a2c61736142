/*
 * Shows a short-lived hint popup, either as plain text or as an item or currency line with an icon
 * and quality frame, then fades it out and slides it upward. Both ShowBox overloads make sure a
 * UIPanel exists, reset it to full opacity at depth 10000, stop any running countdown and start
 * WaitExc again, so a new call cuts short the previous hint's timer. Once the fade finishes,
 * WaitExc calls HintUILayer.Instance.DeQueue.
 */
using System.Collections;
using ZalleVik;
using UnityEngine;

public class BubblingBox : Form
{
    public UILabel tipsLabel;

    public GameObject gbLabelExt;
    public UILabel lbltipsExt;
    public UISprite icon;
    public UISprite iconQulity;

    private UIPanel m_basePanel;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_BUBBLINGBOX;
    }

    public void ShowBox(string tips)
    {
        // The panel is looked up once and cached. AddComponent covers an object that has none, so
        // the alpha and depth writes below never hit null.
        if (m_basePanel == null)
        {
            m_basePanel = this.gameObject.GetComponent<UIPanel>();
            if (m_basePanel == null)
            {
                m_basePanel = this.gameObject.AddComponent<UIPanel>();
            }
        }
        // Alpha goes back to 1 because the TweenAlpha in WaitExc drives it to 0. Without this
        // reset, a reused box would stay invisible.
        m_basePanel.alpha = 1;
        m_basePanel.depth = 10000;

        // This keeps only one WaitExc alive. Otherwise an older countdown would fade the new hint
        // early and call DeQueue a second time.
        StopAllCoroutines();
        if (!string.IsNullOrEmpty(tips))
        {
            tipsLabel.text = tips;
            gbLabelExt.gameObject.SetActive(false);

            NGUITools.SetActive(tipsLabel.gameObject, true);
        }
        else
        {
            // With empty tips only the text label is hidden. gbLabelExt keeps whatever active
            // state it had before.
            NGUITools.SetActive(tipsLabel.gameObject, false);
        }

        StartCoroutine(WaitExc());
    }

    public void ShowBox(uint itemid, CurrencyType type, uint num)
    {
        if (m_basePanel == null)
        {
            m_basePanel = this.gameObject.GetComponent<UIPanel>();
            if (m_basePanel == null)
            {
                m_basePanel = this.gameObject.AddComponent<UIPanel>();
            }
        }
        m_basePanel.alpha = 1;
        m_basePanel.depth = 10000;

        StopAllCoroutines();

        string str = string.Empty;
        // A nonzero itemid takes priority and type is ignored. If both are zero or default, str
        // stays empty, the icons keep their previous sprites, and the extended label is still
        // shown.
        if (itemid != 0)
        {
            str = string.Format("[{0}]{1}[-]×{2}", DataManager.GetItemQualitySprite(itemid), DataManager.GetItemName(itemid), num);
            DataManager.GetItemIconPath(itemid, icon);
            DataManager.GetItemQualitySprite(itemid, iconQulity);
        }
        else if(type != default(CurrencyType))
        {
            str = string.Format("{0}×{1}", DataManager.GetMoneyName((uint)type), num);
            DataManager.GetIconPathByMoneyType(icon, type, true);
            DataManager.GetCurrencyQualitySprite(type, iconQulity);
        }
        gbLabelExt.gameObject.SetActive(true);
        NGUITools.SetActive(tipsLabel.gameObject, false);

        lbltipsExt.text = str;

        // The box starts at 1.2 scale and shrinks to 1 over 0.2 s.
        this.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        TweenScale ts = TweenScale.Begin(this.gameObject, 0.2f, new Vector3(1, 1, 1), false);
        StartCoroutine(WaitExc());
    }
    public IEnumerator WaitExc()
    {
        // The box stays visible for 1.3 s, then alpha falls to 0 and y moves to 200 over 0.2 s, so
        // DeQueue runs about 1.5 s after ShowBox.
        yield return new WaitForSeconds(1.3f);

        TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.2f, 0);
        TweenPosition tp = TweenPosition.Begin(gameObject, 0.2f, new Vector3(transform.localPosition.x, 200, transform.localPosition.z));
        
        yield return new WaitForSeconds(0.2f);

        HintUILayer.Instance.DeQueue();
    }

    /// <summary>
    /// SetTips changes the text only. It neither restarts the countdown nor shows a label that is
    /// hidden.
    /// </summary>
    public void SetTips(string tips)
    {
        if (!string.IsNullOrEmpty(tips))
        {
            tipsLabel.text = tips;

        }
        else
        {
            NGUITools.SetActive(tipsLabel.gameObject, false);
        }
    }
	
}
