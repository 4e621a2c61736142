// Chat channels of the mail and commander messages; numbers of ChatDef.MessageType.
public enum ChatChannel
{
    ChatGm = (int)ChatDef.MessageType.tServerNotice,
    CC_SYSTEM = (int)ChatDef.MessageType.tServer,
}
