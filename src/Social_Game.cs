// The hero's social lists (Hero.m_Social); adds the friend limit and the intimacy hearts (0 to 5, one per 100 intimacy).
public class Social_Game : Social
{
    public static int m_FriendMaxNum = 100;

    public static int GetIntimacyStar(int intimacy)
    {
        if (intimacy <= 0)
        {
            return 0;
        }
        return System.Math.Min(5, intimacy / 100);
    }
}
