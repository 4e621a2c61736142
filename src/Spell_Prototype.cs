/*
 * Defines three spell table loaders. Spell_Cast holds casting stages and per-effect delays,
 * SpellPrototype holds the core spell record with up to 20 effect ids, and SpellString patches
 * spellName and spellDes into SpellPrototype entries already loaded. Spell_Cast and SpellPrototype
 * store entries in static dictionaries keyed by id, where a repeated id replaces the earlier
 * entry. SpellString rows take effect only if the matching SpellPrototype row was loaded first.
 * hasAttribute tests the attribute bit mask.
 */
using System.Collections.Generic;
using UnityEngine;

using ZalleVik;

// 表 Spell_Cast 对应数据结构
public class Spell_Cast
{
    /// <summary>
    /// Sets both the length of goDelayTime and how many delay columns each row supplies.
    /// </summary>
    public const uint MAX_EFFECT_IN_SPELL = 20;   //一个技能包含的最大效果数

    public uint id;                       //施法ID
    public string castName;               //施法名称
    public uint casterType;               //施法者类型 0 player 1 monster 2 机关
    /// <summary>
    /// Kept as raw text, unlike the numeric fields around them.
    /// </summary>
    public string comboEffect;
    public string comboTime;

    public string animIdReady;               
    public string animIdChant;
    public string animIdCharge;
    public string animIdGo;
    public string sfxReady; //起手特效
        /// <summary>
        /// In the columns, each Pos field follows its effect name, pairing a name with its
        /// attachment point.
        /// </summary>
        public uint  sfxReadyPos; //起手特效绑定点
    public string sfxChant; //吟唱特效
        public uint  sfxChantPos; //吟唱特效绑定点
    public string sfxCharge;
        public uint  sfxChargePos;
    public string sfxGo;
        public uint  sfxGoPos;
    public string sfxShow; //演示施法特效

    public string sfxMissile; //飞行体特效
    public uint sfxMissileSpeed; //飞行体移动速度
    public uint sfxMissileType; //飞行体类型，命中后判定为唯一效果
    public string sfxMissileHit; //飞行体命中效果

    public uint targetType;          //对象类型
    public uint readyTime; //准备时间  读条施法点开始施法经过的时间
    public uint chantTime; //吟唱时间
    public uint chargeTime; //蓄力时间
    public uint channelTime; //引导时间
    public uint goTime;            //effect之间的延时
    /// <summary>
    /// One delay per effect slot, filled from the last 20 columns in slot order.
    /// </summary>
    public uint[] goDelayTime = new uint[MAX_EFFECT_IN_SPELL];  //执行第几个效果 //延迟时间

	public static Dictionary<uint, Spell_Cast> mTemplateList = new Dictionary<uint, Spell_Cast>();

    /// <summary>
    /// Reads 28 fixed columns, from id through goTime, then 20 delay columns, 48 in all. A row with
    /// fewer fields throws IndexOutOfRangeException.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        Spell_Cast info = new Spell_Cast();
        int index = 0;
        uint.TryParse(arrStr[index++], out info.id);
        info.castName = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.casterType);
        info.comboEffect = arrStr[index++];
        info.comboTime = arrStr[index++];
        info.animIdReady = arrStr[index++];
        info.animIdChant = arrStr[index++];
        info.animIdCharge = arrStr[index++];
        info.animIdGo = arrStr[index++];

        info.sfxReady = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.sfxReadyPos);
        info.sfxChant = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.sfxChantPos);
        info.sfxCharge = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.sfxChargePos);
        info.sfxGo = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.sfxGoPos);
        info.sfxShow = arrStr[index++];
        info.sfxMissile = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.sfxMissileSpeed);
        uint.TryParse(arrStr[index++], out info.sfxMissileType);
        info.sfxMissileHit = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.targetType);

        uint.TryParse(arrStr[index++], out info.readyTime);
        uint.TryParse(arrStr[index++], out info.chantTime);
        uint.TryParse(arrStr[index++], out info.chargeTime);
        uint.TryParse(arrStr[index++], out info.channelTime);
        uint.TryParse(arrStr[index++], out info.goTime);
        
        for (int i = 0; i < Spell_Cast.MAX_EFFECT_IN_SPELL; i++)
        {
            uint.TryParse(arrStr[index++], out info.goDelayTime[i]);
        }

        // Assigning through the indexer lets a later row with the same id overwrite an earlier one
        // instead of throwing.
        Spell_Cast.mTemplateList[info.id] = info;
    }

    public static string GetTableName(){return "spell_cast";}
}


