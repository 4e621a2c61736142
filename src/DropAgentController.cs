public class DropAgentController : LocatableController
{
}
