/// <summary>
/// Plain record of one combat event: the two unit ids, the result, damage, effect, final HP and
/// display delay.
/// </summary>
public class CombatLog
{
    public ulong m_attacker;
    public ulong m_defender;
    public int m_attackerMama;
    public uint m_attackResult;
    public int m_damage;
    public uint m_effectId;
    public int m_finalHP;
    public uint m_infoshowDelay;
}
