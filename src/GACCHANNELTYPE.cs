// Chat channel of achievement announcements; a number of ChatDef.MessageType.
public enum GACCHANNELTYPE
{
    GACCHANNEL_SYSTEM = (int)ChatDef.MessageType.tServerNotice,
}
