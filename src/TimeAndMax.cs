// Times used and the daily limit of an instance or activity (Hero.m_MapInstanceTime).
public class TimeAndMax
{
    public uint _time;
    public uint _maxTime;

    public TimeAndMax()
    {
    }

    public TimeAndMax(uint time, uint maxTime)
    {
        _time = time;
        _maxTime = maxTime;
    }
}
