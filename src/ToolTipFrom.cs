// Where a money tip was opened from.
public enum ToolTipFrom
{
    TOOL_TIP_NONE = 0,
    TOOL_TIP_GACHA = 1,
}
