/*
 * Client-side inventory for one hero. A flat array indexed by slot id holds equipped items below
 * BAG_SLOT_START, then bag and bank items. Server packets fill it through LoadFromCreatePacket and
 * LoadItems, and add, swap and delete calls change it, each raising an MPEventManager event.
 * Equipping and unequipping only send requests through the owner's session. A separate set of
 * new-equipment hints is built by CheckNewEquip, which weighs a bag item's fighting against the
 * worn item and the current candidate for its part. RemoveCheckEquip and ClearCheckEquipData prune
 * those hints, GetCheckNewEquip reads them, and counting, lookup and fighting helpers scan fixed
 * slot ranges.
 */
using System;
using System.Collections.Generic;
using ZalleVik;

using System.Linq;

public class ItemStorage
{
    /// <summary>
    /// ITEM_BAG_SLOT mirrors the first bag slot id, and ITEMBAG_NULLSLOT mirrors the invalid slot
    /// id that the free-slot searches return.
    /// </summary>
    public const uint ITEM_BAG_SLOT = ItemDef.BAG_SLOT_START;
    public const uint ITEMBAG_NULLSLOT = ItemDef.INVALID_SLOT_ID;

    /// <summary>
    /// The owner hero supplies the game-server session that EquipItem and DeEquipItem send their
    /// requests through.
    /// </summary>
    public ItemStorage(Hero pOwner)
    {
        m_pOwner = pOwner;
    }

    ~ItemStorage()
    {
        CleanStorage();
    }

    /// <summary>
    /// Drops every reference in the item and buyback lockers. Capacities, page numbers and the
    /// new-equipment hints are left as they are, so LoadFromCreatePacket clears the hints
    /// separately.
    /// </summary>
    public void CleanStorage()
    {
        for (uint i = 0; i < m_ItemLocker.Length; ++i)
            m_ItemLocker[i] = null;

        for (uint i = 0; i < m_BuybackLocker.Length; ++i)
            m_BuybackLocker[i] = null;
    }

    public uint GetBagCapacity(){ return m_bagCapacity; }


    /// <summary>
    /// Capacity is clamped to MAX_BAG_SLOT_SIZE, so asking for more leaves the bag at the maximum.
    /// LoadFromCreatePacket writes m_bagCapacity directly and does not pass through this clamp.
    /// </summary>
    public void SetBagCapacity(uint capacity) { m_bagCapacity = Math.Min(capacity, ItemDef.MAX_BAG_SLOT_SIZE); }

    public uint GetMaxCapacity()
    {
        return ItemDef.MAX_BAG_SLOT_SIZE;
    }

    public uint GetBankCapacity() { return m_bankCapacity; }
    /// <summary>
    /// Unlike the bag, bank capacity is stored without any upper bound.
    /// </summary>
    public void SetBankCapacity(uint capacity) { m_bankCapacity = capacity; }

    public uint GetPageNum() { return m_pageNum; }
    public void SetPageNum(uint pageNum){ m_pageNum = pageNum; }

    public uint GetBankPageNum() { return m_bankPageNum; }
    public void SetBankPageNum(uint pageNum) { m_bankPageNum = pageNum; }

    public uint GetBagType() { return m_storageBagType; }
    public void SetBagType(uint bagType) { m_storageBagType = bagType; }

    /// <summary>
    /// Bag slot ids are offset by BAG_SLOT_START while equip slot ids equal their index. A UI bag
    /// index of 3 maps to BAG_SLOT_START + 3, and GetUISlotNum subtracts the offset back out.
    /// </summary>
    public uint GetBagSlotSlotId(uint nIndex) { return nIndex + ItemDef.BAG_SLOT_START; }
    public uint GetEquipSlotSlotId(uint nIndex) { return nIndex; }
    public uint GetUISlotNum(uint SlotNum) { return SlotNum - ItemDef.BAG_SLOT_START; }

    /// <summary>
    /// A slot is unlocked only if it lies in the bag range below BAG_SLOT_START + m_bagCapacity, or
    /// in the bank range below BANK_SLOT_START + m_bankCapacity. Anything outside those two windows
    /// reports locked. With a bag capacity of 30, bag slots BAG_SLOT_START through BAG_SLOT_START +
    /// 29 are open and the next one is locked.
    /// </summary>
    public bool IsSlotLock(uint slot)
    {
        if ((IsBagSlot(slot) && slot < ItemDef.BAG_SLOT_START + m_bagCapacity) ||
            (IsBankSlot(slot) && slot < ItemDef.BANK_SLOT_START + m_bankCapacity))
            return false;

        return true;
    }

    public uint GetUpgradeState() { return m_upgradeState; }
    public void SetUpgradeState(uint upgradeState) { m_upgradeState = upgradeState; }

    public uint GetSysTime() { return m_sysTime; }
    public void SetSysTime(uint systime) { m_sysTime = systime; }

    /// <summary>
    /// The event argument packs both slots into one 64-bit value, with the source in the low 32
    /// bits and the destination in the high 32. Swapping slot 45 into 46 sends 46 * 2^32 + 45. The
    /// event is raised whether or not the swap succeeded.
    /// </summary>
    public bool SwapItem(uint srcSlot, uint dstSlot)
    {
        InventoryError result = _SwapSlotItem(srcSlot, dstSlot);
        MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_SWAP, (((ulong)srcSlot) << 0) | (((ulong)dstSlot) << 32));

