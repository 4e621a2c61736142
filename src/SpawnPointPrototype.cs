/*
 * Loads spawn points, each placing a creature or an object at a position on a map, into a public
 * dictionary keyed by spawn id. Creature spawn points are also indexed per map, so a map's
 * creature spawns can be listed without scanning every row. Rows have 20 cells, read in fixed
 * order with a running index; numeric cells that fail to parse stay 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

// 静态刷新场景生物与物件的数据静态对应表(客户端专用, 暂时没有群怪类型)
public class SpawnPointPrototype
{
    // 生物或者采集物的spawn方式目前分为两种
    public enum SPAWN_TYPE
    {
        SPWAN_CREATURE = 0,
        SPWAN_MINE = 1
    }

    public enum SpawnBossType
    {
        None = 0,
        WildBoss = 1,
        MutiTowerBoss = 4,
        DamijiBoss = 5,
        GangBoss = 6,
		DynamicJingYing = 10, 
    }


    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        SpawnPointPrototype proto = new SpawnPointPrototype();

        int i = 0;

        uint.TryParse(s[i++], out proto.id);
        uint.TryParse(s[i++], out proto.mapId);
        // Floats are parsed with the invariant culture, so "1.5" reads the same under any
        // current culture.
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.x);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.y);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.z);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.o);
        byte.TryParse(s[i++], out proto.spawnType);
        uint.TryParse(s[i++], out proto.templateId);
        uint.TryParse(s[i++], out proto.count);
        // refreshTimeMax is read right after refreshTime, although it is declared at the end of
        // the class.
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.refreshTime);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.refreshTimeMax);
        byte.TryParse(s[i++], out proto.isactive);
        uint.TryParse(s[i++], out proto.switchid);
        uint.TryParse(s[i++], out proto.wildBoss);
        // time and refreshTimeQuick are kept as raw cell text and not parsed here.
        proto.time =s[i++];
        uint.TryParse(s[i++], out proto.scriptId);
        uint.TryParse(s[i++], out proto.patrolrange);
        float.TryParse(s[i++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out proto.scale);
        uint.TryParse(s[i++], out proto.color);
        proto.refreshTimeQuick = s[i++];

        // Add throws ArgumentException on a repeated id, and it runs before the map index update,
        // so a duplicate row leaves the index untouched.
        mTemplateList.Add(proto.id, proto);

        // Only type 0 (creature) points are indexed by map; type 1 object points and any other
        // value are left out. Example: ids 10 and 11, both on map 3, give
        // mSpawnPointsContactMap[3] = [10, 11] in row order.
        if (proto.spawnType == 0)
        {
            // The list for a map is created on its first creature spawn point.
            if (!mSpawnPointsContactMap.ContainsKey(proto.mapId))
            {
                mSpawnPointsContactMap.Add(proto.mapId, new List<uint>());
            }
            mSpawnPointsContactMap[proto.mapId].Add(proto.id);
        }
    }

    public static string GetTableName()
    {
        return "spawnpoint";
    }

    public uint id = 0;
    public uint mapId = 0;
    public float x = 0.0f;			// 生物或者物件的 坐标X
    public float y = 0.0f;			// 生物或者物件的 坐标Y
    public float z = 0.0f;			// 生物或者物件的 坐标Z
    public float o = 0.0f;			// 生物或者物件的 朝向
    public byte spawnType = 0;		// 生物或者物件的刷新类型0.生物 1.物件
    public uint templateId = 0;		// 当前刷新点对应的静态数据ID
    public uint count;			// 当前刷新点一次刷新的个数
    public float refreshTime;	// 当前刷新点死亡后的刷新时间
    public byte isactive = 0;		// 当前刷新点是否自动激活
    public uint switchid = 0;       // 开关ID
    public uint wildBoss;	    // 表示是否是野外Boss刷新点
    public string time;             // 限制怪物出生的时间  null表示没有时间限制
    public uint scriptId = 0;       // 附带脚本
    public uint patrolrange = 0; // 巡逻范围
    public float scale = 0;      // 怪物大小
    public uint color = 0;       // 染色
    public string refreshTimeQuick;

    public static Dictionary<uint, SpawnPointPrototype> mTemplateList = new Dictionary<uint, SpawnPointPrototype>();

    //地图ID-刷怪点ID（只支持个体）
    public static Dictionary<uint, List<uint>> mSpawnPointsContactMap = new Dictionary<uint, List<uint>>();

    public float refreshTimeMax = 0;
}
