public class GlobalSession
{
}
