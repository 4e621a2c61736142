/*
 * Loads creature prototypes and unit attribute sets from two CSV tables into public static
 * dictionaries keyed by id, for lookup by other code. Each CreateFromCsvRow reads cells strictly
 * in column order with a running index, parsing numbers with TryParse so a bad cell becomes 0
 * without shifting later columns. The enums give names to numeric codes, while the parsed fields
 * keep the raw numbers. Both loaders use Dictionary.Add, so a repeated id throws
 * ArgumentException.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 生物类型
/// </summary>
public class CreaturePrototype
{
    /// <summary>
    /// Needs at least 41 cells; a row with fewer throws IndexOutOfRangeException before anything is
    /// added.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        CreaturePrototype proto = new CreaturePrototype();

        int i = 0;

        uint.TryParse(s[i++], out proto.id);
        // Skips the second column; NameId comes from the third cell.
        i++;        
        uint.TryParse(s[i++], out proto.NameId);
        uint.TryParse(s[i++], out proto.CreatureType);
        uint.TryParse(s[i++], out proto.CreatureSubType);
        // Level is a ushort and the byte fields below use byte.TryParse, so values above 65535 or
        // 255 fail and become 0; for example, HpTimes 300 reads as 0.
        ushort.TryParse(s[i++], out proto.Level);
        uint.TryParse(s[i++], out proto.Exp);
        byte.TryParse(s[i++], out proto.HpTimes);
        byte.TryParse(s[i++], out proto.Faction);
        byte.TryParse(s[i++], out proto.IsInitiativeAttack);
        uint.TryParse(s[i++], out proto.AttributesID);
        uint.TryParse(s[i++], out proto.SightRange);
        uint.TryParse(s[i++], out proto.CombatRange);
        uint.TryParse(s[i++], out proto.DefenceRange);
        uint.TryParse(s[i++], out proto.DefSpellID);
        uint.TryParse(s[i++], out proto.AttackInterval);
        uint.TryParse(s[i++], out proto.TrackingMaxTime);
        uint.TryParse(s[i++], out proto.RunSpeed);
        byte.TryParse(s[i++], out proto.IsOnlyAttackPlayer);
        byte.TryParse(s[i++], out proto.IsOnlyAttackCreature);
        // The three team columns are kept as raw strings; nothing here splits or parses them.
        proto.BelongTeam = s[i++];
        proto.SosTeam = s[i++];
        proto.AccpteSosTeam = s[i++];
        uint.TryParse(s[i++], out proto.AiScriptId);
	   // Three script ids occupy consecutive columns 25 to 27, filling script[0] to script[2].
	   for (int j = 0; j < 3; ++j)
        {
            uint.TryParse(s[i++], out proto.script[j]);
        }
	    uint.TryParse(s[i++], out proto.deadclientscriptid);
        uint.TryParse(s[i++], out proto.ModelID);
        byte.TryParse(s[i++], out proto.wontDie);

        // The minimum loot money column comes before the maximum in the row, the reverse of the
        // field declaration order.
        uint.TryParse(s[i++], out proto.loot_money_min);
        uint.TryParse(s[i++], out proto.loot_money_max);
        uint.TryParse(s[i++], out proto.bossType);
        uint.TryParse(s[i++], out proto.eggId); //策划说未用
        uint.TryParse(s[i++], out proto.score);
        proto.bornSfx = s[i++];
        uint.TryParse(s[i++], out proto.autodynamic);
        uint.TryParse(s[i++], out proto.autodynamicFlag);
        uint.TryParse(s[i++], out proto.dynamicloot);
        uint.TryParse(s[i++], out proto.fightOffType);
        uint.TryParse(s[i++], out proto.playborn);
        // Entries are keyed by id; Add throws on a repeated id, so each prototype id must appear
        // once in the table.
        mTemplateDir.Add(proto.id, proto);
    }

    public static string GetTableName()
    {
        return "creature_prototype";
    }

    /// <summary>
    /// Values are distinct bits, so they combine: 3 means gossip plus quest.
    /// </summary>
    public enum NPCFlags
    {
        UNIT_NPC_FLAG_NONE       = 0,
        UNIT_NPC_FLAG_GOSSIP     = 1,   // 1 可闲聊
        UNIT_NPC_FLAG_QUEST      = 2,   // 2 任务
        UNIT_NPC_FLAG_VENDER     = 4,   // 商店
    }

    public enum CREATURE_TYPE
    {
        CREATURE_TYPE_NORMAL = 0,
        CREATURE_TYPE_PASSIVE = 1,
        CREATURE_TYPE_SPRITE = 4,       // 灵
        CREATURE_TYPE_TOWDER = 5,       // 打宝
        CREATURE_TYPE_GANG_FLAG = 6,    // 帮旗
        CREATURE_TYPE_NOT_INTO_COMBAT = 7,
        CREATURE_TYPE_STAY_STAND = 8,
        CREATURE_TYPE_TRAP = 9,
        CREATURE_TYPE_ESCORT = 10,
        CREATURE_TYPE_ARROW = 11,               //用来做箭头
        CREATURE_TYPE_CHARIOT = 12,             //战车
        CREATURE_TYPE_CRYSTAL = 13,             //水晶
        CREATURE_TYPE_BECALLCREATURE = 14,      //可召唤的Global单位.
        CREATURE_TYPE_INSBIAOCHE = 15,          //副本内镖车
    }

    public enum CREATURE_SUB_TYPE
    {
        CREATURE_SUBTYPE_NORMAL = 0,            //非首领
        CREATURE_SUBTYPE_BLOOD_ENEMY = 1,       //血河仇敌
        CREATURE_SUBTYPE_BLOOD_FURY_BOSS = 2,   //血河之怒boss
        CREATURE_SUBTYPE_GREAT_RIFT = 3,        //血河暗裂
        CREATURE_SUBTYPE_LEAGUE_BOSS = 4,       //联赛boss
        CREATURE_SUBTYPE_ARROW_1 = 5,           //该类型假怪表示正向上指箭头，下同8个方向
        CREATURE_SUBTYPE_ARROW_2 = 6,
        CREATURE_SUBTYPE_ARROW_3 = 7,
        CREATURE_SUBTYPE_ARROW_4 = 8,
        CREATURE_SUBTYPE_ARROW_5 = 9,
        CREATURE_SUBTYPE_ARROW_6 = 10,
        CREATURE_SUBTYPE_ARROW_7 = 11,
        CREATURE_SUBTYPE_ARROW_8 = 12,
        CREATURE_SUBTYPE_CRYSTAL = 13,           //水晶（联赛副本用）    
        CREATURE_SUBTYPE_PLAYER = 14,           //可被召唤的player模型
    }

    /// <summary>
    /// Boss类型
    /// </summary>
    public enum BossType
    {
        None = 0,

        InstanceBoss = 1,
        WildBoss = 2,
        WorldBoss = 3,
        GangBoss = 4,
        InstanceSubBoss = 5,    //副boss 类型

        GangInstanceBoss = 6,   //帮派副本boss
        GangInstanceBoss1 = 7,
        GangInstanceBoss2 = 8,

		DynamicJingYing = 10,  // 动态精英，副本中用来计数用的boss
        
    }
    public uint id;
    public uint NameId;
    public uint CreatureType;
    public uint CreatureSubType;
    public ushort Level;
    public uint Exp;
    public byte HpTimes;        // HP放大倍数
    public byte Faction;
    public byte IsInitiativeAttack;
    public uint AttributesID;
    public uint SightRange;
    public uint CombatRange;
    public uint DefenceRange;
    public uint DefSpellID;
    public uint AttackInterval;
    public uint TrackingMaxTime;
    public uint RunSpeed;
    public byte IsOnlyAttackPlayer;
    public byte IsOnlyAttackCreature;
    public string BelongTeam;
    public string SosTeam;
    public string AccpteSosTeam; 
    public uint AiScriptId;
    /// <summary>
    /// Sized 3 to match the three script columns read in order.
    /// </summary>
    public uint[] script = new uint[3];
    public uint deadclientscriptid;
    public uint ModelID;
    public byte wontDie;

    public uint loot_money_max;
    public uint loot_money_min;
    public uint bossType;
    public uint eggId;
    public uint score;
    public string bornSfx;
    public uint autodynamic;
    public uint autodynamicFlag;
    public uint dynamicloot;
    public uint fightOffType;
    public uint playborn;

    #region Static Field
    /// <summary>
    /// Public so other code can look up a prototype by id once the table has been loaded; it starts
    /// empty.
    /// </summary>
    public static Dictionary<uint, CreaturePrototype> mTemplateDir = new Dictionary<uint,CreaturePrototype>();
    #endregion
}

/// <summary>
/// Holds one unit attribute set: an id, 15 attribute values, then autodynamic, level and exp, 19
/// cells per row.
/// </summary>
public class stUnitAttribute
{
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] s = csvRow.ToArray();
        if (s.Length == 0) return;

        stUnitAttribute proto = new stUnitAttribute();

        int i = 0;

        uint.TryParse(s[i++], out proto.CreatureAttributesID);
        // Fills AttValues[0] to AttValues[14] from columns 2 to 16 in order.
        for (uint j = 0; j < 15; ++j)
            uint.TryParse(s[i++], out proto.AttValues[j]);
        uint.TryParse(s[i++], out proto.autodynamic);
        uint.TryParse(s[i++], out proto.level);
        uint.TryParse(s[i++], out proto.exp);
        // Keyed by CreatureAttributesID with Add, so a repeated id throws ArgumentException.
        mTemplateList.Add(proto.CreatureAttributesID, proto);
    }

    public static string GetTableName()
    {
        return "unitattribtutes";
    }

    public uint CreatureAttributesID;
    public uint autodynamic;
    public uint level;
    public uint exp;
    public uint[] AttValues = new uint[15];

    #region Static Field
    public static Dictionary<uint, stUnitAttribute> mTemplateList = new Dictionary<uint, stUnitAttribute>();
    #endregion
}
