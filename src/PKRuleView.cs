/*
 * Form for the hero's PK settings. OnOpen loads fight flags 1 and 2 into the toggles and the
 * eATT_PKVALUE attribute into the input. OnClickEnter checks the input, sends all three values to
 * the server and closes the form.
 */
using UnityEngine;
using ZalleVik;

public class PKRuleView : TableForm
{
    public UIToggle toggle1;
    public UIToggle toggle2;
    public UIInput input;
    protected override void Awake()
    {
        base.Awake();
    }

    private void OnDestroy()
    {
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_PK_RULE;
    }

    void OnClickClose()
    {
        ZalleVik.Form.SafeClose(FormType.FORM_TYPE_PK_RULE);
    }


    protected override void OnOpen()
    {
        base.OnOpen();
        toggle1.value = Hero.MyHero.HasFightFlag(1);
        toggle2.value = Hero.MyHero.HasFightFlag(2);
        input.value = Hero.MyHero.selfValueMaskObject.GetI32Value((int)enAttrType.eATT_PKVALUE).ToString();
    }

    void OnClickEnter()
    {
        if (input.value == string.Empty)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335156), true);
            return;
        }
        uint pkValue = uint.Parse(input.value);
        // Accepts 20 to 80 inclusive. For example, 15 or 81 shows a message and keeps the form
        // open. Empty input has already been rejected above.
        if (pkValue < 20 || pkValue > 80)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335202), true);
            return;
        }
        GameSession.Instance.SendPkFlag(toggle1.value, toggle2.value, pkValue);
        OnClickClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }
}
