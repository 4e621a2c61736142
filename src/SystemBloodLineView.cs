/*
 * Hosts the bloodline form's tabbed sub-forms and switches among them with SetNextTable, showing
 * the lower-right button grid for every tab except change class. While open, it listens for the
 * hero's attribute changes and marks itself dirty when class, class coin level or class books
 * level change. The listener is added in OnOpen and removed in OnClose, so these two must stay
 * paired. Tabs tied to a module config are gated on hero level and a finished quest. A successful
 * class change switches back to the cultivate tab with the effect flag set.
 */
using ZalleVik;
using UnityEngine;

/// <summary>
/// 血脉Form
/// </summary>
public class SystemBloodLineView : TableForm
{
    public static SystemBloodLineView Instance;
    //右下角的grid
    public GameObject btnGrid;
    //转职新按钮
    public UILabel awaken;

    //是否播放转职成功特效
    [HideInInspector]
    public bool isPlayEffect = false;
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SYSTEM_BLOODLINE;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }
    public void OnDestroy()
    {
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Paired with the removal in OnClose, so each open adds exactly one handler.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;
        Struct_ModuleConfig config;
        // Without a Belief module config the method returns before Dirty(true), so no redraw is
        // requested and the awaken label keeps its text.
        if (!Struct_ModuleConfig.mTemplateList.TryGetValue((int)EModuleId.Belief, out config))
        {
            return;
        }
        // The level must be strictly above minLv, which is the same test the gated tabs use.
        if (Hero.MyHero.Level > config.minLv && Hero.MyHero.HasFinishQuest(config.needQuestId))
        {
            awaken.text = DataManager.GetStringLangById(520000583);
        }
        Dirty(true);
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        switch (args.Type)
        {
            case MPETypes.CHANGE_CLASS_SUC:
                // The flag is set before the switch to the cultivate tab.
                isPlayEffect = true;
                OnClickCultivate();
                break;
        }
    }

    //自己属性数据改变
    void mySelfOnAtrDataChanged(uint attrId)
    {
        // Changes that arrive while the form is inactive in the hierarchy are ignored.
        if (!gameObject.activeInHierarchy) { return; }
        if (attrId == (uint)EPropId.ClassId || attrId == (uint)EPropId.ClassCoinLv || attrId == (uint)EPropId.ClassBooksLv)
        {
            Dirty(true);
        }
    }
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_SYSTEM_BLOODLINE);
    }
    //修炼界面-2019-7-16
    public void OnClickCultivate()
    {
        btnGrid.SetActive(true);
        SetNextTable("CultivateForm", true);
    }
    //转职界面-2019-7-16
    public void OnClickChangeClass()
    {
        // Change class is the only tab that hides the button grid.
        btnGrid.SetActive(false);
        SetNextTable("ChangeClassForm", true);
    }
    /// <summary>
    /// 一劳永逸按钮-2019-7-16
    /// </summary>
    public void OnClickMaxLevel()
    {
        Struct_ModuleConfig config;
        // A missing config returns silently, with no message and no tab change.
        if (!Struct_ModuleConfig.mTemplateList.TryGetValue((int)EModuleId.Contribution, out config))
        {
            return;
        }
        // Opening needs a hero level above minLv and the config quest finished. With minLv 30, a
        // level 30 hero is refused, shown the message formatted with 30, and ResetToggle is
        // called.
        if (Hero.MyHero.Level <= config.minLv || !Hero.MyHero.HasFinishQuest(config.needQuestId))
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000233), config.minLv), true);
            ResetToggle();
            return;
        }
        btnGrid.SetActive(true);
        SetNextTable("MaxLevelForm", true);
    }
    /// <summary>
    /// 信仰试炼
    /// </summary>
    public void OnClickBeliefTrial()
    {
        Struct_ModuleConfig config;
        if (!Struct_ModuleConfig.mTemplateList.TryGetValue((int)EModuleId.Belief, out config))
        {
            return;
        }
        // Same gate as the max level tab, but read from the Belief module config.
        if (Hero.MyHero.Level <= config.minLv || !Hero.MyHero.HasFinishQuest(config.needQuestId))
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000233), config.minLv), true);
            ResetToggle();
            return;
        }
        btnGrid.SetActive(true);
        SetNextTable("BeliefTrialView", true);
    }
    /// <summary>
    /// 信仰兑换
    /// </summary>
    public void OnClickBeliefExchange()
    {
        // Unlike the other module tabs, no level or quest gate is checked here.
        btnGrid.SetActive(true);
        SetNextTable("BeliefExchangeView", true);
    }
    /// <summary>
    /// 翅膀
    /// </summary>
    public void OnClickWing()
    {
        Struct_ModuleConfig config;
        if (!Struct_ModuleConfig.mTemplateList.TryGetValue((int)EModuleId.Wing, out config))
        {
            return;
        }
        // Gated by the Wing module config in the same way as the other module tabs.
        if (Hero.MyHero.Level <= config.minLv || !Hero.MyHero.HasFinishQuest(config.needQuestId))
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000233), config.minLv), true);
            ResetToggle();
            return;
        }
        btnGrid.SetActive(true);
        SetNextTable("WingForm", true);
    }
}
