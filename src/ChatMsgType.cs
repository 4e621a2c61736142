// Chat channel of item tips; a number of ChatDef.MessageType.
public enum ChatMsgType
{
    CHAT_MSG_TIP = (int)ChatDef.MessageType.tServer,
}
