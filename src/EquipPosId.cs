// Equipment positions; the storage's slot id equals the position (ItemStorage.GetEquipSlotSlotId), so they follow ItemDef.ItemSolt.
// The awaken positions take the two free slots below ItemDef.ItemSolt.SlotEquipmentEnd.
public enum EquipPosId
{
    HEAD = (int)ItemDef.ItemSolt.SlotEquipmentBegin,
    EQUIP_MAX_NUM = (int)ItemDef.ItemSolt.SlotTalisman,
    AWAKEN_WEAPON = 18,
    AWAKEN_MAX_NUM = 19,
    FASION_WEAPON = (int)ItemDef.ItemSolt.SlotEquipmentFashionWeapon,
}
