/// <summary>
/// Common result codes: 0 for success, 1 for a general error.
/// </summary>
public enum GErrorCode
{
    CommonSuccess = 0,
    CommonError = 1,
}
