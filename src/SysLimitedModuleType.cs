/// <summary>
/// Identifies limited modules: EVIL_DISGUISE is 0 and HELP_TIMES is 1.
/// </summary>
public enum SysLimitedModuleType
{
    EVIL_DISGUISE = 0,
    HELP_TIMES = 1,
}
