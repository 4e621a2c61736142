// Bits of a system notice's type: where it is shown.
public class SystemNotice
{
    public const uint SYSTEM_NOTICE_TYPE_TICKET_NOTICE = 1 << 0;
    public const uint SYSTEM_NOTICE_TYPE_CHAT_NOTICE = 1 << 1;
    public const uint SYSTEM_NOTICE_TYPE_POPUI_NOTICE = 1 << 2;
}
