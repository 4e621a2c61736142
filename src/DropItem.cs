// An item lying on the ground; canSelect tells whether the hero may pick it up.
public class DropItem : Locatable
{
    public uint m_itemId;
    public ItemPrototype itemProtoType;
    public bool canSelect;

    public DropItem()
        : base(ObjectDef.OBJECT_TYPE.TYPE_ITEM_AGENT)
    {
    }

    public override void ReadFromCreatePacket(NetPacket recvPacket)
    {
        base.ReadFromCreatePacket(recvPacket);
        recvPacket.Read(out m_itemId);
        recvPacket.Read(out canSelect);
        ItemPrototype.mTemplateList.TryGetValue(m_itemId, out itemProtoType);
        m_Name = DataManager.GetItemName(m_itemId);
    }
}
