// Indexes of the unit value array, and two of the hero's own value array (GEM, RANDOMQUEST); the same field has the same index in every field set.
public static class UNIT_FIELDS
{
    public const int INT_CLASS = 16;
    public const int INT_BODY_ID = 27;
    public const int INT_HAIR_ID = 26;
    public const int INT_WING_ID = 45;
    public const int INT_WING_ID_1 = 46;
    public const int INT_WEAPON_ID = 17;
    public const int UNIT_FIELD_CASTING = 47;
    public const int UNIT_FIELD_LEVEL = 42;
    public const int UNIT_FIELD_GEM = 48;
    public const int UNIT_FIELD_RANDOMQUEST = 49;
    public const int UNIT_FIELD_PVPLEFTTIME = 50;
}
