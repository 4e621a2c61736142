// Unit flags for Unit.HasOneOfFlag(index, flags): FLAG_FORBID_MOVE is the flag field, 11 as PlayerAIController reads it, and
// FLAG_SCAN_START a bit of it, next to the charge bit (1 << 16).
public static class NetModelAttr
{
    public enum FLAG_FIELD : uint
    {
        FLAG_FORBID_MOVE = 11,
        FLAG_SCAN_START = 1u << 17,
    }
}
