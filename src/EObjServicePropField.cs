// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set. SG_CHECK_VIP is the hero-type mask that need_class is tested against.
public enum EObjServicePropField
{
    SG_CHECK_VIP = 16,
}
