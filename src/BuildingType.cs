/// <summary>
/// Building kinds; only BUILDTYPE_GC is declared, with value 0.
/// </summary>
public enum BuildingType
{
    BUILDTYPE_GC = 0,
}
