/*
 * Help panel that, given a FAQ type, lists in its grid every FAQ template with formtype 1 and that
 * type. The title comes from the last matching entry's typename, read as a string id, and the
 * panel closes itself when nothing matches.
 */
using UnityEngine;
using ZalleVik;
using System.Collections.Generic;
public class FAQForm : TableForm
{
    public UIItemGrid GridAttr;
    public UILabel lblName;

    protected override void Awake()
    {
        base.Awake();
    }
    public void OnDestroy()
    {
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_FAQ;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }
    public void ShowDATA(FAQTYPE type)
    {
        List<UIItemData> _datas = new List<UIItemData>();
        string tname = string.Empty;
        foreach (var itr in FAQ.mTemplateList)
        {
            FAQ template = itr;
            if (template.formtype == 1 && template.type == (uint)type)
            {
                _datas.Add(template);
                tname = template.typename;
            }
        }

        // With no match, tname stays empty and the form closes instead of showing an empty list.
        if (tname == string.Empty)
        {
            OnClickClose();
            return;
        }
        // typename must hold a numeric text id, because uint.Parse throws on anything else.
        lblName.text = DataManager.GetStringLangById(uint.Parse(tname));
        GridAttr.DataProvider = _datas;
        // The scroll view is reset after the new data is set, so the list starts from its initial
        // position.
        this.GridAttr.GetComponent<UIScrollView>().ResetPosition();

    }
    protected override void OnClose()
    {

    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_FAQ);
    }
}
