public class RaidTeam
{
}
