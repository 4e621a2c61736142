public class Mine : Locatable
{
    public Mine() : base(ObjectDef.OBJECT_TYPE.TYPE_MINE) { }
}
