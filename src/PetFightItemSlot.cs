using ZalleVik;

// A place of the fighting pets (PetFightView.gridEquip, RefreshSlots(7)): the pet that fights in the
// place of the slot's index.
public class PetFightItemSlot : AnimalItemSlot
{
    protected override void OnReset()
    {
        MountStruct pet = null;
        if (PetFightView.Instance != null)
        {
            PetFightView.Instance.lstEquip.TryGetValue((uint)nIndex, out pet);
        }
        mItemData = pet;
        base.OnReset();
    }
}
