/*
 * Models one inventory item by pairing packet-supplied instance state (GUID, slot, stack count,
 * bind type, expiry, quality, strengthening, stars, gems, extra attributes) with a static
 * ItemPrototype and the equipment, mount, blueprint and dye tables found for it. Data enters
 * through LoadFromCreatePacket or LoadItemPacket, which read the packet in a fixed field order and
 * call LoadFromItemProtoId to resolve templates, or through CreateGameItemData, which builds a
 * display item from a prototype id alone. Most getters and all fighting-power methods dereference
 * m_pProto, so they assume a load has succeeded. Fighting power is computed by filling a 15-entry
 * attribute array with the Builder* methods and passing it to DataManager.GetFighting. The static
 * Builder* methods instead append colored tooltip lines to a StringBuilder, and the remaining
 * statics are lookup tables and formulas for strengthening, stars and gem sockets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZalleVik;


public class Item : UIItemData
{
    // iGuid是item实例的GUID，对装备类物品在创建时即获得，可用于使用等操作
    // 对可叠加物品，如果叠加数没到上限，GUID不会发生变化，叠加后才会生成新的GUID
   private ulong m_iGuid;

    // iEntryId是物品原型ID，数值等同与mTemplateList的Key，即First
   private uint m_iEntryId;

    // string, 物品的描述
    private string m_iStrName;

    // overlap the number of same item, some item can not overlap
    private uint m_iOverlap;

    // bind: cannot sell or exchange
    private uint m_iBindType;

    // item's expiration
    public uint m_iExpiration;		// m, if expiration == 0, item's will forever exist

    // item's quality, i.e. the color
    private uint m_iQuality;

    /// <summary>
    /// Starting slot value used until a packet or SetSlot replaces it; IsEquiped compares the slot
    /// against ItemDef.MAX_EQUIPMENT_SLOT_SIZE, so the value stored here decides whether the item
    /// counts as worn.
    /// </summary>
    private uint m_iSlot = 622;

    // obtained time
    private uint m_iGetTime;

    // string, from which source we can get the item
    private string m_iGetDescStr;

    // string, what's the use of the item
    private string m_iUseDescStr;

    // item's exp
    private uint m_iExp;

    //装备本身战力，给的战斗力
    private uint m_fighting;

    // if is Equip:
    private ItemEquip m_itemEquip;

    // 定义染色的时需要消耗的物品部分
    private ItemStainConsume m_itemStainConsume;

    // 坐骑模板
    private ItemMount m_itemMount;

    // 蓝图模板
    private ItemBlueprint m_itemBluePrint;

    // 星级
    public uint m_starLevel;

    //强化等级
    public uint m_strengthenLevel;

    //当前星星激活等级
    public uint m_currStarActiveLevel;

    //升星临时属性随机属性种子
    public uint m_starAttr;

    //激活星数
    public byte m_starActiveNum;

    //这件装备的孔位数
    public byte m_addgemslot;

    //章魂类型
    public byte m_soulType;

    //星级和强化等级经验
    public uint m_ItemExp;

    //装备装在的精炼等级
    public uint m_color;

    //名字前缀Id
    public uint m_PrefixNameId;

    // 购买价格
    private uint m_iBuyCurrency;
    /// <summary>
    /// Price and currency are never read from packets; they change only through SetBuyPrice and
    /// SetBuyCurrency.
    /// </summary>
    private uint m_iBuyPrice;

   // 物品的原型指针
    public ItemPrototype m_pProto;

    //配置洗练孔
    public ItemWashLimit m_pItemWashLimit;

    /// <summary>
    /// Count kept apart from the stack size m_iOverlap and changed only through SetSellNum.
    /// </summary>
    private uint sell_num;

    /// <summary>
    /// Five random attribute values read in order from the packet; index i is attribute id i, so
    /// BuilderRandomAttr adds entry i straight into slot i of the 15-entry attribute array.
    /// </summary>
    public System.UInt32[] m_randomAttrs = new System.UInt32[5];

    /// <summary>
    /// Six inlaid gem template ids read from the packet; 0 means an empty socket and is skipped,
    /// other ids are looked up in ItemGem.mTemplateList and the gem's value is added to its attrid.
    /// </summary>
    public System.UInt32[] m_gemId = new System.UInt32[6];

    /// <summary>
    /// Strength bonuses parallel to the equipment's two base attributes: entry i is added to
    /// attr[i] in BuilderBaseAttr and used alone in GetStrengthFighting.
    /// </summary>
    public System.UInt32[] m_strengthAttr = new System.UInt32[2];

    public int[] m_randomAttributeValue = new int[] { 268435455, 268435455, 268435455, 268435455, 268435455 };

    /// <summary>
    /// Extra attributes keyed by source; LoadItemPacket clears and refills it on each load, and a
    /// later record with the same source replaces the earlier one, so each source holds at most one
    /// record.
    /// </summary>
    public Dictionary<SOURCE_TYPE, ItemActiveAttr> m_ItemActiveAttr = new Dictionary<SOURCE_TYPE, ItemActiveAttr>();

    /// <summary>
    /// One extra attribute record as read from the packet: source, target attribute id, calculation
    /// type, value, activation id and percent. Only records with calType 0 are added into attribute
    /// arrays.
    /// </summary>
    public class ItemActiveAttr
    {
        public SOURCE_TYPE sourceType;
        public byte attrid;
        public byte calType;
        public UInt32 attrvalue;
        public UInt32 activeid;
        public byte valuePercent; //物品不需要设置

        public ItemActiveAttr()
        {
        }

        /// <summary>
        /// Compares all six fields with another record and returns true only when every one
        /// matches; a null argument throws on the first field access.
        /// </summary>
        public bool isXD(ItemActiveAttr itemActiveAttr)
        {
            if(itemActiveAttr.sourceType == sourceType && itemActiveAttr.attrid == attrid && itemActiveAttr.calType == calType && itemActiveAttr.attrvalue == attrvalue
                && itemActiveAttr.activeid == activeid && itemActiveAttr.valuePercent == valuePercent)
            {
                return true;
            }
            return false;
        }
    }

    //装备属性来源
    public enum SOURCE_TYPE
    {
        /// <summary>
        /// The fighting loops walk every integer from TYPE_STAR (1) up to TYPE_QUALITY_ATT_END (38)
        /// as a source key, so unnamed values inside that span are looked up too, while sources 41
        /// and 49 are never reached by those loops.
        /// </summary>
        TYPE_STAR = 1,           //星级
        TYPE_STAR_END = 3,
        TYPE_SOUL = 25,          //章魂
        TYPE_BADGE = 27,         //章
        TYPE_BADGE_END = 32,
        TYPE_QUALITY_ATT = 33,   //属性
        TYPE_QUALITY_ATT_END = 38,
        TYPE_QUALITY_ATT_TUZHI_EX3 = 41,
        TYPE_LV_QUALITY_ATT_EXT8 = 49,
    }

    public Item()
    {
        
    }

    # region 初始化相关

    public uint GetSellNum()
    {
        return sell_num;
    }

    public void SetSellNum(uint num)
    {
        sell_num = num;
    }
    
    public string GetName()
    {
        return m_iStrName;
    }

    public string GetUseDesc()
    {
        return m_iUseDescStr;
    }

    public string GetGetDesc()
    {
        return m_iGetDescStr;
    }

    public String GetBaseDesc()
    {
        return m_iBaseDescStr;
    }

    /// <summary>
    /// Returns the item's own array, so writes through it change the inlaid gem ids directly.
    /// </summary>
    public uint[] GetGemId()
    {
        return this.m_gemId;
    }

    /// <summary>
    /// 默认开孔数。
    /// </summary>
    /// <returns></returns>
    public uint GetDefaultInlayGemSlot()
    {
        // Looks up the gem-activation template by prototype item id and returns its default socket
        // count, or 0 when no template exists; m_pProto must already be set.
        ItemGemActive gemActive;
        if (ItemGemActive.mTemplateList.TryGetValue(m_pProto.itemId, out gemActive))
        {
            return gemActive.defaultslot;
        }
        return 0;
    }

    public uint GetMaxInlayGemSlot()
    {
        // Maximum sockets are the default ones plus those that must be paid for; e.g. defaultslot
        // 2 and needmoneyslot 2 give 4. Returns 0 without a template.
        ItemGemActive gemActive;
        if (ItemGemActive.mTemplateList.TryGetValue(m_pProto.itemId, out gemActive))
        {
            return gemActive.defaultslot + gemActive.needmoneyslot;
        }
        return 0;
    }

    /// <summary>
    /// Counts the set bits in an 8-bit mask; e.g. 0b0000_0101 gives 2. Used to turn m_addgemslot
    /// into a number of opened extra sockets.
    /// </summary>
    static byte GetGemSlotActiveNum(byte slotActiveNum)
    {
        byte nums = 0;
        for (int i = 0; i < 8; i++)
        {
     	    int flagBit = 1 << i;
            if ((slotActiveNum & flagBit) != 0)
            {
                nums++;
            }
        }
        return nums;
    }

    /// <summary>
    /// 在装备洗练之前,判断制定孔位是否开启
    /// </summary>
    /// <param name="slotId">0-1</param>
    /// <returns></returns>
    public bool IsActiveGemSlot(int slotId)
    {
        // Default sockets are always open.
        if (slotId < GetDefaultInlayGemSlot())
            return true;
        
        // Extra sockets map to bits of m_addgemslot counted from the first slot past the defaults;
        // with 2 default sockets, slotId 3 tests bit 1, so mask 0b10 opens it and mask 0b01 does
        // not.
        if ((this.m_addgemslot & 1 << (slotId - (int)this.GetDefaultInlayGemSlot())) == 0)
            return false;
        return true;
    }

    /// <summary>
    /// 返回装备目前的洗练孔位数
    /// </summary>
    /// <returns>0 -- 2</returns>
    public uint GetUsableGemSlot()
    {
        // Open extra sockets plus the default count; e.g. mask 0b11 with 1 default socket gives 3.
        return GetGemSlotActiveNum(this.m_addgemslot) + GetDefaultInlayGemSlot();
    }

    /// <summary>
    /// 返回最大强化等级
    /// </summary>
    /// <returns></returns>
    public uint GetMaxStrengthLevel()
    {
        // Items without equipment data cannot be strengthened.
        if(m_itemEquip == null)
            return 0;

        // For parts 0-5 the hero's star-equipment entry for the same part raises the limit by its
        // maxStrengthLv; any other part, or missing star data, keeps the table limit alone. E.g.
        // limit 30 plus maxStrengthLv 5 gives 35.
        if(Hero.MyHero.m_CharacterStar != null && m_itemEquip.part < 6 && Hero.MyHero.m_CharacterStar.pStarEquip[m_itemEquip.part] != null)
            return m_itemEquip.strengthenLevelLimit + Hero.MyHero.m_CharacterStar.pStarEquip[m_itemEquip.part].maxStrengthLv;
        else
            return m_itemEquip.strengthenLevelLimit;
    }

    public Byte StarLevel
    {
        get
        {
            // Star level comes from the hero's per-part star array rather than m_starLevel, so two
            // items of the same part report the same value; non-equipment gives 0.
            if (m_itemEquip == null)
                return 0;
            //防护下万一已经穿在身上的装备的星级大于服务器发过来的星级记录数，数组越界
            if (m_itemEquip.part < Hero.MyHero.m_CharacterStar.star.Length)
                return (byte)Hero.MyHero.m_CharacterStar.star[m_itemEquip.part];
            else
                return 0;
        }
    }

    public ulong GetGuid()
    {
        return m_iGuid;
    }

    //item原型id
    public ulong GetEntryId()
    {
        // Entry id is stored as uint and widened to ulong.
        return m_iEntryId;
    }

    // item在玩家包裹中的slot位置
    public uint GetSlot()
    {
        return m_iSlot;
    }

    // item原型id
    public uint GetItemId()
    {
        // Prototype-based getters like this one throw if no prototype was loaded.
        return m_pProto.itemId;
    }

    //物品类型
    public uint GetItemType()
    {
        return (uint)m_pProto.type;
    }

    //物品分类型
    public uint GetSubType()
    {
        return (uint)m_pProto.subType;
    }

    // quality
    public uint GetQuality()
    {
        return m_iQuality;
    }

    public uint GetOverlap()
    {
        return m_iOverlap;
    }

    public uint GetExpireTime()
    {
        return m_iExpiration;
    }

    public uint GetIconId()
    {
        return m_pProto.iconId;
    }

    public uint GetIconGrayId()
    {
        return m_pProto.iconGrayId;
    }

    public uint GetBindType()
    {
        return m_iBindType;
    }

    public uint GetRequireLevel()
    {
        return m_pProto.levelLimit;
    }

    public uint GetHeroTypeLimit()
    {
        return m_pProto.heroTypeLimit;
    }

    public uint GetSellPrice()
    {
        return m_pProto.sellPrice;
    }

    public uint GetExp()
    {
        return m_iExp;
    }

    public uint GetFeedExp()
    {
        return m_pProto.feedExp;
    }

    // 装备正常显示战力
    public uint GetFighting()
    {
        // Non-equipment has no fighting power.
        if (GetEquip() == null)
            return 0;

        // Scratch array indexed by attribute id; every builder writes into it by id, so ids must
        // stay below 15.
        UInt32[] attrNum = new UInt32[15];
        if (m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_WING)
        {
            
            // Wings take their attributes from the wing table at the current strengthen level,
            // summing values per attribute id and skipping zero entries.
            ItemWing itemWing = ItemWing.GetWing(GetItemId(), GetEquipStrengthenLevel());
            for (int k = 0; itemWing != null && k < (int)ItemWing.ITEM_WING_ATT_COUNT; k++)
            {
                uint id = itemWing.attid[k];
                uint attValue = itemWing.attvalue[k];
                if (attValue == 0)
                {
                    continue;
                }
                attrNum[id] = attrNum[id] + attValue;
            }
        }
        else
        {
            // Order matters: BuilderBaseAttr clears the array before writing, so random and extra
            // attributes are added on top afterwards. Passing true to BuilderExtraAttr leaves soul
            // attributes out of the total.
            BuilderBaseAttr(ref attrNum);
            this.BuilderRandomAttr(ref attrNum);
            BuilderExtraAttr(ref attrNum, true);
        }
        return DataManager.GetFighting(attrNum);
    }

    public uint GetFighting(uint strenthLv)
    {
        if (GetEquip() == null)
            return 0;

        // Only wings use the level argument, through GetWingFight.
        if (m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_WING)
        {
            return GetWingFight(strenthLv);
        }

        UInt32[] attrNum = new UInt32[15];
        BuilderBaseAttr(ref attrNum);
        this.BuilderRandomAttr(ref attrNum);
        BuilderExtraAttr(ref attrNum, true);
        return DataManager.GetFighting(attrNum);
    }

    /// <summary>
    /// Fighting power of a wing at any given strengthen level, so callers can compare levels; when
    /// no wing entry exists for that level the array stays all zero.
    /// </summary>
    public uint GetWingFight(uint strenthLv)
    {
        UInt32[] attrNum = new UInt32[15];
        ItemWing itemWing = ItemWing.GetWing(GetItemId(), strenthLv);
        for (int k = 0; itemWing != null && k < (int)ItemWing.ITEM_WING_ATT_COUNT; k++)
        {
            uint id = itemWing.attid[k];
            uint attValue = itemWing.attvalue[k];
            if (attValue == 0)
            {
                continue;
            }
            attrNum[id] = attrNum[id] + attValue;
        }
        return DataManager.GetFighting(attrNum);
    }

    public uint GetEquipBaseFighting()
    {
        // Stones, dyes and the SC_QICAI subtype report no equipment-based power, nor does an item
        // without equipment data.
        if (m_itemEquip == null || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_STONE
            || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_DYE || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_QICAI)
        {
            return 0u;
        }
        UInt32[] attrNum = new UInt32[15];
        for(int i=0; i<attrNum.Length; i++)
        {
            attrNum[i] = 0;
        }
        // Only the two base attributes with a non-zero value and an id below 5 count; e.g. attr[0]
        // with id 2 and value 80 sets slot 2 to 80.
        for(int i=0; i<2; i++)
        {
            System.UInt32 id = m_itemEquip.attr[i].id;
            System.UInt32 value = m_itemEquip.attr[i].value;
            if (value == 0 || id >= 5)
                continue;
            attrNum[id] = value;
        }
        return DataManager.GetFighting(attrNum);
    }

    public uint GetStrengthFighting()
    {
        if (m_itemEquip == null || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_STONE
            || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_DYE || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_QICAI
            || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_WING)
        {
            return 0u;
        }
        UInt32[] attrNum = new UInt32[15];
        for (int i = 0; i < attrNum.Length; i++)
        {
            attrNum[i] = 0;
        }

        // Same filter as the base attributes, but the slot receives the matching strength bonus
        // m_strengthAttr[i] instead of the base value, isolating what strengthening added.
        for (int i = 0; i < 2; i++)
        {
            System.UInt32 id = m_itemEquip.attr[i].id;
            System.UInt32 value = m_itemEquip.attr[i].value;
            if (value == 0 || id >= 5)
                continue;
            attrNum[id] = m_strengthAttr[i];
        }
        return DataManager.GetFighting(attrNum);
    }

    public uint GetGemFighting()
    {
        if (m_itemEquip == null || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_STONE
            || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_DYE || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_QICAI)
        {
            return 0u;
        }
        UInt32[] attrNum = new UInt32[15];
        for (int i = 0; i < attrNum.Length; i++)
        {
            attrNum[i] = 0;
        }
        // Sums every inlaid gem by its attribute id; two gems on the same attribute add together,
        // and ids missing from the gem table are ignored.
        for (int i = 0; i < 6; i++)
        {
            if (m_gemId[i] > 0)
            {
                ItemGem itemGem = null;
                if (ItemGem.mTemplateList.TryGetValue(m_gemId[i], out itemGem))
                {
                    attrNum[itemGem.attrid] += itemGem.attrivalue;
                }
            }
        }
        return DataManager.GetFighting(attrNum);
    }

    public uint GetSoulFighting()
    {
        if (m_itemEquip == null || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_STONE
            || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_DYE || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_QICAI)
        {
            return 0u;
        }
        UInt32[] attrNum = new UInt32[15];
        for (int i = 0; i < attrNum.Length; i++)
        {
            attrNum[i] = 0;
        }
        ItemActiveAttr attr;
        // Of all the sources walked, only the TYPE_SOUL record contributes, and only when
        // m_soulType is at least 128 and its calType is 0; the value is assigned, not added.
        for (SOURCE_TYPE i = SOURCE_TYPE.TYPE_STAR; i <= SOURCE_TYPE.TYPE_QUALITY_ATT_END; ++i)
        {
            if (m_ItemActiveAttr.TryGetValue(i, out attr))
            {
                if (SOURCE_TYPE.TYPE_SOUL == i)
                {
                    if (m_soulType < 128)
                    {//没有激活的不算战力
                        continue;
                    }
                    if (attr.calType == 0)
                        attrNum[attr.attrid] = attr.attrvalue;
                }
            }
        }
        return DataManager.GetFighting(attrNum);
    }

    public uint GetEquipStrengthenLevel()
    {
        return m_strengthenLevel;
    }

    ///<summary>
    /// 坐骑翅膀强化Icon和等级处理
    /// </summary>
    public uint GetWingStrengLv(UISprite icon)
    {
        // Splits the strengthen level into a color tier and a level within that tier using the
        // ItemWing thresholds, sets the tier's sprite on icon when one is given, and returns the
        // in-tier level; e.g. ORIENGE_LEVEL + 2 selects the orange frame and returns 2.
        uint strenLv = this.m_strengthenLevel;
        uint lv = 0;
        string color = String.Empty;
        if (strenLv < ItemWing.PURPLE_LEVEL)
        {//蓝色
            lv = strenLv;
            color = "ZhuangBei(LanZhuang)";
        }
        else if (strenLv < ItemWing.ORIENGE_LEVEL)
        {//紫色
            lv = strenLv - ItemWing.PURPLE_LEVEL;
            color = "ZhuangBei(ZiZhuang)";
        }
        else if (strenLv < ItemWing.RED_LEVEL)
        {//橙色
            lv = strenLv - ItemWing.ORIENGE_LEVEL;
            color = "ZhuangBei(ChengZhuang)";
        }
        else
        {//红色
            color = "bj_zb6";
            lv = strenLv - ItemWing.RED_LEVEL;
        }
        if (icon != null) icon.spriteName = color;
        return lv;
    }

    // 购买价格
    public uint GetBuyPrice()
    {
        return m_iBuyPrice;
    }

    // 货币种类
    public uint GetBuyCurrency()
    {
        return m_iBuyCurrency;
    }

    // 洗练物品的属性数量
    public uint GetRandomLength()
    {
        // Fixed at five, matching the length of m_randomAttrs.
        return 5;
    }

    public void SetBuyPrice(uint buyPrice)
    {
        m_iBuyPrice = buyPrice;
    }

    public void SetBuyCurrency(uint buyCurrency)
    {
        m_iBuyCurrency = buyCurrency;
    }
    /// <summary>
    /// 是否可装备的物品。
    /// </summary>
    /// <returns></returns>
    public bool CanEquip()
    {
        // && binds tighter than ||, so this reads as (equipment class and not a mount) or fashion
        // class; mount equipment is never equippable here.
        return GetItemType() == (uint)ItemPrototype._CLASS.C_EQUIP && GetSubType() != (uint)ItemPrototype._SUB_CLASS.SC_MOUNT || GetItemType() == (uint)ItemPrototype._CLASS.C_FASHION;
    }

    /// <summary>
    /// 是否时装
    /// </summary>
    /// <returns></returns>
    public bool IsFashion()
    {
        return GetItemType() == (uint)ItemPrototype._CLASS.C_FASHION;
    }
    /// <summary>
    /// 是否已绑定。
    /// </summary>
    /// <returns></returns>
    public bool IsBinded()
    {
        // Only bind type 3 counts as bound; BuilderBind shows the name of any bind value.
        return m_iBindType == 3;
    }

    /// <summary>
    /// 批量使用。
    /// </summary>
    /// <returns></returns>
    public bool CanUseMutil()
    {
        return m_pProto.canmutiluse != 0;
    }

    /// <summary>
    /// 是否可使用的物品。
    /// </summary>
    /// <returns></returns>
    public bool CanUse()
    {
        // Each check below returns false early; an item passing all of them is usable only if its
        // prototype's usable flag is non-zero. Ordinary equipment is never usable.
        if (GetItemType() == (uint)ItemPrototype._CLASS.C_EQUIP && GetSubType() != (uint)ItemPrototype._SUB_CLASS.SC_MOUNT)
            return false;

        if (GetItemType() == 12)
            return false;
        // 随身锻造
        if (GetItemType() == (uint)ItemPrototype._CLASS.C_POCKETSTUDIO && GetSubType() != 100 && GetSubType() != 99)
        {
            // Pocket-studio items other than subtypes 99 and 100 need the scene check to pass and
            // the hero not to be in combat; the controller is tested before IsInCombat is called,
            // so when that test fails the combat check is skipped.
            if (!UnityHelper.CheckCanEnter(77, false) || (Hero.MyHero.Controller && Hero.MyHero.Controller.IsInCombat()))
                return false;
        }

        if (GetItemType() == (uint)ItemPrototype._CLASS.C_POCKETSTUDIO)
        {
            // Subtypes 99 and 100 are blocked while the bag form is active in the hierarchy.
            if (GetSubType() == 100 || GetSubType() == 99)
            {
                if (BagForm.Instance != null && BagForm.Instance.gameObject.activeInHierarchy == true)
                {
                    return false;
                }
            }
        }        
        
        // 活动币数量
        if (GetItemId() == 10400015)
        {
            return false;
        }
        // 摇钱树
        if (GetItemId() == 10600002)
        {
            if (!UnityHelper.CheckCanEnter(77, false) || (Hero.MyHero.Controller && Hero.MyHero.Controller.IsInCombat()))
                return false;
        }
        
        // Class 13 subtypes 3, 4, 7 and 8 each require their own scene check; other subtypes pass
        // through.
        if (GetItemType() == 13)
        {
            if (GetSubType() == 3)
            {
                if (!UnityHelper.CheckCanEnter(5, false))
                    return false;
            }
            else if (GetSubType() == 4)
            {
                if (!UnityHelper.CheckCanEnter(43, false))
                    return false;
            }
            else if (GetSubType() == 7)
            {
                if (!UnityHelper.CheckCanEnter(2, false))
                    return false;
            }
            else if(GetSubType() == 8)
            {
                if (!UnityHelper.CheckCanEnter(120, false))
                    return false;
            }
        }

        if (GetItemType() == 31)
        {
            if (!UnityHelper.CheckCanEnter(43, false))
                return false;
        }

        if (GetItemType() == 14 && GetSubType() == 1)
        {
            if (!UnityHelper.CheckCanEnter(141, false))
                return false;
        }
        // 坐骑装备
        if (GetItemType() == (uint)ItemPrototype._CLASS.C_EQUIP && GetSubType() == (uint)ItemPrototype._SUB_CLASS.SC_MOUNT)
        {
            // Mount equipment, excluded from the ordinary equipment rule above, is gated by the
            // same check as class 14 subtype 1.
            if (!UnityHelper.CheckCanEnter(141, false))
                return false;
        }
        
        return m_pProto.usable != 0;
    }

    public bool CanSell()
    {
        // Class 12 is never sellable; otherwise any non-zero prototype sell price allows selling.
        if(GetItemType() == 12)
            return false;

        return m_pProto.sellPrice != 0;
    }

    // 获得装备原型的相关数据
    public ItemEquip GetEquip()
    {
        return m_itemEquip;
    }

    public ItemBlueprint GetBlueprint()
    {
        return m_itemBluePrint;
    }

    // 定义染色的时需要消耗的物品部分
    public ItemStainConsume GetStainConsume()
    {
        return m_itemStainConsume;
    }

    // 定义坐骑属性
    public ItemMount GetMount()
    {
        return m_itemMount;
    }

    public void SetGuid(ulong guid)
    {
        m_iGuid = guid;
    }

    public void SetSlot(uint iSlot)
    {
        m_iSlot = iSlot;
    }

    public void SetOverlap(uint overlap)
    {
        m_iOverlap = overlap;
    }

    public void SetBindType(uint bindType)
    {
        m_iBindType = bindType;
    }

    public void SetExpireTime(uint expire)
    {
        m_iExpiration = expire;
    }

    public void SetExp(uint exp)
    {
        m_iExp = exp;
    }

    public bool LoadFromCreatePacket(NetPacket recvPack)
    {
        // The GUID precedes the common fields in a creation packet, so it must be read first.
        recvPack.Read(out m_iGuid);
        return LoadItemPacket(recvPack);
    }

    protected void ConfigItemWashLimit()
    {
        ItemWashLimit.mTemplateList.TryGetValue(m_pProto.itemId, out m_pItemWashLimit);
    }

    // load item from a packet, the packet contains the item's eneityID
    public bool LoadItemPacket(NetPacket recvPack)
    {
        // read property common to all kind of items
        recvPack.Read(out m_iEntryId);
        // Resolves the prototype and attached tables before the remaining fields are read, because
        // the class checks below depend on m_pProto; its return value is ignored here and the null
        // test at the end decides the result.
        LoadFromItemProtoId(m_iEntryId);
        // These fields are read in a fixed order that must match the packet layout; reordering any
        // read shifts every later value.
        recvPack.Read(out m_iSlot);
        recvPack.Read(out m_iOverlap);
        recvPack.Read(out m_iBindType);
        recvPack.Read(out m_iGetTime);
        recvPack.Read(out m_iExpiration);
        recvPack.Read(out m_iQuality);
        recvPack.Read(out m_iExp);
        recvPack.Read(out m_fighting);
        if(m_pProto != null)
        {
            if(((uint)ItemPrototype._CLASS.C_EQUIP == GetItemType())
                || ((uint)ItemPrototype._CLASS.C_POCKETSTUDIO == GetItemType()))
            {
                //装备独有的属性
                UInt32 part = 0;
                // UInt32.MaxValue in this position means no equipment block follows; the value is
                // used only for that test and not stored.
                recvPack.Read(out part);
                if (part != UInt32.MaxValue)
                {
                    //通过服务器发送的key是否是-1来判断是否是有效装备，服务器随机一次之后，在往客户端发送的时候条件成熟就会将false
                    recvPack.Read(out m_starLevel);
                    recvPack.Read(out m_strengthenLevel);
                    recvPack.Read(out m_currStarActiveLevel);
                    recvPack.Read(out m_starAttr);
                    recvPack.Read(out m_ItemExp);
                    //一.
                    recvPack.Read(out m_starActiveNum);
                    //二.
                    for (int k = 0; k < 5; k++)//5次随机属性
                    {
                        recvPack.Read(out m_randomAttrs[k]);
                    }

                    for (int k = 0; k < 6; ++k)
                    {
                        recvPack.Read(out m_gemId[k]);
                    }

                    recvPack.Read(out m_color);

                    recvPack.Read(out m_addgemslot);

                    recvPack.Read(out m_soulType);

                    recvPack.Read(out m_PrefixNameId);
                    //三.
                    byte countargue = 0;
                    // Count byte of extra attribute records, so at most 255 follow; each record is
                    // read as source byte, attribute id, calculation type, value, activation id
                    // and percent.
                    recvPack.Read(out countargue);
                    m_ItemActiveAttr.Clear();
                    for (int i = 0; i < countargue; i++)
                    {
                        ItemActiveAttr attr = new ItemActiveAttr();
                        byte sourcetype = 0;
                        recvPack.Read(out sourcetype);
                        attr.sourceType = (SOURCE_TYPE)sourcetype;
                        recvPack.Read(out attr.attrid);
                        recvPack.Read(out attr.calType);
                        recvPack.Read(out attr.attrvalue);
                        recvPack.Read(out attr.activeid);
                        recvPack.Read(out attr.valuePercent);
                        m_ItemActiveAttr[attr.sourceType] = attr;
                    }

                    // Strength bonuses are read only when the strengthen level is non-zero;
                    // otherwise both are reset to 0 so values from an earlier load do not remain.
                    if (m_strengthenLevel != 0)
                    {
                        //四.
                        for (int i = 0; i < 2; i++)
                        {
                            recvPack.Read(out m_strengthAttr[i]);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            m_strengthAttr[i] = 0;
                        }
                    }

                    // Wash limits are attached only for items that carried an equipment block.
                    ConfigItemWashLimit();
                }
            }
        }

        // False when the entry id did not resolve to a prototype; the common fields have been
        // consumed either way.
        if (null == m_pProto)
            return false;

        return true;
    }

    // 根据一个物品原型id初始化改物品
    public bool LoadFromItemProtoId(uint itemId)
    {
        // 查表
        ItemPrototype pProto = ItemPrototype.GetEntry(itemId);

        // An unknown id leaves the item untouched and returns false.
        if (pProto == null)
        return false;

        // 注意原型信息在此赋值
        m_pProto = pProto;

        // 装备
        if (GetItemType() == (uint)ItemPrototype._CLASS.C_EQUIP)
        {
            // Equipment gets its equipment and dye-consumption tables; each is assigned only when
            // found, so a missing entry keeps whatever the field held before.
            ItemEquip result = ItemEquip.GetEntry(itemId);
            if (result != null)
            {
                m_itemEquip = result;
            }
            ItemStainConsume itemConsume = ItemStainConsume.GetEntry(itemId);
            if (itemConsume != null)
            {
                m_itemStainConsume = itemConsume;
            }
        }
        // 时装
        if (GetItemType() == (uint)ItemPrototype._CLASS.C_FASHION)
        {
            ItemEquip result = ItemEquip.GetEntry(itemId);
            if (result != null)
            {
                m_itemEquip = result;
            }
        }
        // 坐骑
        if (GetItemType() == 18)
        {
            // 特殊坐骑类型
            ItemMount itemMount = ItemMount.GetEntry(itemId);
            if (itemMount != null)
            {
               m_itemMount = itemMount;
            }
        }
        else
        {
            // Class 13 subtype 4 carries a blueprint template; class 18 never does.
            if (GetItemType() == 13 && GetSubType() == 4)
            {
                ItemBlueprint result = ItemBlueprint.GetEntry(itemId);
                if (result != null)
                {
                    m_itemBluePrint = result;
                }
            }
        }

        // Text fields are filled last, after every template lookup.
        InitDescFromId(pProto);
        InitIconPathFromId();
        
        return true;
    }

    // 根据物品原型id初始化物品的描述、使用方法等利于玩家理解的信息
    public void InitDescFromId(ItemPrototype pItemProto)
    {
        StringLang pLang;
        // Each text takes the first entry of its StringLang record; an id with no record leaves
        // the previous string in place. The obtain description is copied from the prototype
        // without lookup.
        if (StringLang.mTemplateList.TryGetValue(pItemProto.nameId, out pLang))
        {
            m_iStrName = pLang.text[0];
        }
        if (StringLang.mTemplateList.TryGetValue(pItemProto.useDesc, out pLang))
        {
            m_iUseDescStr = pLang.text[0];
        }
        if (StringLang.mTemplateList.TryGetValue(pItemProto.baseDesc, out pLang))
        {
            m_iBaseDescStr = pLang.text[0];
        }
        m_iGetDescStr = pItemProto.getDesc;
    }

    // 根据物品原型id初始化物品的图标路径
    public void InitIconPathFromId()
    {     
    }

    /// <summary>
    /// Filled from the prototype's baseDesc text in InitDescFromId and returned by GetBaseDesc.
    /// </summary>
    private String m_iBaseDescStr;

    public bool IsEquiped()
    {
        // Needs equipment data and a prototype; then any slot below
        // ItemDef.MAX_EQUIPMENT_SLOT_SIZE counts as a worn slot.
        if (null == m_itemEquip || null == m_pProto)
            return false;
        if (m_iSlot < ItemDef.MAX_EQUIPMENT_SLOT_SIZE)
            return true;

        return false;
    }

    // 每次Update的时间差，这里因为每次都执行逻辑运算，为了性能就没有记录为什么Update
    // 虽然大部分情况物品类型用不上Update方法，但是物品必须是一个LifeObject，实现必要的方法
    public void Update(uint dt)
    {
    }

    #endregion

    #region 物品tips相关

    public static string GetItemType(ItemPrototype itemProto)
    {
        // Maps the prototype class, and for class 20 its subtype, to a localized category name;
        // classes 25 and 27 share one string, and any unmatched class gives an empty string.
        if (itemProto.type == (uint)ItemPrototype._CLASS.C_EQUIP)
        {
            return DataManager.GetStringLangById(30000360);
        }
        else if (itemProto.type == 12)
        {
            return DataManager.GetStringLangById(30000361);
        }
        else if (itemProto.type == 13)
        {
            return DataManager.GetStringLangById(30000362);
        }
        else if (itemProto.type == 15)
        {
            return DataManager.GetStringLangById(30000363);
        }
        else if (itemProto.type == 18)
        {
            return DataManager.GetStringLangById(30000365);
        }
        else if (itemProto.type == (uint)ItemPrototype._CLASS.C_FASHION)
        {
            return DataManager.GetStringLangById(30000366);
        }
        else if (itemProto.type == 21)
        {
            return DataManager.GetStringLangById(30000367);
        }
        else if (itemProto.type == 22)
        {
            return DataManager.GetStringLangById(30000368);
        }
        else if (itemProto.type == 20 && itemProto.subType == 1)
        {
            return DataManager.GetStringLangById(30000369);
        }
        else if (itemProto.type == 20 && itemProto.subType == 2)
        {
            return DataManager.GetStringLangById(30000370);
        }
        else if (itemProto.type == 20 && itemProto.subType == 3)
        {
            return DataManager.GetStringLangById(30000371);
        }
        else if (itemProto.type == 20 && itemProto.subType == 4)
        {
            return DataManager.GetStringLangById(30000372);
        }
        else if (itemProto.type == 26)
        {
            return DataManager.GetStringLangById(30000373);
        }
        else if (itemProto.type == 27)
        {
            return DataManager.GetStringLangById(30000374);
        }
        else if (itemProto.type == 25)
        {
            return DataManager.GetStringLangById(30000374);
        }
        else if (itemProto.type == 31)
        {
            return DataManager.GetStringLangById(94002985);
        }
        return string.Empty;
    }

    public static void BuilderClass(ref StringBuilder sb, ItemPrototype pProto)
    {
        // Appends the class requirement only when the prototype restricts class, coloring the
        // value red when the hero's I32 value at index 16 differs from it and white otherwise.
        if (pProto.heroTypeLimit != 0)
        {
            if (Hero.MyHero.GetI32Value(16) != pProto.heroTypeLimit)
            {
                sb.AppendLine(string.Format("[FFFF99]{0}:[-][FF0000]{1}[-]",
                        DataManager.GetCommomState(StateName.eNeedClass), DataManager.GetPlayerClassById(pProto.heroTypeLimit)));
            }
            else
            {
                sb.AppendLine(string.Format("[FFFF99]{0}:[-][FFFFFF]{1}[-]",
                        DataManager.GetCommomState(StateName.eNeedClass), DataManager.GetPlayerClassById(pProto.heroTypeLimit)));
            }
        }
    }

    public static void BuilderLevel(ref StringBuilder sb, ItemPrototype pProto)
    {
        if (pProto.levelLimit != 0)
        {
            // Level requirement line: red while the hero is below levelLimit, white once reached;
            // a limit of 0 adds nothing.
            if (Hero.MyHero.Level < pProto.levelLimit)
            {
                sb.AppendLine(string.Format("[FFFF99]{0}:[-][FF0000]{1}[-]",
                        DataManager.GetCommomState(StateName.eNeedLevel), pProto.levelLimit));
            }
            else
            {
                sb.AppendLine(string.Format("[FFFF99]{0}:[-][FFFFFF]{1}[-]",
                        DataManager.GetCommomState(StateName.eNeedLevel), pProto.levelLimit));
            }
        }
    }

    public static void BuilderBind(ref StringBuilder sb, uint bindType, bool isRule)
    {
        // Always appends the bind line; the bind value is cast to ITEM_BIND_TYPE to get its
        // display name.
        sb.AppendFormat("[FFFF99]{0}:[-][FFFFFF]{1}[-]\n", DataManager.GetCommomState(StateName.eBindCat),
            DataManager.GetBindTypeName((ItemPrototype.ITEM_BIND_TYPE)bindType));
    }

    public void BuilderBaseAttr(ref UInt32[] baseValue)
    {
        // Returns without touching the array for items without equipment data or for stones and
        // dyes, so callers keep whatever the array already held.
        if (m_itemEquip == null || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_STONE
            || m_pProto.subType == (uint)ItemPrototype._SUB_CLASS.SC_DYE)
        {
            return ;
        }

        // Clears the array, so this must run before BuilderRandomAttr and BuilderExtraAttr add
        // their values.
        for (int i = 0; i < baseValue.Length; i++)
        {
            baseValue[i] = 0;
        }

        if (m_pProto.subType != (uint)ItemPrototype._SUB_CLASS.SC_WING)
        {
            for (int i = 0; i < 2; i++)
            {
                System.UInt32 id = GetEquip().attr[i].id;
                System.UInt32 value = GetEquip().attr[i].value;
                if (value == 0 || id >= 5)
                    continue;
                // Base value plus strength bonus on the same slot; e.g. id 1 value 100 with
                // m_strengthAttr[0] 20 gives 120. A second attribute with the same id overwrites
                // rather than adds.
                baseValue[id] = value + m_strengthAttr[i];
            }
        }
        else
        {
            // Wings use the wing table at the current strengthen level instead of base and
            // strength attributes.
            ItemWing itemWing = ItemWing.GetWing(GetItemId(), GetEquipStrengthenLevel());
            for (int k = 0; itemWing != null && k < (int)ItemWing.ITEM_WING_ATT_COUNT; k++)
            {
                uint id = itemWing.attid[k];
                uint attValue = itemWing.attvalue[k];
                if (attValue == 0)
                {
                    continue;
                }
                baseValue[id] = baseValue[id] + attValue;
            }
        }
    }

    public void BuilderRandomAttr(ref UInt32[] baseValue)
    {
        if (m_randomAttrs != null)
        {
            // Adds the five random values to slots 0-4 of the array.
            for (int i = 0; i < 5; i++)
            {
                baseValue[i] = baseValue[i] + m_randomAttrs[i];
            }
        }
    }

    public void BuilderExtraAttr(ref UInt32[] baseValue,bool calcFighting)
    {
        ItemActiveAttr attr;
        for (SOURCE_TYPE i = SOURCE_TYPE.TYPE_STAR; i <= SOURCE_TYPE.TYPE_QUALITY_ATT_END; ++i)
        {
            if (m_ItemActiveAttr.TryGetValue(i, out attr))
            {
                // Star sources 1-3 count only up to the current star activation level; with level
                // 2, sources 1 and 2 are added and 3 is skipped, and level 0 skips all three.
                if((SOURCE_TYPE.TYPE_STAR <= i && SOURCE_TYPE.TYPE_STAR_END >= i) && ((m_currStarActiveLevel - 1 + 1) < (int)i))
                {
                    continue;
                }

                if (SOURCE_TYPE.TYPE_SOUL == i)
                {
                    // Soul attributes are skipped when inactive (m_soulType below 128) and
                    // whenever the array is built for fighting power.
                    if (m_soulType < 128 || calcFighting)
                    {//没有激活的不算战力
                        continue;
                    }
                }

                if (attr.calType == 0)
                    baseValue[attr.attrid] = baseValue[attr.attrid] + attr.attrvalue;
            }
        }

        // Gem values are added after the extra attributes, on the same attribute ids.
        for (int i = 0; i < 6; i++)
        {
            if (m_gemId[i] > 0)
            {
                ItemGem itemGem = null;
                if (ItemGem.mTemplateList.TryGetValue(m_gemId[i], out itemGem))
                {
                    baseValue[itemGem.attrid] += itemGem.attrivalue;
                }
            }
        }
    }

    public static void BuilderRandomAttr(ref StringBuilder sb, ref int[] random_attr)
    {
        // Writes a header, then one "attribute+value" line for each non-zero entry among the first
        // five, named by UnitDef.FIGHT_ATTRIBUTES.
        if (random_attr.Length < 1)
            return;

        sb.AppendLine(string.Format("[FFFF99]{0}:[-]", DataManager.GetCommomState(StateName.eRandAttr)));
        for (int i = 0, icount = 5; i < icount; ++i)
        {
            if (random_attr[i] == 0)
                continue;

            string msg = string.Format("{0}+{1}", UnitDef.FIGHT_ATTRIBUTES[i], random_attr[i]);
            sb.AppendLine(msg);
        }
    }

    /* 获得物品的其他几项描述信息 */
    public static void BuilderOther(ref StringBuilder sb, ItemPrototype pProto, bool needDes)
    {
        // 物品持续时间
        if (pProto.duration != 0)
        {
            // Each section is appended only when it has content: a non-zero duration, a
            // use-description id found in StringLang, and, when needDes is set, a non-empty
            // description.
            sb.AppendLine(string.Format("[FFFF99]{0}:[-]\n{1}", DataManager.GetCommomState(StateName.eDeadline), pProto.duration));
        }

        // 使用方法
        StringLang pUseLang;
        if (pProto.useDesc != 0 && StringLang.mTemplateList.TryGetValue(pProto.useDesc, out pUseLang))
        {
            sb.AppendLine(string.Format("[FFFF99]{0}:[-]{1}", DataManager.GetCommomState(StateName.eBuyCod), pUseLang.text[0]));
        }

        // 简单描述
        if (needDes)
        {
            string desc = DataManager.GetItemDescription(pProto.itemId);
            if (desc != string.Empty)
            {
                sb.AppendLine(string.Format("{0}", desc));
            }
        }
    }

    public static void BuilderItemHead(ref StringBuilder sb, ItemPrototype pProto, bool showName, uint fighting,uint strengthLevel, bool isEquiped)
    {
        if (showName)
        {
            // Converts the quality color to a six-digit hex tag by scaling each channel to 0-255;
            // e.g. r 1.0, g 0.5, b 0 gives FF7F00, since 127.5 truncates to 127.
            Color col = GetItemQualityTextColor(pProto);
            string hc = ((byte)(col.r * 255.0f)).ToString("X2") + ((byte)(col.g * 255.0f)).ToString("X2") + ((byte)(col.b * 255.0f)).ToString("X2");
            // Name line shows "+N" when strengthLevel is non-zero and an equipped marker when
            // isEquiped is set.
            sb.AppendLine(string.Format("[{0}]{1}{2}{3}[-]", hc, DataManager.GetItemName(pProto.itemId), 
                strengthLevel == 0 ? string.Empty : "+" + strengthLevel.ToString(), isEquiped ? string.Format("[00FF00]({0})[-]", DataManager.GetCommomState(StateName.eHasEquip)) : string.Empty));
        }
        
        sb.AppendLine(string.Format("[FFFF99]{0}:[-][FFFFFF]{1}[-]", DataManager.GetCommomState(StateName.eItemCat), GetItemType(pProto)));

        // Fighting and equipment level lines appear only for equipment that is not a stone, dye,
        // SC_QICAI or wing.
        if(pProto.type == (uint)ItemPrototype._CLASS.C_EQUIP && pProto.subType != (uint)ItemPrototype._SUB_CLASS.SC_STONE
            && pProto.subType != (uint)ItemPrototype._SUB_CLASS.SC_DYE && pProto.subType != (uint)ItemPrototype._SUB_CLASS.SC_QICAI && pProto.subType != (uint)ItemPrototype._SUB_CLASS.SC_WING)
        {
            sb.AppendLine(string.Format("[FFFF99]{0}:[-][FFFFFF]{1}[-]", DataManager.GetCommomState(StateName.eEquipFighting), fighting));
            sb.AppendLine(string.Format("[FFFF99]{0}:[-][FFFFFF]{1}[-]", DataManager.GetCommomState(StateName.eEquipLevel), pProto.level));
        }
    }

    public String GetItemNextQualityIconSprite(UISprite sprite)
    {
        string strNewIconSprite;
        // Picks the frame sprite for the quality one step above the current one, so quality n
        // shows the frame of n+1; white and gray targets and unknown values give an empty name.
        // The sprite must not be null, as its atlas is set unconditionally.
        switch (m_iQuality + 1)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_WHITE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GRAY:
                strNewIconSprite = string.Empty;
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GREEN:
                strNewIconSprite = "box_green";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_BLUE:
                strNewIconSprite = "box_blue";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                strNewIconSprite = "box_purple";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                strNewIconSprite = "box_orange";
                break;
            default:
                strNewIconSprite = string.Empty;
                break;
        }
        sprite.atlas = IconSet.Instance.GetUIIconAtlas();
        sprite.spriteName = strNewIconSprite;
        return strNewIconSprite;
    }
    
    //text color
    public static string GetItemHexQualityColor(uint quality)
    {
        return DataManager.GetItemHexQualityColor(quality);
    }

    //text color
    public string GetItemHexQualityColor()
    {
        return DataManager.GetItemHexQualityColor(m_iQuality);
    }

    //text color
    public Color GetItemQualityTextColor()
    {
        return DataManager.GetItemQualityTextColor(m_iQuality);
    }

    //text color
    public static Color GetItemQualityTextColor(ItemPrototype itemProto)
    {
        return DataManager.GetItemQualityTextColor(itemProto.quality);
    }
    //text color
    public static Color GetItemQualityTextColor(uint quality)
    {
        return DataManager.GetItemQualityTextColor(quality);
    }

    //获取洗练属性数量
    public int GetRandomAttriCount()
    {
        return 5;
    }

    /* 显示物品名称 */
    public void ShowUIName(UILabel label)
    {
        // Builds soul type, prefix and item name in that order, skipping empty parts; Korean
        // separates them with spaces, other languages join them directly. Color follows the
        // prototype quality, not m_iQuality.
        string strPrefixName = DataManager.GetEquipPrefixName(m_PrefixNameId);
        string strSoulType = DataManager.GetSoulTypeName(m_soulType);
        string strName = DataManager.GetItemName(m_pProto.itemId);
        label.text = string.Empty;
        if (DataManager.eLang == DataManager.ELang.eLangKO)
        {
            if (!string.IsNullOrEmpty(strSoulType))
            {
                label.text += string.Format("{0}{1}", strSoulType, " ");
            }
            if (!string.IsNullOrEmpty(strPrefixName))
            {
                label.text += string.Format("{0}{1}", strPrefixName, " ");
            }
            label.text += strName;
        }
        else
        {
            if (!string.IsNullOrEmpty(strSoulType))
            {
                label.text += strSoulType;
            }
            if (!string.IsNullOrEmpty(strPrefixName))
            {
                label.text += strPrefixName;
            }
            label.text += strName;
        }
        label.color = DataManager.GetItemQualityTextColor(m_pProto.quality);
    }
    #endregion

    #region
    public static UIGameItemData CreateGameItemData(uint protoid, uint num = 1)
    {
        // Builds a display entry from a prototype id alone, with no packet data; returns null when
        // the id has no prototype, otherwise the stack number defaults to 1.
        UIGameItemData newitem = new UIGameItemData();
        newitem.pItem = new Item();
        if (newitem.pItem.LoadFromItemProtoId(protoid))
        {
            newitem.number = num;
            return newitem;
        }
        return null;
    }

    public static UIGameItemData CreateGameItemDataMoney(CurrencyType type, uint num)
    {
        // Currency entries carry no Item, only the currency type and amount.
        UIGameItemData itemData = new UIGameItemData();
        itemData.currencyType = type;
        itemData.number = num;
        return itemData;
    }

    //根据品质返回补充品质系数
    public static UInt32 GetAddMakeCoefQuality(ItemPrototype.ITEM_QUALITY quality)
    {
        // Quality to coefficient table; the three orange grades share 22 and anything else, gray
        // included, gives 0.
        UInt32 nCoef = 0;
        switch (quality)
        {
            case ItemPrototype.ITEM_QUALITY.IQ_WHITE: nCoef = 3; break;
            case ItemPrototype.ITEM_QUALITY.IQ_GREEN: nCoef = 7; break;
            case ItemPrototype.ITEM_QUALITY.IQ_BLUE: nCoef = 11; break;
            case ItemPrototype.ITEM_QUALITY.IQ_PURPLE: nCoef = 16; break;
            case ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
            case ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
            case ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                nCoef = 22; break;
            default: break;
        }
        return nCoef;
    }

    public static UInt32 NeedItemExpStrength(UInt32 strengthLevel, UInt32 equiplevel)
    {
        // Rounded (1 + 0.1 × equip level) × (1 + 0.618 × steps), where steps grows by one every
        // three strengthen levels starting at level 1. E.g. equip level 10, strengthen 4: 2.0 ×
        // 1.618 + 0.5 = 3.736, truncated to 3. The subtraction is unsigned, so level 0 wraps to a
        // very large step count.
        return (uint)((1.0f + ((float)equiplevel) * 0.1f) * (1.0f + 0.618f * ((int)((strengthLevel - 1) / 3))) + 0.5f);
    }

    public static void CosumeStrength(UInt32 strengthLevel, out UInt32 money, out UInt32 itemid, out UInt32 itemnum)
    {
        ItemStrengthConfig itemStrengthConfig;
        // Looks up silver, material id and material count for the given strengthen level; all
        // three are 0 when the level has no config row.
        if (ItemStrengthConfig.mTemplateList.TryGetValue(strengthLevel, out itemStrengthConfig))
        {
            money = itemStrengthConfig.needSliver;
            itemid = itemStrengthConfig.needItemId;
            itemnum = itemStrengthConfig.needItemCount;
        }
        else
        {
            money = 0;
            itemid = 0;
            itemnum = 0;
        }                           
    }

    public static uint GetStarActiveNum(uint quality)
    {
        uint nums = 0;
        // Quality number to star count table; qualities outside 1-7 give 0.
        switch (quality)
        {
            case 1: nums = 9; break;
            case 2: nums = 8; break;
            case 3: nums = 7; break;
            case 4: nums = 6; break;
            case 5: nums = 4; break;
            case 6: nums = 5; break;
            case 7: nums = 5; break;
            default: break;
        }
        return nums;
    }

    public int GetActiveGemSlotByStar(int starLevel)
    {
        int slotId = 0;
        // Below purple quality no socket opens. Otherwise keeps the id of the last template whose
        // required star level is reached and stops at the first one that is not, so the templates
        // must enumerate in ascending needStarLv order.
        if (GetQuality() >= (uint)(ItemPrototype.ITEM_QUALITY.IQ_PURPLE))
        {
            foreach (var slotActive in ItemGemSlotActive.mTemplateList)
            {
                if (slotActive.Value.needStarLv <= starLevel)
                {
                    slotId = (int)slotActive.Value.id;
                }
                else
                    break;
            }
        }
        return slotId; 
    }

    public static int GetStarActiveRand(int starlevel)
    {
        // Chance tiers of three star levels each: up to 3 gives 100, 4-6 gives 60, 7-9 gives 30,
        // 10-12 gives 10, 13-15 gives 7, 16-18 gives 5, and anything higher 0. Zero and negative
        // levels fall in the first tier.
        if (starlevel <= 3)
        {
            return 100;
        }
        else if (starlevel <= 6)
        {
            return 60;
        }
        else if (starlevel <= 9)
        {
            return 30;
        }
        else if (starlevel <= 12)
        {
            return 10;
        }
        else if (starlevel <= 15)
        {
            return 7;
        }
        else if (starlevel <= 18)
        {
            return 5;
        }
        return 0;
    }

    public static ItemPrototype.PageClass GetPageClass(ItemPrototype._CLASS _class, ItemPrototype._SUB_CLASS _subclass)
    {
        // Equipment goes to the equipment page and the four material classes to the item page;
        // every other class goes to the other page, and the subclass is not consulted.
        if (_class == ItemPrototype._CLASS.C_EQUIP)
        {
            return ItemPrototype.PageClass.e_PageEquip;
        }
        else if (_class == ItemPrototype._CLASS.C_MATERIAL || _class == ItemPrototype._CLASS.C_CALLGEM || _class == ItemPrototype._CLASS.C_MAKEMATERIAL
            || _class == ItemPrototype._CLASS.C_SPECIALMAKEMATERIAL)
        {
            return ItemPrototype.PageClass.e_PageItem;
        }
        return ItemPrototype.PageClass.e_PageOther;
    }

    public static bool IsEquipStarActiveSlot(uint starSlot)
    {
        // True for every multiple of 3, including 0; e.g. 3 and 6 are true, 4 is false.
        if ((starSlot % 3) == 0)
            return true;
        return false;
    }

    public static uint GetEquipMakeAttWithQuality(uint quality)
    {
        uint nums = 0;
        // Quality number to attribute count table; values outside 1-7 give 0.
        switch (quality)
        {
            case 1: nums = 1; break;
            case 2: nums = 1; break;
            case 3: nums = 2; break;
            case 4: nums = 3; break;
            case 5: nums = 4; break;
            case 6: nums = 4; break;
            case 7: nums = 6; break;
            default: break;
        }
        return nums;
    }

    public UInt32 GetWingExLv()
    {
        // Equipment of part 13 reports 1000, everything else 0.
        if (GetEquip() != null && GetEquip().part == 13)
        {
            return 1000;
        }
        return 0x0;
    }
    #endregion
}