public class SpellString
{
	public string spellName;
	public string spellDes;
	public SpellString(){}

    /// <summary>
    /// Copies the second and third columns onto the matching prototype; no SpellString instance is
    /// built or stored here.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

		SpellPrototype temp = null;
		uint temp_Id = 0;
        // Declared as uint, which C# accepts as an array index just like int.
        uint index = 0;
		uint.TryParse(arrStr[index++], out temp_Id);
		// TryGetValue hands back the stored instance, so writing its fields updates the dictionary
		// entry directly.
		if(SpellPrototype.mTemplateList.TryGetValue(temp_Id, out temp))
		{
	        temp.spellName = arrStr[index++];
	        temp.spellDes = arrStr[index++];
		}
    }

    /// <summary>
    /// Returns the same name as SpellPrototype.GetTableName.
    /// </summary>
    public static string GetTableName(){return "spell_prototype";}
}

// 表Spell_Prototype对应数据结构
public class SpellPrototype
{
    // Spell_Learn.spellLearnType values: talent skills are the passive ones, aoyi skills the
    // broken-through passives (SpellView shows them that way).
    public static class LearnType
    {
        /// <summary>
        /// Following the enum order, these are 0, 2 and 3.
        /// </summary>
        public const uint None = (uint)Spell_Learn.SPELL_LEARN_TYPE.eNormalSpell;
        public const uint PassivityAndPlayer = (uint)Spell_Learn.SPELL_LEARN_TYPE.eTalentSpell;
        public const uint PassivityBroken = (uint)Spell_Learn.SPELL_LEARN_TYPE.eAoyiSpell;
    }

    public const uint MAX_EFFECT_IN_SPELL = 20;     // 一个技能包含的最大效果数

    public const uint SPELL_GROUP_SIZE = 32;         //技能组大小 --由于使用了ulong，目前只支持96
    public const uint SPELL_GROUP_U32_LEN = 3;   //每个技能占用的X，为32位，为sizeof(ulong)/sizeof(uint) + sizeof(ulong) % sizeof(uint)
    public const uint SPELL_GROUP_COUNT = SPELL_GROUP_SIZE * SPELL_GROUP_U32_LEN;

    public uint Id;
    public string spellName;                    //内部名称
    public string spellDes;                     //描述

    public uint spellPosition;                  //位置 //0 快捷栏  1 被动技能  2 背包  3 技能列表  4 生活技能  7战士开灵技能
    public uint spellTargetType;                //目标类型 0 只针对自己 1 针对对象
    public uint spellType;                      //技能类型
    public uint spellCategory;                  // 技能分类

    public uint spellLearnId;                  // 技能学习ID
    public uint canUseIncombat;               // 可否战斗中使用 0 false , 1 true

    public uint recoveryTime;                   //冷却时间
    public uint recoveryTimeCategory;           //冷却时间类型

    public uint isPassive;                      //可否被动使用

    public uint requireClass;                   //职业
    public uint requireDisMax;                  //距离上限
    public uint requireDisMin;                  //距离下限
    public uint requireLevel;                   //等级
    public uint duration;                       //持续时间
    public uint amplitude;                      //执行间隔
    public float speed;                         //飞行速度
    public uint isAssistSpell;                  //是否辅助技能

    public uint castId;                       //施法过程ID
    /// <summary>
    /// Parsed as int rather than uint, so a negative value in these columns keeps its sign.
    /// </summary>
    public int[] effect = new int[MAX_EFFECT_IN_SPELL];            //技能效果ID

    public uint attribute;                      //技能属性
    public uint releaseType;                    //释放类型
    public uint iconId;                         //图标ID

    public uint CPCost;
    public uint MPCost;
    public uint ItemCostId;
    public uint ItemCostCount;

    public uint fighting;                       //战斗力显示值

    public string hurtSfx;                      //受击特效
    public uint passiveSpellId;               //被动技能ID
    public uint expertSpellId;                //技能ID
	public uint protoSpellId;				  //升级释放技能ID
    public ulong spellGroupType;                //技能分组 bitset

