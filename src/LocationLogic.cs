public class LocationLogic
{
}
