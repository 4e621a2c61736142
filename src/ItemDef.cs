using ZalleVik;

public class ItemDef
{
    public static uint MAX_BUY_BACK_SLOT_SIZE = 12;

    public static uint MAX_EQUIPMENT_SLOT_SIZE = 20;

    public static uint DEF_BAG_SLOT_SIZE = 100;

    public static uint MAX_BAG_SLOT_SIZE = 300;

    public static uint DEF_BANK_SLOT_SIZE = 20;

    public static uint MAX_BANK_SLOT_SIZE = 60;

    public static uint DEF_EQUIP_SLOT_SIZE = 8;

    public static uint PAGE_SLOT_SIZE = 16;

    public static uint UPGRADE_SLOT_SIZE = 4;

    public static uint MAX_BAG_PAGE_NUM = 6;

    public static uint MAX_BANK_PAGE_NUM = 3;

    public static uint DOUBLE_CLICK_INTERVAL = 300;

    public static uint START_DRAG_INTERVAL = 400;

    public static uint TOTAL_PAGING_STEP = 10;

    public static uint ITEM_TIPS_DRAG_BUFFER = 120;

    public static uint MAX_STRENGHEN_EQUIP_LEVEL = 100;

    public static uint DRAG_DISPLAY_ONE_CYCLE = 400;

    public static uint ITEM_QUALITY_DROP_CONFIRM = 3; //ITEM_QUALITY_EPIC

    public static uint SIZE_ITEM_NAME_COLOR = 7;

    public const uint EQUIP_SLOT_START = (uint)ItemSolt.SlotEquipmentBegin;
    public const uint BAG_SLOT_START = (uint)ItemSolt.SubSlotBagBegin;
    public const uint BAG_SLOT_END = (uint)ItemSolt.SubSlotBagEnd;
    public const uint BANK_SLOT_START = (uint)ItemSolt.SubSlotBankBegin;
    public const uint BANK_SLOT_END = (uint)ItemSolt.SubSlotBankEnd;
    public const uint ALL_SLOT_SIZE = (uint)ItemSolt.SlotCount;
    public const uint INVALID_SLOT_ID = (uint)ItemSolt.SlotInvalid;
    // No item slot holds it, so no item counts as being in the gold bag.
    public const uint ITEMBAG_GOLD_SLOT = (uint)ItemSolt.SlotEnd;

    public const uint ES_NECKLACE = (uint)ItemSolt.SlotEquipmentNeckLace;
    public const uint ES_HAT = (uint)ItemSolt.SlotEquipmentHat;
    public const uint ES_WEAPON = (uint)ItemSolt.SlotEquipmentWeapon;
    public const uint ES_CLOTHES = (uint)ItemSolt.SlotEquipmentClothes;
    public const uint ES_RING = (uint)ItemSolt.SlotEquipmentRing;
    public const uint ES_SHOES = (uint)ItemSolt.SlotEquipmentShoes;
    public const uint ES_TALISMAN = (uint)ItemSolt.SlotTalisman;
    public const uint ES_SUPPLY = (uint)ItemSolt.SlotEquipmentSupply;
    public const uint ES_FAHSION = (uint)ItemSolt.SlotEquipmentFashion;
    public const uint ES_MOUNT = (uint)ItemSolt.SlotEquipmentMount;
    public const uint ES_TALENT = (uint)ItemSolt.SlotEquipmentTalent;
    public const uint ES_HAIR = (uint)ItemSolt.SlotEquipmentHair;
    public const uint ES_BODY = (uint)ItemSolt.SlotEquipmentBody;
    public const uint ES_WING = (uint)ItemSolt.SlotEquipmentWing;
    public const uint ES_FAHSION_WEAPON = (uint)ItemSolt.SlotEquipmentFashionWeapon;
    public const uint ES_BADGE1 = (uint)ItemSolt.SlotEquipmentBadge1;
    public const uint ES_BADGE2 = (uint)ItemSolt.SlotEquipmentBadge2;
    public const uint ES_BADGE3 = (uint)ItemSolt.SlotEquipmentBadge3;

