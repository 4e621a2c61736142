/// <summary>
/// Holds only the nested ImportantTitleType enum: None is 0, Challenger 1.
/// </summary>
public class ImportantAchievementManager
{
    public enum ImportantTitleType
    {
        None,
        Challenger,
    }
}
