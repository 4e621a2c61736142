/*
 * Splits the hero's pet dictionary into equipped pets, keyed by isMainSpell, and an unequipped
 * list that is sorted and fed to gridPet. The split runs again on each OnReset, and a
 * MOUNT_LIST_UPDATE event calls Dirty(true) to request it. The get-pet button switches the parent
 * AnimalViewForm to its hatch tab.
 */
using System;
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class PetFightView : TableForm
{
    public UIItemGrid gridPet;
    public UIItemGrid gridEquip;
    public Dictionary<uint, MountStruct> lstEquip = new Dictionary<uint, MountStruct>();
    private List<UIItemData> lstUnEquip = new List<UIItemData>();
    public static PetFightView mInstance = null;

    public static PetFightView Instance
    {
        get { return mInstance; }
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
    }

    public void OnDestroy()
    {
        mInstance = null;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_PetFightView;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnReset()
    {
        base.OnReset();
        ShowPetData();
    }

    public void ShowPetData()
    {
        // Both collections are cleared first so a repeated reset keeps no stale or duplicate
        // entries.
        lstUnEquip.Clear();
        lstEquip.Clear();
        using (Dictionary<uint, UIItemData>.Enumerator enumerator = Hero.MyHero.m_lstPetStruct.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var current = enumerator.Current;
                // Every value must be a MountStruct; any other type throws InvalidCastException
                // here.
                MountStruct mountStruct = (MountStruct) current.Value;
                if (mountStruct.m_bEquipped)
                    lstEquip[mountStruct.isMainSpell] = mountStruct;
                else
                    lstUnEquip.Add(mountStruct);
            }
        }

        gridEquip.RefreshSlots(7);
        lstUnEquip.Sort(AnimalView.SortPet);
        gridPet.DataProvider = lstUnEquip;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        MPETypes type = args.Type;
        if (type == MPETypes.MOUNT_LIST_UPDATE)
            Dirty(true);
    }

    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_PetFightView);
    }

    private void OnClickGetPet()
    {
        // Relies on AnimalViewForm.Instance being set, meaning that form's Awake has run and it
        // has not been destroyed.
        AnimalViewForm.Instance.OnClickPetHatchBag();
    }
}
