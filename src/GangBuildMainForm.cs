/*
 * Holds the gang building upgrade window as a tabbed form and works out whether any building can
 * be upgraded. The static checks read the hero's gang building levels. For side buildings they
 * take the level cap from the GangLevelConfig row of the main building's current level (index 0),
 * and GangUpdateBuildData.CanUpdate gives the verdict. The window uses these checks to toggle two
 * red-dot markers, refreshing on currency attribute changes and on gang upgrade events while
 * visible.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class GangBuildMainForm : TableForm
{
    public GameObject gbRedMainBuild;
    public GameObject gbRedOtherBuild;

    public static bool isJustShow = false;
    /// <summary>
    /// Builds a temporary GangUpdateBuildData for one building type and returns its CanUpdate
    /// result. The main building's cap is its current level plus one. Other buildings are capped by
    /// the main level's config row; e.g. main level 3 uses row 3's mainEffectMaxLevel[type].
    /// Returns false with no gang or no row for the main level.
    /// </summary>
    public static bool CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE type)
    {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }
        GangUpdateBuildData tempData = new GangUpdateBuildData();
        if (type == GangLevelConfig.BUILD_TYPE.BUILD_MAIN)
        {
            tempData.buildType = (uint)type;
            tempData.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)type];
            tempData.maxLevel = tempData.currLevel + 1;
        }
        else
        {
            uint mainLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[0];
            GangLevelConfig gangConfig;
            if (GangLevelConfig.mTemplateList.TryGetValue(mainLevel, out gangConfig))
            {
                tempData.buildType = (uint)type;
                tempData.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[(uint)type];
                tempData.maxLevel = (uint)gangConfig.mainEffectMaxLevel[(uint)type];
            }
            else
            {
                return false;
            }
        }

        return tempData.CanUpdate();
    }
    //检查所有建筑是否可升级
    public static bool HaveActiveRedTip()
    {
        // Short-circuits, so side buildings are scanned only when the main building cannot be
        // upgraded.
        return CheckCanUpdateMain() || CheckCanUpdateOther();
    }

    public static bool CheckCanUpdateMain()
    {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }

        return CheckCanUpgradeFor(GangLevelConfig.BUILD_TYPE.BUILD_MAIN);
    }

    public static bool CheckCanUpdateOther()
    {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }
        //有没有可升级的
        uint mainLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[0];
        GangLevelConfig gangConfig;
        if (GangLevelConfig.mTemplateList.TryGetValue(mainLevel, out gangConfig))
        {
            List<UIItemData> lstData = new List<UIItemData>();
            // Types 1 to 15 are scanned, since index 0 is the main building handled by
            // CheckCanUpdateMain. Returns true on the first upgradable one, and false when the
            // main level has no config row.
            for (int i = 1; i < 16; i++)
            {
                GangUpdateBuildData tempData = new GangUpdateBuildData();
                tempData.buildType = (uint)i;
                tempData.currLevel = Hero.MyHero.m_gang.m_gangBuild.buildlevel[i];
                tempData.maxLevel = (uint)gangConfig.mainEffectMaxLevel[i];
                lstData.Add(tempData);

                //发现有可升级的立即退出
                if (tempData.CanUpdate())
                {
                    return true;
                }
            }
        }

        return false;
    }

    void RefreshRedTip()
    {
        gbRedMainBuild.SetActive(CheckCanUpdateMain());
        gbRedOtherBuild.SetActive(CheckCanUpdateOther());
    }

    override protected void Awake()
    {
        base.Awake();
        // Subscribed in Awake and removed in OnDestroy, so the handler lasts as long as the form
        // object; the handler itself ignores changes while the form is inactive in the hierarchy.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += myOnAtrDataChanged;
  
    }

    void OnDestroy()
    {
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= myOnAtrDataChanged;
    }

    void myOnAtrDataChanged(uint attrId)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        // Only these three currency attributes refresh the labels; other attribute changes are
        // ignored.
        if (attrId == (uint)OBJ_ATTR_KIND.OBJ_ATTR_ITEMMONEY || attrId == (uint)OBJ_ATTR_KIND.OBJ_ATTR_GANG_ZIJIN || attrId == (uint)OBJ_ATTR_KIND.OBJ_ATTR_GAENG_WEIWANG)
        {
            RefreshCurrencyNum();
        }
    }

    override protected void OnMPEventHandler(MPEventArgs args)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        MPETypes type = args.Type;

        // Red dots depend on building levels, so they are recomputed after a gang upgrade or an
        // update to the hero's own member record.
        if (type == MPETypes.GANG_UPDATE_SUC ||
            (type == MPETypes.GANG_MEMBER_UPDATE_ONE && args.UID == Hero.MyHero.Guid))
        {
            RefreshRedTip();
        }
    }

    override protected void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
        RefreshRedTip();
    }

    override protected void OnOpen() 
    {
        base.OnOpen();

        // Opens the tab at autoTableSubFormIndex, then resets it to 0 so the next open starts on
        // the first tab unless the index is set again.
        SetNextTable(mTableSubFormElement[autoTableSubFormIndex].prefrabName, true);
        autoTableSubFormIndex = 0;
    }

    override protected void OnClose() 
    {
        base.OnClose();
        isJustShow = false;

    }


    
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANGUPDATE;
    }
    void OnClickMainBuild()
    {
        SetNextTable("MainBuildForm", true);
        
    }

    void OnClickOtherBuild()
    {
        SetNextTable("OtherBuildForm", true);
    }

    void OnClickClose()
    {
        this.SafeClose();
    }

    void OnClickTechTeam()
    {
        SetNextTable("LegeionTechUpdataTeam", true);
        
    }

    void OnClickTechGuard()
    {
        SetNextTable("LegeionTechUpdataGuard",true);
    }

    void OnClickGuardConfig()
    {
        SetNextTable("GuardListForm", true);
    }

    /// <summary>
    /// subForm is a building type, and 0 leaves the current tab alone. Otherwise it opens the side
    /// building tab and selects and scrolls to slot subForm - 1; e.g. subForm 3 selects the third
    /// slot, matching types that start at 1.
    /// </summary>
    public override void OpenSubForm(uint subForm)
    {
        if (subForm == 0)
        {
            return;
        }

        SetNextTable("OtherBuildForm", true);
        GangUpdateOtherView view = mChildren[CurrentTable].form as GangUpdateOtherView;
        view.buildGrid.SelectItemSlot((int)subForm - 1);
        UIScrollView sview=view.buildGrid.GetComponentInParent<UIScrollView>();
        sview.SetDragAmount((int)subForm - 1);
    }

    void OnClickGoToNpc()
    { 
        // An NPC id of 0 means none is configured and nothing happens. Otherwise the hero walks to
        // that NPC in the gang's area to open its form, and all forms above the main view are
        // closed.
        int npcId=DataManager.GetNpcGangBuildBySubType(1);
        if (npcId == 0)
        {
            return;
        }
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)npcId, MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }
}
