// Display-name tables and unit constants. CsvDataLoader.InitString fills the name arrays from the string tables in place,
// so each array has the length its readers index: one entry per fight attribute, per gang building, and so on.
public static class UnitDef
{
    public const int MAX_ATTRIBUTE_NUM = (int)global::FIGHT_ATTRIBUTES.ATT_COUNT;

    public static string[] FIGHT_ATTRIBUTES = new string[MAX_ATTRIBUTE_NUM];
    public static string[] FIGHT_ATTRIBUTES_ICON = new string[MAX_ATTRIBUTE_NUM];

    // One row per gang building (GangLevelConfig.BUILD_TYPE), one entry per named parameter of that building.
    public static string[][] GANG_UPDATE_ATTRIBUTE = NewRows(1, 2, 5, 2, 1, 4, 2, 1, 1, 1, 1, 1, 1, 1, 1, 3);
    public static string[][] GANG_UPDATE_PARAM_NAME = NewRows(1, 2, 5, 2, 1, 4, 2, 1, 1, 1, 1, 1, 1, 1, 1, 3);
    public static string[] GANG_BUILD_NAME = new string[(int)GangLevelConfig.BUILD_TYPE.BUILD_COUNT];

    // Rounds take the string ids 98335101 to 98335115; one name per item quality 1 to 8 (ItemPrototype.ITEM_QUALITY); the three PK modes; eight auction item types.
    public static string[] LeagueRoundStr = new string[15];
    public static string[] qualityName = new string[8];
    public static string[] GameMode = new string[3];
    public static string[] Auction_Item_Type_Name = new string[8];
    // One name per LeagueGrade, S to G.
    public static string[] LeagueGradeStr = new string[] { "S", "A", "B", "C", "D", "E", "F", "G" };

    public enum UNIT_FIELDS_I32
    {
        UNIT_FIELD_I32_HERO_TYPE = 16,
    }

    public enum THIS_ID_TYPE : uint
    {
        THISID_NPC = (uint)ObjectDef.OBJECT_TYPE.TYPE_NPC,
    }

    static string[][] NewRows(params int[] lengths)
    {
        string[][] rows = new string[lengths.Length][];
        for (int i = 0; i < lengths.Length; i++)
        {
            rows[i] = new string[lengths[i]];
        }
        return rows;
    }
}
