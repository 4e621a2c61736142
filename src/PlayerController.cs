public class PlayerController : UnitController
{
}
