// Indexes of the hero's own value array (Hero.selfValueMaskObject) that attribute-change listeners test; the same field has the same index in every field set.
public enum ENUM_ATTRIBUTE
{
    EROLE_GUEST = 96,
    EROLE_RMB_DEPOSIT = 97,
    EROLE_ADDUPRMB = 98,
    EROLE_VIPLEVEL = 75,
}
