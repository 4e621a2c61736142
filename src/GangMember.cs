public class GangMember
{
}
