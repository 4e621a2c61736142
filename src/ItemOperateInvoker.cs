// Where an item tip is opened from, which decides the buttons it shows
// (the values of GameTipItem.eShowButtonMode).
public static class ItemOperateInvoker
{
    public enum Type
    {
        NONE = (int)GameTipItem.eShowButtonMode.eNone,
    }
}
