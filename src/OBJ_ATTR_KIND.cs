// Attribute ids the listeners test: gang money of the hero's own array, hit points of the unit array; the same field has the same index in every field set.
public enum OBJ_ATTR_KIND
{
    OBJ_ATTR_ITEMMONEY = 73,
    OBJ_ATTR_GANG_ZIJIN = 100,
    OBJ_ATTR_GAENG_WEIWANG = 101,
    OBJ_ATTR_MAX_HP = 41,
    OBJ_ATTR_HP = 5,
}
