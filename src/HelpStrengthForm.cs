using System.Collections.Generic;
using ZalleVik;

public class HelpStrengthForm : TableForm
{
    public UIItemGrid typeGrid;

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_HELP_STRENGTH;
    }

    // The rows of the guide that the character panel asks for (CharacterBagForm.HelpFormFlag): each
    // one's recommended fighting power against the hero's, and whether the hero's level opens it.
    protected override void OnReset()
    {
        base.OnReset();
        List<UIItemData> rows = new List<UIItemData>();
        foreach (HelpShow show in HelpShow.mTemplateList.Values)
        {
            if (show.type != (uint)CharacterBagForm.HelpFormFlag)
            {
                continue;
            }
            AttrRandPair row = new AttrRandPair();
            row.nameId = show.nameId;
            row.name = show.name;
            row.level = show.level;
            row.attribute = show.attribute;
            row.typeNum2 = show.typeNum2;
            row.openFrom = show.openFrom;
            row.addValue = (uint)Hero.MyHero.m_Fighting;
            row.isadd = Hero.MyHero.Level >= show.level;
            rows.Add(row);
        }
        typeGrid.DataProvider = rows;
    }

    void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_HELP_STRENGTH);
    }
}
