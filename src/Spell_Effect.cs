using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using ZalleVik;

public class Spell_Effect
{
    // 技能效果作用类型
    // |   免疫   |   作用类型   |作用领域|
    // |    16    | 符号7 改变值 | 符号1 领域效果类型 |
    // |    8     |        5  4          |       |
    // |    4     |        3  2          |       |
    // |    2     |        1  0          |       |
    // |    符号1 改变值| 符号1 领域效果类型 |
    // |        1 0          |         9          |
    // 表效果作用领域改掉了

    // 效果基础数据录入表如下：
    //id, effect_name, effect_icon, effect_icon_type, effect_target_type, client_effect, target_max_count, effect_type, effect_sub_type, show_effect_icon, 
    //effect_sfx1, effect_sfx1_pos, effect_sfx2, effect_sfx2_pos, effect_sfx3, effect_sfx3_pos, sfx_missile, sfx_missile_speed, sfx_missile_type, sfx_missile_hit, 
    //require_level_max, require_level_min, effect_face, effect_angle, effect_range, effect_offset, duration, amplitude, odds, hit_result, 
    //cal_type, dmg_type, cal_type2, base_value, misc_value, max_damage, min_damage, can_superpose, superpose_layer, overlap_type, 
    //effect_group, refresh_time_type, sound_id, aura_trigger_occasion, aura_trigger_cooldown, trigger_on_expire, affected_groups, save_type, base_value2, misc_value2, buffname, buffdes

    public uint id;                         //效果ID
    public string effectName;               //效果名称
    public uint effectIcon;                 //图标ID，状态效果
    public uint effectIconType;             //图标类型，1 永久显示，2 短时间手动取消，本地自动取消
    public uint effectTargetType;           //对象类型，对应 EFFECT_TARGET_TYPE
    public uint clientEffect;               //透传表现参数
    public uint targetMaxCount;             //作用对象数量最大值
    public uint effectType;                 //效果类型，对应 Spell_Effect.EFFECT_TYPE
    public uint effectSubType;              //效果子类型
    public uint showEffectIcon;             //是否显示状态图标: 1显示 0不显示

    public string effectSfx1;               //命中特效1，对象身上挂接点SOCKET_LINK
    public uint effectSfx1Pos;              //命中特效1，0 施法者 1 目标 2 施法者到目标
    public string effectSfx2;               //命中特效2
    public uint effectSfx2Pos;              //命中特效2，0 施法者 1 目标
	public string effectSfx3;               //命中特效3
	public uint effectSfx3Pos;              //命中特效3，0 施法者 1 目标
	public string sfxMissile;               //飞行体特效
    public uint sfxMissileSpeed;            //飞行体移动速度
    public uint sfxMissileType;             //飞行体类型，0 跟踪型 1 非跟踪型,3从技能施法表中获取
	public string sfxMissileHit;            //飞行体命中效果
	/// <summary>
	/// requireLevelMax is a uint, so a "-1" cell fails TryParse and ends up 0 instead of meaning no
	/// limit.
	/// </summary>
	public uint requireLevelMax;            //玩家级别上限 -1无限大
    public uint requireLevelMin;            //玩家级别下限
    /// <summary>
    /// effectFace and effectAngle are parsed as int, unlike the other numeric fields, so negative
    /// values such as -1 and -2 survive.
    /// </summary>
    private int effectFace;                 //作用面朝向角度，-1 使用配置角度 -2 随机
    private int effectAngle;                //作用范围，单位:度
    public uint effectRange;                //作用距离/范围，单位:厘米cm
    public uint effectOffset;               //作用偏移量，没有配car，技能施放距离配置在Spell_Prototype表中。 之前要细分施法范围、克制、施法者、目标距离如何计算、暂时没有用到
    public uint duration;                   //作用持续时间
	public uint amplitude;                  //作用伤害或治疗间隔时间ms
	public uint odds;                       //作用几率 0-1000
    public uint hitResult;                  //hit_result 如果是buff 作为buff几率
                                            //如果是伤害效果 表示命中判定
                                            //未命中 0x1 miss
                                            //无效 格挡 0x2 dodge
                                            //闪避 0x4 parry
                                            //抵抗 PVP
                                            //必杀 0x10 crit 暴击一次

    //计算效果具体类型
    //固定值    0x01
    //已损生命  0x02
    //已损法力  0x04
    //已损鹰力  0X08
    //目标百分比0x10
    //已损生命率0x20
    //已损法力率0x40
    //已损鹰力率0X80
    public uint calType;                    //计算类型 对应Spell_Info.CALTYPE
    public uint dmgType;                    //计算伤害类型
    public uint calType2;                   //计算效果2 对应Spell_Info.CALTYPE2

