// Result codes shared by the server's controllers.
public static class SharedControllerBase
{
    public const int RESULT_SUCCESS = 0;
    public const int RESULT_FAILED = 1;
}