        return result == InventoryError.InvErrorOK;
    }

    /// <summary>
    /// Maps an equip part value to the bag slot of the best unequipped candidate for that part.
    /// CheckNewEquip fills it and GetCheckNewEquip reads it.
    /// </summary>
    public Dictionary<uint, uint> itemNewEquipSlotDic = new Dictionary<uint, uint>();
    /// <summary>
    /// Bag slots of life-skill and alchemy-skill scrolls to be shown as new usable items, kept in
    /// ascending order by CheckNewEquip.
    /// </summary>
    public List<uint> itemNewUseSlotList = new List<uint>();


    /// <summary>
    /// Empties both hint collections and raises ITEM_EQUIP_CHANGE so views refresh.
    /// LoadFromCreatePacket calls it before reloading the inventory.
    /// </summary>
    public void ClearCheckEquipData()
    {
        itemNewEquipSlotDic.Clear();
        itemNewUseSlotList.Clear();

        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_EQUIP_CHANGE);
    }
    /// <summary>
    /// Prunes the hint for the item in a slot; EquipItem calls it before sending its request. For
    /// equipment, the part's entry is dropped when it points at this slot, or when it points at
    /// another item whose fighting is lower than this one's. Otherwise the entry stays. For
    /// non-equipment the slot is removed from the use list. The change event fires only when the
    /// slot holds an item.
    /// </summary>
    public void RemoveCheckEquip(uint slot)
    {
        Item item = GetItem(slot);
        if (item != null)
        {
            if (item.GetEquip() != null)
            {
                if (itemNewEquipSlotDic.ContainsKey(item.GetEquip().part))
                {
                    if (itemNewEquipSlotDic[item.GetEquip().part] == slot)
                    {
                        itemNewEquipSlotDic.Remove(item.GetEquip().part);
                    }
                    else
                    {
                        // Here the part's entry points at a different slot, so that item is
                        // compared with the one being pruned.
                        Item itemInSlot = GetItem(Hero.MyHero.GetItemStorage().itemNewEquipSlotDic[item.GetEquip().part]);
                        if (itemInSlot != null)
                        {
                            if (itemInSlot.GetEquip() != null)
                            {
                                if (itemInSlot.GetFighting() < item.GetFighting())
                                {
                                    itemNewEquipSlotDic.Remove(item.GetEquip().part);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if(itemNewUseSlotList.Contains(slot))
                {
                    itemNewUseSlotList.Remove(slot);
                }
            }

            MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_EQUIP_CHANGE);
        }
    }

    /// <summary>
    /// Equipment hints come before usable-item hints. When the dictionary has entries, the item
    /// comes from the first entry its enumerator yields; otherwise it comes from the lowest slot in
    /// the use list. Returns null when both are empty or the chosen slot is empty.
    /// </summary>
    public Item GetCheckNewEquip()
    {
        Item item = null;
        if (itemNewEquipSlotDic.Count > 0)
        {
            var en = itemNewEquipSlotDic.GetEnumerator();
            if (en.MoveNext())
            {
                item = GetItem(en.Current.Value);
            }
            en.Dispose();
        }
        else if (itemNewUseSlotList.Count > 0)
        {
            item = GetItem(Hero.MyHero.GetItemStorage().itemNewUseSlotList[0]);
        }

        return item;
    }

    /// <summary>
    /// Re-evaluates every unlocked bag slot of the current hero's storage and passes both filters
    /// through. An empty slot in the range drops any hint that pointed at it.
    /// </summary>
    public void CheckAllNewEquip(uint noContainSubType=0,uint ContainType = 0)
    {
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + Hero.MyHero.GetItemStorage().GetBagCapacity(); i++)
        {
            CheckNewEquip(i, noContainSubType, ContainType);
        }
    }

    /// <summary>
    /// Updates the hints for one slot. An occupied slot is screened by level, hero type and the two
    /// filters. Equipment of the listed sub types then competes by fighting for its part, and skill
    /// scrolls join the use list. An emptied slot loses whatever hint it had. Both paths push the
    /// new-equipment view unless the loading form is on top.
    /// </summary>
    void CheckNewEquip(uint itemSlot, uint noContainSubType = 0, uint ContainType = 0)
    {
        Item item = Hero.MyHero.GetItemStorage().GetItem(itemSlot);
        if (item != null)
        {
            // A required level of 0 means no restriction; otherwise an item needing level 20 is
            // skipped for a level 15 hero.
            if (item.GetRequireLevel() > 0 && item.GetRequireLevel() > Hero.MyHero.Level)
            {
                //按等级
                return;
            }

            // The hero type limit is a bit mask. A limit of 0b0101 against a hero type of 0b0010
            // ANDs to zero, so the item is skipped. A limit of 0 allows every type.
            if (item.GetHeroTypeLimit() > 0 &&
              ((item.GetHeroTypeLimit() & Hero.MyHero.GetI32Value((uint)enum_ACTOR_INTS.ACTOR_INT_HERO_TYPE))) == 0)
            {
                //按职业
                return;
            }
            // Fashion-weapon equipment gives no hint while the hero is level 12 or below.
            if(item.m_pProto.type == (uint)ItemDef.Type.I_TYPE_EQUIP && item.m_pProto.subType == (uint)ItemDef.EquipType.I_EQUIP_TYPE_FASHIONWEAPON
                && Hero.MyHero.Level<=12)
            {
                //快捷飞剑无效
                //按等级
                return;
            }

            // A nonzero noContainSubType excludes fashion weapons. A nonzero ContainType keeps
            // only items whose prototype type equals it.
            if (noContainSubType!=0 && item.m_pProto.subType == (uint)ItemDef.EquipType.I_EQUIP_TYPE_FASHIONWEAPON)
            {
                return;
            }
            if (ContainType != 0 && item.m_pProto.type != ContainType)
            {
                return;
            }
            // Only these sub types compete for a part: weapon through shoes, talisman through
            // wing, plus fashion weapon and mount, taking the ranges in EquipType enum order.
            if (item.m_pProto.type == (uint)ItemDef.Type.I_TYPE_EQUIP && item.GetEquip() != null)
            {
                //装备
                if (item.m_pProto.subType >= (uint)ItemDef.EquipType.I_EQUIP_TYPE_WEAPON && 
                    item.m_pProto.subType <= (uint)ItemDef.EquipType.I_EQUIP_TYPE_SHOES 
                    || item.m_pProto.subType >= (uint)ItemDef.EquipType.I_EQUIP_TYPE_TALISMAN && item.m_pProto.subType <= (uint)ItemDef.EquipType.I_EQUIP_TYPE_WING
                    || item.m_pProto.subType == (uint)ItemDef.EquipType.I_EQUIP_TYPE_FASHIONWEAPON || item.m_pProto.subType == (uint)ItemDef.EquipType.I_EQUIP_TYPE_MOUNT)
                {
                    // The equip part value is used directly as the slot id of the currently worn
                    // item.
                    Item equip = Hero.MyHero.GetItemStorage().GetItem(item.GetEquip().part);
                    // With nothing worn in that part, the item becomes the candidate if the part
                    // has none. It also replaces an existing candidate whose fighting is strictly
                    // lower. A tie keeps the earlier slot, so a candidate at 300 stays when this
                    // item is also 300.
                    if (equip == null)
                    {
                        if (itemNewEquipSlotDic.ContainsKey(item.GetEquip().part))
                        {
                            Item itemInSlot = Hero.MyHero.GetItemStorage().GetItem(itemNewEquipSlotDic[item.GetEquip().part]);
                            if (itemInSlot != null)
                            {
                                if (itemInSlot.GetFighting() < item.GetFighting())
                                {
                                    itemNewEquipSlotDic[item.GetEquip().part] = itemSlot;
                                }
                            }
                        }
                        else
                        {
                            itemNewEquipSlotDic.Add(item.GetEquip().part, itemSlot);
                        }
                    }
                    else
                    {
                        // When something is worn, fashion weapons never become candidates. An
                        // existing candidate is compared only with this item, while a new entry is
                        // added only when this item's fighting beats the worn one. With the worn
                        // item at 500, an item at 520 adds the hint and one at 480 does not.
                        if (item.m_pProto.subType != (uint)ItemDef.EquipType.I_EQUIP_TYPE_FASHIONWEAPON)
                        {
                            if (itemNewEquipSlotDic.ContainsKey(item.GetEquip().part))
                            {
                                Item itemInSlot = Hero.MyHero.GetItemStorage().GetItem(itemNewEquipSlotDic[item.GetEquip().part]);
                                if (itemInSlot != null)
                                {
                                    if (itemInSlot.GetFighting() < item.GetFighting())
                                    {
                                        itemNewEquipSlotDic[item.GetEquip().part] = itemSlot;
                                    }
                                }
                            }
                            else if (equip.GetFighting() < item.GetFighting())
                            {
                                itemNewEquipSlotDic.Add(item.GetEquip().part, itemSlot);
                            }
                        }
                        
                    }
                }
            }
            // Scroll items are added once each; the Contains check keeps a slot from being listed
            // twice.
            if (item.m_pProto.type == (uint)ItemDef.Type.I_TYPE_LIFE_SKILL_SCROLL ||
                        item.m_pProto.type == (uint)ItemDef.Type.I_TYPE_ALCHEMY_SKILL_SCROLL)
            {
                if (itemNewUseSlotList.Contains(itemSlot) == false)
                {
                    itemNewUseSlotList.Add(itemSlot);
                }
            }

            // Both collections are rebuilt from sorted sequences after every occupied-slot update,
            // which replaces the field instances. Any reference taken to the old collection
            // earlier no longer reflects later changes.
            itemNewEquipSlotDic = itemNewEquipSlotDic.OrderBy(d => d.Key).ToDictionary(d => d.Key, d => d.Value);
            itemNewUseSlotList = itemNewUseSlotList.OrderBy(l => l).ToList<uint>();

            // The view is skipped while the loading form is topmost. Otherwise PushFormSingle is
            // called and the view refreshed, even when this call changed no hint.
            if (HintUILayer.Instance.IsTopmostFormType(FormType.FORM_TYPE_LOADING) == false)
            {
                NewEquipView newEquipView = (HintUILayer.Instance.PushFormSingle(FormType.FORM_TYPE_NEWEQUIPVIEW) as NewEquipView);
                newEquipView.RefreshNewUseData();
            }
        }
        else
        {
            // An emptied slot drops the first equipment hint pointing at it. Breaking right after
            // Remove keeps the enumerator from advancing over the modified dictionary.
            foreach (var d in itemNewEquipSlotDic)
            {
                if (d.Value == itemSlot)
                {
                    itemNewEquipSlotDic.Remove(d.Key);
                    break;
                }
            }

            if (itemNewUseSlotList.Contains(itemSlot))
            {
                itemNewUseSlotList.Remove(itemSlot);
            }

            if (HintUILayer.Instance.IsTopmostFormType(FormType.FORM_TYPE_LOADING) == false)
            {
                NewEquipView newEquipView = (HintUILayer.Instance.PushFormSingle(FormType.FORM_TYPE_NEWEQUIPVIEW) as NewEquipView);
                newEquipView.RefreshNewUseData();
            }
        }
    }

    /// <summary>
    /// Places the item, then on success updates the new-equipment hints for that slot and raises
    /// ITEM_ADD with the slot id. On failure neither step happens.
    /// </summary>
    public InventoryError AddItemToSlot(Item pItem, uint iSlot)
    {
        InventoryError addToSlotResult = _AddItem(pItem, iSlot);
        if (addToSlotResult == InventoryError.InvErrorOK)
        {
            CheckNewEquip(iSlot);
            MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_ADD, (ulong)iSlot);
        }
        return addToSlotResult;
    }

    /// <summary>
    /// A null item yields ErrItemNotFound; otherwise the item's own CanEquip chooses between OK and
    /// ErrEquipCant.
    /// </summary>
    public InventoryError CanEquipItem(Item pItem)
    {
        if (pItem == null)
            return InventoryError.ErrItemNotFound;
        if (pItem.CanEquip())
            return InventoryError.InvErrorOK;
        else
            return InventoryError.ErrEquipCant;
    }

    /// <summary>
    /// Equipping only sends a request through the owner's session and does not move the item in the
    /// locker. The slot's hint is pruned first. Mounts target ES_MOUNT, and other equipment targets
    /// the slot mapped from its part. Any non-null item returns OK, including one with neither a
    /// mount nor an equip component, for which nothing is sent.
    /// </summary>
    public InventoryError EquipItem(Item pItem)
    {
        if (pItem == null)
            return InventoryError.ErrItemNotFound;

        RemoveCheckEquip(pItem.GetSlot());

        if(pItem.GetItemType() == (uint)ItemDef.Type.I_TYPE_MOUNT)
        {
            ItemMount mount = pItem.GetMount();
            if(mount != null)
            {
                m_pOwner.GameServerSession.m_ItemHandler.SendEquipItem(
                    pItem.GetSlot(), pItem.GetGuid(), true, ItemDef.ES_MOUNT);
            }
        }
        else
        {
            ItemEquip pEquip = pItem.GetEquip();
            if (pEquip != null)
            {
                uint equipSlotId = GetValidEquipSlotByType((ItemEquip.EQUIP_PART)pEquip.part);

                m_pOwner.GameServerSession.m_ItemHandler.SendEquipItem(
                    pItem.GetSlot(), pItem.GetGuid(), true, equipSlotId);

                AudioController.Play("ui_03");
            }
        }

        return InventoryError.InvErrorOK;
    }

    /// <summary>
    /// Sends an unequip request with the false flag and the chosen destination slot, then plays the
    /// unequip sound. The locker itself is left unchanged here.
    /// </summary>
    public InventoryError DeEquipItem(Item pItem, uint destSlot)
    {
        if (pItem == null)
            return InventoryError.ErrItemNotFound;

        m_pOwner.GameServerSession.m_ItemHandler.SendEquipItem(
            pItem.GetSlot(), pItem.GetGuid(), false, destSlot);

        AudioController.Play("ui_04");

        return InventoryError.InvErrorOK;
    }

    public bool IsEquipped(uint itemid)
    {
        return true;
    }

    /// <summary>
    /// An expire time of 0 means the item never expires. Otherwise it counts as expired once
    /// m_sysTime reaches that time: with an expiry of 1000, a system time of 999 is still valid and
    /// 1000 is expired.
    /// </summary>
    public bool IsExpired(Item pItem)
    {
        uint dwExpireTime = pItem.GetExpireTime();

        if (dwExpireTime == 0)
            return false;

        if (m_sysTime < dwExpireTime)
            return false;

        return true;
    }

    /// <summary>
    /// Empty or out-of-range slots count as not expired.
    /// </summary>
    public bool IsSlotItemExpired(uint slot)
    {
        Item pItem = GetItem(slot);
        if (pItem != null)
        {
            return IsExpired(pItem);
        }
        return false;
    }

    public void GotNewItem(uint itemId, uint slot)
    {
        Item pTargetItem = GetItem(slot);
        if (pTargetItem == null)
            return;

        if (pTargetItem.GetItemId() != itemId)
            return;

        if (pTargetItem.CanEquip() && !pTargetItem.IsFashion())
        {
            if (pTargetItem.GetEquip() == null)
                return;

            Item pTemp = GetItem(pTargetItem.GetEquip().part);
            if (pTemp == null)
                return;

            if (pTemp.GetFighting() < pTargetItem.GetFighting())
            {
                return;
            }
        }
    }

    public void UseHPMedicine()
    {
        Item item = GetItemById(160001);
        if (item == null)
            return;
    }

    public void GetMedicineSlots(List<uint> medNumVec)
    {
        uint itemNum1 = 0;
        uint itemNum2 = 0;
        uint itemNum3 = 0;
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + GetBagCapacity(); i++)
        {
            Item item = GetItem(i);
            if (item == null)
                continue;
            if (item.GetItemType() != (uint)ItemDef.Type.I_TYPE_CONSUME)
                continue;
            if (item.GetSubType() != (uint)ItemDef.ConsumeType.I_CONSUME_TYPE_HPMEDICINE)
                continue;
        }

        medNumVec.Add(itemNum1);
        medNumVec.Add(itemNum2);
        medNumVec.Add(itemNum3);
    }

    /// <summary>
    /// iSlot is unsigned, so only the upper bound ALL_SLOT_SIZE actually restricts it.
    /// </summary>
    public bool VerifySlots(uint iSlot)
    {
        return (0 <= iSlot && iSlot < ItemDef.ALL_SLOT_SIZE);
    }
    /// <summary>
    /// Out-of-range slot ids yield null instead of indexing the array, so callers can pass
    /// unchecked ids.
    /// </summary>
    public Item GetItem(uint iSlot)
    {
        return VerifySlots(iSlot) ? m_ItemLocker[iSlot] : null;
    }
    /// <summary>
    /// Linear search across every slot, equip, bag and bank alike. The first item whose guid
    /// matches wins, and null is returned if none does.
    /// </summary>
    public Item GetItemByGuid(ulong itemGuid)
    {
        for (uint i = 0; i < ItemDef.ALL_SLOT_SIZE; ++i)
        {
            if (GetItem(i) != null && GetItem(i).GetGuid() == itemGuid)
            {
                return GetItem(i);
            }
        }
        return null;
    }

    /// <summary>
    /// Checks by reference identity whether the item sits in slots 0 through 5, the wing slot or
    /// the three badge slots. Other equip slots are not considered.
    /// </summary>
    public bool IsWear(Item item)
    {
        for (uint index = 0; index < 6; index++)
        {
            Item me = GetItem(index);
            if (me != null && me == item)
            {
                return true;
            }
        }
        Item item_ = GetItem(ItemDef.ES_WING);
        if (item_ != null && item_ == item)
        {
            return true;
        }
        for (uint index = ItemDef.ES_BADGE1; index <= ItemDef.ES_BADGE3; index++)
        {
            Item me = GetItem(index);
            if (me != null && me == item)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Scans the whole bag range up to BAG_SLOT_END, not just the unlocked capacity, and returns
    /// the first stack with the id.
    /// </summary>
    public Item GetItemById(uint itemId)
    {
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_END; i++)
        {
            Item pItem = GetItem(i);
            if (pItem != null)
            {
                if (pItem.GetItemId() == itemId)
                    return pItem;
            }
        }
        return null;
    }
    /// <summary>
    /// Counts every bound bag stack with the id across the full bag range and reports whether that
    /// count is positive.
    /// </summary>
    public bool ValidItemIdIsBind(uint itemId)
    {
        //用于判断背包中的物品是否有绑定
        int boundCount = 0;
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_END; i++)
        {
            Item pItem = GetItem(i);
            if (pItem != null && pItem.GetItemId() == itemId 
             && pItem.IsBinded())
            {
                boundCount++;
            }
        }
        return boundCount > 0 ? true : false;
    }
    /// <summary>
    /// Sums the stack sizes of bag items with the id and a matching bind state. A bound stack of 5
    /// and an unbound stack of 3 give 5 when isBind is true. Unlike GetItemCount, an overlap of 0
    /// adds nothing.
    /// </summary>
    public int GetItemNum(uint itemId, bool isBind)
    {
        int totalCount = 0;
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_END; i++)
        {
            Item pItem = GetItem(i);
            if (pItem != null && pItem.GetItemId() == itemId && pItem.IsBinded() == isBind)
            {
                totalCount += (int)pItem.GetOverlap();
            }
        }
        return totalCount;
    }
    // 判断slot属于哪个slot范围
    public bool IsBankSlot(uint slot)
    {
        // Both bounds are inclusive, so BANK_SLOT_END itself is a bank slot; the capacity check
        // lives in IsSlotLock.
        return ((ItemDef.BANK_SLOT_START <= slot) && (slot <= ItemDef.BANK_SLOT_END));
    }
    /// <summary>
    /// Includes BAG_SLOT_END itself, whereas the loops in GetItemById and FindFreeBagSubSlot(proto)
    /// stop before it.
    /// </summary>
    public bool IsBagSlot(uint slot)
    {
        return ((ItemDef.BAG_SLOT_START <= slot) && (slot <= ItemDef.BAG_SLOT_END));
    }
    /// <summary>
    /// Equip slots are all ids below BAG_SLOT_START.
    /// </summary>
    public bool IsEquipSlot(uint slot)
    {
        return ((0 <= slot) && (slot < ItemDef.BAG_SLOT_START));
    }

    // 寻找空包裹
    public uint FindFreeBagSubSlot()
    {
        // Returns the lowest empty unlocked bag slot, or INVALID_SLOT_ID when every slot from
        // BAG_SLOT_START to BAG_SLOT_START + capacity - 1 is filled.
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + m_bagCapacity; i++)
        {
            if (GetItem(i) == null)
                return i;
        }

        return ItemDef.INVALID_SLOT_ID;
    }

    public uint FindFreeBankSubSlot()
    {
        // Same search over the unlocked bank window, bounded by m_bankCapacity.
        for (uint i = ItemDef.BANK_SLOT_START; i < ItemDef.BANK_SLOT_START + m_bankCapacity; i++)
        {
            if (GetItem(i) == null)
                return i;
        }

        return ItemDef.INVALID_SLOT_ID;
    }

    /// <summary>
    /// Consults neither proto nor the unlocked capacity. It returns the lowest empty slot anywhere
    /// before BAG_SLOT_END, so the result can lie in a locked part of the bag.
    /// </summary>
    public uint FindFreeBagSubSlot(ItemPrototype proto)
    {
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_END; i++)
        {
            if (GetItem(i) == null)
                return i;
        }

        return ItemDef.INVALID_SLOT_ID;
    }



    /// <summary>
    /// Maps an equip part to its equip slot constant. Any part without a case, such as an
    /// out-of-range cast value, gives INVALID_SLOT_ID, which EquipItem then sends as the target.
    /// </summary>
    public uint GetValidEquipSlotByType(ItemEquip.EQUIP_PART type)
    {
        switch (type)
        {
            case ItemEquip.EQUIP_PART.EP_WEAPON:
                {
                    return ItemDef.ES_WEAPON;
                }
            case ItemEquip.EQUIP_PART.EP_HAT:
                {
                    return ItemDef.ES_HAT;
                }
            case ItemEquip.EQUIP_PART.EP_CLOTHES:
                {
                    return ItemDef.ES_CLOTHES;
                }
            case ItemEquip.EQUIP_PART.EP_SHOES:
                {
                    return ItemDef.ES_SHOES;
                }
            case ItemEquip.EQUIP_PART.EP_NECKLACE:
                {
                    return ItemDef.ES_NECKLACE;
                }
            case ItemEquip.EQUIP_PART.EP_RING:
                {
                    return ItemDef.ES_RING;
                }
            case ItemEquip.EQUIP_PART.EP_TALENT:
                {
                    return ItemDef.ES_TALENT;
                }
            case ItemEquip.EQUIP_PART.EP_TALISMAN:
                {
                    return ItemDef.ES_TALISMAN;
                }
            case ItemEquip.EQUIP_PART.EP_FASHION:
                {
                    return ItemDef.ES_FAHSION;
                }
            case ItemEquip.EQUIP_PART.EP_MOUNT:
                {
                    return ItemDef.ES_MOUNT;
                }
            case ItemEquip.EQUIP_PART.EP_SUPPLY:
                {
                    return ItemDef.ES_SUPPLY;
                }
            case ItemEquip.EQUIP_PART.EP_HAIR:
                {
                    return ItemDef.ES_HAIR;
                }
            case ItemEquip.EQUIP_PART.EP_BODY:
                {
                    return ItemDef.ES_BODY;
                }
            case ItemEquip.EQUIP_PART.EP_WING:
                {
                    return ItemDef.ES_WING;
                }
            case ItemEquip.EQUIP_PART.EP_FASHIONWEAPON:
                {
                    return ItemDef.ES_FAHSION_WEAPON;
                }
            case ItemEquip.EQUIP_PART.EP_BADGE1:
                {
                    return ItemDef.ES_BADGE1;
                }
            case ItemEquip.EQUIP_PART.EP_BADGE2:
                {
                    return ItemDef.ES_BADGE2;
                }
            case ItemEquip.EQUIP_PART.EP_BADGE3:
                {
                    return ItemDef.ES_BADGE3;
                }
            default:
                {
                    break;
                }
        }
        return ItemDef.INVALID_SLOT_ID;
    }

    /// <summary>
    /// Counts only unlocked bag slots, and a stack whose overlap is 0 still counts as one item, so
    /// stacks of 0, 4 and 1 give 6.
    /// </summary>
    public uint GetItemCountFromBag(uint itemid)
    {
        uint totalCount = 0;
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + GetBagCapacity(); i++)
        {
            Item item = GetItem(i);
            if (item == null)
                continue;
            if (item.GetItemId() != itemid)
                continue;

            totalCount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1);

        }
        return totalCount;
    }
    /// <summary>
    /// Counts equip slots, unlocked bag slots and, when asked, unlocked bank slots. It applies the
    /// same rule that an overlap of 0 counts as one.
    /// </summary>
    public uint GetItemCount(uint itemid, bool bIncludeBank = false)
    {
        uint totalcount = 0;
        for (uint i = ItemDef.EQUIP_SLOT_START; i < ItemDef.BAG_SLOT_START; i++)
        {
            Item item = GetItem(i);
            if (item == null)
                continue;
            if (item.GetItemId() != itemid)
                continue;

            totalcount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1);

        }
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + GetBagCapacity(); i++)
        {
            Item item = GetItem(i);
            if (item == null)
                continue;
            if (item.GetItemId() != itemid)
                continue;

            totalcount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1);

        }
        if (bIncludeBank)
        {
            for (uint i = ItemDef.BANK_SLOT_START; i < ItemDef.BANK_SLOT_START + GetBankCapacity(); i++)
            {
                Item item = GetItem(i);
                if (item == null)
                    continue;
                if (item.GetItemId() != itemid)
                    continue;

                totalcount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1);
            }
        }
        Debuger.LogError("nCount" + totalcount);
        return totalcount;
    }
    /// <summary>
    /// Covers the same ranges as the two-argument overload, but counts only stacks whose bound
    /// state equals bBind.
    /// </summary>
    public uint GetItemCount(uint itemid, bool bBind, bool bIncludeBank)
    {
        uint totalcount = 0;
        for (uint i = ItemDef.EQUIP_SLOT_START; i < ItemDef.BAG_SLOT_START; i++)
        {
            Item item = GetItem(i);
            if (item == null)
                continue;
            if (item.GetItemId() != itemid)
                continue;
            if (item.IsBinded() != bBind)
                continue;

            totalcount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1); 

        }
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + GetBagCapacity(); i++)
        {
            Item item = GetItem(i);
            if (item == null)
                continue;
            if (item.GetItemId() != itemid)
                continue;
            if (item.IsBinded() != bBind)
                continue;

            totalcount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1);
        }
        if (bIncludeBank)
        {
            for (uint i = ItemDef.BANK_SLOT_START; i < ItemDef.BANK_SLOT_START + GetBankCapacity(); i++)
            {
                Item item = GetItem(i);
                if (item == null)
                    continue;
                if (item.IsBinded() != bBind)
                    continue;
                if (item.GetItemId() != itemid)
                    continue;

                totalcount += (item.GetOverlap() > 0 ? item.GetOverlap() : 1);
            }
        }
        return totalcount;
    }
    /// <summary>
    /// Full reload: both lockers and the hints are cleared before reading. The reads must follow
    /// the packet's order of bag capacity, then bank capacity, then the item list.
    /// </summary>
    public void LoadFromCreatePacket(NetPacket recvPack)
    {
        CleanStorage();
        ClearCheckEquipData();
        recvPack.Read(out m_bagCapacity);
        recvPack.Read(out m_bankCapacity);
        LoadItems(recvPack);
    }

    /// <summary>
    /// Bank refresh: reads a new bank capacity and item list without clearing the lockers. Items
    /// from the packet overwrite their slots, while slots absent from the packet keep their old
    /// items.
    /// </summary>
    public void LoadFromBankPacket(NetPacket recvPack)
    {
        recvPack.Read(out m_bankCapacity);
        LoadItems(recvPack);
    }

    /// <summary>
    /// Each item parses its own fields from the packet, including its slot, which LoadItems then
    /// uses for placement.
    /// </summary>
    public Item CreateItemByPacket(NetPacket recvPack)
    {
        Item item = new Item();

        if (item == null)
            return null;

        item.LoadItemPacket(recvPack);
        return item;
    }
    /// <summary>
    /// When no item has the guid, the slot stays INVALID_SLOT_ID, and CheckNewEquip then sees an
    /// empty slot. Deleting before CheckNewEquip lets it drop any hint pointing at the freed slot.
    /// The call always reports InvErrorOK and raises ITEM_REMOVE with the slot.
    /// </summary>
    public InventoryError RemoveItemByGuid(ulong guid)
    {
        uint itemSLot = ItemDef.INVALID_SLOT_ID;
        Item item = GetItemByGuid(guid);
        if (item != null)
            itemSLot = item.GetSlot();

        _DeleteItem(itemSLot);
        CheckNewEquip(itemSLot);

        MPEventManager.Instance.AddNewEvent(MPETypes.ITEM_REMOVE, (ulong)itemSLot);

        return InventoryError.InvErrorOK;
    }

    /// <summary>
    /// Empties the slot and marks the item as slot-less before handing it back. The id is not
    /// range-checked, so it must be a valid index.
    /// </summary>
    private Item _TakeOut(uint iSlot)
    {
        Item pItem = m_ItemLocker[iSlot];

        m_ItemLocker[iSlot] = null;

        if (pItem != null)
        {
            pItem.SetSlot(ItemDef.INVALID_SLOT_ID);
        }

        return pItem;
    }
    /**
        @brief 删除特定格子中的物品
        */
    private void _DeleteItem(uint iSlot)
    {
        // The bounds check against the array length makes an invalid id a no-op. Unlike _TakeOut,
        // this does not reset the item's own slot field.
        if (iSlot < m_ItemLocker.Length)
        {
            Item pItem = m_ItemLocker[iSlot];
            m_ItemLocker[iSlot] = null;
        }
    }
     
    /// <summary>
    /// An item without a prototype is rejected with ErrSlotNotEmpty. An id outside ALL_SLOT_SIZE
    /// stores nothing yet still returns InvErrorOK, and a valid id overwrites whatever occupies the
    /// slot.
    /// </summary>
    private InventoryError _AddItem(Item item, uint iSlot)
    {
        if (item.m_pProto == null)
        {
            item = null;
            return InventoryError.ErrSlotNotEmpty;
        }

        if (0 <= iSlot && iSlot < ItemDef.ALL_SLOT_SIZE)
        {
            m_ItemLocker[iSlot] = item;
            item.SetSlot(iSlot);
        } 

        return InventoryError.InvErrorOK;
    }

    /// <summary>
    /// Both slots are emptied first so that each item can be re-added to the other's slot. The
    /// source item goes to dstSlot, then any former destination item goes to srcSlot.
    /// </summary>
    private InventoryError _SwapSlotItem(uint srcSlot, uint dstSlot)
    {
        Item srcItem = _TakeOut(srcSlot);
        Item dstItem = _TakeOut(dstSlot);

        if (srcItem == null)
        {
            return InventoryError.ErrExchangeUnexpectSrcItem;
        }
        InventoryError error = _AddItem(srcItem, dstSlot);

        if (error != InventoryError.InvErrorOK)
        {
            return error;
        }

        if (dstItem != null)
        {
            error = _AddItem(dstItem, srcSlot);
        }

        return error;
    }

    /// <summary>
    /// The packet carries an int count, then a guid followed by the item's own data for each item.
    /// The guid is read first because CreateItemByPacket consumes the rest. Items go straight into
    /// their packet slot without new-equipment checks, and one ITEMSTORAGE_LOAD event follows the
    /// loop.
    /// </summary>
    public void LoadItems(NetPacket recvPack)
    {
        int count = 0;
        recvPack.Read(out count);

        for (uint i = 0; i < count; ++i)
        {
            ulong itemGuid;
            recvPack.Read(out itemGuid);

            Item item = CreateItemByPacket(recvPack);
            if (item == null)
                continue;

            item.SetGuid(itemGuid);

            _AddItem(item, item.GetSlot());
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.ITEMSTORAGE_LOAD);
    }
    /// <summary>
    /// Counts occupied equip slots, meaning ids below BAG_SLOT_START.
    /// </summary>
    public uint GetEquipCount()
    {
        uint nCount = 0;
        for (uint i = 0; i < ItemDef.BAG_SLOT_START; ++i)
        {
            if (m_ItemLocker[i] != null)
                ++nCount;
        }
        return nCount;
    }

    /// <summary>
    /// Returns the equip slot holding this exact instance, or 0 when none does, which callers
    /// cannot tell apart from slot 0.
    /// </summary>
    public uint GetIdByItem(Item item)
    {
        for (uint i = 0; i < ItemDef.BAG_SLOT_START; i++)
        {
            if (m_ItemLocker[i] == item)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Used and free counts cover the same unlocked range, so together they always equal the bag
    /// capacity.
    /// </summary>
    public uint GetUsedBagCapacity()
    {
        uint nCount = 0;
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + m_bagCapacity; ++i)
        {
            if (GetItem(i) != null)
            {
                ++nCount;
            }
        }
        return nCount;
    }
    public uint GetFreeBagNum()
    {
        uint nCount = 0;
        for (uint i = ItemDef.BAG_SLOT_START; i < ItemDef.BAG_SLOT_START + m_bagCapacity; ++i)
        {
            if (GetItem(i) == null)
            {
                ++nCount;
            }
        }

        return nCount;
    }

    /// <summary>
    /// The money cost depends only on the source item's strengthen level. Level 0 or below costs
    /// nothing, and levels 1 to 15 follow the table, so level 9 costs 223400. Any level from 16 up
    /// costs 1000000.
    /// </summary>
    public int GetStrengthInheritMoneyCost(Item pSrcItem, Item pDirItem)
    {
        int cost = 0;
        int level = (int)pSrcItem.GetEquipStrengthenLevel();
        if (level == 1)
        {
            cost = 500;
        }
        else if (level == 2)
        {
            cost = 1400;
        }
        else if (level == 3)
        {
            cost = 3000;
        }
        else if (level == 4)
        {
            cost = 5900;
        }
        else if (level == 5)
        {
            cost = 11300;
        }
        else if (level == 6)
        {
            cost = 22500;
        }
        else if (level == 7)
        {
            cost = 30700;
        }
        else if (level == 8)
        {
            cost = 65700;
        }
        else if (level == 9)
        {
            cost = 223400;
        }
        else if (level == 10)
        {
            cost = 237200;
        }
        else if (level == 11)
        {
            cost = 264700;
        }
        else if (level == 12)
        {
            cost = 338300;
        }
        else if (level == 13)
        {
            cost = 356300;
        }
        else if (level == 14)
        {
            cost = 432400;
        }
        else if (level == 15)
        {
            cost = 722700;
        }
        else if (level >= 16)
        {
            cost = 1000000;
        }

        return cost;
    }

    /// <summary>
    /// The item count for inheriting also follows the source's strengthen level. Levels 1 to 5 cost
    /// 1, levels 6 and 7 cost 2, level 12 costs 18, and 16 or more cost 50. A null item or level 0
    /// costs 0.
    /// </summary>
    public int GetEquipInheritItemCostNum(Item pSrcItem)
    {
        if (pSrcItem == null)
        {
            return 0;
        }
        int cost = 0;
        int level = (int)pSrcItem.GetEquipStrengthenLevel();
        if (level == 1)
        {
            cost = 1;
        }
        else if (level == 2)
        {
            cost = 1;
        }
        else if (level == 3)
        {
            cost = 1;
        }
        else if (level == 4)
        {
            cost = 1;
        }
        else if (level == 5)
        {
            cost = 1;
        }
        else if (level == 6)
        {
            cost = 2;
        }
        else if (level == 7)
        {
            cost = 2;
        }
        else if (level == 8)
        {
            cost = 3;
        }
        else if (level == 9)
        {
            cost = 6;
        }
        else if (level == 10)
        {
            cost = 7;
        }
        else if (level == 11)
        {
            cost = 10;
        }
        else if (level == 12)
        {
            cost = 18;
        }
        else if (level == 13)
        {
            cost = 20;
        }
        else if (level == 14)
        {
            cost = 30;
        }
        else if (level == 15)
        {
            cost = 40;
        }
        else if (level >= 16)
        {
            cost = 50;
        }

        return cost;
    }
    /// <summary>
    /// Returns the single highest fighting value, not a total. It looks at equipment in equip slots
    /// and unlocked bag slots, so items at 120, 300 and 250 give 300.
    /// </summary>
    public uint GetMyItemFighting()
    {
        uint sumItemFighting = 0;
        for (uint i = 0; i < ItemDef.BAG_SLOT_START + m_bagCapacity; ++i)
        {
            if (m_ItemLocker[i] == null)
                continue;

            if (m_ItemLocker[i].GetItemType() != (uint)ItemDef.Type.I_TYPE_EQUIP)
                continue;

            if (sumItemFighting < m_ItemLocker[i].GetFighting())
            {
                sumItemFighting = m_ItemLocker[i].GetFighting();
            }
        }
        return sumItemFighting;
    }
    /// <summary>
    /// Sums the strengthen share of fighting over equipment in equip slots only. The gem, soul and
    /// base variants below run the same loop with their own getter.
    /// </summary>
    public uint GetAllStrengthFighting()
    {
        uint sumItemFighting = 0;
        for (uint i = 0; i < ItemDef.BAG_SLOT_START; ++i)
        {
            if (m_ItemLocker[i] == null)
                continue;

            if (m_ItemLocker[i].GetItemType() != (uint)ItemDef.Type.I_TYPE_EQUIP)
                continue;

            sumItemFighting += m_ItemLocker[i].GetStrengthFighting();
        }
        return sumItemFighting;
    }
    public uint GetAllGemFighting()
    {
        uint sumItemFighting = 0;
        for (uint i = 0; i < ItemDef.BAG_SLOT_START; ++i)
        {
            if (m_ItemLocker[i] == null)
                continue;

            if (m_ItemLocker[i].GetItemType() != (uint)ItemDef.Type.I_TYPE_EQUIP)
                continue;

            sumItemFighting += m_ItemLocker[i].GetGemFighting();
        }
        return sumItemFighting;
    }
    public uint GetAllSoulFighting()
    { 
        uint sumItemFighting = 0;
        for (uint i = 0; i < ItemDef.BAG_SLOT_START; ++i)
        {
            if (m_ItemLocker[i] == null)
                continue;

            if (m_ItemLocker[i].GetItemType() != (uint)ItemDef.Type.I_TYPE_EQUIP)
                continue;

            sumItemFighting += m_ItemLocker[i].GetSoulFighting();
        }
        return sumItemFighting;
    }
    public uint GetAllEquipBaseFighting()
    {
        uint sumItemFighting = 0;
        for (uint i = 0; i < ItemDef.BAG_SLOT_START; ++i)
        {
            if (m_ItemLocker[i] == null)
                continue;

            if (m_ItemLocker[i].GetItemType() != (uint)ItemDef.Type.I_TYPE_EQUIP)
                continue;

            sumItemFighting += m_ItemLocker[i].GetEquipBaseFighting();
        }
        return sumItemFighting;
    }

    /// <summary>
    /// Number of unlocked bag slots counted from BAG_SLOT_START; the bag scans and IsSlotLock use
    /// it as their end.
    /// </summary>
    private uint m_bagCapacity;
    private uint m_bankCapacity;
    private uint m_pageNum;
    private uint m_bankPageNum;
    private uint m_storageBagType;
    private uint m_upgradeState;
    /// <summary>
    /// Current time that IsExpired compares against item expire times; it changes only through
    /// SetSysTime.
    /// </summary>
    private uint m_sysTime;
    /// <summary>
    /// Buyback slots; within this class they are only ever cleared.
    /// </summary>
    private Item[] m_BuybackLocker = new Item[ItemDef.MAX_BUY_BACK_SLOT_SIZE];
    /// <summary>
    /// Indexed directly by slot id across the equip, bag and bank ranges; a null entry is an empty
    /// slot.
    /// </summary>
    private Item[] m_ItemLocker = new Item[ItemDef.ALL_SLOT_SIZE];
    private Hero m_pOwner;
}
