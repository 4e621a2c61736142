/// <summary>
/// Another ScreenColorEffect subtype with no members beyond its base class.
/// </summary>
public class ScreenToColorEffect : ScreenColorEffect
{
}
