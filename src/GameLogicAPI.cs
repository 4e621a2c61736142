/*
 * Gives the current time in UTC DateTime ticks, using the hero's server time when it has one.
 */
using System;

public class GameLogicAPI
{
    private static readonly long UnixEpochTicks = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;

    public static long getCurrentTicketCount()
    {
        return DateTime.UtcNow.Ticks;
    }

    public static long getCurrentServerTicketCount()
    {
        if (Hero.MyHero == null || Hero.MyHero.GameServerTime == 0)
        {
            return getCurrentTicketCount();
        }
        // Server time counts seconds since the Unix epoch, so 10 seconds give the epoch's ticks
        // plus 100,000,000.
        return UnixEpochTicks + Hero.MyHero.GameServerTime * TimeSpan.TicksPerSecond;
    }
}
