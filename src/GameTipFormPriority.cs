// Modes of the item tip window opened from a list (the button-mode argument of GameTipItem.SetItem):
// a tip shown at the top right of a list offers no buttons.
public class GameTipFormPriority
{
    public const byte TOP_RIGHT = (byte)GameTipItem.eShowButtonMode.eNone;
}
