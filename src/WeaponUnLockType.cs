/// <summary>
/// Weapon unlock states, stored as 0, 1 and 2.
/// </summary>
public enum WeaponUnLockType
{
    Lock = 0,
    UnLockAndTime = 1,
    UnLock = 2,
}
