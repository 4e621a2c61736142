// Indexes of the unit value array (Unit.GetI32Value); the same field has the same index in every field set.
public enum ATTRIBUTE
{
    ATTRIBUTE_TOP_CLASS = 27,
    ATTRIBUTE_SEX = 16,
    ATTRIBUTE_IMAGETYPE = 26,
    ATTRIBUTE_IMAGETYPE_SHOW_WEAPON = 17,
    ATTRIBUTE_IMAGETYPE_SHOW_EQUIT_WEAPON = 61,
    ATTRIBUTE_IMAGETYPE_SHOW_WING2 = 45,
    ATTRIBUTE_IMAGETYPE_SHOW_WING1 = 46,
}
