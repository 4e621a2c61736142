/*
 * Holds what is shown about another player: identity, gang, VIP level and title ids, PK and score
 * values, fight power, seven fashion ids, one value per fight property and an item storage.
 */
using UnityEngine;
public class PlayerOhterCheckInfo
    {
        public uint otherPlayerId;
        public uint playerClass;
        public string name;
        public uint level;

        public uint gangId;
        public string gangName;
        public uint vipLevel;
        public uint currtitle;
        public uint realId;

        public float pkvalue;
        public uint vigor;//精力
        public uint charm;//魅力
        public uint pkhonor;//pk荣誉
        public uint demonscore;//屠魔积分
        public int m_Fighting;
        

        //装备 外形进度条，背包，技能，宝石，属性
        public uint[] m_Fashions = new uint[7];

        /// <summary>
        /// Sized by eFightPropType.PropType_Count, so it is indexed by that enum.
        /// </summary>
        public int[] m_FightAttValues = new int[(int)eFightPropType.PropType_Count];

        public ItemStorage m_ItemStorage = new ItemStorage(null);

        
    }
