public class CreatureController : UnitController
{
}
