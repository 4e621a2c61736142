// Module ids of the help entries (UnityHelper.CheckCanEnter).
public static class HelpDef
{
    public enum HELP_TYPE
    {
        APPLY_GANG = 0,
    }
}
