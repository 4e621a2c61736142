public class Creature : Unit
{
    public Creature() : base(ObjectDef.OBJECT_TYPE.TYPE_CREATURE) { }
}
