// Chat channels of the chat cache; they are the channels of ChatDef.MessageType, the numbers ShowChatMessage and ChatForm use.
public enum eChatType
{
    ChatType_Server = (int)ChatDef.MessageType.tServer,
    ChatType_whispe = (int)ChatDef.MessageType.tWhisper,
    ChatType_Team = (int)ChatDef.MessageType.tTeam,
    ChatType_Gang = (int)ChatDef.MessageType.tGang,
    ChatType_World = (int)ChatDef.MessageType.tSpeak,
    ChatType_News = (int)ChatDef.MessageType.tServerMsg,
    ChatType_TeamMap = (int)ChatDef.MessageType.tMap,
    ChatType_WorldNotice = (int)ChatDef.MessageType.tServerNotice,
    ChatType_Manor_Public = (int)ChatDef.MessageType.tManorMap,
    ChatType_Manor_Gang = (int)ChatDef.MessageType.tManorGang,
    ChatType_Manor_Recruit = (int)ChatDef.MessageType.tRecruit,
}
