/// <summary>
/// Wraps a ToggleResponse as a base Response that always passes this box; a null listener stays
/// null.
/// </summary>
public class MessageBoxHaveToggle : MessageBox
{
    public delegate void ToggleResponse(MessageBoxHaveToggle box);

    public void SetToggle(string togStr, ToggleResponse togListener, bool isTog)
    {
        SetToggle(togStr, togListener == null ? (Response)null : box => togListener(this), isTog);
    }
}
