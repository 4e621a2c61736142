/// <summary>
/// Enum with no named members, so every value is an unnamed number.
/// </summary>
public enum EquipType
{
}
