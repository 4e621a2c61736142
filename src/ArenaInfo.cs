// The player's arena state kept by ServerDataCache.
public class ArenaInfo
{
}
