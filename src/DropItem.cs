public class DropItem : Locatable
{
    public DropItem() : base(ObjectDef.OBJECT_TYPE.TYPE_ITEM_AGENT) { }
}
