/*
 * ChatMsgItem is the record for one chat line, and ChatCache keeps a separate list of these items
 * for each channel type. CreateChatMsgItem fills an item, taking a coloured channel name from
 * DataManager and an HH:mm stamp from the hero's game server time. AddChatCache stamps the time
 * again, picks the channel list through GetCacheItemList, and may also copy the item into the
 * world list. It then trims the lists and appends the item.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ZalleVik;

public class ChatMsgItem : UIItemData
{
    public string channelName;//频道名字
    
    public string strFromName;
    public ulong fromGuid;
    public string strMessage;
    public ulong toGuid;

    public int viplevel;
    public GlobalGangId gangId;
    public uint m_class;
    public uint m_playerLv;

    public int messageType;

    public bool m_hasRed;
    public string datetime; 
};

public class ChatCache
{
    public List<UIItemData> _localChatCache = new List<UIItemData>();
    public List<UIItemData> _localChatCacheWorld = new List<UIItemData>();
    public List<UIItemData> _localChatCacheWhipser = new List<UIItemData>();
    public List<UIItemData> _localChatCacheTeam = new List<UIItemData>();
    public List<UIItemData> _localChatCacheGang = new List<UIItemData>();
    public List<UIItemData> _localChatCacheServer = new List<UIItemData>();
    public List<UIItemData> _localChatCacheTeamMap = new List<UIItemData>();
    public List<UIItemData> _localChatCacheServerMsg = new List<UIItemData>();

    public List<UIItemData> _manorChatCachePublic = new List<UIItemData>();
    public List<UIItemData> _manorChatCacheGang = new List<UIItemData>();
    public List<UIItemData> _localChatCacheWorldNotice = new List<UIItemData>();
    public List<UIItemData> _manorChatCacheRecruit = new List<UIItemData>();

    /// <summary>
    /// Trimming runs before the add, so a list settles at MaxChatCacheCount + 1 items. At 50 items
    /// nothing is removed and the add gives 51; at 51 one item is removed and the add gives 51
    /// again.
    /// </summary>
    public int MaxChatCacheCount = 50;

    static public ChatMsgItem CreateChatMsgItem(
        int messageType,
        string strFromName,
        ulong fromGuid,
        string strMessage,
        ulong toGuid,
        int viplevel,
        GlobalGangId gangGlobal = null, 
        uint m_class = 0,
        uint playerLv = 0
        )
    {
        string channelName = DataManager.GetColorTextChat(messageType,gangGlobal);
        ChatMsgItem msg = new ChatMsgItem();
        msg.channelName = channelName;
        msg.strFromName = strFromName;
        msg.fromGuid = fromGuid;
        msg.strMessage = strMessage;
        msg.toGuid = toGuid;
        msg.viplevel = viplevel;
        msg.m_class = m_class;
        msg.m_playerLv = playerLv;
        msg.messageType = messageType;
        msg.gangId = gangGlobal;
        msg.m_hasRed = false;
         // Hour and minute are each zero-padded to two digits. For example, 7:05 becomes "07:05";
         // 9 also gets padded because the test is > 9.
         DateTime UsDT = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
         msg.datetime = (UsDT.Hour > 9 ? UsDT.Hour.ToString() : "0" + UsDT.Hour) + ":"
             + (UsDT.Minute> 9 ? UsDT.Minute.ToString(): "0" + UsDT.Minute);

        return msg;
    }

    /// <summary>
    /// Maps a message type to its list. Types not covered here return null, and AddChatCache reads
    /// itemList.Count without a check, so it needs one of the types in this switch.
    /// </summary>
    public List<UIItemData> GetCacheItemList(int messageType)
    {
        switch (messageType)
        {
            case (int)eChatType.ChatType_Server:
                return _localChatCacheServer;
            case (int)eChatType.ChatType_whispe:
                return _localChatCacheWhipser;
            case (int)eChatType.ChatType_Team:
                return _localChatCacheTeam;
            case (int)eChatType.ChatType_Gang:
                return _localChatCacheGang;
            case (int)eChatType.ChatType_World:
                return _localChatCacheWorld;
            case (int)eChatType.ChatType_News:
                return _localChatCacheServerMsg;
            case (int)eChatType.ChatType_TeamMap:
                return _localChatCacheTeamMap;
            case (int)eChatType.ChatType_WorldNotice:
                return _localChatCacheWorldNotice;
            case (int)eChatType.ChatType_Manor_Public:
                return _manorChatCachePublic;
            case (int)eChatType.ChatType_Manor_Gang:
                return _manorChatCacheGang;
            case (int)eChatType.ChatType_Manor_Recruit:
                return _manorChatCacheRecruit;
            default:
                return null;
        }
    }

    public void AddChatCache(ChatMsgItem msgItem)
    {
        // Overwrites any stamp set in CreateChatMsgItem with the time the item is stored.
        DateTime UsDT = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
        msgItem.datetime = (UsDT.Hour > 9 ? UsDT.Hour.ToString() : "0" + UsDT.Hour) + ":"
           + (UsDT.Minute > 9 ? UsDT.Minute.ToString() : "0" + UsDT.Minute);
        List<UIItemData> itemList = GetCacheItemList(msgItem.messageType);

        // Copies into the world list only the types not excluded here, such as Server, TeamMap,
        // Manor_Public and Manor_Gang, and only while m_miniChatCulling[4] is set. World messages
        // themselves reach the world list through itemList below.
        if (msgItem.messageType != (int)eChatType.ChatType_World &&
            msgItem.messageType != (int)eChatType.ChatType_WorldNotice &&
            msgItem.messageType != (int)eChatType.ChatType_Manor_Recruit &&
            msgItem.messageType != (int)eChatType.ChatType_Team &&
            msgItem.messageType != (int)eChatType.ChatType_Gang &&
            msgItem.messageType != (int)eChatType.ChatType_News &&
            GameSetting.Instance.m_miniChatCulling[4] &&
            msgItem.messageType != (int)eChatType.ChatType_whispe)
        {
            _localChatCacheWorld.Add(msgItem);
        }

        // Runs on every add, even when nothing was copied. One RemoveAt(0) drops the oldest entry.
        if (_localChatCacheWorld.Count > MaxChatCacheCount)
        {
            _localChatCacheWorld.RemoveAt(0);
        }

        if (itemList.Count > MaxChatCacheCount)
        {
            itemList.RemoveAt(0);
        }

        // Appending last keeps each list ordered oldest to newest, so index 0 is always the entry
        // that gets trimmed.
        itemList.Add(msgItem);
    }
}
