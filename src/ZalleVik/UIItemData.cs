namespace ZalleVik
{
    public class UIItemData
    {
    }
}
