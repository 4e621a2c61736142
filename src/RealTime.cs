/*
 * Time values that ignore Time.timeScale, so they keep running while game time is paused or
 * slowed.
 */
using UnityEngine;

public class RealTime
{
    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }

    public static float deltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }
}
