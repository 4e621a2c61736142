/*
 * Title form that shows one title's details, marked as owned only when the title is in the
 * template table and the hero has it.
 */
using ZalleVik;

public class DesignationNewForm : TitleView
{
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEWDESIGNATION;
    }

    public void SetTitle(uint titleId)
    {
        TitleItem item;
        bool have = TitleItem.mTemplateDict.TryGetValue(titleId, out item) && Hero.MyHero.HaveTitle(titleId);
        ShowTitleDetail(titleId, have);
    }
}
