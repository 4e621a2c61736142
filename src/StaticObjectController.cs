public class StaticObjectController : LocatableController
{
}
