/*
 * The constructor takes the session's hero and, through InitHandler, adds a handler for each
 * server opcode to the session's _handles table. Send methods build a packet, write fields in the
 * order the server reads them and send it. Handlers read replies in a fixed field order, so any
 * reader must match the layout field for field. After updating Hero.m_Social or the chat cache,
 * handlers raise MPEventManager events so open panels refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

// Chat and friends: sends chat lines and friend requests, and fills the chat cache and the hero's
// social lists (Hero.m_Social) from the server's replies.
public class ChatSocialHandler
{
    /// <summary>
    /// Values of the op byte in a group operation reply. HandleSocialGroupOp tests only for Delete
    /// and treats any other value as an add or edit.
    /// </summary>
    public enum GroupOp
    {
        Add = 0,
        Edit = 1,
        Delete = 2,
    }

    /// <summary>
    /// Captured from the session at construction. Every handler works on this hero, which the
    /// MyHero setter can replace.
    /// </summary>
    private Hero m_hero;
    private GameSession m_GameSession;

    public ChatSocialHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    /// <summary>
    /// Handlers are added with +=, so calling this again registers each one twice and every packet
    /// is then handled twice. Two update opcodes share one handler, and search results reuse the
    /// recommendation handler, which replaces that list.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_CHAT_MESSAGE] += HandleChatMessage;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_CHATID_MESSAGE] += HandleChatIdMessage;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_LIST] += HandleSocialList;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_ADD_RESP] += HandleSocialAddResp;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_ADD_NOTIFY] += HandleSocialAddNotify;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_DEL_RESP] += HandleSocialDelResp;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_UPDATE] += HandleSocialUpdateCharacter;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_UPDATE_CHARACTER] += HandleSocialUpdateCharacter;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_UPDATE_CHAR_INTIMACY] += HandleSocialUpdateIntimacy;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_GROUP_OP] += HandleSocialGroupOp;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_FRIEND_RECOMMEND_LIST_RESP] += HandleFriendRecommandList;
        m_GameSession._handles[(int)GAME_OPCODE.SMSG_SOCIAL_SERACH_PLAYER] += HandleFriendRecommandList;
    }

    #region chat

    public void SendChatMessage(ChatDef.MessageType type, ulong toGuid, string content)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_CHAT_MESSAGE);
        // The channel goes out as one byte, followed by the target guid and the text.
        packet.Write((byte)type);
        packet.Write(toGuid);
        packet.Write(content);
        m_GameSession.SendPacket(packet);
    }

    // Puts a line into the chat cache of its channel; lines of other kinds go to the system
    // channel.
    public void ShowChatMessage(int messageType, string fromName, ulong fromGuid, string message, ulong toGuid = 0, int viplevel = 0, GlobalGangId gangId = null, uint cls = 0, uint level = 0)
    {
        ChatCache cache = ServerDataCache.Instance._chatCache;
        // The event raised below then carries the substituted channel value, not the original one.
        if (cache.GetCacheItemList(messageType) == null)
        {
            messageType = (int)eChatType.ChatType_Server;
        }
        ChatMsgItem item = ChatCache.CreateChatMsgItem(messageType, fromName, fromGuid, message, toGuid, viplevel, gangId, cls, level);
        cache.AddChatCache(item);
        // The event's argument is the channel the line was stored in, so listeners can tell which
        // tab changed.
        MPEventManager.Instance.AddNewEvent(MPETypes.ADD_NEW_WHISPER, (ulong)messageType);
    }

    // Channel, sender name and guid, text, receiver guid, then the sender's vip, class and level.
    private void HandleChatMessage(NetPacket packet)
    {
        byte type;
        string fromName;
        ulong fromGuid;
        string message;
        ulong toGuid;
        uint vip;
        uint cls;
        uint level;
        packet.Read(out type);
        packet.Read(out fromName);
        packet.Read(out fromGuid);
        packet.Read(out message);
        packet.Read(out toGuid);
        packet.Read(out vip);
        packet.Read(out cls);
        packet.Read(out level);

        // Ignore entries are keyed by low guid, so the full guid is reduced first. A line from an
        // ignored sender is dropped before caching and never becomes a recent contact.
        if (m_hero.m_Social.GetIgnoreItem(ObjectDef.GET_LOW_GUID(fromGuid)) != null)
        {
            return;
        }
        ShowChatMessage(type, fromName, fromGuid, message, toGuid, (int)vip, null, cls, level);
        // Only whispers from someone else add a recent contact; the hero's own whisper echoed back
        // is skipped.
        if (type == (byte)ChatDef.MessageType.tWhisper && fromGuid != m_hero.Guid)
        {
            AddRecentContact(ObjectDef.GET_LOW_GUID(fromGuid), fromName, cls, level, vip);
        }
    }

    // A line given by its string id.
    private void HandleChatIdMessage(NetPacket packet)
    {
        byte type;
        uint strId;
        packet.Read(out type);
        packet.Read(out strId);
        // These lines have no sender: the name is empty and the guid is 0.
        ShowChatMessage(type, string.Empty, 0, DataManager.GetStringLangById(strId));
    }

    public void HandleError(uint id)
    {
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(id), true);
    }

    /// <summary>
    /// Reuses the existing recent-contact item when there is one, refreshing its name, class, level
    /// and vip. It marks the item online, since the player has just spoken.
    /// </summary>
    private void AddRecentContact(uint guid, string name, uint cls, uint level, uint vip)
    {
        SocialItemData item = m_hero.m_Social.GetRecentContactItem(guid);
        if (item == null)
        {
            item = new SocialItemData();
            item.m_socialGuid = guid;
            item.m_type = SocialType.eSocialType_RecentContact;
        }
        item.m_strName = name;
        item.m_class = cls;
        item.m_level = level;
        item.m_vip = vip;
        item.m_isOnline = true;
        m_hero.m_Social.AddSocialItem(item);
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_REFRESH_RECENTCONTACT);
    }

    #endregion

    #region social

    public void SendSocialAdd(ulong guid, byte type)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_ADD);
        packet.Write(guid);
        packet.Write(type);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// The cast keeps the bits, so a negative long arrives as a large ulong.
    /// </summary>
    public void SendSocialAdd(long guid, byte type)
    {
        SendSocialAdd((ulong)guid, type);
    }

    public void SendSocialDel(ulong guid, int type)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_DEL);
        packet.Write(guid);
        // The type is narrowed to one byte on the wire.
        packet.Write((byte)type);
        m_GameSession.SendPacket(packet);
    }

    public void SendSocialChatRead(uint guid)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_READ_CHAT);
        packet.Write(guid);
        m_GameSession.SendPacket(packet);
        // The local recent-contact item is cleared at once, without waiting for a server reply.
        SocialItemData item = m_hero.m_Social.GetRecentContactItem(guid);
        if (item != null)
        {
            item.m_hasChatOffline = false;
            // FriendSlot.SetHasRead drops the list before it sends this.
            if (item.m_chatOfflines != null)
            {
                // m_chatOfflines can be null, hence the check; the offline flag is cleared either
                // way.
                item.m_chatOfflines.Clear();
            }
        }
    }

    public void SendSocialFriendRecommandList()
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_FRIEND_RECOMMEND_LIST);
        m_GameSession.SendPacket(packet);
    }

    public void SendSerachPlayer(string name)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_SERACH_PLAYER);
        packet.Write(name);
        m_GameSession.SendPacket(packet);
    }

    public void SendCreateSocialGroup(List<uint> guidList, string name)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_GROUP_ADD);
        packet.Write(name);
        WriteGuidList(packet, guidList);
        m_GameSession.SendPacket(packet);
    }

    public void SendEditSocialGroup(List<uint> guidList, string name, uint groupId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_GROUP_EDIT);
        // Edit puts the group id ahead of the name and member list that creation sends.
        packet.Write(groupId);
        packet.Write(name);
        WriteGuidList(packet, guidList);
        m_GameSession.SendPacket(packet);
    }

    public void SendDelSocialGroup(uint groupId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_GROUP_DEL);
        packet.Write(groupId);
        m_GameSession.SendPacket(packet);
    }

    public void SendChangeFriendGroup(uint guid, uint groupId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(GAME_OPCODE.CMSG_SOCIAL_FRIEND_CHANGE_GROUP);
        packet.Write(guid);
        packet.Write(groupId);
        m_GameSession.SendPacket(packet);
    }

    private static void WriteGuidList(NetPacket packet, List<uint> guidList)
    {
        // The count goes out as one byte, which holds 0 to 255, followed by each guid as a uint.
        packet.Write((byte)guidList.Count);
        for (int i = 0; i < guidList.Count; ++i)
        {
            packet.Write(guidList[i]);
        }
    }

    // One player of a social list, in this order.
    public static SocialItemData ReadSocialItem(NetPacket packet)
    {
        // Each Read fills a field directly, so the server must send them in exactly this order.
        // HandleSocialAddResp, HandleSocialAddNotify and HandleSocialUpdateCharacter all rely on
        // this order.
        SocialItemData item = new SocialItemData();
        byte type;
        packet.Read(out type);
        item.m_type = (SocialType)type;
        packet.Read(out item.m_socialGuid);
        packet.Read(out item.m_strName);
        packet.Read(out item.m_level);
        packet.Read(out item.m_class);
        packet.Read(out item.m_vip);
        packet.Read(out item.m_fighting);
        packet.Read(out item.m_gang);
        packet.Read(out item.m_gangId);
        packet.Read(out item.m_groupId);
        packet.Read(out item.m_intimacy);
        packet.Read(out item.m_isOnline);
        packet.Read(out item.m_lastOnlineTime);
        return item;
    }

    // Every player of the hero's lists, then the friend groups.
    private void HandleSocialList(NetPacket packet)
    {
        Social social = m_hero.m_Social;
        // The friend, ignore, recent-contact and group lists are emptied first, so this reply
        // replaces them whole. The recommendation and pending-add lists are left alone.
        social._FriendList.Clear();
        social._IgnoreList.Clear();
        social._RecentContactList.Clear();
        social._groupList.Clear();
        ushort count;
        // Players are counted with a ushort and groups with a byte.
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            social.AddSocialItem(ReadSocialItem(packet));
        }
        byte groupCount;
        packet.Read(out groupCount);
        for (int i = 0; i < groupCount; ++i)
        {
            SocialGroupItemData group = new SocialGroupItemData();
            packet.Read(out group.groupid);
            packet.Read(out group.groupname);
            social._groupList.Add(group);
        }
        // Both the friend and recent-contact panels are told to refresh, since the reply replaced
        // both lists.
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_REFRESH_FRIEND);
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_REFRESH_RECENTCONTACT);
    }

    private void HandleSocialAddResp(NetPacket packet)
    {
        uint result;
        packet.Read(out result);
        // A non-zero result is a string id shown in a popup. A failed reply carries no player, so
        // reading stops here.
        if (result != 0)
        {
            HandleError(result);
            return;
        }
        SocialItemData item = ReadSocialItem(packet);
        m_hero.m_Social.AddSocialItem(item);
        // The new friend is dropped from the pending-add and recommendation lists, and the
        // friend-request red tip is recomputed.
        m_hero.m_Social.DelFriendBeAdd(item.m_socialGuid);
        m_hero.m_Social.DelRecommandItem(item.m_socialGuid);
        RedHintPointMgr.HasApplyFriendRedTip();
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_REFRESH_FRIEND);
        MPEventManager.Instance.AddNewEvent(MPETypes.NEW_FRIENDS_UPDATA);
    }

    // Another player has made the hero a friend; the hero may add them back.
    private void HandleSocialAddNotify(NetPacket packet)
    {
        SocialItemData item = ReadSocialItem(packet);
        // A notice from someone already in the friend list changes nothing and raises no event.
        if (m_hero.m_Social.GetFriendItem(item.m_socialGuid) == null)
        {
            m_hero.m_Social.AddFriendBeAdd(item);
            RedHintPointMgr.HasApplyFriendRedTip();
            MPEventManager.Instance.AddNewEvent(MPETypes.NEW_FRIENDS_UPDATA);
        }
    }

    private void HandleSocialDelResp(NetPacket packet)
    {
        uint result;
        uint guid;
        byte type;
        // Guid and type are read before the result check, so they are present in failed replies
        // too.
        packet.Read(out result);
        packet.Read(out guid);
        packet.Read(out type);
        if (result != 0)
        {
            HandleError(result);
            return;
        }
        // Removal uses the guid and type the server echoes back.
        m_hero.m_Social.DelSocialItem(guid, (SocialType)type);
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_REFRESH_FRIEND);
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_REFRESH_RECENTCONTACT);
    }

    private void HandleSocialUpdateCharacter(NetPacket packet)
    {
        SocialItemData item = ReadSocialItem(packet);
        SocialItemData old = m_hero.m_Social.GetFriendItem(item.m_socialGuid);
        // An update is stored if the player is already a friend or the item is not of Contact
        // type. A Contact-type update for a non-friend is dropped, but the event is still raised.
        if (old != null || item.m_type != SocialType.eSocialType_Contact)
        {
            m_hero.m_Social.AddSocialItem(item);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_CHARACTER_UPDATE);
    }

    private void HandleSocialUpdateIntimacy(NetPacket packet)
    {
        uint guid;
        uint intimacy;
        packet.Read(out guid);
        packet.Read(out intimacy);
        // Intimacy for someone not in the friend list is ignored.
        SocialItemData item = m_hero.m_Social.GetFriendItem(guid);
        if (item != null)
        {
            item.m_intimacy = intimacy;
        }
        // The event is raised even when no friend matched.
        MPEventManager.Instance.AddNewEvent(MPETypes.SOCIAL_CHARACTER_INTIMACY_UPDATE);
    }

    // The operation, the group, then for add and edit the friends now in it.
    private void HandleSocialGroupOp(NetPacket packet)
    {
        byte op;
        uint groupId;
        string name;
        packet.Read(out op);
        packet.Read(out groupId);
        packet.Read(out name);
        Social social = m_hero.m_Social;
        SocialGroupItemData group = social.GetGroup(groupId);
        // Delete removes the group if it is known and moves each of its friends to group 0.
        if (op == (byte)GroupOp.Delete)
        {
            if (group != null)
            {
                social._groupList.Remove(group);
            }
            // Each entry is cast with as, and any entry that is not a SocialItemData is skipped.
            for (int i = 0; i < social._FriendList.Count; ++i)
            {
                SocialItemData friend = social._FriendList[i] as SocialItemData;
                if (friend != null && friend.m_groupId == groupId)
                {
                    friend.m_groupId = 0;
                }
            }
        }
        else
        {
            // Add and edit share this path: an unknown group id is created, the name is
            // overwritten, and each listed friend is moved into the group. Friends who are not
            // listed keep their current group id.
            if (group == null)
            {
                group = new SocialGroupItemData();
                group.groupid = groupId;
                social._groupList.Add(group);
            }
            group.groupname = name;
            byte count;
            packet.Read(out count);
            for (int i = 0; i < count; ++i)
            {
                uint guid;
                packet.Read(out guid);
                SocialItemData friend = social.GetFriendItem(guid);
                // Guids that are not in the friend list are skipped.
                if (friend != null)
                {
                    friend.m_groupId = groupId;
                }
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.NEW_GROUP_UPDATE);
    }

    private void HandleFriendRecommandList(NetPacket packet)
    {
        // The recommendation list is replaced whole, and its byte count caps it at 255 entries.
        List<UIItemData> items = m_hero.m_Social._recommandItems;
        items.Clear();
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            SocialFriendRecommandItem item = new SocialFriendRecommandItem();
            // Each entry is guid, name, level and class, read in that order.
            packet.Read(out item.guid);
            packet.Read(out item.name);
            packet.Read(out item.level);
            packet.Read(out item.cls);
            items.Add(item);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.NEW_REC_UPDATE);
    }

    #endregion
}
