/// <summary>
/// Four colour choices with fixed values, from Yellow 0 through Green 3.
/// </summary>
public enum NUMColor
{
    Yellow = 0,
    Red = 1,
    Grey = 2,
    Green = 3,
}