    /// <summary>
    /// Indexed by item quality, with SIZE_ITEM_NAME_COLOR entries; it must stay in step with
    /// ColorArrayItemNameStr.
    /// </summary>
    public static double[] ColorArrayItemName = { 0xFFFFFF, 0xFFFFFF, 0x00FF00, 0x3399FF, 0x6633FF, 0xFF9900, 0xFFFF00 };

    public static string[] ColorArrayItemNameStr = { "FFFFFF", "FFFFFF", "00FF00", "3399FF", "6633FF", "FF9900", "FFFF00" };

    /// <summary>
    /// Display order of equipment parts. SlotBegin has the same value, 0, as SlotEquipmentNeckLace.
    /// </summary>
    public static ItemDef.ItemSolt[] itemPartsSort = new ItemDef.ItemSolt[]{
		ItemDef.ItemSolt.SlotEquipmentWeapon,
		ItemDef.ItemSolt.SlotEquipmentHat,
		ItemDef.ItemSolt.SlotEquipmentClothes,
		ItemDef.ItemSolt.SlotEquipmentShoes,
		ItemDef.ItemSolt.SlotBegin,
		ItemDef.ItemSolt.SlotEquipmentRing
	};
    public enum ItemSolt
    {
        /// <summary>
        /// Several names share one value (SlotInvalid and SubSlotInvalid, and SlotBegin,
        /// SlotEquipmentBegin and NeckLace), so switch statements can use only one of each.
        /// </summary>
        SubSlotInvalid = 611,
        SlotInvalid = SubSlotInvalid,

        SlotBegin = 0,
        SlotEquipmentBegin = 0,

		SlotEquipmentNeckLace = 0,
		SlotEquipmentHat = 1,
		SlotEquipmentWeapon = 2,
		SlotEquipmentClothes = 3,
		SlotEquipmentRing = 4,
		SlotEquipmentShoes = 5,

        /// <summary>
        /// Implicit values continue from 6 up to 17 for Badge3; adding a slot here must keep it
        /// below SlotEquipmentEnd, which is 20.
        /// </summary>
        SlotTalisman,
        SlotEquipmentSupply,
        SlotEquipmentFashion,
        SlotEquipmentMount,
        SlotEquipmentTalent,
        SlotEquipmentHair,
        SlotEquipmentBody,
        SlotEquipmentWing,
        SlotEquipmentFashionWeapon,
        SlotEquipmentBadge1,
        SlotEquipmentBadge2,
        SlotEquipmentBadge3,
        SlotEquipmentEnd = 20,

        /// <summary>
        /// The bag takes slots 20 to 320, matching MAX_EQUIPMENT_SLOT_SIZE of 20 and
        /// MAX_BAG_SLOT_SIZE of 300.
        /// </summary>
        SubSlotBagBegin = SlotEquipmentEnd,
        SubSlotBagEnd = 320,
        /// <summary>
        /// The bank starts at 321 and ends at 621, then SlotEnd is 622. SubSlotInvalid is 611,
        /// which falls inside the bank range.
        /// </summary>
        SubSlotBankBegin = SubSlotBagEnd+1,
        SubSlotBankEnd = 621,

        SlotEnd = 622,
        SlotCount = 622,
    };

	public class shopiteminfo : UIItemData
	{
		public int slot;
		public int itemid;
		public int leftnum;
		public int moneytype;
		public int price;

