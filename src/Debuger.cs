/*
 * Wraps Unity's console logging. Normal and warning messages obey the EnableLog switch, while
 * errors and failed assertions always reach the console.
 */
using UnityEngine;

public class Debuger
{
    public static bool EnableLog = true;

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (EnableLog)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void Assert(bool condition)
    {
        Assert(condition, "Assertion failed");
    }

    /// <summary>
    /// A failed assertion only logs an error, and execution continues.
    /// </summary>
    public static void Assert(bool condition, object message)
    {
        if (!condition)
        {
            Debug.LogError(message);
        }
    }
}
