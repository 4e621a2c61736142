// A running cooldown: its length and the time passed, in milliseconds.
public class CoolDown
{
    public uint m_nTime;
    public uint m_nDeltaTime;
}
