// A gathering point (mine, herb, switch): its prototype and state.
public class Mine : Locatable
{
    /// <summary>
    /// m_state starts at MINE_NORMAL.
    /// </summary>
    public enum MINE_STATE
    {
        MINE_NORMAL = 0,
        MINE_GATHERING,
        MINE_FINISHED,
    }

    public uint m_templateId;
    public MinePrototype mineProtoType;
    public MINE_STATE m_state = MINE_STATE.MINE_NORMAL;

    public Mine()
        : base(ObjectDef.OBJECT_TYPE.TYPE_MINE)
    {
    }

    /// <summary>
    /// The template id is read right after the base fields, so this order must match the create
    /// packet.
    /// </summary>
    public override void ReadFromCreatePacket(NetPacket recvPacket)
    {
        base.ReadFromCreatePacket(recvPacket);
        recvPacket.Read(out m_templateId);
        // An unknown template id leaves mineProtoType null and keeps m_Name as the base read set
        // it.
        MinePrototype.mTemplateList.TryGetValue(m_templateId, out mineProtoType);
        if (mineProtoType != null)
        {
            m_Name = DataManager.GetMineName(m_templateId);
        }
    }
}
