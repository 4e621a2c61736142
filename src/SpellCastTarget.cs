using UnityEngine;

// The target of a spell or item use: a unit, or a point when the guid is 0.
public class SpellCastTarget
{
    public ulong m_targetGuid;
    public Vector3 m_targetPos = Vector3.zero;

    public SpellCastTarget()
    {
    }

    public SpellCastTarget(ulong targetGuid)
    {
        m_targetGuid = targetGuid;
    }

    public SpellCastTarget(Vector3 targetPos)
    {
        m_targetPos = targetPos;
    }

    public void Init(NetPacket packet)
    {
        packet.Read(out m_targetGuid);
        packet.Read(out m_targetPos);
    }

    public void Write(NetPacket packet)
    {
        packet.Write(m_targetGuid);
        packet.Write(m_targetPos);
    }
}
