/*
 * A PVP panel that switches between a gang-fight sub-table and an arena sub-table. Each open
 * method first checks a precondition, shows a message box and stops if it fails, and otherwise
 * switches the table and sets the two toggles so only the chosen tab is on.
 */
using System;
using ZalleVik;
using UnityEngine;
using UnityEngine.UI;

public class PVPView : TableForm
{
    protected override void Awake()
    {
        base.Awake();
        // Publishes this form through the static field, so the most recently awakened instance
        // wins.
        PVPView.mInstance = this;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_PVPVIEW;
    }

    public override void Open()
    {
        base.Open();
        this.OnOpen();
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    public void OpenPVPGangView()
    {
        // Gang view requires the hero to belong to a gang.
        if (Hero.MyHero.m_gang == null)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000036u), true);
            return;
        }
        SetNextTable("PVPGangView", false);
        this.togArena.value = false;
        this.togGangFight.value = true;
    }

    public void OpenPVPArenaView()
    {
        if (!UnityHelper.CheckCanEnter(6, true))
        {
            return;
        }
        Struct_ModuleConfig struct_ModuleConfig = Struct_ModuleConfig.mTemplateList[6];
        DateTime dateTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
        // Encodes the time as hour plus minutes/100, e.g. 14:30 becomes 14.30, to compare against
        // the first configured start and close values.
        float currentTime = dateTime.Hour + dateTime.Minute / 100f;
        if (currentTime < struct_ModuleConfig.startOpenTime[0] || currentTime > struct_ModuleConfig.endCloseTime[0])
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000206u), true);
            return;
        }
        SetNextTable("PVPArenaView", false);
        this.togGangFight.value = false;
        this.togArena.value = true;
    }

    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_PVPVIEW);
    }

    public static PVPView mInstance;

    public UIToggle togArena;

    public UIToggle togGangFight;
}
