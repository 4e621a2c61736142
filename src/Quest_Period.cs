/// <summary>
/// Daily and weekly periods, where Count equals two, so it must stay last.
/// </summary>
public enum Quest_Period
{
    Daily,
    Weekly,
    Count
}
