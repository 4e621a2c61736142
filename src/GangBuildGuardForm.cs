/*
 * Hosts the gang guard building panel, which switches between upgrade and list sub-tables. The
 * static GuardId, set before opening, chooses the title sprite for arrow towers 1 to 5; other
 * values leave the sprite as it is. On open it hooks currency attribute changes and unhooks them
 * on close.
 */
using UnityEngine;
using ZalleVik;

public class GangBuildGuardForm : TableForm
{
    public UISprite formTitle;
    /// <summary>
    /// Shared by all instances, so the last value set before opening decides the title.
    /// </summary>
    static GangLevelConfig.BUILD_TYPE guardId;

    public static GangLevelConfig.BUILD_TYPE GuardId
    {
        get { return guardId; }
        set { guardId = value; }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_GUARD;
    }
    void mySelfOnAtrDataChanged(uint attrId)
    {
        if (attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_CARD_GOLD ||
            attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_GOLD ||
            attrId == (uint)HUMAN_U32_UPDATE_FIELD.FIELD_U32_SILVER)
        {
            this.RefreshCurrencyNum();
        }

    }
    protected override void OnOpen()
    {
        base.OnOpen();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        // Opens the sub-table at autoTableSubFormIndex, then resets that index to 0 so later opens
        // start at the first sub-table unless it is set again.
        SetNextTable(mTableSubFormElement[autoTableSubFormIndex].prefrabName, true);
        autoTableSubFormIndex = 0;

        switch (guardId)
        {
            case GangLevelConfig.BUILD_TYPE.BUILD_ARROW1:
                formTitle.spriteName = "lbl_shouwei5";

                break;
            case GangLevelConfig.BUILD_TYPE.BUILD_ARROW2:
                formTitle.spriteName = "lbl_shouwei4";
                break;
            case GangLevelConfig.BUILD_TYPE.BUILD_ARROW3:
                formTitle.spriteName = "lbl_shouwei1";
                break;
            case GangLevelConfig.BUILD_TYPE.BUILD_ARROW4:
                formTitle.spriteName = "lbl_shouwei2";
                break;
            case GangLevelConfig.BUILD_TYPE.BUILD_ARROW5:
                formTitle.spriteName = "lbl_shouwei3";
                break;

        }
        RefreshCurrencyNum();

    }
    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    void OnClickGuardUpdate()
    {
        SetNextTable("GuardUpdateForm", true);
    }

    void OnClickGuardList()
    {
        SetNextTable("GuardListForm", true);
    }

    void OnClickClose()
    {
        this.SafeClose();
    }
}
