// A creature (monster, escort cart, guard). Its create packet adds the template, the flag and
// the player it escorts to the unit fields.
public class Creature : Unit
{
    public uint m_templateId;
    public CreaturePrototype m_CreatureProto;
    public int m_nFlag;
    public uint m_pEscortPlayerGUID;

    public Creature()
        : base(ObjectDef.OBJECT_TYPE.TYPE_CREATURE)
    {
    }

    protected Creature(ObjectDef.OBJECT_TYPE objType)
        : base(objType)
    {
    }

    public override void ReadFromCreatePacket(NetPacket recvPacket)
    {
        base.ReadFromCreatePacket(recvPacket);
        recvPacket.Read(out m_templateId);
        recvPacket.Read(out m_nFlag);
        recvPacket.Read(out m_pEscortPlayerGUID);
        CreaturePrototype.mTemplateDir.TryGetValue(m_templateId, out m_CreatureProto);
        if (m_CreatureProto != null && string.IsNullOrEmpty(m_Name))
        {
            m_Name = DataManager.GetCreatureName(m_templateId);
        }
    }
}
