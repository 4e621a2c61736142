public class UnitController : LocatableController
{
}
