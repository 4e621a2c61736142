/// <summary>
/// Item trigger kinds; the only one defined is value 0, for showing tips.
/// </summary>
public enum ItemTriggerType
{
    ITEM_TRIGGER_SHOW_TIPS = 0,
}
