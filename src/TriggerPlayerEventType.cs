/// <summary>
/// Player trigger event kinds: TPET_DIALOG is 0 and TPET_ELEMENT is 1.
/// </summary>
public enum TriggerPlayerEventType
{
    TPET_DIALOG = 0,
    TPET_ELEMENT = 1,
}
