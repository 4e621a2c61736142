/*
 * Keeps one on/off red-dot flag per event type in a static map. Each Has... method scans part of
 * the hero's or the chat cache's data and stores the result through SetFlag, which raises a
 * red-hint event so the UI can reread the flag with GetRedHintFlags. A type that was never set
 * reads as false. The Have... methods instead answer directly from the bag and the pet list
 * without touching the flags.
 */
using ZalleVik;
using System.Collections.Generic;

public class RedHintPointMgr
{
    /// <summary>
    /// How many pets can be equipped at once; HaveEquipPet stops reporting once this many are
    /// equipped.
    /// </summary>
    public const int PetFightSlotCount = 7;

    private static Dictionary<MPETypes, bool> s_Flags = new Dictionary<MPETypes, bool>();

    public static bool GetRedHintFlags(MPETypes type)
    {
        bool flag;
        return s_Flags.TryGetValue(type, out flag) && flag;
    }

    private static void SetFlag(MPETypes type, bool flag)
    {
        s_Flags[type] = flag;
        // The event is raised on every set, even when the value did not change.
        MPEventManager.Instance.AddNewRedHintEvent(type);
    }

    /// <summary>
    /// result is not read; both flags come only from the mail list. A mail counts as unread when
    /// ischecked is 0, and as a gift when it has any attachment or money.
    /// </summary>
    public static void HasMailRedTip(int result)
    {
        bool unread = false;
        bool gift = false;
        foreach (UIItemData item in GameSession.Instance.m_MailHandler.maillist)
        {
            MailDef.MailListInfo mail = item as MailDef.MailListInfo;
            if (mail == null)
            {
                continue;
            }
            unread |= mail.ischecked == 0;
            gift |= mail.hasAttachment > 0 || mail.hasMoneys > 0;
        }
        SetFlag(MPETypes.HasMailRedTip, unread);
        SetFlag(MPETypes.HasMailGiftRedTip, gift);
    }

    public static void HasApplyFriendRedTip()
    {
        SetFlag(MPETypes.HasApplyFriendRedTip, Hero.MyHero.m_Social.friendBeAddList.Count > 0);
    }

    public static void HasWhisperMsgRedTip()
    {
        bool red = false;
        foreach (UIItemData item in ServerDataCache.Instance._chatCache._localChatCacheWhipser)
        {
            ChatMsgItem msg = item as ChatMsgItem;
            red |= msg != null && msg.m_hasRed;
        }
        SetFlag(MPETypes.HasWhisperMsgRedTip, red);
    }

    public static void HasOfflineChatRedTip()
    {
        bool red = false;
        foreach (UIItemData item in Hero.MyHero.m_Social._FriendList)
        {
            SocialItemData friend = item as SocialItemData;
            red |= friend != null && friend.m_hasChatOffline;
        }
        // The offline-chat flag is stored under RED_HINT_BEGIN.
        SetFlag(MPETypes.RED_HINT_BEGIN, red);
    }

    public static void SetLogRedPoint(bool flag = true)
    {
        SetFlag(MPETypes.HasWhisperMsgRedTipSys, flag);
    }

    public static bool GetLogRedPoint()
    {
        return GetRedHintFlags(MPETypes.HasWhisperMsgRedTipSys);
    }

    /// <summary>
    /// Scans bag slots 0 to capacity-1 for an item whose prototype has the given type and subtype;
    /// returns false when there is no storage.
    /// </summary>
    private static bool HaveBagItem(uint type, uint subType)
    {
        ItemStorage storage = Hero.MyHero.GetItemStorage();
        if (storage == null)
        {
            return false;
        }
        uint capacity = storage.GetBagCapacity();
        for (uint i = 0; i < capacity; ++i)
        {
            Item item = storage.GetItem(i);
            if (item != null && item.m_pProto != null && item.m_pProto.type == type && item.m_pProto.subType == subType)
            {
                return true;
            }
        }
        return false;
    }

    public static bool HaveEggToPet()
    {
        return HaveBagItem((uint)ItemDef.ITEM_TYPE.PET, (uint)ItemDef.ITEM_SUBTYPE.PET_VALUE_COALESCE_PET);
    }

    public static bool HaveSoleToEgg()
    {
        return HaveBagItem((uint)ItemDef.ITEM_TYPE.PET, (uint)ItemDef.ITEM_SUBTYPE.PET_VALUE_COALESCE_EGG);
    }

    public static bool HaveEquipPet()
    {
        int equipped = 0;
        int unequipped = 0;
        foreach (UIItemData data in Hero.MyHero.m_lstPetStruct.Values)
        {
            MountStruct pet = data as MountStruct;
            if (pet == null)
            {
                continue;
            }
            if (pet.m_bEquipped)
            {
                equipped++;
            }
            else
            {
                unequipped++;
            }
        }
        // True only when a pet waits unequipped and a fight slot is free: 3 equipped and 2
        // unequipped gives true, 7 equipped gives false.
        return unequipped > 0 && equipped < PetFightSlotCount;
    }
}
