// VIP service types (VipService.servicetype) that are looked up by VIP level.
public enum VipItem
{
    EquipQualityWashLockCount = 15,
}
