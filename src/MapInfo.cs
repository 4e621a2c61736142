/*
 * Loads map_info rows, the per-map settings such as name, type, sub type, scene, level range and
 * entry map, into a map keyed by id. It also defines the type and sub type enums that go with
 * these maps. GetMapId finds a map by its sub type.
 */
using System.Collections.Generic;
using CSVHelper;
using ZalleVik;

public class MapInfo : UIItemData
{
    public uint id;
    public string name;
    public uint display_id;
    public int maptype;
    public uint subType;
    public uint sceneId;
    public ushort min_level;
    public ushort max_level;
    public uint entrenceMapId;
    public uint loadingTextureID;
    public string enterAnim;
    public uint clientScriptId;
    public uint threadCount;

    public static Dictionary<uint, MapInfo> mTemplateList = new Dictionary<uint, MapInfo>();

    public static void CreateFromCsvRow(CsvRow csvRow)
    {
        string[] rowData = csvRow.ToArray();
        if (rowData.Length == 0)
        {
            return;
        }

        MapInfo temp = new MapInfo();
        int colIdx = 0;
        // Thirteen columns are read in order. A non-empty row with fewer columns throws
        // IndexOutOfRangeException, and numeric cells that fail to parse stay 0.
        uint.TryParse(rowData[colIdx++], out temp.id);
        temp.name = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.display_id);
        int.TryParse(rowData[colIdx++], out temp.maptype);
        uint.TryParse(rowData[colIdx++], out temp.subType);
        uint.TryParse(rowData[colIdx++], out temp.sceneId);
        // The level bounds are ushort, so a cell above 65535 or a negative cell fails to parse and
        // stays 0.
        ushort.TryParse(rowData[colIdx++], out temp.min_level);
        ushort.TryParse(rowData[colIdx++], out temp.max_level);
        uint.TryParse(rowData[colIdx++], out temp.entrenceMapId);
        uint.TryParse(rowData[colIdx++], out temp.loadingTextureID);
        temp.enterAnim = rowData[colIdx++];
        uint.TryParse(rowData[colIdx++], out temp.clientScriptId);
        uint.TryParse(rowData[colIdx++], out temp.threadCount);
        mTemplateList[temp.id] = temp;
    }

    public static string GetTableName()
    {
        return "map_info";
    }

    // The first map of the given sub type, or 0 when there is none.
    public static uint GetMapId(uint subType)
    {
        // Dictionary enumeration order is not defined by the API. When several maps share a sub
        // type, the id returned is not guaranteed to be the lowest one or the first in the file.
        foreach (KeyValuePair<uint, MapInfo> pair in mTemplateList)
        {
            if (pair.Value.subType == subType)
            {
                return pair.Key;
            }
        }
        return 0;
    }

    public enum EMAPTYPE
    {
        MAP_TYPE_NORMAL = 1,
        MAP_TYPE_INSTANCE = 2,
        MAP_TYPE_BATTLE_ARENA = 3,
        MT_DIT_ZHU = 4,
        MAP_TYPE_BATTLE_SMASH = 9,
        MT_JINGJI = 6,
        MAP_TYPE_BATTLE_ASYNC = 7,
        MAP_TYPE_BATTLE_CROSS = 8,
        MAP_TYPE_BATTLE_LEAGUE = 9,
        MAP_LEAGUE_WAR = 11,
    }

    // The sub types of map_info that the team hall's goals (TeamHallForm, TeamChallengeForm) and
    // the NPC guide steps ("instance_<subtype>") name: 24 blood, 33 great rift, 35 rift trial,
    // 37 hunt, 38 tower, 39 escort cart.
    public enum EMAPSUBTYPE
    {
        MST_NORMAL = 0,
        MST_STORY = 1,
        MST_EXP_INS = 2,
        MST_EXP_ANCIENT_INS = 3,
        MST_MULTIPLE_PLAYER = 35,
        MST_MULTIPLE_TOWER = 38,
        MST_GREAT_RIFT_INS = 33,
        MST_BLOOD_INS = 24,
        MST_DOUBLE_POWER_INS = 8,
        MST_EPIC_INS = 9,
        MST_INFINITE_INS = 10,
        MST_VIP_INS = 11,
        MST_MINE_REFRESH = 37,
        MST_BIAOCHE = 39,
        MST_WORLD_BOSS = 14,
        MST_LEAGUE_FIGHTING = 0,
        MST_TERRITORY_CITY = 16,
    }

    /// <summary>
    /// A further sub type, 17 for seize, kept outside EMAPSUBTYPE.
    /// </summary>
    public enum MapSubType
    {
        MST_SEIZE = 17,
    }
}
