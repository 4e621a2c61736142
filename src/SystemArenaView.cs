/*
 * Hub form listing the PvP modes. On Open it collects whichever Arena, Smash and Atom module
 * configs exist in the template table and gives them to the grid. It also subscribes to hero
 * attribute changes, and Close removes that subscription. Attribute changes 16, 17 or 18 mark the
 * form dirty, OnReset refreshes the currency numbers, and the Open* methods switch to a named
 * table.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class SystemArenaView : TableForm
{
    public UIItemGrid activeGrid;
    protected override void Awake()
    {
        base.Awake();
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_PVPVIEW;
    }

    public override bool ReOpen()
    {
        return true;
    }

    public override void Open()
    {
        base.Open();
        // Open and Close must stay paired, or the handler stays attached to the hero after the
        // form is closed.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += mySelfOnAtrDataChanged;

        List<UIItemData> lastData = new List<UIItemData>();
        Struct_ModuleConfig moduleConfig;
        // Missing configs are skipped, so the grid gets zero to three entries, always in this
        // order.
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)Struct_ModuleConfig.EModule.Arena, out moduleConfig))
        {
            lastData.Add(moduleConfig);
        }
        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)Struct_ModuleConfig.EModule.Smash, out moduleConfig))
        {
            lastData.Add(moduleConfig);
        }

        if (Struct_ModuleConfig.mTemplateList.TryGetValue((int)Struct_ModuleConfig.EModule.Atom, out moduleConfig))
        {
            lastData.Add(moduleConfig);
        }

        activeGrid.DataProvider = lastData;
    }

    public override void Close()
    {
        base.Close();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= mySelfOnAtrDataChanged;
    }

    private void mySelfOnAtrDataChanged(uint attrId)
    {
        // Changes that arrive while the form is not active in the hierarchy are ignored.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if ((attrId == 16u)
           || (attrId == 17u)
           || (attrId == 18u))
        {
            Dirty(true);
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        RefreshCurrencyNum();
    }

    public void OpenArenaView()
    {
        SetNextTable("AsyncArenaForm", false);
    }

    public void OpenSmashView()
    {
        SetNextTable("SmashForm", false);
    }

    public void OpenAllRankView()
    {
        SetNextTable("AllRankForm", false);
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_PVPVIEW);
    }
}
