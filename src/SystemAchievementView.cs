/*
 * Runs a tabbed form that opens sub-tables (adventure book, titles, pet making, character star,
 * material shop, help boss) and keeps red dots on the title and adventure tabs current. Opening
 * subscribes to hero attribute changes and tries to land on the adventure tab. Closing removes
 * that handler. Relevant attribute changes and title-set events mark the form dirty, and OnReset
 * refreshes currency and both dots. Quest and title-add events update a single dot directly.
 */
using System;
using ZalleVik;
using UnityEngine;
public class SystemAchievementView:TableForm
{
    /// <summary>
    /// Assigned in Awake to the most recently awakened form; nothing shown here clears it.
    /// </summary>
    public static SystemAchievementView Instance;
    public GameObject redTipTitle;
    public GameObject redTipAdventure;//奇遇簿 
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_ACHIEVEMENT;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // OnClose removes this handler with an equal delegate (same target and method), so every
        // open must be paired with a close.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += new BitMaskObject.OnAttrDataChanged(mySelfOnAtrDataChanged);
        // Opening lands on the adventure tab only if the adventure feature passes CheckCanEnter.
        OnClickAdventure();
    }
    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= new BitMaskObject.OnAttrDataChanged(mySelfOnAtrDataChanged);
    }
    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
        redTipTitle.SetActive(DesignationForm.CanUPTitle());
        redTipAdventure.SetActive(AdventureBookView.ShowRedPoint());
    }
    private void mySelfOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        // Only these attribute ids, including the raw 21, cause a redraw; any other attribute
        // change is ignored.
        if (attrId == (uint)AttributeId.EA_EXPERIENCE
            || attrId == (uint)AttributeId.EA_COPPER_MONEY
            || attrId == (uint)AttributeId.EA_SILVER_MONEY
            || attrId == (uint)AttributeId.EA_GOLD_MONEY
            || attrId == (uint)AttributeId.EA_NAME
            || attrId == 21u
            || attrId == (uint)AttributeId.EA_CUR_JIFEN_NUM)
        {
            Dirty(true);
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!this.gameObject.activeSelf)
            return;

        // Quest events recompute only the adventure dot, and title additions only the title dot.
        // Setting a title redraws the whole form.
        if(args.Type == MPETypes.QUEST_UPDATE || args.Type == MPETypes.QUEST_COMPLETE)
        {
            redTipAdventure.SetActive(AdventureBookView.ShowRedPoint());
        }
        else if (args.Type == MPETypes.PLAYER_TITLE_ADD)
        {
            redTipTitle.SetActive(DesignationForm.CanUPTitle());
        }
        else if (args.Type == MPETypes.PLAYER_TITLE_SET)
        {
            Dirty(true);
        }
    }
    public void OnClickAdventure()
    {
        if (!UnityHelper.CheckCanEnter((int)FeatureID.AdventureLog , true)) return;
        SetNextTable("AdventureBook" , true);
    }
    private void OnClickHelpBoss()
    {
        SetNextTable("HelpBossInfoForm", true);
    }

    private void OnClickDesignation()
    {
        if (!UnityHelper.CheckCanEnter((int)FeatureID.Title, true))
        {
            // A locked feature calls ResetToggle instead of switching tables; pet making and
            // character star follow the same pattern.
            ResetToggle();
            return;
        }

        SetNextTable("DesignationForm", true);
    }

    private void OnClickPetMake()
    {
        if (!UnityHelper.CheckCanEnter((int)FeatureID.PetMake, true))
        {
            ResetToggle();
            return;
        }

        SetNextTable("PetMakeForm", true);
    }
    public void OnClickEquipStar()
    {
        if (!UnityHelper.CheckCanEnter((int)FeatureID.CharacterStar, true))
        {
            ResetToggle();
            return;
        }

        SetNextTable("CharacterStarForm", true);
    }
    private void OnClickClose()
    {
        SafeClose(FormType.FORM_TYPE_SYSTEM_ACHIEVEMENT);
    }

    private void OnClickMaterialShop()
    {
        SetNextTable("ShopMaterialView" , true);
    }

    public static bool HaveActiveRedTip()
    {
        // Returns false while the quest-index feature is locked, whatever the dots would show.
        if (!UnityHelper.CheckCanEnter((int)FeatureID.QuestIndex, false)) return false;
        return AdventureBookView.ShowRedPoint() || DesignationForm.CanUPTitle();
    }
}
