// Chat channels for messages the client shows itself; numbers of ChatDef.MessageType.
public enum CHAT_TYPE
{
    CHAT_MSG_SUCC_NOTIFY = (int)ChatDef.MessageType.tServer,
    CHAT_MSG_SYSTEM = (int)ChatDef.MessageType.tServerNotice,
    CHAT_MSG_SCROLL_MESSAGE = (int)ChatDef.MessageType.tServerMsg,
    CHAT_TYPE_SYSTEM = (int)ChatDef.MessageType.tGang,
}