    /// <summary>
    /// hintsfx and hintbgsfx are the '|'-separated specs that SpellHint.ShowHint splits into a
    /// prefab name, a scale and an optional angle.
    /// </summary>
    public string hintsfx;                      //技能提示SFX
    public uint hinttype;                     // 提示类型
    /// <summary>
    /// ShowHint divides this by 100 before storing it as the hint range.
    /// </summary>
    public uint hintrange;                    // 提示范围
    public uint hintFrontMeter;               // 法术师类型ｂｏｓｓ提示前置米数
    public uint chantHint;                    // 是否是施法提示
    public string hintbgsfx;                    //提示特效ID
    public uint hintattrange;                 // 经过改变后的范围
    public uint showtime;                     // 播放特效的时间设置
    public uint hateRate;                     // 仇恨系数，放到这里

    /// <summary>
    /// True when any bit of attr is set in attribute, not only when all are. With attribute 0x5,
    /// attr 0x4 and attr 0x6 both give true, attr 0x2 gives false, and attr 0 always gives false.
    /// </summary>
    public bool hasAttribute(uint attr)
    {
        return (attribute & attr) != 0;
    }

    /// <summary>
    /// Filled by CreateFromCsvRow and read by SpellString.CreateFromCsvRow to patch text; keyed by
    /// Id.
    /// </summary>
    public static Dictionary<uint, SpellPrototype> mTemplateList = new Dictionary<uint, SpellPrototype>();

    /// <summary>
    /// Reads fields in declaration order: 21 columns up to castId, 20 effect columns, then 22 more,
    /// 63 in all. A blank or non-numeric cell becomes 0.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        SpellPrototype info = new SpellPrototype();
        int index = 0;
        uint.TryParse(arrStr[index++], out info.Id);
        info.spellName = arrStr[index++];
        info.spellDes = arrStr[index++];

        uint.TryParse(arrStr[index++], out info.spellPosition);
        uint.TryParse(arrStr[index++], out info.spellTargetType);
        uint.TryParse(arrStr[index++], out info.spellType);

        uint.TryParse(arrStr[index++], out info.spellCategory);

        uint.TryParse(arrStr[index++], out info.spellLearnId);
        uint.TryParse(arrStr[index++], out info.canUseIncombat);

        uint.TryParse(arrStr[index++], out info.recoveryTime);
        uint.TryParse(arrStr[index++], out info.recoveryTimeCategory);

        uint.TryParse(arrStr[index++], out info.isPassive);

        uint.TryParse(arrStr[index++], out info.requireClass);
        uint.TryParse(arrStr[index++], out info.requireDisMax);
        uint.TryParse(arrStr[index++], out info.requireDisMin);
        uint.TryParse(arrStr[index++], out info.requireLevel);
        uint.TryParse(arrStr[index++], out info.duration);
        uint.TryParse(arrStr[index++], out info.amplitude);
        // Parsed using the invariant culture.
        float.TryParse(arrStr[index++], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out info.speed);
        uint.TryParse(arrStr[index++], out info.isAssistSpell);

        uint.TryParse(arrStr[index++], out info.castId);

        for (int i = 0; i < MAX_EFFECT_IN_SPELL; i++)
        {
            // A failed parse leaves the slot at 0, so blank effect columns read as 0.
            int.TryParse(arrStr[index++], out info.effect[i]);
        }

        uint.TryParse(arrStr[index++], out info.attribute);
        uint.TryParse(arrStr[index++], out info.releaseType);
        uint.TryParse(arrStr[index++], out info.iconId);

        uint.TryParse(arrStr[index++], out info.CPCost);
        uint.TryParse(arrStr[index++], out info.MPCost);
        uint.TryParse(arrStr[index++], out info.ItemCostId);
        uint.TryParse(arrStr[index++], out info.ItemCostCount);

        uint.TryParse(arrStr[index++], out info.fighting);

        info.hurtSfx = arrStr[index++];

        uint.TryParse(arrStr[index++], out info.passiveSpellId);
        uint.TryParse(arrStr[index++], out info.expertSpellId);
		uint.TryParse(arrStr[index++], out info.protoSpellId);
        ulong.TryParse(arrStr[index++], out info.spellGroupType);

        info.hintsfx = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.hinttype);
        uint.TryParse(arrStr[index++], out info.hintrange);
        uint.TryParse(arrStr[index++], out info.hintFrontMeter);
        uint.TryParse(arrStr[index++], out info.chantHint);
        info.hintbgsfx = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.hintattrange);
        uint.TryParse(arrStr[index++], out info.showtime);
        uint.TryParse(arrStr[index++], out info.hateRate);

        // SpellString.CreateFromCsvRow later edits the stored instance in place, so it must run
        // after this.
        SpellPrototype.mTemplateList[info.Id] = info;
    }

    public static string GetTableName() { return "spell_prototype"; }
}
