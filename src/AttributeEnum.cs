// Fight attribute ids a gang building's unit list leaves out; the numbers of FIGHT_ATTRIBUTES (Magic, which has none, after them).
public enum AttributeEnum
{
    Power = (int)global::FIGHT_ATTRIBUTES.ATT_POWER,
    Magic = (int)global::FIGHT_ATTRIBUTES.ATT_COUNT,
}
