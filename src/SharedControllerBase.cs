public class SharedControllerBase
{
}
