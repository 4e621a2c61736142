// The local clock as the server counts time: seconds since 1970 (UTC).
public static class SystemTime
{
    public static ulong time
    {
        get { return (ulong)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }
}
