// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum ActorFields
{
    FLD_CREATURE_MOUNT_ID = 23,
    FLD_CREATURE_MOUNT_TEMPLATE_ID = 30,
    FLD_MOUNT_EFFECT_POS = 24,
}
