/// <summary>
/// Two player event kinds, zero for dialog and one for effect.
/// </summary>
public enum PlayerEventType
{
    PET_Dialog,
    PET_Effect
}
