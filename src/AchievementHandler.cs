public class AchievementHandler
{
}
