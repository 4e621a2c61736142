public class EtherealController : LocatableController
{
}
