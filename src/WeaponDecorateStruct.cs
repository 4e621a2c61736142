using ZalleVik;

// The player's state of one weapon decoration: whether it is unlocked, until when, and which
// effects are locked.
public class WeaponDecorateStruct : UIItemData
{
    public uint weaponDecorateId;
    public WeaponUnLockType lockType;
    public uint time;
    public byte isLockDecorate1;
    public byte isLockDecorate2;
}
