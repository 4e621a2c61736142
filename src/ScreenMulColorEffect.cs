/// <summary>
/// A ScreenColorEffect subtype that adds no members of its own.
/// </summary>
public class ScreenMulColorEffect : ScreenColorEffect
{
}
