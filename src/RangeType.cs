/// <summary>
/// Area shapes numbered 0 to 2: Sector, Sphere and Cude.
/// </summary>
public enum RangeType
{
    Sector = 0,
    Sphere = 1,
    Cude = 2,
}
