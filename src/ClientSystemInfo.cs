/*
 * Holds default signal, power and creation-time values and reports the platform's current internet
 * reachability.
 */
using System;
using UnityEngine;

public class ClientSystemInfo
{
    public float singal = 1f;
    public float power = 1f;
    public DateTime time = DateTime.Now;

    public NetworkReachability GetSystemNetworkType()
    {
        return Application.internetReachability;
    }
}
