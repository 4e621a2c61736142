/*
 * Supplies the current local and server times from tick counts held by GameLogicAPI, caching each
 * converted DateTime until its tick source changes. It also has helpers that count time since the
 * Unix epoch.
 */
using System;

public class GameTime
{
    private static long _currentTicketCount = DateTime.Now.Ticks;
    private static DateTime _currentTime = DateTime.Now;
    /// <summary>
    /// Converts only when GameLogicAPI reports a different tick count, so repeated reads with no
    /// change return the cached value.
    /// </summary>
    public static DateTime CurrentTime
    {
        get
        {
            if (_currentTicketCount != GameLogicAPI.getCurrentTicketCount())
            {
                _currentTicketCount = GameLogicAPI.getCurrentTicketCount();
                _currentTime = CalculateLocalTime(_currentTicketCount);
            }

            return _currentTime;
        }
    }

    private static long _currentServerTicketCount = DateTime.Now.Ticks;
    private static DateTime _currentServerTime = DateTime.Now;
    public static DateTime CurrentServerTime
    {
        get
        {
            if (_currentServerTicketCount != GameLogicAPI.getCurrentServerTicketCount())
            {
                _currentServerTicketCount = GameLogicAPI.getCurrentServerTicketCount();
                _currentServerTime = CalculateLocalTime(_currentServerTicketCount);
            }
            return _currentServerTime;
        }
    }

    /// <summary>
    /// Adds the zone's BaseUtcOffset, which is the standard offset, so daylight saving is not
    /// applied. TicketCountToDateTime converts through TimeZone.ToLocalTime instead.
    /// </summary>
    static private DateTime CalculateLocalTime(long ticketCount)
    {
        TimeZoneInfo localZone = TimeZoneInfo.Local;
        TimeSpan diff = localZone.BaseUtcOffset;
        return new DateTime(ticketCount).Add(diff);
    }

    public static DateTime TicketCountToDateTime(long ticketCount)
    {
        return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(ticketCount));
    }

    /// <summary>
    /// Returns whole seconds since the Unix epoch; the uint cast drops the fraction.
    /// </summary>
    public static uint CurrentUTCTime()
    {
        TimeSpan span = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
        return (uint)span.TotalSeconds;
    }

    public static long CurrentUTCTimeTick()
    {
        TimeSpan span = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
        return span.Ticks;
    }

    /// <summary>
    /// Holds 10000, since one tick is 100 nanoseconds.
    /// </summary>
    public static long ticksPerMillisecond = TimeSpan.TicksPerMillisecond;
}
