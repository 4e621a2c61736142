/*
 * Grid slot that shows one ItemGuide and, when clicked, closes the guide window and opens the form
 * the guide points to. OpenForm is a coroutine: it records the target item, checks module access,
 * waits one frame, then pushes the prefab named in openform and passes it the optional argument.
 */
using System.Collections;
using ZalleVik;

public class ItemGuideItemSlot : UIItemSlot
{
    public UILabel lblName;
    public UILabel lblDes;

    private ItemGuide m_guide;

    protected override void OnReset()
    {
        base.OnReset();
        // The guide is cached here so OnClickItem can use it. A slot without guide data leaves its
        // labels untouched.
        m_guide = GetItemData<ItemGuide>();
        if (m_guide == null)
        {
            return;
        }
        lblName.text = DataManager.GetStringLangById(m_guide.nameid);
        if (lblDes != null)
        {
            lblDes.text = m_guide.namedes;
            // lblDes is optional in the prefab, and it is hidden when the description is empty.
            lblDes.gameObject.SetActive(!string.IsNullOrEmpty(m_guide.namedes));
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        if (m_guide == null)
        {
            return;
        }
        Form.SafeClose(FormType.FORM_TYPE_ITEM_GUIDE);
        // The coroutine runs on AppGame.Instance, not on this slot, because the slot belongs to
        // the form closed on the line above.
        AppGame.Instance.StartCoroutine(OpenForm(m_guide, ItemGuide.targetItemId, false));
    }

    // openform is "<prefab>" or "<prefab>|<argument>": the shops take the argument as their
    // function op with the target item, other table forms as the tab to switch to.
    public static IEnumerator OpenForm(ItemGuide guide, uint targetItemId, bool isFromNpc)
    {
        // Set before the checks, so the target item is recorded even when nothing opens.
        ItemGuide.targetItemId = targetItemId;
        if (guide.moduleId != 0 && !UnityHelper.CheckCanEnter((int)guide.moduleId, true))
        {
            yield break;
        }
        if (string.IsNullOrEmpty(guide.openform) || guide.openform == "0")
        {
            yield break;
        }
        // Lets the closing tip or guide view leave the stack first.
        yield return null;
        if (isFromNpc)
        {
            MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
        }
        // For "A|2", steps is {"A","2"}: A is pushed and 2 is passed on. Segments after the second
        // are ignored.
        string[] steps = guide.openform.Split('|');
        Form form = MainUILayer.Instance.PushForm(steps[0]);
        if (form == null || steps.Length < 2)
        {
            yield break;
        }
        // Shop types are tested before TableForm, so they take the func-op path even if they are
        // also table forms.
        if (form is ShopGemView)
        {
            ((ShopGemView)form).ProcessFuncOp(steps[1], targetItemId);
        }
        else if (form is ShopPvpView)
        {
            ((ShopPvpView)form).ProcessFuncOp(steps[1], targetItemId);
        }
        else if (form is TableForm)
        {
            ((TableForm)form).SetNextTable(steps[1], true);
        }
    }
}
