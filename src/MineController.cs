public class MineController : LocatableController
{
}
