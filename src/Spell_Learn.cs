/*
 * Loads the spell-learning table into Spell_Learn.mTemplateList, keyed by id, and lets
 * SpellLearnString patch the text columns of entries already loaded. Two static queries scan every
 * entry that shares a spell's spellGroup to find the highest spellLevel and that level's
 * spellDes1. SpellLearnString rows must be processed after the Spell_Learn rows, because rows for
 * ids not yet in the dictionary are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class SpellLearnString
{
	public string spellName;
	public string spellDes;
	public string spellDes1;
	public string spellDes2;
	
    /// <summary>
    /// Reads an id plus four text columns and writes them into the matching Spell_Learn; this
    /// object's own fields are left unchanged.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

		Spell_Learn temp = null;
		uint temp_Id = 0;
        int index = 0;
		uint.TryParse(arrStr[index++], out temp_Id);
		// A row whose id is not in the dictionary is ignored. A non-numeric id parses as 0 and is
		// looked up as 0.
		if(Spell_Learn.mTemplateList.TryGetValue(temp_Id, out temp))
		{
	        temp.spellName = arrStr[index++];
	        temp.spellDes = arrStr[index++];
	        temp.spellDes1 = arrStr[index++];
	        temp.spellDes2 = arrStr[index++];
		}
    }

    /// <summary>
    /// Returns the same table name as Spell_Learn.GetTableName.
    /// </summary>
    public static string GetTableName(){return "spell_learn";}
}

// 表Spell_Learn对应数据结构
public class Spell_Learn : UIItemData
{
    // 技能学习分类
    public enum SPELL_LEARN_CATEGORY
    {
        ePlayerSpell = 0,       // 角色技能
        eGangSpell = 1          // 门派技能
    }
    // 技能学习类型
    public enum SPELL_LEARN_TYPE
    {
        /// <summary>
        /// eNormalSpell is 0 and the rest follow implicitly, so eTalentSpell is 2 and eArrowSpell
        /// is 5; these are the values stored in spellLearnType.
        /// </summary>
        eNormalSpell = 0,       // 一般技能
        eWakeUpSpell,           // 开灵技能
        eTalentSpell,           // 天赋技能
        eAoyiSpell,             // 奥义技能
        eGangPlayerSpell,       // 门派技能
        eArrowSpell,            // 箭术
    }

	public uint id;           						  		
	public uint nextid;		
	public string spellName;					
	public string spellDes;		
	public string spellDes1;		
	public string spellDes2;					
	public uint spellGroup;
	public uint spellLevel;
	public uint preSpellId;                     // 前置技能
	public uint SpellId;                        // 技能Id
	public uint requireClass;
	public uint requireLevel;
	public uint consumeMoneyType;               // 金钱类型
	public uint consumeMoney;                   // 金钱消耗
	public uint consumeExp;                     // 经验消耗
    public uint consumeContribute;              // 贡献消耗
    public uint consumeSpellEnergy;             // 技能能量消耗
    public uint needGangTechLevel;              // 门派技能
	/// <summary>
	/// Four material slots. Slot 0 is read from its own column pair; slots 1 to 3 come from a later
	/// block of pairs.
	/// </summary>
	public uint[] consumeItemId = new uint[4];	// 材料Id
	public uint[] consumeItemCount = new uint[4];	// 材料数量
	public uint iconId;              // ICON
	public uint category;            // 技能学习分类 SPELL_LEARN_CATEGORY
    public uint spellLearnType;      // 技能学习类型 SPELL_LEARN_TYPE
    public uint requireCultivateLevel; // 修炼等级要求
    public uint successRate;           // 成功率
    public uint requireGroup;		// 组别限制1
    public uint requireGroupLevel;	// 组别门坎1
    public uint requireGroup1;		// 组别限制2
    public uint requireGroupLevel1;	// 组别门坎2

    public uint requireWingLevel;               // 翅膀等级需求
    public uint autoEquip;                        // 是否自动装备技能
    public uint autoEquipIndex;                   // 装备位置，点击功能
    public uint canlevelupbyBtn;                   // 点击按钮升级
    /// <summary>
    /// Keyed by id. Loading assigns through the indexer, so a later row with the same id replaces
    /// the earlier entry.
    /// </summary>
    public static Dictionary<uint, Spell_Learn> mTemplateList = new Dictionary<uint, Spell_Learn>();
    public static SpellLearnString _SpellLearnString = new SpellLearnString();

    /// <summary>
    /// Column order differs from field order. After id, nextid, four text columns and six group,
    /// level and requirement fields comes material 0. Then follow money, exp, contribution, energy,
    /// gang level, icon, category, learn type, cultivate level, success rate and the group
    /// requirements, then materials 1 to 3 as id/count pairs, and finally wing level and the three
    /// equip fields, 39 columns in all.
    /// </summary>
    public static void CreateFromCsvRow(CSVHelper.CsvRow csvRow)
    {
        string[] arrStr = csvRow.ToArray();
        if (arrStr.Length == 0) return;

        Spell_Learn myConfig = new Spell_Learn();
        int index = 0;

        uint.TryParse(arrStr[index++], out myConfig.id);
        uint.TryParse(arrStr[index++], out myConfig.nextid);
		myConfig.spellName = arrStr[index++];
        myConfig.spellDes = arrStr[index++];
        myConfig.spellDes1 = arrStr[index++];
        myConfig.spellDes2 = arrStr[index++];
        
        uint.TryParse(arrStr[index++], out myConfig.spellGroup);
        uint.TryParse(arrStr[index++], out myConfig.spellLevel);
        uint.TryParse(arrStr[index++], out myConfig.preSpellId);
        uint.TryParse(arrStr[index++], out myConfig.SpellId);
        uint.TryParse(arrStr[index++], out myConfig.requireClass);
        uint.TryParse(arrStr[index++], out myConfig.requireLevel);
        //第一个材料
        uint.TryParse(arrStr[index++], out myConfig.consumeItemId[0]);
        uint.TryParse(arrStr[index++], out myConfig.consumeItemCount[0]);

        uint.TryParse(arrStr[index++], out myConfig.consumeMoneyType);
        uint.TryParse(arrStr[index++], out myConfig.consumeMoney);
        uint.TryParse(arrStr[index++], out myConfig.consumeExp);
        uint.TryParse(arrStr[index++], out myConfig.consumeContribute);
        uint.TryParse(arrStr[index++], out myConfig.consumeSpellEnergy);
        uint.TryParse(arrStr[index++], out myConfig.needGangTechLevel);
        uint.TryParse(arrStr[index++], out myConfig.iconId);
        uint.TryParse(arrStr[index++], out myConfig.category);
        uint.TryParse(arrStr[index++], out myConfig.spellLearnType);
        uint.TryParse(arrStr[index++], out myConfig.requireCultivateLevel);
        uint.TryParse(arrStr[index++], out myConfig.successRate);
        uint.TryParse(arrStr[index++], out myConfig.requireGroup);
        uint.TryParse(arrStr[index++], out myConfig.requireGroupLevel);
        uint.TryParse(arrStr[index++], out myConfig.requireGroup1);
        uint.TryParse(arrStr[index++], out myConfig.requireGroupLevel1);
        //从第二个材料一直到第四个
        for (int i = 1; i <= 3; i ++) 
        {
            uint.TryParse(arrStr[index++], out myConfig.consumeItemId[i]);
            uint.TryParse(arrStr[index++], out myConfig.consumeItemCount[i]);
        }
        uint.TryParse(arrStr[index++], out myConfig.requireWingLevel);
        uint.TryParse(arrStr[index++], out myConfig.autoEquip);
        uint.TryParse(arrStr[index++], out myConfig.autoEquipIndex);
        uint.TryParse(arrStr[index++], out myConfig.canlevelupbyBtn);
        Spell_Learn.mTemplateList[myConfig.id] = myConfig;
    }

    public static string GetTableName(){return "spell_learn";}

    // 获取技能最大等的
    public static uint GetSpellMaxLv(uint spellId)
    {
        Spell_Learn spellThisTemp;
        uint spellGroup = 0;
        if (Spell_Learn.mTemplateList.TryGetValue(spellId, out spellThisTemp))
            spellGroup = spellThisTemp.spellGroup;

        uint maxLevel = 0;
        foreach (KeyValuePair<uint, Spell_Learn> tmpValue in Spell_Learn.mTemplateList)
        {
            if ((tmpValue.Value.spellGroup == spellGroup) && (tmpValue.Value.spellLevel > maxLevel))
            {
                maxLevel = tmpValue.Value.spellLevel;
            }
        }
        return maxLevel;
    }

    // 获取技能最大等的描述文字
    public static string GetSpellMaxLvDes(uint spellId)
    {
        Spell_Learn spellThisTemp;
        uint spellGroup = 0;
        if (Spell_Learn.mTemplateList.TryGetValue(spellId, out spellThisTemp))
            spellGroup = spellThisTemp.spellGroup;

        uint maxLevel = 0;
        Spell_Learn spellInfo = null;
        foreach (KeyValuePair<uint, Spell_Learn> tmpValue in Spell_Learn.mTemplateList)
        {
            if ((tmpValue.Value.spellGroup == spellGroup) && (tmpValue.Value.spellLevel > maxLevel))
            {
                maxLevel = tmpValue.Value.spellLevel;
                spellInfo = tmpValue.Value;
            }
        }
        if (spellInfo != null)
            return spellInfo.spellDes1;

        return string.Empty;
    }
}
