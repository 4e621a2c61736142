/*
 * Estimates round-trip ping from a heartbeat's begin time and reply time, keeps a rolling average
 * of the last ten samples, and from it derives a network clock. BeginHeartBeat must precede each
 * EndHeartBeat. The ping is Time.time minus the stored begin value, so that value must also be a
 * Time.time reading.
 */
using UnityEngine;

public class HeartBeatTime
{
    //用于求取Ping值的时间
    private float timeHeartBeatBegin;
    private float lastServerTime;
    private float lastLocalTime;
    private float averagePing;
    private int pingCount;
    private float[] pingValues;
    private int pingValueIndex;
    private readonly int averagePingCount = 10;

    public HeartBeatTime()
    {
        pingValues = new float[averagePingCount];
        pingCount = 0;
        pingValueIndex = 0;
    }

    public void BeginHeartBeat(float timeValue)
    {
        timeHeartBeatBegin = timeValue;
    }

    public void EndHeartBeat(float timeValue)
    {
        float ping = Time.time - timeHeartBeatBegin;
        CalculateAveragePing(ping);
        // Half the averaged round trip counts as one-way delay. For example, an average of 0.2 s
        // makes the server time equal to the reply value plus 0.1.
        float pingDelay = averagePing / 2;
        lastServerTime = timeValue + pingDelay;
        lastLocalTime = Time.time;
    }

    public float NetworkTime
    {
        get
        {
            return Time.time - lastLocalTime + lastServerTime;
        }
    }

    public float AveragePing
    {
        get
        {
            return averagePing;
        }
    }

    /// <summary>
    /// Fills a ten-slot ring buffer starting at slot 0. Until it wraps, only the filled slots are
    /// averaged, so after 3 pings the result is the sum of slots 0 to 2 divided by 3.
    /// </summary>
    private void CalculateAveragePing(float ping)
    {
        pingValues[pingValueIndex] = ping;
        pingValueIndex++;
        if (pingValueIndex >= averagePingCount)
        {
            pingValueIndex = 0;
        }
        if (pingCount < averagePingCount)
        {
            pingCount++;
        }
        float sum = 0;
        for (int i = 0; i < pingCount; i++)
        {
            sum += pingValues[i];
        }
        averagePing = sum / pingCount;
    }
}
