/// <summary>
/// FightAttribute.MAX is defined as FIGHT_ATTR_MAX_DODGE plus one, one past that attribute.
/// </summary>
public class AttributeEffect
{
    public enum FightAttribute
    {
        MAX = (int)FIGHT_ATTR_DEFINE.FIGHT_ATTR_MAX_DODGE + 1,
    }
}
