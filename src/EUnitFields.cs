// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public static class EUnitFields
{
    public const uint UNIT_FIELD_MOUNTID = 23;
    public const uint UNIT_FIELD_PETID = 30;
    public const uint UNIT_FIELD_TEAMID = 52;
    public const uint UNIT_FIELD_SPECIAL_QUEST_RECORD = 53;
    public const uint UNIT_FIELD_AUTO_SPELL = 54;
}
