/*
 * Routes item, equipment and shop packets between the client and the server for one hero. The
 * constructor captures the session's hero and calls InitHandler, which adds each Handle method to
 * the session's opcode-indexed delegate table; the Send methods build request packets and push
 * them through the same session. Handlers read each reply field by field in the order the server
 * writes it. They apply the result to the hero's ItemStorage, to Item objects or to the public
 * shop lists and limit dictionaries, then report through HintUILayer pop-ups, chat tips, sounds
 * and MPEventManager events. Shop-list replies fill the lists and purchase-limit tables, buy
 * replies adjust the limits, and UI code reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZalleVik;


/// <summary>
/// Plain class, not a MonoBehaviour. It keeps state between packets in its public fields, so one
/// instance per session carries the current shop contents, purchase limits, refresh timers and
/// equip-make results.
/// </summary>
public class ItemHandler
{
	/// <summary>
	/// Hero whose ItemStorage nearly every handler works on. It is taken from the session at
	/// construction and can be replaced through MyHero. Handlers dereference it without a null
	/// check, so it must be set before packets arrive.
	/// </summary>
	private Hero m_hero;
    /// <summary>
    /// Session that owns the _handles delegate table the handlers are registered on, and through
    /// which every Send method passes its packet.
    /// </summary>
    private GameSession m_GameSession;

    //装备总战力
    public int m_EquipFight = 0;
    //神秘商店下次刷新时间
    public uint m_GoodsMysteryTime = 0;
    //帮派商店下次刷新时间
    public ulong m_GoodsGangTime = 0;
    //VIP商店下次刷新时间
    public uint m_GoodsVIPTime = 0;

    //阅历值兑换商店id
    public uint BeliefShopId;
    //兑换次数
    public uint BeliefBuyTime;
    //阅历值兑换商店下次刷新时间
    public uint BeliefRemainTime;

    //刷新货物消耗是银币还是钻石
    public uint m_ShopRefreshType = 0u;
    //刷新消耗
    public uint m_ShopRefreshNeedNum = 0u;
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public uint m_randomCount;
    /// <summary>
    /// Slot set by HandleEquipMakeResp. It is read from the packet when the crafted equipment is
    /// kept, and forced to 0 when the reply carries returned money instead.
    /// </summary>
    public uint equipNeedToShowSlot;
    /// <summary>
    /// Item id of the last crafted equipment. HandleEquipMakeResp writes it before it looks up the
    /// prototype, so it is updated even when that lookup fails and the handler returns early.
    /// </summary>
    public uint equipMakeItemId;
    /// <summary>
    /// Value read alongside equipMakeItemId in the equip-make reply. It is stored as received and
    /// not used elsewhere in this class.
    /// </summary>
    public uint equipMakeDemonScore;
	/* 商店商品list, id 和 UIItemData 是重复的 */
	private Dictionary<uint, ZalleVik.UIItemData> m_ShopGoodslist = new Dictionary<uint, ZalleVik.UIItemData>();
	/* 神秘商店商品 */
	public List<uint> m_ShopGoodslistMystery = new List<uint>();
    /* 帮派商店商品 */
    public List<uint> m_ShopGoodsListGang = new List<uint>();
	/* VIP商店商品 */
	public List<uint> m_ShopGoodslistVIP = new List<uint>();
    /* 黑市商店商品 */
    public List<uint> m_ShoplistBlackMarket = new List<uint>();
    /* 普通商店商品 */
    public List<uint> m_ShoplistNormalMarket = new List<uint>();
    /* 绑定商店商品 */
    public List<uint> m_ShoplistBindMarket = new List<uint>();
    /* 银币兑换商店商品 */
    public List<uint> m_ShoplistSilverMarket = new List<uint>();
    /* 魔域商店商品 */
    public List<uint> m_ShoplistDemonMarket = new List<uint>();
    /* 导师商店 */
    public List<uint> m_ShoplistMasterMarket = new List<uint>();
    /* 竞技场商店 */
    public List<uint> m_ShoplistPvpMarket = new List<uint>();

    /* 神秘商店限购 */
    public Dictionary<uint, uint> m_ShopMysteryLimitDic = new Dictionary<uint, uint>();
    /* 帮派商店限购 */
    public Dictionary<uint, uint> m_ShopGangLimitDic = new Dictionary<uint, uint>();
    /* VIP商店限购 */
    public Dictionary<uint, uint> m_ShopVipLimitDic = new Dictionary<uint, uint>();
    /* 黑市商店限购 */
    public Dictionary<uint, uint> m_ShopBlackMarketLimitDic = new Dictionary<uint, uint>();
    /* 普通商店限购 */
    public Dictionary<uint, uint> m_ShopNormalLimitDic = new Dictionary<uint, uint>();
    /* 绑定商店限购 */
    public Dictionary<uint, uint> m_ShopBindLimitDic = new Dictionary<uint, uint>();

	/* 商人商品 */
	public List<ZalleVik.UIItemData> m_list_merchantgoods = new List<ZalleVik.UIItemData>();
	/* 商城商品钻石价格表 */
	public Dictionary<uint,ShopItemDiamond> _shopItemDiamonds = new Dictionary<uint, ShopItemDiamond>();
	/* 商城商品钻石购买限制数量表 */
	public Dictionary<uint, uint> _shopDiamondLimit = new Dictionary<uint, uint>();

	/* 拾取物品 */
	public List<PickupItem> m_pickupItem=new List<PickupItem>();

	/// <summary>
	/// One row of the diamond-priced vendor list, keyed by itemid in _shopItemDiamonds.
	/// HandleVenderGetShopItemDiamondList fills its five fields in declaration order.
	/// HandleShopDiamondUpdateSellItem later overwrites every field except itemid, in the same
	/// order.
	/// </summary>
	public class ShopItemDiamond
	{
		public uint itemid;
		/// <summary>
		/// Signed, unlike the other counts, so the packet read consumes an int here. Changing the
		/// type would shift every following field in the stream.
		/// </summary>
		public int itemNum;
		public uint price;
		/// <summary>
		/// Read as a signed int, so the server can send negative percentages. The value is stored
		/// as received and is not converted here.
		/// </summary>
		public int fluctPercent;
		public uint limitNum;
	}

    /// <summary>
    /// Entry of m_pickupItem, built by HandlePickItemNote from an item id and count pair. It
    /// derives from UIItemData so it can sit in the same lists the UI shows.
    /// </summary>
    public class PickupItem : ZalleVik.UIItemData
    {
        public uint itemid;
        public uint count;

        /// <summary>
        /// Starts both fields at zero. HandlePickItemNote then fills them straight from the packet.
        /// </summary>
        public PickupItem()
        {
            itemid = 0;
            count = 0;
        }
    }

    /// <summary>
    /// The hero comes from gameSession.MyHero at this moment, so the session must already hold its
    /// hero. A null hero here makes later handlers throw NullReferenceException on the first MyHero
    /// access.
    /// </summary>
    public ItemHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;

        // Registration happens inside the constructor. Because InitHandler uses +=, constructing a
        // second ItemHandler for the same session adds a second subscriber to every opcode, and
        // each packet is then handled twice.
        InitHandler();
    }

    /// <summary>
    /// Exposes m_hero. The setter lets callers swap the hero without re-registering handlers,
    /// because the handlers always read through this property.
    /// </summary>
    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }
    /// <summary>
    /// Resolves a slot to an Item. It returns null when the hero has no storage yet; otherwise it
    /// passes on whatever ItemStorage.GetItem returns, which the callers also null-check.
    /// </summary>
    private Item GetItem(uint iSlot)
    {
        ItemStorage iStg = MyHero.GetItemStorage();

        if (iStg == null)
        {
            return null;
        }

        return iStg.GetItem(iSlot);
    }
    /// <summary>
    /// Adds each handler to the multicast delegate stored at the opcode's integer index. Using +=
    /// instead of = means any existing subscribers stay attached, so calling this twice makes every
    /// packet run its handler twice.
    /// </summary>
    public void InitHandler()
    {
        // Slot moves, item field updates, bag arrangement and storage upgrades. These handlers
        // modify the hero's ItemStorage directly.
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_CHANGE_SLOT] += HandleItemChangeSlot;
        m_GameSession._handles[(int)Opcodes.SMSG_SWAP_ITEM_SLOT] += HandleItemSwapSlot;
        m_GameSession._handles[(int)Opcodes.SMSG_RESP_EQUIP_APPEARANCE] += HandleEquipAppearance;
        m_GameSession._handles[(int)Opcodes.SMSG_QUERY_ITEM_PROTO_RESP] += HandleQueryItemProtoRespon;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_RESP] += HandleItemRespon;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_UPDATE_COUNT_RESP] += HandleItemUpdateCount;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_UPDATE_BIND_RESP] += HandleItemUpdateBind;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_UPDATE_EXPIRED_TIME_RESP] += HandleItemUpdateExpireTime;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_UPDATE_SYSTEM_TIME_RESP] += HandleItemUpdateSysTimeResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_ERROR] += HandleItemError;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMSTORAGE_BANK_RESP] += HandleItemStorageBank;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMSTORAGE_BANKSTATE] += HandleItemStorageBankOpenClose;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMS_ARRANGE] += HandleItemsArrange;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMSTORAGE_UPGRADE] += HandleItemStorageUpgradeResp;

        // Equipment enhancement replies: strengthening, stars, star washing, upgrades, quality and
        // inheritance. Most of them end by popping a message and raising an MPEventManager event
        // for the open forms.
        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_STRENGTHEN] += HandleEquipStrengthenResp;
        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_STAR] += HandleEquipStarResp;//装备升星

        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_STAR_WASH] += HandleEquipWashResp;

        m_GameSession._handles[(int)Opcodes.SMSG_EQUIPLEVELSTAR_ACTIVE] += HandleEquipLevelStarActiveResp;
        m_GameSession._handles[(int)Opcodes.SMSG_EQUIPLEVELSTAR_ACTIVEWASH] += HandleEquipLevelStarActiveWashResp;

        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_STRENGTHEN_GETCD] += HandleEquipStrenghenGetCDResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_STRENGTHEN_CLEARCD] += HandleItemStrengthenClearCD;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_EQUIP_UPGRADE_RESP] += HandleItemEquipUpgradeRsp;//武魂
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_EQUIP_UPGRADEQUALITY_RESP] += HandleItemEquipUpgradeQualityRsp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_EQUIP_WASH_RESP] += HandleItemEquipWashResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_EQUIP_WASHCONFIRM_RESP] += HandleItemEquipWashConfirmResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_EQUIP_EQUIPINHERIT_RESP] += HandleItemEquipEquipInheritResp;
        m_GameSession._handles[(int)Opcodes.SMSG_FIGHTING_RESP] += HandleFightingResp;
        m_GameSession._handles[(int)Opcodes.SMSG_VENDER_UPDATE_ITEMLIST] += HandleShopDiamondUpdateSellItem;

        // Pickup, merchandise, buying, selling and shop-list replies. The shop-list handlers fill
        // the public lists and limit dictionaries declared above.
        m_GameSession._handles[(int)Opcodes.SMSG_PLAYER_GET_ITEM] += HandlePlayerGetItem;
        m_GameSession._handles[(int)Opcodes.SMSG_PICK_UP_ITEM] += HandlePickUpItem;
        m_GameSession._handles[(int)Opcodes.SMSG_SHOW_MERCHANIDSES] += HandleShowMerchandises;
        m_GameSession._handles[(int)Opcodes.SMSG_BUY_RESP] += HandleBuyRespon;
        m_GameSession._handles[(int)Opcodes.SMSG_BUYWITHBINDMONEY_RESP] += HandleBuyDifferentCurrencyRespon;
        m_GameSession._handles[(int)Opcodes.SMSG_SELL_RESP] += HandleSellRespon;
		m_GameSession._handles[(int)Opcodes.SMSG_GET_SHOPITEM_LIST] += HandleShopGetListRes;

        m_GameSession._handles[(int)Opcodes.SMSG_GET_SHOPITEM_LISTBYTYPE] += HandleShopGetListByTypeRes;
        m_GameSession._handles[(int)Opcodes.SMSG_SHOP_EXPCHANGE_REFRESH] += HandleShopExpChangeRefresh;
        m_GameSession._handles[(int)Opcodes.SMSG_SHOP_REFRESH_TIMEOUT] += HandleShopRefreshTimeout;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_UPDATE] += HandleItemUpdate;

        // Gem synthesis, mounting and removal replies, then dyeing and item-info replies.
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMGEMSYNTHESIS_RESP] += HandleItemGemSynthesisResp;

        m_GameSession._handles[(int)Opcodes.SMSG_ITEMGEMMOUNT_RESP] += HandleitemGemMountResp;

        m_GameSession._handles[(int)Opcodes.SMSG_ITEMGEMTAKEDOWN_RESP] += handleItemGemTakedown;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMSTAIN_RESP] += HandleItemStainResp;

        m_GameSession._handles[(int)Opcodes.SMSG_ITEMINFO_RESP] += HandleGetItemInfoResp;

        m_GameSession._handles[(int)Opcodes.SMSG_ITEMEQUIPSYNTHETIC_RESP] += HandleItemEquipSyntheticResp;
        // Vendor replies. The first opcode fills m_list_merchantgoods, and the diamond opcodes
        // maintain _shopItemDiamonds and _shopDiamondLimit.
        m_GameSession._handles[(int)Opcodes.SMSG_VENDERGETITEMLIST] += HandleVenderGetShopItemList;
        m_GameSession._handles[(int)Opcodes.SMSG_VENDER_GET_ITEM_LIST] += HandleVenderGetShopItemDiamondList;
		m_GameSession._handles[(int)Opcodes.SMSG_VENDER_SELL_ITEM] += HandleShopDiamondSellResp;
		m_GameSession._handles[(int)Opcodes.SMSG_VENDER_BUY_ITEM] += HandleShopDiamondBuyResp;
        m_GameSession._handles[(int)Opcodes.SMSG_VENDERSHOPBUYITEM] += HandleVenderShopBuyItem;
        m_GameSession._handles[(int)Opcodes.SMSG_PICKITEMNOTE] += HandlePickItemNote;
        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_MAKE] += HandleEquipMakeResp;
        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_QUALITY_ATT_WASH] += HandleEquipQualityAttWashResp;
        m_GameSession._handles[(int)Opcodes.SMSG_SOUL_UNLOCK] += HandleSoulUnlockResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEM_EXCHANGE] += HandleItemExchangeResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ADD_WING_FEATHER] += HandleAddWingFeatherResp;
        m_GameSession._handles[(int)Opcodes.SMSG_ITEMSPLIT_RESP] += HandleItemSplitResp;
        m_GameSession._handles[(int)Opcodes.SMSG_MONEYEXCHANGE] += HandleMoneyExchangeResp;
        m_GameSession._handles[(int)Opcodes.SMSG_USE_ITEMBOX] += HandleUseItembox;
        m_GameSession._handles[(int)Opcodes.SMSG_PET_EXCHANGE] += HandlePetExchangeResp;
        m_GameSession._handles[(int)Opcodes.SMSG_EQUIP_GEM_ACTIVE_SLOT] += HandleEquipGemActiveSlot;

        m_GameSession._handles[(int)Opcodes.SMSG_UNLOCK_REWARD_RESP] += HandleUnlockRewardResp;
        m_GameSession._handles[(int)Opcodes.SMSG_SOUL_WASH] += HandleSoulWashResp;
        m_GameSession._handles[(int)Opcodes.SMSG_PETEGG_COMPOUND_RESP] += HandlePetEggCompoundResp;

    }

    /// <summary>
    /// Packet order is guid, source slot, destination slot. The item is found by guid. The swap
    /// runs only if that item still sits at the source slot, so a move that is stale because the
    /// item has already moved is ignored.
    /// </summary>
    public void HandleItemChangeSlot(NetPacket recvPacket)
    {
        ulong objGUID;
        recvPacket.Read(out objGUID);

        uint nSrcSlot;
        recvPacket.Read(out nSrcSlot);

        uint nDstSlot;
        recvPacket.Read(out nDstSlot);

        ItemStorage iStg = MyHero.GetItemStorage();

        Item kItem = iStg.GetItemByGuid(objGUID);

        // For example, a packet naming slot 5 for an item the storage now holds at slot 7 fails
        // this check, and nothing is swapped.
        if (kItem == null || kItem.GetSlot() != nSrcSlot)
        {
            return;
        }

        iStg.SwapItem(kItem.GetSlot(), nDstSlot);
    }

    /// <summary>
    /// Packet order is guid, source slot, second guid, destination slot. Only the first guid is
    /// checked against the item at the source slot; the second guid is read only to keep the stream
    /// aligned.
    /// </summary>
    public void HandleItemSwapSlot(NetPacket recvPacket)
    {
        ulong objGUID;
        recvPacket.Read(out objGUID);

        ulong objGUID2;
        uint nSrcSlot;
        recvPacket.Read(out nSrcSlot);
        recvPacket.Read(out objGUID2);

        uint nDstSlot;
        recvPacket.Read(out nDstSlot);

        ItemStorage iStg = MyHero.GetItemStorage();

        if (iStg == null)
        {
            return;
        }

        Item kItem = iStg.GetItem(nSrcSlot);

        if (kItem == null || kItem.GetGuid() != objGUID)
        {
            return;
        }

        iStg.SwapItem(nSrcSlot, nDstSlot);
    }

    /// <summary>
    /// Reads the target guid and then hands the rest of the packet to the hero's character-stats
    /// loader. The guid is not compared with the hero's own, so the body is always applied to this
    /// hero.
    /// </summary>
    public void HandleEquipAppearance(NetPacket recvPacket)
    {
        ulong destGuid;
        recvPacket.Read(out destGuid);

        //从'SMSG_CHARACTER_STATS'开始之后就是character stats消息的body部分
        MyHero.LoadFromCharacterStatsPacket(recvPacket);
    }

    /// <summary>
    /// The first int is the hero's overall fighting value, passed to SetFighting. The second is
    /// read straight into m_EquipFight, so the total equipment fighting value is replaced by every
    /// reply.
    /// </summary>
    public void HandleFightingResp(NetPacket recvPacket)
    {
        int HeroFight;
        recvPacket.Read(out HeroFight);

        recvPacket.Read(out m_EquipFight);

        MyHero.SetFighting(HeroFight);
    }

    public void HandleQueryItemProtoRespon(NetPacket recvPacket)
    {
    }

    /// <summary>
    /// All three fields are read before the switch, whatever the code, so every variant of this
    /// reply carries error, item id and box. Unlisted codes pop nothing. ITEMSTORAGE_SWAP is raised
    /// after the switch in every case.
    /// </summary>
    public void HandleItemRespon(NetPacket recvPacket)
    {
        uint Error = 0;
        uint Itemid = 0;
        uint box = 0;

        recvPacket.Read(out Error);
        recvPacket.Read(out Itemid);
        recvPacket.Read(out box);

        switch (Error)
        {
            case 521:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000484));
                break;

            case 501:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000485));
                // Code 501 is the only case here that also echoes its text into the chat window as
                // a tip message.
                m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                    string.Empty,
                    MyHero.Guid,
                    DataManager.GetStringLangById(400000485),
                    0,
                    0,
                    null,
                    0);
                break;

            case 512:

                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000486));
                break;

            // Code 500 plays a sound only when Itemid is 11, and box picks the clip. For example,
            // box 3 plays the WuQi clip, box 4 (like 2 and 6) plays FangJu, and box 5 falls
            // through to ShiPin.
            case 500:
                if (Itemid == 11)
                {
                    if (box == 3)
                    {
                        AudioController.Play("2002_Item_0002_WuQi");
                    }
                    else if (box == 2 || box == 4 || box == 6)
                    {
                        AudioController.Play("2003_Item_0003_FangJu");
                    }
                    else
                    {
                        AudioController.Play("2004_Item_0004_ShiPin");
                    }
                }
                break;

            case 571:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000487));
                break;

            case 582:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000795));
                break;
            case 585:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40012));
                break;
            case 502:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
                break;
            case 601:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000306));
                break;
            default:
                break;
        }

        // Raised for every code, including those with no message, so bag views refresh after each
        // item reply.
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_SWAP);
    }

    /// <summary>
    /// Packet order is slot, guid, new stack count. Unlike the bind and expire handlers, the guid
    /// is not compared with the item at the slot. The count is applied to whatever item sits there,
    /// and both events are raised only when an item exists.
    /// </summary>
    public void HandleItemUpdateCount(NetPacket recvPacket)
    {
        uint iSlot;
        ulong itemGuid;
        recvPacket.Read(out iSlot);
        recvPacket.Read(out itemGuid);

        uint nCount;
        recvPacket.Read(out nCount);

        Item iTem = GetItem(iSlot);

        if (iTem == null)
        {
            return;
        }

        iTem.SetOverlap(nCount);
        // Two events go out: ITEM_CHANGE_COUNT carries the guid, and ITEM_ADD carries the slot, so
        // listeners keyed either way are notified.
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_CHANGE_COUNT, itemGuid);
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_ADD, iSlot);
    }

    /// <summary>
    /// Packet order is slot, guid, bind type. The bind type is applied only when the item at that
    /// slot still has the same guid.
    /// </summary>
    public void HandleItemUpdateBind(NetPacket recvPacket)
    {
        uint iSlot;
        ulong itemGuid;
        recvPacket.Read(out iSlot);
        recvPacket.Read(out itemGuid);

        uint nBindType;
        recvPacket.Read(out nBindType);

        Item iTem = GetItem(iSlot);

        if (iTem == null || iTem.GetGuid() != itemGuid)
        {
            return;
        }

        iTem.SetBindType(nBindType);
    }

    /// <summary>
    /// Field order here is guid first, then slot, which is the reverse of the count and bind
    /// replies. The reads must stay in this order for the expire time to line up.
    /// </summary>
    public void HandleItemUpdateExpireTime(NetPacket recvPacket)
    {
        uint iSlot;
        uint expireTime;

        ulong itemGuid;
        recvPacket.Read(out itemGuid);
        recvPacket.Read(out iSlot);
        recvPacket.Read(out expireTime);

        Item iTem = GetItem(iSlot);

        if (iTem == null || iTem.GetGuid() != itemGuid)
        {
            return;
        }

        iTem.SetExpireTime(expireTime);
    }

    /// <summary>
    /// Moves the storage clock only forward. With a stored time of 1000, a packet carrying 900 or
    /// 1000 changes nothing, while 1001 replaces it.
    /// </summary>
    public void HandleItemUpdateSysTimeResp(NetPacket recvPacket)
    {
        uint nSysTime;
        recvPacket.Read(out nSysTime);

        ItemStorage iStg = MyHero.GetItemStorage();

        if (iStg != null && nSysTime > iStg.GetSysTime())
        {
            iStg.SetSysTime(nSysTime);
        }
    }

    /// <summary>
    /// Only command 502 carries a second field. Other commands return before reading it. For 502, a
    /// count of 0 pops a message, 1 or 2 opens the full-bag form, and any other value does nothing.
    /// </summary>
    public void HandleItemError(NetPacket recvPacket)
    {
        uint nCmd;
        recvPacket.Read(out nCmd);

        if (nCmd != 502)
        {
            return;
        }

        uint nCount = 0;
        recvPacket.Read(out nCount);

        switch (nCount)
        {
            case 0:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
                break;
            case 1:
            case 2:
                ZalleVik.Form.GotoFullBag();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The whole body is bank data parsed by ItemStorage.LoadFromBankPacket. This handler reads
    /// nothing itself.
    /// </summary>
    public void HandleItemStorageBank(NetPacket recvPacket)
    {
        ItemStorage iStg = MyHero.GetItemStorage();
        iStg.LoadFromBankPacket(recvPacket);
    }

    public void HandleItemStorageBankOpenClose(NetPacket recvPacket)
    {
    }

    /// <summary>
    /// After a server-side sort, the entire storage is reloaded from create-packet data instead of
    /// being patched slot by slot. A null storage leaves the packet unread.
    /// </summary>
    public void HandleItemsArrange(NetPacket recvPacket)
    {
        ItemStorage iStg = MyHero.GetItemStorage();
        if (iStg == null)
        {
            return;
        }
        iStg.LoadFromCreatePacket(recvPacket);
    }

    /// <summary>
    /// Passes the prototype id and count to ItemStorage.GotNewItem. Placing the item into a slot is
    /// left to that method.
    /// </summary>
    public  void HandlePlayerGetItem(NetPacket recvPacket)
    {
        uint itemProtoID;
        recvPacket.Read(out itemProtoID);

        uint n;
        recvPacket.Read(out n);

        ItemStorage itemst = MyHero.GetItemStorage();
        if (itemst == null)
        {
            return;
        }
        itemst.GotNewItem(itemProtoID, n);
    }

    /// <summary>
    /// Header is count, currency, merchant guid. Each entry is then a price followed by full item
    /// create data, and each parsed Item is stamped with the shared currency and its own price. An
    /// entry's price must be read before LoadFromCreatePacket to keep the stream aligned.
    /// </summary>
    public void HandleShowMerchandises(NetPacket recvPacket)
    {
        uint ItemCount = 0;

        recvPacket.Read(out ItemCount);

        uint buyCurrency;
        recvPacket.Read(out buyCurrency);
        ulong objTcGUId;
        recvPacket.Read(out objTcGUId);

        List<Item> items = new List<Item>();

        items.Clear();
        for (uint j = 0; j < ItemCount; j++)
        {
           uint price;
           recvPacket.Read(out price);
           Item item = new Item();
           item.LoadFromCreatePacket(recvPacket);
           item.SetBuyCurrency(buyCurrency);
           item.SetBuyPrice(price);
           items.Add(item);
           
        }
    }

    /// <summary>
    /// Error, currency and amount are always read before branching. Only 518 uses the currency,
    /// formatting its display name into the message. Codes 555 and 502 show the same text, and
    /// unlisted codes show nothing.
    /// </summary>
    public void HandleBuyDifferentCurrencyRespon(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);

        uint currency;
        recvPacket.Read(out currency);

        uint num;
        recvPacket.Read(out num);
        if (Error == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000488));
        }
        else if (Error == 554)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000489));
        }
        else if (Error == 518)
        {
            string currenttype = DataManager.GetCurrencyTypeName((CurrencyType)currency);
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(40000076), currenttype));
        }
        else if (Error == 555)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000490));
        }
        else if (Error == 557)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000491));
        }
        else if (Error == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000490));
        }
    }
    /// <summary>
    /// The layout after the error code depends on it. 500 carries item id, count, shop id, money
    /// type and a limit block; 518 carries a currency. The other listed codes carry nothing more
    /// and only pop their text.
    /// </summary>
    public void HandleBuyRespon(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);
        if (Error == 500)
        {
            // buyindex is declared here but is only filled inside the limit block below.
            uint itemid, buyindex;
            recvPacket.Read(out itemid);
            uint buynum;
            recvPacket.Read(out buynum);

            uint shopid;
            uint moneytype;
            recvPacket.Read(out shopid);
            recvPacket.Read(out moneytype);
            // The reward pop-up appears only for a real item. For example, itemid 3001 with buynum
            // 2 shows one entry, while itemid 0 or buynum 0 skips the pop-up but still closes the
            // buy form and reloads storage.
            if (itemid != 0 && buynum > 0)
            {
                List<ZalleVik.UIItemData> items = new List<ZalleVik.UIItemData>();
                UIGameItemData item = Item.CreateGameItemData(itemid, buynum);
                if (item != null)
                {
                    items.Add(item);
                }
                HintUILayer.Instance.PopMsgBox(items);
            }

            ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_BUY);
            AudioController.Play("ui_39");
            MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_LOAD);
            //处理限购数据
            bool limit;
            // The limit flag comes after shop id and money type. Those two must therefore be read
            // even though they are unused, or the flag would be taken from the wrong bytes.
            recvPacket.Read(out limit);
            if (limit)
            {
                uint type;
                recvPacket.Read(out type);
                recvPacket.Read(out buyindex);
                recvPacket.Read(out buynum);
                // buynum is reused here. From this point it holds the new remaining-limit count
                // for the purchased index, not the quantity just bought.
                switch ((ShopItem.ShopType)type)
                {
                    case ShopItem.ShopType.e_shop_gang:
                        // Limits are written through GameSession.Instance.m_ItemHandler rather
                        // than this instance. The indexer adds the index if absent or replaces it
                        // if present.
                        GameSession.Instance.m_ItemHandler.m_ShopGangLimitDic[buyindex] = buynum;
                        break;
                    case ShopItem.ShopType.e_shop_mystery:
                        GameSession.Instance.m_ItemHandler.m_ShopMysteryLimitDic[buyindex] = buynum;
                        break;
                    case ShopItem.ShopType.e_shop_vip:
                        GameSession.Instance.m_ItemHandler.m_ShopVipLimitDic[buyindex] = buynum;
                        break;
                    case ShopItem.ShopType.e_shop_exp_change:
                        // The exp-exchange shop keeps a single counter rather than a dictionary,
                        // so buyindex is ignored and only the count is stored.
                        BeliefBuyTime = buynum;
                        break;
                    case ShopItem.ShopType.e_shop_normal:
                        GameSession.Instance.m_ItemHandler.m_ShopNormalLimitDic[buyindex] = buynum;
                        break;
                    case ShopItem.ShopType.e_shop_bind:
                        GameSession.Instance.m_ItemHandler.m_ShopBindLimitDic[buyindex] = buynum;
                        break;
                    default:
                        break;
                }
                // SHOP_UPDATE_LIMIT follows limit changes, and SHOP_UPDATE_NOTLIMIT is sent
                // instead when the purchase carried no limit block.
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATE_LIMIT);
            }
            else
            {
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATE_NOTLIMIT);
            }
        }
        else if (Error == 554)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000489));
        }
        else if (Error == 518)
        {
            // Only code 518 carries a currency after the error. It is formatted into the message
            // the same way as in HandleBuyDifferentCurrencyRespon.
            uint currency;
            recvPacket.Read(out currency);

            string currencyName = DataManager.GetCurrencyTypeName((CurrencyType)currency);
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(40000076), currencyName));
        }
        else if (Error == 555)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000490));
        }
        else if (Error == 557)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000491));
        }
        else if (Error == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000490));
        }
        else if (Error == 1413)
        {
            //兑换商店数量不足 不能购买
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000437));
        }
        else if (Error == 1412)
        {
            //兑换商店数量不足限购 不能购买
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000492));
        }
        else if (Error == 595)
        {
            //购买权限不够
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000313));
        }
    }
    //出售返回
    public void HandleSellRespon(NetPacket recvPacket)
    {
        // Only the error code is read. 515 and 517 share one message and 505 has another. The
        // sound, the ITEM_SELL event and the closing of the bag's sell view happen for every code,
        // including unlisted ones.
        uint Error;
        recvPacket.Read(out Error);
        switch (Error)
        {
            case 515:
            case 517:
                string success = DataManager.GetStringLangById(400000493);
                HintUILayer.Instance.PopMsgBox(success);
                break;
            case 505:
                success = DataManager.GetStringLangById(400000494);
                HintUILayer.Instance.PopMsgBox(success);
                break;
        }

        AudioController.Play("ui_49");

        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_SELL);

        // The sell sub-view is closed only when the bag form exists and is open, so a reply
        // arriving after the bag closes does nothing to the UI.
        if (BagForm.Instance != null && !BagForm.Instance.IsClosed())
        {
            BagForm.Instance.OnClickCloseSellView();
        }
    }
    //请求拾取
    public void SendPickUpItem(ulong objGUID)
    {
        // Body is only the guid of the dropped object. InitMemory reserves an initial 256-byte
        // buffer before writing, as most requests here do.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_PICK_UP_ITEM);
        p.InitMemory(256);

        p.Write(objGUID);

        m_GameSession.SendPacket(p);
    }

	/**
	 * @brief 拾取物品成功处理
	 */
    private void HandlePickUpItem(NetPacket packet)
    {
		// Finds the drop's controller by guid and starts its effect. If the object has already
		// gone, nothing happens and no error is shown.
		ulong objGUID = 0;
		packet.Read(out objGUID);
		DropAgentController dropAgentCtl = AppGame.Instance.GetGameObjectComponent<DropAgentController>(objGUID);
		if( dropAgentCtl != null)
		{
			dropAgentCtl.BeginPlayerEffect();
		}
    }
	// 获取商店商品
    public void HandleShopGetListRes(NetPacket recvPacket)
    {
		// Replaces the whole general shop list. Each ShopItem parses itself from the stream and is
		// stored by its id, so a repeated id keeps the last entry. SHOP_UPDATA is raised once,
		// after all entries are read.
		uint cnt = 0;
		recvPacket.Read(out cnt);
		m_ShopGoodslist.Clear();
		for(int i=0; i<(int)cnt; i++)
		{
			ShopItem siTem = new ShopItem();
			siTem.PacketTo(recvPacket);
			m_ShopGoodslist[siTem.id]=siTem;
		}
		MPEventManager.Instance.AddNewEvent (MPETypes.SHOP_UPDATA);
	}
    /// <summary>
    /// Header is shop type then entry count. Each case reads its own trailer: a refresh time,
    /// refresh cost and limit pairs, depending on the shop. An unlisted type reads nothing further.
    /// SHOP_GET_INFO and SHOP_UPDATA are raised after every type, so some shops raise SHOP_UPDATA
    /// twice.
    /// </summary>
    public void HandleShopGetListByTypeRes(NetPacket recvPacket)
    {
        uint itemCount;
        uint shopType;
        recvPacket.Read(out shopType);
        recvPacket.Read(out itemCount);
        switch ((ShopItem.ShopType)shopType)
        {
            // The black, silver, master and arena shops carry only item ids, with no refresh time
            // and no limit block.
            case ShopItem.ShopType.e_shop_black:
                m_ShoplistBlackMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistBlackMarket.Add(ID);
                }
                break;
            case ShopItem.ShopType.e_shop_demon:
                m_ShoplistDemonMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistDemonMarket.Add(ID);
                }
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA);
                break;
            case ShopItem.ShopType.e_shop_silver:
                m_ShoplistSilverMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistSilverMarket.Add(ID);
                }
                break;
            // After the ids comes a count of index and limit pairs. The table is cleared even when
            // that count is 0, so a reply with no limits removes all earlier ones.
            case ShopItem.ShopType.e_shop_normal:
                m_ShoplistNormalMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistNormalMarket.Add(ID);
                }

                uint limitNum = 0;
                recvPacket.Read(out limitNum);
                m_ShopNormalLimitDic.Clear();
                if (limitNum > 0)
                {
                    uint buyindex = 0;
                    uint buynum = 0;
                    for (int i = 0; i < limitNum; i++)
                    {
                        recvPacket.Read(out buyindex);
                        recvPacket.Read(out buynum);
                        // When an index appears twice, the later pair wins, because the else
                        // branch overwrites the value.
                        if (!m_ShopNormalLimitDic.ContainsKey(buyindex))
                        {
                            m_ShopNormalLimitDic.Add(buyindex, buynum);
                        }
                        else
                        {
                            m_ShopNormalLimitDic[buyindex] = buynum;
                        }
                    }
                }
                break;
            // Same layout as the normal shop, filling the bind list and m_ShopBindLimitDic.
            case ShopItem.ShopType.e_shop_bind:
                m_ShoplistBindMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistBindMarket.Add(ID);
                }

                uint limitNum1 = 0;
                recvPacket.Read(out limitNum1);
                m_ShopBindLimitDic.Clear();
                if (limitNum1 > 0)
                {
                    uint buyindex = 0;
                    uint buynum = 0;
                    for (int i = 0; i < limitNum1; i++)
                    {
                        recvPacket.Read(out buyindex);
                        recvPacket.Read(out buynum);
                        if (!m_ShopBindLimitDic.ContainsKey(buyindex))
                        {
                            m_ShopBindLimitDic.Add(buyindex, buynum);
                        }
                        else
                        {
                            m_ShopBindLimitDic[buyindex] = buynum;
                        }
                    }
                }
                break;
            // This shop keeps scalars, not a list. Each id overwrites BeliefShopId, so only the
            // last one stays. Next comes the refresh time, then limit pairs that again overwrite
            // BeliefShopId and BeliefBuyTime. With a limit count of 0, BeliefBuyTime keeps its
            // previous value.
            case ShopItem.ShopType.e_shop_exp_change:
                for (int i = 0; i < (int)itemCount; i++)
                {
                    recvPacket.Read(out BeliefShopId);
                }

                //刷新时间
                recvPacket.Read(out BeliefRemainTime);

                uint limitNum2 = 0;
                recvPacket.Read(out limitNum2);
                if (limitNum2 > 0)
                {
                    for (uint i = 0; i < limitNum2; ++i)
                    {
                        recvPacket.Read(out BeliefShopId);
                        recvPacket.Read(out BeliefBuyTime);
                    }
                }
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA);
                break;
            // Layout is ids, refresh time, then limit pairs. The event raised here passes 2 as its
            // argument, and the mystery shop passes 1, so listeners can tell the two apart.
            case ShopItem.ShopType.e_shop_vip:
                m_ShopGoodslistVIP.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShopGoodslistVIP.Add(ID);
                }
                recvPacket.Read(out m_GoodsVIPTime);
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA,2);

                uint limitNumvip = 0;
                recvPacket.Read(out limitNumvip);
                m_ShopVipLimitDic.Clear();
                if (limitNumvip > 0)
                {
                    uint buyindex = 0;
                    uint buynum = 0;
                    for (int i = 0; i < limitNumvip; i++)
                    {
                        recvPacket.Read(out buyindex);
                        recvPacket.Read(out buynum);
                        if (!m_ShopVipLimitDic.ContainsKey(buyindex))
                        {
                            m_ShopVipLimitDic.Add(buyindex, buynum);
                        }
                        else
                        {
                            m_ShopVipLimitDic[buyindex] = buynum;
                        }
                    }
                }
                break;
            // The gang refresh time is read into a ulong, so it takes 8 bytes where the VIP and
            // mystery times take 4.
            case ShopItem.ShopType.e_shop_gang:
                m_ShopGoodsListGang.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShopGoodsListGang.Add(ID);
                }
                recvPacket.Read(out m_GoodsGangTime);
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA);

                uint limitNumgang = 0;
                recvPacket.Read(out limitNumgang);
                m_ShopGangLimitDic.Clear();
                if (limitNumgang > 0)
                {
                    uint buyindex = 0;
                    uint buynum = 0;
                    for (int i = 0; i < limitNumgang; i++)
                    {
                        recvPacket.Read(out buyindex);
                        recvPacket.Read(out buynum);
                        if (!m_ShopGangLimitDic.ContainsKey(buyindex))
                        {
                            m_ShopGangLimitDic.Add(buyindex, buynum);
                        }
                        else
                        {
                            m_ShopGangLimitDic[buyindex] = buynum;
                        }
                    }
                }
                break;
            // An entry count of 0 means the reply carries a result code instead of a list, and the
            // current mystery list is kept. 518 pops a message plus the charge prompt, 596 pops
            // another, and other codes are silent.
            case ShopItem.ShopType.e_shop_mystery:
                if (itemCount == 0)
                {
                    uint ret = 0;
                    recvPacket.Read(out ret);
                    if (ret == 518)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000074));
                        UnityHelper.ShowChargeMsg();
                    }
                    else if (ret == 596)
                    {
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(95900001));
                    }
                }
                else
                {
                    m_ShopGoodslistMystery.Clear();
                    for (int i = 0; i < (int)itemCount; i++)
                    {
                        uint ID;
                        recvPacket.Read(out ID);
                        m_ShopGoodslistMystery.Add(ID);
                    }
                    recvPacket.Read(out m_GoodsMysteryTime);

                    // Next come the refresh cost type and amount, which m_ShopRefreshType and
                    // m_ShopRefreshNeedNum hold for the refresh button. They sit between the
                    // refresh time and the limit block.
                    recvPacket.Read(out m_ShopRefreshType);
                    recvPacket.Read(out m_ShopRefreshNeedNum);

                    MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA, 1);
                    uint limitNumMystery = 0;
                    recvPacket.Read(out limitNumMystery);
                    m_ShopMysteryLimitDic.Clear();
                    if (limitNumMystery > 0)
                    {
                        uint buyindex = 0;
                        uint buynum = 0;
                        for (int i = 0; i < limitNumMystery; i++)
                        {
                            recvPacket.Read(out buyindex);
                            recvPacket.Read(out buynum);
                            if (!m_ShopMysteryLimitDic.ContainsKey(buyindex))
                            {
                                m_ShopMysteryLimitDic.Add(buyindex, buynum);
                            }
                            else
                            {
                                m_ShopMysteryLimitDic[buyindex] = buynum;
                            }
                        }
                    }
                }
                break;
            // Master shop ids only. No event is raised in the case itself; the two events after
            // the switch cover it.
            case ShopItem.ShopType.e_shop_shisheng:
                m_ShoplistMasterMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistMasterMarket.Add(ID);
                }
                break;
            case ShopItem.ShopType.e_shop_arena:
                m_ShoplistPvpMarket.Clear();
                for (int i = 0; i < (int)itemCount; i++)
                {
                    uint ID;
                    recvPacket.Read(out ID);
                    m_ShoplistPvpMarket.Add(ID);
                }
                MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA);
                break;
        }
        // Sent for every reply, including unknown shop types and a mystery reply that carried only
        // a result code.
        MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_GET_INFO);
        MPEventManager.Instance.AddNewEvent(MPETypes.SHOP_UPDATA);
  
    }

    /// <summary>
    /// The packet body is not read. The exp-exchange list is requested again only while that form
    /// is topmost, so a refresh notice arriving while other screens are open is dropped.
    /// </summary>
    public void HandleShopExpChangeRefresh(NetPacket recvPacket)
    {
        if (ZalleVik.MainUILayer.Instance.IsTopmostFormType(ZalleVik.FormType.FORM_TYPE_EXP_EXCHANGE))
        {
            Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType((uint)ShopItem.ShopType.e_shop_exp_change);
        }
    }

    /// <summary>
    /// Re-requests the shop named in the notice with isTimeOut set and useMoney false. Because
    /// useMoney is false, a mystery refresh triggered this way asks for no paid refresh.
    /// </summary>
    public void HandleShopRefreshTimeout(NetPacket recvPacket)
    {
        uint type;
        recvPacket.Read(out type);
        Hero.MyHero.GameServerSession.m_ItemHandler.SendGetShopListByType(type,false,true);
    }

    // 请求商店商品
	public void SendGetStroeItems()
	{
		// Request with no body. The reply arrives through HandleShopGetListRes.
		NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_GET_SHOPITEM_LIST);

		m_GameSession.SendPacket(p);
	}

    //脚本读取完毕返回服务器
    public void SendCreatureScriptEnd(uint creatureId)
    {
        // Body is the creature id whose script the client finished reading.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_CREATURESCRIPT_END);
        p.InitMemory(256);

        p.Write(creatureId);

        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// 请求商店商品
    /// </summary>
    public void SendGetShopListByType(uint shopType, bool useMoney = false, bool isTimeOut = false)
    {
        // Layout is shop type, then the timeout flag, then the useMoney flag for the mystery shop
        // only. For example, a paid mystery refresh writes three fields, while a VIP request
        // writes two, with useMoney never sent.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_GET_SHOPITEM_LISTBYTYPE);
        p.InitMemory(256);

        p.Write(shopType);
        p.Write(isTimeOut);
        if (shopType == (int)ShopItem.ShopType.e_shop_mystery)
        {
            p.Write(useMoney);
        }
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// 帮派商店打开发包
    /// </summary>
    public void SendPlayerGangStoreOpen()
    {
        // Open and close requests have no body. The server learns which store from the opcode
        // alone.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_OPEN_GANGSTORE);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// 帮派商店关闭发包
    /// </summary>
    public void SendPlayerGangStoreClose()
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_CLOSE_GANGSTORE);
        m_GameSession.SendPacket(p);
    }

    public void SendPlayerOpenForm(ZalleVik.FormType formType)
    {
        // Sends the server's id for the form, looked up in DataManager.formTypeToServer by the
        // enum's numeric value, rather than the client enum itself.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_CLIENT_OPEN_FORM);
        p.Write(DataManager.formTypeToServer[(uint)formType]);
        m_GameSession.SendPacket(p);
    }

    public void SendPlayerCloseForm(ZalleVik.FormType formType)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_CLIENT_CLOSE_FORM);
        p.Write(DataManager.formTypeToServer[(uint)formType]);
        m_GameSession.SendPacket(p);
    }

    // 打开商店
    public void SendHelloVender(ulong guid)
    {
        // Body is the vendor's guid, sent when a shop is opened on that object.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_HELLO_TO_VENDER);
        p.InitMemory(256);

        p.Write(guid);

        m_GameSession.SendPacket(p);
    }

    public void SendDestoryItem(ulong itemGuid, uint itemSlot, uint nCount)
    {
        // 请求销毁背包中的物品
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_DESTORY_ITEM);
        // Layout is item guid, slot and the number of units to destroy, in that order.
        p.InitMemory(256);

        p.Write(itemGuid);
        p.Write(itemSlot);
        p.Write(nCount);

        m_GameSession.SendPacket(p);
    }
    // 请求穿/卸装备
    public void SendEquipItem(uint iSrcSlot, ulong itemGuid, bool isOn, uint iDstSlot)
    {
        // For the wing slot, when the hero cannot equip a wing, a message is formatted with the
        // wing part type. The packet build below does not depend on this check.
        if (iDstSlot == (uint)ItemDef.EquipSlotType.EST_WING && !Hero.MyHero.CanEquipWing((uint)AppearPartType.PART_WING))
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98351015), (uint)AppearPartType.PART_WING));
        }
        // 请求穿装备
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_ITEM);
        p.InitMemory(256);

        // Layout is source slot, item guid, equip-or-unequip flag, target slot. The same opcode
        // covers both directions.
        p.Write(iSrcSlot);
        p.Write(itemGuid);
        p.Write(isOn);
        p.Write(iDstSlot);

        m_GameSession.SendPacket(p);
    }

    // 请求整理背包物品
    public void SendArrangeItem(ItemDef.StorageType st)
    {
        // The storage type enum is written as a uint, so the server picks which storage to sort by
        // its numeric value.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ARRANGE_ITEM);
        p.InitMemory(256);
        p.Write((uint)st);

        m_GameSession.SendPacket(p);
    }

    // 请求购买物品
    public void SendBuyItem(uint itemID, uint nCount)
    {
        // Body is prototype id and count, with no InitMemory call. The buffer is left at whatever
        // size CreateNetPacket gives it.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_BUY_ITEM);
        p.Write(itemID);
        p.Write(nCount);
        m_GameSession.SendPacket(p);
    }
    // 请求出售物品
    public void SendSellItem(uint iSlot)
    {
        // Sells the whole stack in one slot. SendSellMulItem is the variant that gives per-slot
        // counts.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_SELL_ITEM);
        p.InitMemory(256);

        p.Write(iSlot);

        m_GameSession.SendPacket(p);

    }
    // 请求批量出售物品
    public void SendSellMulItem(List<uint> iSlots,List<uint> counts)
    {
        // The pair count is written as a single byte, so callers must keep iSlots at 255 entries
        // or fewer. counts must be at least as long as iSlots, because each slot is paired with
        // the count at the same index.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_SELL_MULITEM);
        p.InitMemory(256);
        p.Write((byte)iSlots.Count);
        for (int i = 0; i < iSlots.Count; i++)
        {
            p.Write(iSlots[i]);
            p.Write(counts[i]);
        }
        m_GameSession.SendPacket(p);

    }
    // 请求使用物品
    public void SendUseItem(uint iSlot, ulong itemGuid, SpellCastTarget target,uint num)
    {
        // Layout is slot, guid, quantity, then a has-target flag. Target data follows only when a
        // target is given, so the server reads the flag to decide whether to parse it.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_USE_ITEM);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(itemGuid);
        p.Write(num);
        bool hasTarget = false;
        if (target != null)
        {
            hasTarget = true;
            p.Write(hasTarget);
            target.Write(p);
        }
        else
        {
            p.Write(hasTarget);
        }

        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// Reads the box contents that follow a result code. The layout is currency count byte, item
    /// count byte, then currency type and amount pairs, then item id and amount pairs. Currencies
    /// come first in the pop-up. For example, 1 currency and 2 items show three entries with the
    /// currency leading. It returns false when the packet is exhausted or both counts are 0.
    /// </summary>
    public static bool ProcessItemBox(NetPacket packet)
    {
        if (!packet.CanRead())
            return false;

        byte currencyCount = 0;
        byte ItemCount = 0;
        packet.Read(out currencyCount);
        packet.Read(out ItemCount);
        if (ItemCount != 0 || currencyCount != 0)
        {
            List<ZalleVik.UIItemData> items = new List<ZalleVik.UIItemData>();
            for (int i = 0; i < currencyCount; i++)
            {
                uint type;
                packet.Read(out type);
                uint num;
                packet.Read(out num);
                UIGameItemData gameitemdata = new UIGameItemData();
                gameitemdata.currencyType = (CurrencyType)type;
                gameitemdata.number = num;
                items.Add(gameitemdata);
            }
            for (int j = 0; j < ItemCount; j++)
            {
                uint id;
                packet.Read(out id);
                uint num;
                packet.Read(out num);
                UIGameItemData gameData = Item.CreateGameItemData(id, num);
                items.Add(gameData);
            }

            HintUILayer.Instance.PopMsgBox(items);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only 500 carries box contents, which are parsed by ProcessItemBox. Every other result shows
    /// the same generic failure text.
    /// </summary>
    void HandleUseItembox(NetPacket packet)
    {
        uint retcode;
        packet.Read(out retcode);
        if (retcode == 500)
        {
            ProcessItemBox(packet);
        }
		else
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000312));
		}
    }

	// 请求装备栏整理
    public IEnumerator WaitSendArrangeItem(float time)
    {
		// This is an iterator, so it only runs when a MonoBehaviour starts it with StartCoroutine.
		// It waits the given seconds of scaled time and then sorts the bag, never other storages.
		yield return new WaitForSeconds(time);
        SendArrangeItem(ItemDef.StorageType.eStorageBag);
    }

    public void SendStainItem(uint iSlot, uint colorType)
    {
        // Body is slot and dye color type. The reply goes to HandleItemStainResp.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMSTAIN);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(colorType);

        m_GameSession.SendPacket(p);
    }


    public void SendStrenghenEquip(uint iSlot, uint autoBuy)
    {
        // Body is the equipment slot and the autoBuy flag, passed as a uint.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_STRENGTHEN);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(autoBuy);
        m_GameSession.SendPacket(p);
    }

    public void SendStarEquip(int partId, uint autoBuy)
    {
        // Stars are keyed by equipment part, written as a signed int, not by bag slot.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_STAR);
        p.InitMemory(256);

        p.Write(partId);
        p.Write(autoBuy);
        m_GameSession.SendPacket(p);
    }

    public void SendStarActiveEquip(uint iSlot, byte curActiveAttrLevel)
    {
        // Body is slot and the current active level as a single byte. The active and wash requests
        // share this layout.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIPLEVELSTAR_ACTIVE);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(curActiveAttrLevel);
        m_GameSession.SendPacket(p);
    }

    public void SendStarActiveWash(uint iSlot, byte curActiveAttrLevel)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIPLEVELSTAR_ACTIVEWASH);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(curActiveAttrLevel);
        m_GameSession.SendPacket(p);
    }

    public void SendAddWingFeather(uint iSlot, uint featheritemId,uint featheritemNum)
    {
        // Body is slot, feather item id and feather count.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ADD_WING_FEATHER);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(featheritemId);
        p.Write(featheritemNum);
        m_GameSession.SendPacket(p);
    }

    public void SendUseWing(bool use)
    {
        // Only a bool is sent, which switches wing display on or off.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_USE_WING);
        p.InitMemory(256);
        p.Write(use);
        m_GameSession.SendPacket(p);
    }

    public void SendWingUpgrade(uint iSlot)
    {
        // Stage-up and star-up for wings both send only the wing's slot.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_WING_STAGE_UP);
        p.InitMemory(256);
        p.Write(iSlot);
        m_GameSession.SendPacket(p);
    }

    public void SendWingUpgradeStar(uint iSlot)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_WING_STAR_UP);
        p.InitMemory(256);
        p.Write(iSlot);
        m_GameSession.SendPacket(p);
    }

    public void SendCleanWingFeather(uint iSlot,uint featheritemId)
    {
        // The body carries only the slot. The server receives no feather id in this request.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_CLEAR_WING_FEATHER);
        p.InitMemory(256);

        p.Write(iSlot);
        m_GameSession.SendPacket(p);

    }
    //主宝石孔
    public void SendEquipGemActiveSlot(uint iSlot, byte subSlot)
    {
        // Body is the equipment slot and the gem sub-slot as a single byte.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_GEM_ACTIVE_SLOT);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(subSlot);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// Only 500 is reported. Every other result returns silently, with no message or event.
    /// </summary>
    void HandleEquipGemActiveSlot(NetPacket packet)
    {
        int result;
        packet.Read(out result);
 
        if (result == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100618));
            return;
        }
    }

    public void SendSoulUnLockEquip(uint iSlot, uint autoBuy)
    {
        // Soul unlock and soul wash share this layout: slot and autoBuy flag. Their replies go to
        // HandleSoulUnlockResp and HandleSoulWashResp.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_SOUL_UNLOCK);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(autoBuy);
        m_GameSession.SendPacket(p);
    }

    public void SendSoulWashEquip(uint iSlot, uint autoBuy)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_SOUL_WASH);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(autoBuy);
        m_GameSession.SendPacket(p);
    }

    public void SendEquipMake(uint itemblueprintid, bool userBindGold, byte autoSellFlag)
    {
        // Body is blueprint id, the bind-gold flag and the auto-sell flag as one byte. The reply
        // is handled by HandleEquipMakeResp.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_MAKE);
        p.Write(itemblueprintid);
        p.Write(userBindGold);
        p.Write(autoSellFlag);
        m_GameSession.SendPacket(p);
    }

    public void SendQualityAttWashEquip(uint iSlot, ref List<uint> lst, uint autoBuy)
    {
        // Layout is slot, autoBuy, then the list length as a 4-byte int followed by each attribute
        // id. An empty list sends a count of 0 and no ids.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_QUALITY_ATT_WASH);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(autoBuy);
        p.Write(lst.Count);

        for (int i = 0; i < lst.Count; i++)
        {
            p.Write(lst[i]);
        }
        m_GameSession.SendPacket(p);
    }

    public void SendItemExChange(uint id, uint num)
    {
        // Body is exchange id and quantity. The reply goes to HandleItemExchangeResp.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEM_EXCHANGE);
        p.Write(id);
        p.Write(num);
        m_GameSession.SendPacket(p);
    }

    public void SendWashStar(uint partid, uint levelid, uint autoBuy)
    {
        // Body is part, star level and autoBuy. The reply goes to HandleEquipWashResp.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_EQUIP_STAR_WASH);
        p.Write(partid);
        p.Write(levelid);
        p.Write(autoBuy);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// Result 0 carries part, new star and a signed percentage, which the hero applies through
    /// LevelUpCharacterStar. The star count is then formatted into both a pop-up and a chat tip.
    /// 518 carries a money type for the shortage message, and other results read nothing more.
    /// </summary>
    private void HandleEquipStarResp(NetPacket recvPacket)
    {
        uint ret;

        recvPacket.Read(out ret);
        if (ret == 0)
        {
            uint equipPart = 0;
            uint star = 0;
            int aPer;

            recvPacket.Read(out equipPart);
            recvPacket.Read(out star);
            recvPacket.Read(out aPer);

            Hero.MyHero.LevelUpCharacterStar(equipPart, aPer);

           
            string msg = string.Format(DataManager.GetStringLangById(97100544),star);

            HintUILayer.Instance.PopMsgBox(msg);
            m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                        string.Empty,
                        MyHero.Guid,
                        msg,
                        0,
                        0,
                        null,
                        0);
            AudioController.Play("ui_34");
            // The event carries the equipment part, so only the view for that part needs to
            // refresh.
            MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_STAR_SUCCESS, equipPart);
        }
        else if (ret == 518)
        {
            uint moneyType;
            recvPacket.Read(out moneyType);
            HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneyType));
        }
    }

    /// <summary>
    /// Result 0 carries part, star level and new star value, which the hero applies directly. This
    /// handler shows no message; it raises the same event as a star-up.
    /// </summary>
    private void HandleEquipWashResp(NetPacket recvPacket)
    {
        uint ret;

        recvPacket.Read(out ret);
        if (ret == 0)
        {
            uint equipPart = 0;
            uint levelid = 0;
            uint star = 0;
           

            recvPacket.Read(out equipPart);
            recvPacket.Read(out levelid);
            recvPacket.Read(out star);

            Hero.MyHero.WashCharacterStar(equipPart, levelid, star);
            MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_STAR_SUCCESS, equipPart);
        }
        else if (ret == 518)
        {
            uint moneyType;
            recvPacket.Read(out moneyType);
            HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneyType));
        }
    }

    /// <summary>
    /// The result is reduced to a byte flag: 500 gives 1 and anything else gives 0. No message is
    /// shown, so the listening view decides how to report it.
    /// </summary>
    private void HandleEquipLevelStarActiveWashResp(NetPacket recvPacket)
    {
        uint ret;

        recvPacket.Read(out ret);

        byte isSuccess = 0;
        if (ret == 500)
        {
            isSuccess = 1;
        }
        else
        {
            isSuccess = 0;
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.STAR_LEVEL_ACTIVE, isSuccess);
    }

    /// <summary>
    /// Like the wash variant, but it also pops text for both outcomes and echoes success into chat.
    /// The event carries the same 1-or-0 flag.
    /// </summary>
    private void HandleEquipLevelStarActiveResp(NetPacket recvPacket)
    {
        uint ret;

        recvPacket.Read(out ret);

        byte isSuccess = 0;
        if (ret == 500)
        {
            string activeOK = DataManager.GetStringLangById(97100545);
            HintUILayer.Instance.PopMsgBox(activeOK);
            m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                           string.Empty,
                           MyHero.Guid,
                           activeOK,
                           0,
                           0,
                           null,
                           0);

            isSuccess = 1;
        }
        else
        {
            string activeFail = DataManager.GetStringLangById(520000307);
            HintUILayer.Instance.PopMsgBox(activeFail);

            isSuccess = 0;
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.STAR_LEVEL_ACTIVE, isSuccess);
    }

    /// <summary>
    /// A failing code goes to HandleError with a moneyType of 3, which is used only when the code
    /// is 518. On success two bytes follow: the new level and a lucky index. Level 0 picks a text
    /// by index 0 to 3; a nonzero level formats the level into its text.
    /// </summary>
    public void HandleEquipStrengthenResp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);

        if (Error != 500)
        {
            HandleError(Error, 3);
			MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_STRENGTH_FAILED);
            return;
        }

        byte nLevel;
        recvPacket.Read(out nLevel);
        byte luckyIndex;
        recvPacket.Read(out luckyIndex);

		string tips = string.Empty;
        // With level 0 and a lucky index above 3, no branch matches, and tips stays empty when it
        // is popped.
        if (nLevel == 0 && luckyIndex == 1)
        {
            tips = DataManager.GetStringLangById(520000311);
        }
		else if (nLevel == 0 && luckyIndex == 2)
		{
			tips = DataManager.GetStringLangById(520000651);
		}
		else if(nLevel == 0 && luckyIndex == 3)
		{
			tips = DataManager.GetStringLangById(520000652);
		}
        else if (nLevel == 0 && luckyIndex==0)
        {
            tips = DataManager.GetStringLangById(520000246);
        }
		else if( nLevel != 0)
		{
			tips = string.Format(DataManager.GetStringLangById(520000310),nLevel);
		}
		
		HintUILayer.Instance.PopMsgBox(tips);

        // Both bytes are packed into the event value with the level in the high byte. For example,
        // level 5 and lucky index 2 give (5 << 8) | 2 = 1282.
        MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_STRENGTH_SUCCESS, (ulong)((nLevel << 8) | luckyIndex));
    }

    public void HandleSoulUnlockResp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);
        if (Error != 500)
        {
            // moneyType 0 makes a 518 code in HandleError show the generic text instead of a
            // currency-specific shortage message.
            HandleError(Error, 0);
            return;
        }

        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000309));
        AudioController.Play("ui_29");
    }


    /// <summary>
    /// Only result 0 is handled, with a message and EQUIP_EXCHANGE_SUC. Other results are silent.
    /// </summary>
    public void HandleItemExchangeResp(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);

        if (ret == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000304));
            MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_EXCHANGE_SUC);
        }
    }

    /// <summary>
    /// Only 500 is handled. Any other result gives no message and no WING_UPDATE event.
    /// </summary>
    public void HandleAddWingFeatherResp(NetPacket recvPacket)
    {
        uint ret;
        recvPacket.Read(out ret);

        if (ret == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000261));
            MPEventManager.Instance.AddNewEvent(MPETypes.WING_UPDATE);
        }
    }

    public void HandleEquipStrenghenGetCDResp(NetPacket recvPacket)
    {
        uint time;
        recvPacket.Read(out time);
    }

    public void HandleItemStrengthenClearCD(NetPacket recvPacket)
    {
        uint error;
        recvPacket.Read(out error);
        uint clearTime;
        recvPacket.Read(out clearTime);
    }

    public void SendUpgradeEquip(uint iSlot, uint itemidID, uint nCount)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEM_EQUIP_UPGRADE);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(itemidID);
        p.Write(nCount);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// The message starts as the success text and is replaced first by a general failure text, then
    /// by a code-specific one. 544 and 545 map to the same string, and an unlisted failure code
    /// keeps the general failure text. Success raises EQUIP_STRENGTH.
    /// </summary>
    public void HandleItemEquipUpgradeRsp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);
        string tpis = DataManager.GetStringLangById(400000504);

        if (Error == 500)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_STRENGTH);
        }
        else
        {
            tpis = DataManager.GetStringLangById(400000505);
            if (Error == 526)
            {
                tpis = DataManager.GetStringLangById(400000499);
            }
            else if (Error == 542)
            {
                tpis = DataManager.GetStringLangById(400000506);
            }
            else if (Error == 544)
            {
                tpis = DataManager.GetStringLangById(400000507);
            }
            else if (Error == 545)
            {
                tpis = DataManager.GetStringLangById(400000507);
            }
            else if (Error == 548)
            {
                tpis = DataManager.GetStringLangById(400000383);
            }
            else if (Error == 532)
            {
                tpis = DataManager.GetStringLangById(400000508);
                    
            }
            else if (Error == 549)
            {
                tpis = DataManager.GetStringLangById(400000235);
            }
            

        }

        HintUILayer.Instance.PopMsgBox(tpis);
    }

    public void SendUpgradeEquipQuality(uint iSlot, uint itemidID, uint nCount)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEM_EQUIP_UPGRADEQUALITY);
        p.InitMemory(256);

        p.Write(iSlot);
        p.Write(itemidID);
        p.Write(nCount);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// On 500 the destination slot follows, then full item data, which reloads that item in place.
    /// If the slot is empty, the item data is left unread and the event is still raised.
    /// </summary>
    public void HandleItemEquipUpgradeQualityRsp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);
        string tpis = DataManager.GetStringLangById(400000509);
        if (Error == 500)
        {
            uint dstslot = 0;
            recvPacket.Read(out dstslot);
            ItemStorage iStg = MyHero.GetItemStorage();

            Item curItem = iStg.GetItem(dstslot);
            if (curItem != null)
            {
                curItem.LoadFromCreatePacket(recvPacket);
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_STRENGTH);
        }
        else
        {
            tpis = DataManager.GetStringLangById(400000510);
            if (Error == 526)
            {
                tpis = DataManager.GetStringLangById(400000499);
            }
            else if (Error == 542)
            {
                tpis = DataManager.GetStringLangById(400000511);
            }
            else if (Error == 544)
            {
                tpis = DataManager.GetStringLangById(400000512);
            }
           	else if (Error == 545)
            {
                tpis = DataManager.GetStringLangById(400000512);
            }
			else if (Error == 548)
            {
                tpis = DataManager.GetStringLangById(400000383);
            }
        }
        HintUILayer.Instance.PopMsgBox(tpis);
    }

    public void SendItemEquipWash(uint iSlot, uint washtype)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEM_EQUIP_WASH);
        p.InitMemory(256);

        // Body is slot and wash type. The confirm step goes through SendItemEquipWashConfirm.
        p.Write(iSlot);
        p.Write(washtype);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// On 500 a slot follows, then five new random-attribute values written straight into the item.
    /// An empty slot returns early, skipping both the message and the chat tip. Failure texts are
    /// chosen by code, with 551 and 552 sharing one. Both outcomes go to chat and to a pop-up.
    /// </summary>
    public void HandleItemEquipWashResp(NetPacket recvPacket)
    {
        string tpis = DataManager.GetStringLangById(400000513);
        uint Error;
        recvPacket.Read(out Error);

        if (Error == 500)
        {
            uint dstslot;
            recvPacket.Read(out dstslot);
            ItemStorage iStg = MyHero.GetItemStorage();
            Item curItem = iStg.GetItem(dstslot);
            if (curItem == null)
            {
                return; 
            }
            // The count of five is fixed, so the item's attribute, value and limit arrays must
            // each hold at least five entries.
            for (uint i = 0; i < 5; i++)
            {
                recvPacket.Read(out curItem.m_randomAttributeValue[i]);
                // When an attribute already sits at or above its wash limit and its new value is
                // 0, the value is set to 0x0FFFFFFF, the same value the confirm handler writes
                // into all five entries.
                if (curItem.m_randomAttrs[i] >= curItem.m_pItemWashLimit.limit[i] && curItem.m_randomAttributeValue[i] == 0)
                {
                    curItem.m_randomAttributeValue[i] = 0x0FFFFFFF;
                }
                
            }

            MPEventManager.Instance.AddNewEvent(MPETypes.REFINE_UPGRADE);
        }
        else
        {
            tpis = DataManager.GetStringLangById(400000514);
            if (Error == 526)
            {

                tpis = DataManager.GetStringLangById(400000499);
            }
            else if (Error == 551)
            {
                tpis = DataManager.GetStringLangById(400000515);
            }
            else if (Error == 552)
            {
                tpis = DataManager.GetStringLangById(400000515);
            }
            else if (Error == 553)
            {
                tpis = DataManager.GetStringLangById(400000383);
            }
            else if (Error == 556)
            {
                tpis = DataManager.GetStringLangById(400000502);
            }

        }
        m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                         string.Empty,
                         MyHero.Guid,tpis,
                         0,
                         0,
                         null,
                         0);
        HintUILayer.Instance.PopMsgBox(tpis);
    }
    
    public void SendItemEquipWashConfirm(uint iSlot, uint itemidID, uint nCount)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEM_EQUIP_WASHCONFIRM);
        p.InitMemory(256);

        // Only the slot goes into the body. The item id and count arguments are not written.
        p.Write(iSlot);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// On 500, the slot and full item data follow, then all five pending values are reset to
    /// 0x0FFFFFFF after the reload. 526 and 550 each pop their own text and echo it to chat. Other
    /// codes are silent.
    /// </summary>
    public void HandleItemEquipWashConfirmResp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);
        if (Error == 500)
        {
            uint dstslot;
            recvPacket.Read(out dstslot);
            ItemStorage iStg = MyHero.GetItemStorage();
            Item curItem = iStg.GetItem(dstslot);
            if (curItem == null)
            {
                return;
            }
            curItem.LoadFromCreatePacket(recvPacket);
            for (uint i = 0; i < 5; i++)
            {
                curItem.m_randomAttributeValue[i] = 0x0FFFFFFF;
            }
            MPEventManager.Instance.AddNewEvent(MPETypes.REFINE_CONFIRM_UPGRADE);
            
            string tpis = DataManager.GetStringLangById(520000308);
            HintUILayer.Instance.PopMsgBox(tpis);
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                         string.Empty,
                         MyHero.Guid, tpis,
                         0,
                         0,
                         null,
                         0);
        }
        else if (Error == 526)
        {
            string tpis = DataManager.GetStringLangById(400000517);
            HintUILayer.Instance.PopMsgBox(tpis);
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                         string.Empty,
                         MyHero.Guid, tpis,
                         0,
                         0,
                         null,
                         0);
        }
        else if (Error == 550)
        {
            string tpis = DataManager.GetStringLangById(400000518);
            HintUILayer.Instance.PopMsgBox(tpis);
            Hero.MyHero.GameServerSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                         string.Empty,
                         MyHero.Guid, tpis,
                         0,
                         0,
                         null,
                         0);
        }
    }

    // 请求升级仓库
    public void SendUpgradeItemStorage(uint ItemStorageType)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMSTORAGE_UPGRADE);
        p.InitMemory(256);

        // Body is the storage type as a uint. The reply is handled by
        // HandleItemStorageUpgradeResp.
        p.Write(ItemStorageType);
        m_GameSession.SendPacket(p);
    }

    // 仓库升级返回
    public void HandleItemStorageUpgradeResp(NetPacket recvPacket)
    {
        // Result 0 carries storage type and the number of slots added. The bag grows by that
        // number but never past ItemDef.MAX_BAG_SLOT_SIZE. For example, with a maximum of 100,
        // capacity 90 and 20 added, the bag becomes 100, while the message still shows 20.
        uint itemStorageType;
        uint nLevel;
        uint ErrorCode;
        recvPacket.Read(out ErrorCode);

        if (ErrorCode == 0)
        {
            recvPacket.Read(out itemStorageType);
            recvPacket.Read(out nLevel);

            ItemStorage iStg = MyHero.GetItemStorage();
            if (iStg == null)
                return;
            uint tempupgrade = iStg.GetBagCapacity() + nLevel > ItemDef.MAX_BAG_SLOT_SIZE ? ItemDef.MAX_BAG_SLOT_SIZE - iStg.GetBagCapacity() : nLevel;
          iStg.SetBagCapacity( iStg.GetBagCapacity()+tempupgrade);     
            // When the bag is already at the maximum, tempupgrade is 0. Neither the message nor
            // ITEMSTORAGE_UPGRADE is sent, although the reply was successful.
            if (tempupgrade != 0)
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000519), nLevel));
                MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_UPGRADE);
            }
        }
        else if (ErrorCode == 555)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000520));
        }
        else if (ErrorCode == 518)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000075));
            UnityHelper.ShowChargeMsg();
        }
    }
    //装备定制
    public void SendItemEquipInherit(uint iSrcSlot, uint iDirSlot, uint autoBuy)
    {
        // Layout is source slot, target slot, autoBuy. The reply returns both items in that order.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEM_EQUIP_EQUIPINHERIT);
        p.InitMemory(256);

        p.Write(iSrcSlot);
        p.Write(iDirSlot);
        p.Write(autoBuy);
        m_GameSession.SendPacket(p);
    }
    /// <summary>
    /// On 500 the source slot is read and then that item's data, then the target slot and the
    /// target item's data. Each item must parse its full data before the next slot is read. Failure
    /// codes pop their own text, and 518 always names bind gold as the missing currency.
    /// </summary>
    public void HandleItemEquipEquipInheritResp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);
        if (Error == 500)
        {
            ItemStorage iStg = MyHero.GetItemStorage();
            if (iStg == null)
            {
                return;
            }

            uint srcslot;
            recvPacket.Read(out srcslot);

            Item curItem = iStg.GetItem(srcslot);
            curItem.LoadFromCreatePacket(recvPacket);

            uint targetslot;
            recvPacket.Read(out targetslot);
            Item tagItem = iStg.GetItem(targetslot);
            tagItem.LoadFromCreatePacket(recvPacket);
            string tpis = DataManager.GetStringLangById(400000521);
            HintUILayer.Instance.PopMsgBox(tpis);
            m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatMsgType.CHAT_MSG_TIP,
                         string.Empty,
                         MyHero.Guid, tpis,
                         0,
                         0,
                         null,
                         0);

            // The effects run only while the strengthening form exists. They reset its inherit
            // panel, mark it dirty and attach an effect to its item icon.
            if (EquipStrengthForm.mInstance != null)
            {
                EquipStrengthForm.mInstance.OnClickInheritCancle();
                EquipStrengthForm.mInstance.Dirty();
                // The effect prefab is created under the form's effect root, drawn in front of the
                // icon, and destroyed two seconds later, so it does not build up.
                GameObject soundDes = NGUITools.AddChild(EquipStrengthForm.mInstance.sfx_root,EquipStrengthForm.mInstance.sfx_strengthUpdateDis);
                SFXRenderQueue surface = soundDes.AddComponent<SFXRenderQueue>();
                surface.m_order = SFXRenderQueue.RenderOrder.FRONT;
                surface.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
                surface.Target = EquipStrengthForm.mInstance.itemIcon; 
                UnityEngine.Object.Destroy(soundDes, 2f);
                AudioController.Play("ui_20");   
            }

			MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_INHERITE_SUCCESS);
        }
        else if (Error == 526)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000499));
        }
        else if (Error == 527)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000522));

        }
        else if (Error == 528)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000498));

        }
        else if (Error == 542)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000523));
        }
        else if (Error == 556)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000502));
        }
        else if (Error == 518)
        {
            uint moneytype = (uint)CurrencyType.eBindGold;
            HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneytype));
        }
    }

    /// <summary>
    /// Shared code-to-text lookup used by handlers that pass their error through. Codes not listed
    /// show nothing, and several codes share one string, such as 544 and 545 or 551 and 552.
    /// </summary>
    public void HandleError(uint errorCode, uint moneyType = 0)
    {
        switch (errorCode)
        {
            case 502:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
                break;
            case 503:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000524));
                break;
            case 504:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525));
                break;
            case 505:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000526));
                break;
            case 506:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000527));
                break;
            case 507:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000528));
                break;
            case 508:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000529));
                break;
            case 509:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000530));
                break;
            case 510:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000531));
                break;
            case 511:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000529));
                break;
            case 513:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000531));
                break;
            case 514:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000532));
                break;
            case 515:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000533));
                break;
            case 516:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000534));
                break;
            case 517:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000535));
                break;
            // 518 is the only code that uses moneyType. A nonzero value gets the currency-specific
            // shortage text, and 0 falls back to a fixed string.
            case 518:
                if (moneyType != 0)
                    HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneyType));
                else
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
                break;
            case 519:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000133));
                break;
            case 520:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000536));
                break;
            case 521:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000537));
                break;
            case 522:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000373));
                break;
            case 523:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000538));
                break;
            case 524:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000539));
                break;
            case 525:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000299));
                break;
            case 526:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000540));
                break;
            case 527:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000541));
                break;
            case 528:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000542));
                break;
            case 529:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000543));
                break;
            case 530:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000544));
                break;
            case 531:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000503));
                break;
            case 532:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000307));
                break;
            case 534:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
                break;
            case 538:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000547));
                break;
            case 539:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000548));
                break;
            case 540:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000373));
                break;
            case 541:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000549));
                break;
            case 542:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000550));
                break;
            case 543:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000551));
                break;
            case 544:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000507));
                break;
            case 545:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000507));
                break;
            case 546:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000505));
                break;
            case 547:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000552));
                break;
            case 548:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000553));
                break;
            case 549:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000554));
                break;
            case 551:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000555));
                break;
            case 552:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000555));
                break;
            case 553:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000556));
                break;
            case 554:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000557));
                break;
            case 555:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000558));
                break;
            case 559:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000375));
                break;
            case 558:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000559));
                break;
            case 560:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000560));
                break;
            case 572:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000392));
                break;
            case 584:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000831));
                break;
            case 585:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40012));
                break;
            case 601:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000306));
                break;
        }
    }

    public void HandleItemStainResp(NetPacket recvPacket)
    {
        // The result is read as a signed int. Only 500 pops a message and raises STAIN_UPGRADE;
        // other results are silent.
        int rt;
        recvPacket.Read(out rt);
        if (rt == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000561));
            MPEventManager.Instance.AddNewEvent(MPETypes.STAIN_UPGRADE);

        }
    }

    /// <summary>
    /// Layout is slot, then full item data. A slot with no item is logged and the data is left
    /// unread. Both update events carry the slot. A slot equal to the bank-package value also
    /// triggers a storage reload.
    /// </summary>
    public void HandleItemUpdate(NetPacket recvPacket)
    {
        ItemStorage iStg = MyHero.GetItemStorage();
        if (iStg == null)
        {
            return;
        }
        
        uint slot=0;
        recvPacket.Read(out slot);
        Item curItem = iStg.GetItem(slot);
     
        if (curItem == null)
        {
            Debug.LogError("hero no item HandleItemUpdate id = "+slot);
            return;
        }
        curItem.LoadFromCreatePacket(recvPacket);
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_UPDATE,slot);
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_UPDATE_QUALITY_ATT, slot);
        if (slot == (uint)ItemDef.PlayerBagPackType.AT_BE_BANKPACKAGE)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_LOAD);
        }

    }

    /// <summary>
    /// 请求宝石合成
    /// </summary>
    public void SendItemSynthesis(uint itemId, uint syncount)
    {
        // Body is the gem item id and how many syntheses to perform.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMGEMSYNTHESIS);
        p.InitMemory(256);

        p.Write(itemId);
        p.Write(syncount);
        m_GameSession.SendPacket(p);
    }

    //合成返回
    public void HandleItemGemSynthesisResp(NetPacket recvPacket)
    {
        // On 500 a count follows. 0 shows a message without a number, and a nonzero value is
        // formatted into the success text. Several failure codes share strings, such as 562 and
        // 566, and unlisted codes are silent.
        int rt;
        recvPacket.Read(out rt);
        if (rt == 500)
        {
            uint slot = 0;
            recvPacket.Read(out slot);
            if (slot == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000565));
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000305),slot));
            }
            
            MPEventManager.Instance.AddNewEvent(MPETypes.MAKE_JEWEL_SUC);
        }
        else if (rt == 562)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525));
        }
        else if (rt == 561)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000563));
        }
        else if (rt == 564)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000564));
        }
        else if (rt == 566)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525));
        }
        else if (rt == 565)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
        }
        else if (rt == 570)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000565));
        }
        else if (rt == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
        }
    }

    /// <summary>
    /// 请求宝石镶嵌
    /// </summary>
    public void SendItemGemMount(uint itemId, uint iDirSlot, uint gemSlot)
    {
        // Body is gem item id, target equipment slot and gem hole.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMGEMMOUNT);
        p.InitMemory(256);

        p.Write(itemId);
        p.Write(iDirSlot);
        p.Write(gemSlot);
        m_GameSession.SendPacket(p);

    }

    /// <summary>
    /// The slot is read before the result is checked, so every variant of this reply must carry it,
    /// even though only success uses it in INLAY_SUC.
    /// </summary>
    public void HandleitemGemMountResp(NetPacket recvPacket)
    {
        int rt;
        recvPacket.Read(out rt);

        uint slot = 0;
        recvPacket.Read(out slot);
        //镶嵌成功
        if (rt == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000566));

            MPEventManager.Instance.AddNewEvent(MPETypes.INLAY_SUC, slot);
            AudioController.Play("ui_26");
        }
        //不能镶嵌已经有的类型  
        else if (rt == 568)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000567));
        }
        else if (rt == 562)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525));
        }
        else if (rt == 561)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000563));
        }
        else if (rt == 564)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000568));
        }
        else if (rt == 566)
        {

             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525));
        }
        else if (rt == 565)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
        }
        else if (rt == 570)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
        }
        else if (rt == 528)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000500));
        }
        else if (rt == 567)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000569));
        }
        else if (rt == 569)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000570));
        }
        else if (rt == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
        }

    }

    public void SendItemSplit(List<uint> iSrcSlots)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMSPLIT_REQ);
        p.InitMemory(256);

        // The count is written as a 4-byte int, unlike the byte count in SendSellMulItem, followed
        // by each slot.
        p.Write(iSrcSlots.Count);
        for (var i = 0; i < iSrcSlots.Count; i++)
        {
            p.Write(iSrcSlots[i]);
        }

        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// Layout is a success flag, then two ints read into item2 first and item1 second. The message
    /// formats item2 before item1. A successful reply with both values 0 shows nothing, and
    /// ITEMSTORAGE_UPGRADE is raised in every case.
    /// </summary>
    void HandleItemSplitResp(NetPacket packet)
    {
        bool issuccess;
        packet.Read(out issuccess);
        int item1, item2;
        packet.Read(out item2);
        packet.Read(out item1);
        if (!issuccess)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
        }
        else if (item1 != 0 || item2 != 0)
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100626), item2,item1));
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_UPGRADE);
    }
 

    /// <summary>
    /// 请求宝石拆卸
    /// </summary>
    public void SendItemGemTakedown(uint iDirSlot, uint gemSlot)
    {
        // Body is the equipment slot and the gem hole to empty.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMGEMTAKEDOWN);
        p.InitMemory(256);

        p.Write(iDirSlot);
        p.Write(gemSlot);
        m_GameSession.SendPacket(p);

    }

    /// <summary>
    /// 请求宝石拆卸返回
    /// </summary>
    public void handleItemGemTakedown(NetPacket recvPacket)
    {
        // Only the result is read. 500 pops text, raises UNINLAY_SUC and plays a sound; the other
        // listed codes each pop their own text.
        int rt;
        recvPacket.Read(out rt);
        //拆卸成功
        if (rt == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000571));
            MPEventManager.Instance.AddNewEvent(MPETypes.UNINLAY_SUC);
            AudioController.Play("ui_27");
        }
        //拆卸宝石失败
        else if (rt == 568)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000572));
        }
        else if (rt == 562)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000499));
        }
        else if (rt == 566)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000525));
        }
        else if (rt == 565)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
        }
        else if (rt == 570)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383));
        }
        else if (rt == 528)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000500));
        }
        else if (rt == 569)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000573));
        }
        else if (rt == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
        }
    }


    public void SendGetItemInfo(ulong itemguid)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMINFO);
        p.InitMemory(256);

        // Asks for full data on one item by guid. The reply opens a tooltip form for it.
        p.Write(itemguid);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// On success, full item data follows and is loaded into a new standalone Item that is not
    /// placed in storage. The pushed GameTips form is cast with as, so a form of any other type
    /// gives null and the SetItem call throws.
    /// </summary>
    public void HandleGetItemInfoResp(NetPacket recvPacket)
    {
        bool success;
        recvPacket.Read(out success);
        if (success)
        {
            Item item = new Item();
            if (item != null)
            {
                item.LoadFromCreatePacket(recvPacket);
                GameTipItem tpis = ZalleVik.MainUILayer.Instance.PushForm("GameTips") as GameTipItem;
                tpis.SetItem(item,0);

            }
        }
    }


    public void SendEquipSynthetic(uint desitemid, uint syntype, uint iSrcSlot)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_ITEMEQUIPSYNTHETIC);
        p.InitMemory(256);

        // Layout is target item id, synthesis type and source slot.
        p.Write(desitemid);
        p.Write(syntype);
        p.Write(iSrcSlot);
        m_GameSession.SendPacket(p);
    }

    public void HandleItemEquipSyntheticResp(NetPacket recvPacket)
    {
        // Only success raises SYNTHETIC_SUCC. 544 and 526 share one text, and unlisted codes are
        // silent.
        int Error;
        recvPacket.Read(out Error);
        if (Error == 500)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.SYNTHETIC_SUCC);
        }
        else if (Error == 542)  // 经验值不足
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000574));

        }
        else if (Error == 544)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000575));

        }
        else if (Error == 526)
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000575));

        }
        else if (Error == 548) // 材料不足
        {

            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000576));
        }

        else if (Error == 543) // 武魂最高级
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000577));
        }
    }
    public void SendVenderGetShopItemList(int venderguid)
    {
        // The vendor id is sent as a signed int, matching the reply's vendor field.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_VENDERGETITEMLIST);

        p.Write(venderguid);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// On 500, the vendor id follows, then an entry count. Each entry is a slot int that is read
    /// and dropped, then a shopiteminfo that parses itself. The merchant list is cleared only on
    /// success, so an error code leaves the previous goods in place.
    /// </summary>
    public void HandleVenderGetShopItemList(NetPacket recvPacket)
    {
        int packerrorid;
        recvPacket.Read(out packerrorid);
        if (packerrorid == 500)
        {
            int venderguid;
            recvPacket.Read(out venderguid);

            m_list_merchantgoods.Clear();
            int listcount;
            recvPacket.Read(out listcount);
            for (int i = 0; i < listcount; i++)
            {
                int slot;
                recvPacket.Read(out slot);
                ItemDef.shopiteminfo shopInfo = new ItemDef.shopiteminfo();
                shopInfo.PacketTo(recvPacket);
                m_list_merchantgoods.Add(shopInfo);
            }
        }
        else if (packerrorid == 576)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000788));
        }
        else if (packerrorid == 577)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000789));
        }
        else if (packerrorid == 578)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000790));
        }
        else if (packerrorid == 579)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000791));
        }
        else if (packerrorid == 554)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000792));
        }
        else if (packerrorid == 580)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000793));
        }
        else if (packerrorid == 581)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000794));
        }
    }

    public void SendVenderGetShopItemListDiamond()
    {
        // No body. The reply fills both diamond tables in HandleVenderGetShopItemDiamondList.
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_VENDER_GET_ITEM_LIST);
        m_GameSession.SendPacket(p);
    }
	
	/// <summary>
	/// Two sections come in order, each with a uint count. First are the full item rows, then item
	/// id and limit pairs. Both tables are cleared and filled with Add, so a duplicate item id
	/// within a section throws ArgumentException and stops parsing.
	/// </summary>
	private void HandleVenderGetShopItemDiamondList(NetPacket recvPacket)
	{
		uint count = 0;
		recvPacket.Read(out count);
		_shopItemDiamonds.Clear();
		for (uint i = 0;i < count;i++)
		{
			ShopItemDiamond item = new ShopItemDiamond();
			recvPacket.Read (out item.itemid);
			recvPacket.Read (out item.itemNum);
			recvPacket.Read (out item.price);
			recvPacket.Read (out item.fluctPercent);
			recvPacket.Read (out item.limitNum);
			
			_shopItemDiamonds.Add (item.itemid,item);
		}

		recvPacket.Read (out count);
		_shopDiamondLimit.Clear ();
		for(uint i = 0;i < count;i++)
		{
			uint itemid;
			uint limitNum;
			recvPacket.Read (out itemid);
			recvPacket.Read (out limitNum);
			_shopDiamondLimit.Add (itemid,limitNum);
		}

		MPEventManager.Instance.AddNewEvent (MPETypes.DIAMOND_SHOP_LIST);
	}

	/// <summary>
	/// Updates one row in place. The four fields are read only when the item is already listed, and
	/// the refresh event carries its id. An unknown id leaves the rest of the body unread and
	/// raises nothing.
	/// </summary>
	private void HandleShopDiamondUpdateSellItem(NetPacket recvPacket)
	{
		uint itemid;
		recvPacket.Read (out itemid);
		ShopItemDiamond item = null;
		if (_shopItemDiamonds.TryGetValue(itemid, out item))
		{
			recvPacket.Read (out item.itemNum);
			recvPacket.Read (out item.price);
			recvPacket.Read (out item.fluctPercent);
			recvPacket.Read (out item.limitNum);
			MPEventArgs arg = new MPEventArgs();
			arg.Type = MPETypes.DIAMOND_SHOP_ITEM_REFRESH;
			arg.UID = itemid;
			MPEventManager.Instance.AddNewEvent (arg);
		}

	}

	public void SendShopDiamondSell(uint itemSlot,uint itemNum)
	{
		NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_VENDER_SELL_ITEM);
		// Body is the bag slot and how many units to sell.
		p.Write (itemSlot);
		p.Write (itemNum);
		m_GameSession.SendPacket (p);
	}

	/// <summary>
	/// Layout is item id, count, then two signed diamond amounts. The message appears only when the
	/// id exists in the prototype table, formatted with count, name and both amounts. Nothing is
	/// stored.
	/// </summary>
	private void HandleShopDiamondSellResp(NetPacket recvPacket)
	{
		uint itemid;
		recvPacket.Read (out itemid);
		uint itemNum;
		recvPacket.Read (out itemNum);
		int addDiamond;
		recvPacket.Read (out addDiamond);
		int addBindDiamond;
		recvPacket.Read (out addBindDiamond);
		if (ItemPrototype.mTemplateList.ContainsKey(itemid))
		{
			string ret = string.Format(DataManager.GetStringLangById (98316147),
			                           new object[]{itemNum,DataManager.GetItemName(itemid),addDiamond,addBindDiamond});
			HintUILayer.Instance.PopMsgBox(ret);
		}
	}

	public void SendShopDiamondBuy(uint itemId)
	{
		NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_VENDER_BUY_ITEM);
		p.Write (itemId);
		m_GameSession.SendPacket (p);
	}

	/// <summary>
	/// Layout is item id, new limit, cost. The limit is added or overwritten for that id even when
	/// the item is not in the price list. The refresh event is raised whether or not the prototype
	/// exists to show the message.
	/// </summary>
	private void HandleShopDiamondBuyResp(NetPacket recvPacket)
	{
		uint itemid;
		recvPacket.Read (out itemid);
		uint limitNum;
		recvPacket.Read (out limitNum);
		uint cost;
		recvPacket.Read (out cost);
		if( _shopDiamondLimit.ContainsKey(itemid))
		{
			_shopDiamondLimit[itemid] = limitNum;
		}
		else
		{
			_shopDiamondLimit.Add (itemid, limitNum);
		}

		if (ItemPrototype.mTemplateList.ContainsKey(itemid))
		{
			string ret = string.Format(DataManager.GetStringLangById(98316140),cost,DataManager.GetItemName(itemid));
			HintUILayer.Instance.PopMsgBox(ret);
		}

		MPEventArgs arg = new MPEventArgs();
		arg.Type = MPETypes.DIAMOND_SHOP_ITEM_REFRESH;
		arg.UID = itemid;
		MPEventManager.Instance.AddNewEvent (arg);
	}

    public void SendVenderShopBuyItem(int venderguid, int slot, int itemid, int num)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_VENDERSHOPBUYITEM);

        // All four fields are signed ints: vendor, slot, item id and count.
        p.Write(venderguid);
        p.Write(slot);
        p.Write(itemid);
        p.Write(num);
        m_GameSession.SendPacket(p);
    }

    public void SendMoneyExchange(uint id, uint num)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_MONEYEXCHANGE);
        // Body is exchange id and count. The pet exchange and pet egg requests that follow send
        // only an id.
        p.Write(id);
        p.Write(num);
        m_GameSession.SendPacket(p);
    }

    public void SendPetExchange(uint id)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_PET_EXCHANGE);
        p.Write(id);
        m_GameSession.SendPacket(p);
    }

    //发送换宠物蛋
    public void SendPetEgg(uint id)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_PETEGG_COMPOUND);
        p.Write(id);
        m_GameSession.SendPacket(p);
    }

    /// <summary>
    /// Result 0 carries a count and an item id. A count of 0 reuses the generic failure text, an
    /// item id of 0 shows another text, and otherwise both are formatted into the success text. The
    /// buy form is closed and BLOOD_EXCHANGE_SUC raised for every result.
    /// </summary>
    void HandleMoneyExchangeResp(NetPacket packet)
    {
        uint ret = 0;
        packet.Read(out ret);
        if (ret == 0)
        {
            uint num = 0;
            uint itemid = 0;
            packet.Read(out num);
            packet.Read(out itemid);

            if (num == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000302));
            }
            else if (itemid == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000304));
            }
            else
            {
                // The quality color's hex string goes in square brackets ahead of the name and [-]
                // closes it. This is the inline color markup that NGUI labels parse.
                string itemname = string.Format("[{0}]{1}[-]",DataManager.GetItemHexQualityColor(DataManager.GetItemQuality(itemid)),DataManager.GetItemName(itemid));           
                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100624), num,itemname));
            }
        }
        else if (ret == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000303));
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000302));
        }

        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_BUY);
        MPEventManager.Instance.AddNewEvent(MPETypes.BLOOD_EXCHANGE_SUC);
    }

    //处理换宠物蛋返回
    public void HandlePetEggCompoundResp(NetPacket recvPacket)
    {
        // Result 0 carries the item id, shown as a quality-colored name followed by a fixed text.
        // Any other result shows one failure text. PET_EGG_COMPOUND is raised either way.
        uint ret = 0;
        uint itemid = 0;
        recvPacket.Read(out ret);
        if (ret == 0)
        {
            recvPacket.Read(out itemid);

            HintUILayer.Instance.PopMsgBox(string.Format("[{0}]{1}[-]{2}",
                DataManager.GetItemHexQualityColor(DataManager.GetItemQuality(itemid)),
                DataManager.GetItemName(itemid),
                DataManager.GetStringLangById(98350008)
                ));
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000268)));
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.PET_EGG_COMPOUND);
    }


    /// <summary>
    /// Result 0 carries the new item id. It is stored on the hatch view when that view exists and
    /// is formatted into the message with a lower-cased color string. 502 and other codes get
    /// separate texts, and PET_COMPOUND is raised for every result.
    /// </summary>
    public void HandlePetExchangeResp(NetPacket recvPacket)
    {
        uint ret = 0;
        recvPacket.Read(out ret);
        if (ret == 0)
        {
            uint itemid;
            recvPacket.Read(out itemid);
            if (PetHatchBagView.Instance != null)
            {
                PetHatchBagView.Instance.m_PetItemId = itemid;
            }
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100611), DataManager.GetItemHexQualityColor(DataManager.GetItemQuality(itemid)).ToLower(), DataManager.GetItemName(itemid)));
        }
        else if (ret == 502)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000302));
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.PET_COMPOUND);
    }



	/// <summary>
	/// On 500 the item id and count follow and are shown as a single reward entry. The error texts
	/// match those in HandleVenderGetShopItemList. BUY_RANDOM_MERCHANT_GOODS is raised whatever the
	/// result.
	/// </summary>
	public void HandleVenderShopBuyItem(NetPacket recvPacket)
	{

		int packerrorid;
		recvPacket.Read(out packerrorid);


		if (packerrorid == 500)
		{
			List<ZalleVik.UIItemData> items = new List<ZalleVik.UIItemData>();
			uint itemid = 0;
            uint buynum = 0;
			recvPacket.Read(out itemid);
            recvPacket.Read(out buynum);
			items.Add(Item.CreateGameItemData(itemid,buynum));
			HintUILayer.Instance.PopMsgBox(items);

		}
		else if (packerrorid == 576)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000788));
		}
		else if (packerrorid == 577)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000789));
		}
		else if (packerrorid == 578)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000790));
		}
		else if (packerrorid == 579)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000791));
		}
		else if (packerrorid == 554)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000792));
		}
		else if (packerrorid == 580)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000793));
		}
		else if (packerrorid == 581)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000794));
		}

        MPEventManager.Instance.AddNewEvent(MPETypes.BUY_RANDOM_MERCHANT_GOODS);
	}

    /// <summary>
    /// Layout is a byte count, then item id and count pairs, so at most 255 entries. The list is
    /// replaced, not appended to. ShowItemForm is pushed only after all pairs are stored, so it
    /// sees the complete batch.
    /// </summary>
    public void HandlePickItemNote(NetPacket recvPacket)
    {
        byte count = 0;
        recvPacket.Read(out count);
        m_pickupItem.Clear();
        for (byte i = 0; i < count; ++i)
        {
            uint itemid = 0;
            uint num = 0;
            recvPacket.Read(out itemid);
            recvPacket.Read(out num);

            PickupItem item = new PickupItem();
            item.itemid = itemid;
            item.count = num;
            m_pickupItem.Add(item);
        }

        ZalleVik.MainUILayer.Instance.PushForm("ShowItemForm"); 
    }
    /// <summary>
    /// On 500 the crafted item id and a score are stored in fields, then a flag. An id without a
    /// prototype returns before the event and sound. When the flag is set, returned silver follows
    /// and is shown with the split item at its minimum count, if one is defined. Otherwise a slot
    /// follows for equipNeedToShowSlot.
    /// </summary>
    void HandleEquipMakeResp(NetPacket recvPacket)
    {
        uint ret = 0;
        recvPacket.Read(out ret);
        if (ret == 500)
        {
            bool hasReturnMoney = false;
            recvPacket.Read(out equipMakeItemId);
            recvPacket.Read(out equipMakeDemonScore);
            recvPacket.Read(out hasReturnMoney);

            ItemPrototype item = DataManager.GetItemPrototype(equipMakeItemId);
            if (item == null)
                return;

            if (hasReturnMoney)
            {
                uint returnMoney;
                recvPacket.Read(out returnMoney);

                equipNeedToShowSlot = 0;

                List<ZalleVik.UIItemData> items = new List<UIItemData>();

                ItemEquip ie = null;
                
                // The split item is added only when a template exists and its split id is nonzero.
                // Otherwise the pop-up lists just the silver.
                if (ItemEquip.mTemplateList.TryGetValue(equipMakeItemId,out ie) && ie.splititemid != 0)
                {
                    items.Add(Item.CreateGameItemData(ie.splititemid,ie.splititemnummin));
                }

                items.Add(Item.CreateGameItemDataMoney(CurrencyType.eSilver, returnMoney));
                HintUILayer.Instance.PopMsgBox(items);
            }
            else
            {
                recvPacket.Read(out equipNeedToShowSlot);
            }


			MPEventManager.Instance.AddNewEvent(MPETypes.EQUIP_MAKE_SUC);

            AudioController.Play("ui_32");
        }
		else if (ret == 555)
		{
			HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000130));
		}
    }
    /// <summary>
    /// 500 pops text and plays a sound. 537 names diamonds as the missing currency. Other codes are
    /// silent.
    /// </summary>
    void HandleEquipQualityAttWashResp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);

        if (Error == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000301));
            AudioController.Play("ui_30");
        }
        else if (Error == 537)
        {
            uint moneytype = (uint)CurrencyType.eDiamond;
            HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneytype));
        }
    }

    /// <summary>
    /// Only 518 is reported, as a diamond shortage. A successful wash produces no message here.
    /// </summary>
    void HandleSoulWashResp(NetPacket recvPacket)
    {
        uint Error;
        recvPacket.Read(out Error);

        if (Error == 518)
        {
            uint moneytype = (uint)CurrencyType.eDiamond;
            HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneytype));
        }
    }

    public void SendUnlockReward(uint id)
    {
        NetPacket p = NetPacket.CreateNetPacket((int)Opcodes.CMSG_UNLOCK_REWARD);
        // Body is only the reward id.
        p.Write(id);
        m_GameSession.SendPacket(p);
    }
    /// <summary>
    /// 500 pops a message. Any other result raises the hero's locally held I32 value at index 32 by
    /// one, without touching the server.
    /// </summary>
    private void HandleUnlockRewardResp(NetPacket packet)
    {
        int packerrorid;
        packet.Read(out packerrorid);
        if (packerrorid == 500)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000434));
        }
        else
        {
            int reqAmount = Hero.MyHero.selfValueMaskObject.GetI32Value(32) + 1;
            Hero.MyHero.selfValueMaskObject.SetI32Value(32, reqAmount);
        }
    }
}