		/// <summary>
		/// Five values are read in wire order: slot, item id, count left, money type and price.
		/// </summary>
		public void PacketTo( NetPacket packet )
		{
			packet.Read( out slot );
			packet.Read( out itemid );
			packet.Read( out leftnum );
			packet.Read( out moneytype );
			packet.Read( out price );
		}
	};
    public enum ITEM_FLAG
    {
        ITEM_FLAG_NONE = 0x00000000,
        ITEM_FLAG_SOULBOUND = 0x00000001, // Item is Soulbound and cannot be traded
        ITEM_FLAG_CONJURED = 0x00000002, // Conjured Item (Mage Conjured Food/Water/Mana will be removed at log-out)
        ITEM_FLAG_LOOTABLE = 0x00000004, // You can loot items from a locked item container
        ITEM_FLAG_UNKNOWN_04 = 0x00000008, // 0x8
        ITEM_FLAG_UNKNOWN_05 = 0x00000010, // 0x10
        ITEM_FLAG_UNKNOWN_06 = 0x00000020, // 0x20
        ITEM_FLAG_UNKNOWN_07 = 0x00000040, // 0x40
        ITEM_FLAG_UNKNOWN_08 = 0x00000080, // 0x80
        ITEM_FLAG_UNKNOWN_09 = 0x00000100, // 0x100
        ITEM_FLAG_WRAP_GIFT = 0x00000200, // Item can be right click to open
        ITEM_FLAG_CREATE_ITEM = 0x00000400, // function works differently depending on spell category.
        // If it's a tradeskill spell, SPELL_EFFECT_CREATE_ITEM will create it.
        // Otherwise, SPELL_EFFECT_ADD_EXTRA_ITEM_TO_CORPSE will create it.
        ITEM_FLAG_QUEST = 0x00000800, // Item is Quest Item (Quest is active)
        ITEM_FLAG_REFUNDABLE = 0x00001000, // Item can be returned to vendor for its original cost (extended cost)
        ITEM_FLAG_SIGNABLE = 0x00002000,
        ITEM_FLAG_READABLE = 0x00004000,
        ITEM_FLAG_UNKNOWN_16 = 0x00008000, // 0x8000
        ITEM_FLAG_EVENT_REQ = 0x00010000, // Event need. Item cannot be used unless related event is activated.
        ITEM_FLAG_UNKNOWN_18 = 0x00020000, // 0x20000
        ITEM_FLAG_PROSPECTABLE = 0x00040000, // You can prospect the ore (search for gems)
        ITEM_FLAG_UNIQUE_EQUIP = 0x00080000, // You can only have one of this item equipped
        ITEM_FLAG_UNKNOWN_21 = 0x00100000,
        ITEM_FLAG_UNKNOWN_22 = 0x00200000, // Item cannot be create by a player
        ITEM_FLAG_THROWN = 0x00400000, // This item has a "use" effect, but cannot be used directly from the inventory
        ITEM_FLAG_SHAPESHIFT_OK = 0x00800000, // Item cannot be used in shapeshifting form if this flag is missing
        ITEM_FLAG_UNKNOWN_25 = 0x01000000, // You cannot reforge this item
        ITEM_FLAG_UNKNOWN_26 = 0x02000000, // 0x2000000
        ITEM_FLAG_UNKNOWN_27 = 0x04000000, // 0x4000000
        ITEM_FLAG_ACCOUNTBOUND = 0x08000000, // Item is bound to account
        // Effects spells ignore this flag (will learn even if item not have this flag)
        ITEM_FLAG_UNKNOWN_29 = 0x10000000, // 0x10000000
        ITEM_FLAG_MILLABLE = 0x20000000, // You can mill Inks out of this item (Inscription)
        ITEM_FLAG_UNKNOWN_31 = 0x40000000, // 0x40000000
    };
    public enum ITEM_SOURCE
    {
        IS_LOOT = 0,
        IS_VENDOR_CREATE = 1,
        IS_VENDOR_SELL = 2,
        IS_QUEST_CREATE = 3,
        IS_QUEST_COST = 4,
        IS_QUEST_REWARDS = 5,
        IS_SPELL_CREATE = 6,
        IS_SPELL_COST = 7,
        IS_STORAGE_UPGRADE = 8,
        IS_ITEM_USE = 9,
        IS_ITEM_DESTRY = 10,
        IS_EQUIP_STRENGHEN = 11,
        IS_CHEAT_CREATE = 12,
        IS_NEW_CHARACTER_DEFAULT = 13,
        IS_SPLITE = 14,
        IS_SYSTEM_GIVING = 15,
        IS_EXCHANGE = 16,
        IS_BUY_BIND = 17,
        IS_BUY_NO_BIND = 18,
        IS_CREATURE_DROP = 19,
        IS_PRODUCT_GEN = 20,
        IS_NPC_GIVING = 21,
        IS_NPC_BUY = 22,
        IS_ITEM_COMBINE = 23,
        IS_ITEM_UPGRADE = 24,
        IS_TALENT_EXCHANGE = 25,
        IS_BENEFIT = 26,
        IS_AUCTION = 27,
    };
    public enum ItemDailogType
    {
        ItemDrop = 0,
        BagUpgrade = 1,
        BankUpgrade = 2,
        ItemSell = 3,
        ItemEquipBind = 4,
        ItemAutoEquip = 5,
    }
    public enum ItemOpTarget
    {
        TargetInventory,
        TargetWarehouse,
        TargetEquip,
        TargetShop,
    };
    public enum ItemOpcode
    {
        ItemNoOp = 0,
        PressingItem,
        DragingItem, /// begin drag in inventory
        ClickedItem, /// clicked item with no movement
        MovePageNext,	/// move next page
        MovePageBefore, /// last page
        RotateDisplay,      /// display evolving 
    };
    public enum ITEM_LIMIT_FLAGS
    {
        ILFLAG_NONE = 0x00000000,
        ILFLAG_EQUIP_ONLY = 0x00000001, // item cannot be used by mounted character
    };
    public enum ItemTipsExtendType
    {
        ExtendLeft = -1,
        NoExtend = 0,
        ExtendRight = 1,
    };
    public enum ItemTipsType
    {
        BagTips = 0,
        ShopTips = 1,
        ShopOpenTips = 2,
        GeneralTips = 3,
    };

