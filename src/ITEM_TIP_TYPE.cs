/// <summary>
/// Enum with one member, ITIP_YUANBAO, set explicitly to zero.
/// </summary>
public enum ITEM_TIP_TYPE
{
    ITIP_YUANBAO = 0,
}