    public float baseValue;                 //基础值
    public uint miscValue;                  //波动值 (-793 - 793) /2048
    public uint maxDamage;                  //最大取值
    public uint minDamage;                  //最小取值
	public uint canSuperpose;               //是否可以叠加
    /// <summary>
    /// superposeLayer is also a uint, so "-1" here likewise parses to 0.
    /// </summary>
    public uint superposeLayer;             //最大叠加层数 -1无限
    public uint overlapType;                //叠加中类型
    public uint effectGroup;                //效果组group       （没有填入）
    public uint refreshTimeType;            //刷新持续时间类型     （没用到）
    public uint soundId;                    //音效Id       （也没用到）
    public uint auraTriggerOccasion;        //二次循环次数，每被消耗一次减一，被减低了以后，满足条件会重新充满次数，并从新开始记录次数
    public uint auraTriggerCoolDown;        //间隔时间，消耗过一次，后长短时间内不会被再消耗
    public uint triggerOnExpire;            //end后多少时间后，触发。并同时删去aura
    public ulong affectedGroups;            //受到攻击后怎么删除 Spell_Info.AFFECTED_GROUPS
    public uint saveType;                   //存储方式
    public float baseValue2;                //存储基础值
    public uint miscValue2;             	//存储波动值  (-793 - 793) /2048
	public uint buffname;
	public uint buffdes;

    // 效果类型
    private enum EFFECT_TYPE
    {
        eImmediately, // 即时效果
        eAddAura,     // Aura效果
    }

    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        // Columns are read strictly in the listed order; a full row needs 52 fields, and a shorter
        // non-empty row throws.
        if (arrStr.Length == 0) return;

        Spell_Effect info = new Spell_Effect();
        int index = 0;
        uint.TryParse(arrStr[index++], out info.id);
        info.effectName = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.effectIcon);
        uint.TryParse(arrStr[index++], out info.effectIconType);
        uint.TryParse(arrStr[index++], out info.effectTargetType);
        uint.TryParse(arrStr[index++], out info.clientEffect);
        uint.TryParse(arrStr[index++], out info.targetMaxCount);
        uint.TryParse(arrStr[index++], out info.effectType);
        uint.TryParse(arrStr[index++], out info.effectSubType);
        uint.TryParse(arrStr[index++], out info.showEffectIcon);

        info.effectSfx1 = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.effectSfx1Pos);
        info.effectSfx2 = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.effectSfx2Pos);
        info.effectSfx3 = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.effectSfx3Pos);
        info.sfxMissile = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.sfxMissileSpeed);
        uint.TryParse(arrStr[index++], out info.sfxMissileType);
        info.sfxMissileHit = arrStr[index++];
        uint.TryParse(arrStr[index++], out info.requireLevelMax);
        uint.TryParse(arrStr[index++], out info.requireLevelMin);
        int.TryParse(arrStr[index++], out info.effectFace);
        int.TryParse(arrStr[index++], out info.effectAngle);
        uint.TryParse(arrStr[index++], out info.effectRange);
        uint.TryParse(arrStr[index++], out info.effectOffset);
        uint.TryParse(arrStr[index++], out info.duration);
        uint.TryParse(arrStr[index++], out info.amplitude);
        uint.TryParse(arrStr[index++], out info.odds);
        uint.TryParse(arrStr[index++], out info.hitResult);
        uint.TryParse(arrStr[index++], out info.calType);
        uint.TryParse(arrStr[index++], out info.dmgType);
        uint.TryParse(arrStr[index++], out info.calType2);

        // float.TryParse uses the invariant culture, so the decimal separator does not depend on
        // the device locale.
        float.TryParse(arrStr[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out info.baseValue);
        uint.TryParse(arrStr[index++], out info.miscValue);
        uint.TryParse(arrStr[index++], out info.maxDamage);
        uint.TryParse(arrStr[index++], out info.minDamage);
        uint.TryParse(arrStr[index++], out info.canSuperpose);
        uint.TryParse(arrStr[index++], out info.superposeLayer);
        uint.TryParse(arrStr[index++], out info.overlapType);
        uint.TryParse(arrStr[index++], out info.effectGroup);
        uint.TryParse(arrStr[index++], out info.refreshTimeType);
        uint.TryParse(arrStr[index++], out info.soundId);
        uint.TryParse(arrStr[index++], out info.auraTriggerOccasion);
        uint.TryParse(arrStr[index++], out info.auraTriggerCoolDown);
        uint.TryParse(arrStr[index++], out info.triggerOnExpire);
        // affectedGroups is a ulong so that it can hold 64 flag bits.
        ulong.TryParse(arrStr[index++], out info.affectedGroups);
        uint.TryParse(arrStr[index++], out info.saveType);
        float.TryParse(arrStr[index++], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out info.baseValue2);
        uint.TryParse(arrStr[index++], out info.miscValue2);
        uint.TryParse(arrStr[index++], out info.buffname);
        uint.TryParse(arrStr[index++], out info.buffdes);
        
        // Assigning by indexer lets a later row with the same id replace the earlier one instead
        // of throwing.
        Spell_Effect.mTemplateList[info.id] = info;
    }

    public static Dictionary<uint, Spell_Effect> mTemplateList = new Dictionary<uint, Spell_Effect>();
    public static string GetTableName(){return "spell_effect";}
}
