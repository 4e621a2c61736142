// Colours of a cross-server core.
public enum tagGetCommon_Core_Fealty
{
    eCommon_Core_Blue = 1,
    eCommon_Core_Red = 2,
}
