public class RaidTeamInfo
{
}
