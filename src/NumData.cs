using ZalleVik;

// One digit (or sign) of a number drawn with sprites, and its colour.
public class NumData : UIItemData
{
    public char data;
    public int num;
    public NUMColor color;
}
