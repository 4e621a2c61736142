public class NpcController : CreatureController
{
}
