// An event the server triggers on the player (a dialog or an effect), answered when it is done.
public class stPlayerEvent
{
    public uint type;
    public uint id;
    public uint callbackType;
}
