using UnityEngine;

public class RealTime
{
    private static int mFrame = -1;
    private static float mLast = 0f;
    private static float mDelta = 0f;

    public static float time
    {
        get { return Time.realtimeSinceStartup; }
    }

    public static float deltaTime
    {
        get
        {
            if (mFrame != Time.frameCount)
            {
                float now = Time.realtimeSinceStartup;
                mDelta = mFrame < 0 ? 0f : Mathf.Max(0f, now - mLast);
                mLast = now;
                mFrame = Time.frameCount;
            }
            return mDelta;
        }
    }
}
