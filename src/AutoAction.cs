public class AutoAction
{
}