    private enum MEDICINE_EXCHANGE_ERROR//药品兑换失败的几种情况
    {
        ME_SUCSESS = 0,
        ME_MEDICINE_NOT_ENOUGH,     //药品数量不足
        ME_HERB_NOT_ENOUGH,         //药材不足
        ME_EXCHANGE_COUNT_NOT_ENOUGH, //兑换次数不够
        ME_FAILED                   //兑换失败
    }

    public enum MONEY_SOURCE
    {
        MS_EXCHANGE = 0, // 用道具兑换金钱
        MS_SPEC_ACTIVE = 1, // 特殊利益金钱
        MS_CHARACTER_CREATE = 2, // 创建角色赠送
        MS_MAIN_TASK = 3, // 主线任务
        MS_SELL = 4, // 出售道具
        MS_NORMAL_ACTIVE = 5, // 普通收益金钱
    };
    public enum QuestLogItemSlot
    {
        /// <summary>
        /// These values are starting offsets into one item list: require items 1 to 4, choice
        /// rewards 5 to 10, and fixed rewards 11 to 14.
        /// </summary>
        SlotSrcItem = 0, // only for Recesive QuestLog
        SlotRequireItemBegin = 1, // start of item require for all types quests
        SlotChoiceRewardItemBegin = 5, // start of choice rewards for all types quests
        SlotRewardItemBegin = 11, // start of no choice rewards for all types quests
        SlotQuestItemCount = 15, // max count of item slot in require/reward list
    };
    public enum SOCKET_GEM_COLOR
    {
        /// <summary>
        /// Bit flags, so these values can be combined with OR.
        /// </summary>
        GEM_META_SOCKET = (1 << 0),
        GEM_RED_SOCKET = (1 << 1),
        GEM_YELLOW_SOCKET = (1 << 2),
        GEM_BLUE_SOCKET = (1 << 3),
    }
    public enum SPECIAL_ITEM_TYPE
    {
        ITEM_TYPE_BOWAMMO = (1 << 0), // all bows
        ITEM_TYPE_GUNAMMO = (1 << 1), // all guns
        ITEM_TYPE_SOULSHARD = (1 << 2), /// all soul shard
        ITEM_TYPE_LEATHERWORK = (1 << 3), /// all leather work
        ITEM_TYPE_INSCRIPTION = (1 << 4), /// all inscription
        ITEM_TYPE_HERBALISM = (1 << 5), ///all herbalism materials 
        ITEM_TYPE_ENCHANTMENT = (1 << 6), /// all enchantment materials 
        ITEM_TYPE_ENGINEERING = (1 << 7), ///all engineering materials 
        ITEM_TYPE_KEYRING = (1 << 8), ///keyring
        ITEM_TYPE_GEMS = (1 << 9), ///all gemstones
        ITEM_TYPE_MINING = (1 << 10), /// all mining materials
        ITEM_TYPE_SBEQUIPMENT = (1 << 11),
        ITEM_TYPE_VANITYPETS = (1 << 12),
        ITEM_TYPE_CURRENCY = (1 << 13),
        ITEM_TYPE_QUEST_ITEMS = (1 << 14),
    }
    public enum StorageBagType
    {
        eStorageBagAll = 0,
        eStorageBagEquip = 1,
        eStorageBagGem = 2,
        eStorageBagOther = 3
    };
    public enum StorageType
    {
        /// <summary>
        /// Bit flags, so the bag and the bank can be combined in one mask.
        /// </summary>
        eStorageBag = 1 << 0,
        eStorageBank = 1 << 1
    };
    public enum EquipSlotType
    {
        EST_WING = (int)ItemSolt.SlotEquipmentWing,
    }
    public enum ITEM_EQUIP_SLOT
    {
        FASHION = (int)ItemSolt.SlotEquipmentFashion,
        WING = (int)ItemSolt.SlotEquipmentWing,
    }
    public enum PlayerBagPackType
    {
        AT_BE_BANKPACKAGE = (int)ItemSolt.SubSlotBankBegin,
    }
    // Item type numbers that BagForm, Item and GameTipItem test as literals: 11 equipment,
    // 14 drugs, 18 mounts, 25 scrolls, 27 item boxes.
    public enum Type
    {
        I_TYPE_EQUIP = 11,
        I_TYPE_CONSUME = 14,
        I_TYPE_MOUNT = 18,
        I_TYPE_LIFE_SKILL_SCROLL = 33,
        I_TYPE_ALCHEMY_SKILL_SCROLL,
    }
    public enum ITEM_TYPE
    {
        EQUIP = (int)Type.I_TYPE_EQUIP,
        SCROLL = 25,
        ITEM_BOX = 27,
        ENCHANT,
        INSTANCE_UPDATE,
        PET,
    }
    // Equipment subtypes: 7 is the drug slot item, 10 the wing.
    public enum EquipType
    {
        I_EQUIP_TYPE_WEAPON = 1,
        I_EQUIP_TYPE_SHOES = 6,
        I_EQUIP_TYPE_TALISMAN = 8,
        I_EQUIP_TYPE_WING = 10,
        I_EQUIP_TYPE_FASHIONWEAPON,
        I_EQUIP_TYPE_MOUNT,
    }
    public enum ITEM_SUBTYPE
    {
        WING = (int)EquipType.I_EQUIP_TYPE_WING,
        FASHION = 13,
        BADGE_ATT,
        BADGE_CRI,
        BADGE_FIRE,
        INSTANCE_UPDATE_EXRES,
        REST_RECOVERY,
        MOUNTS_CARD,
        // Pocket-studio items (type 30): a soul combines into an egg, an egg hatches a pet (PetHatchBagView).
        PET_VALUE_COALESCE_EGG = 100,
        PET_VALUE_COALESCE_PET = 99,
    }
    public enum ConsumeType
    {
        I_CONSUME_TYPE_HPMEDICINE = 1,
    }
    // Box type 1 hands out class-specific items, as DataManager reads it.
    public enum ITEM_BOX_TYPE
    {
        VARIABLE_OCCUPATION = 1,
    }
}
