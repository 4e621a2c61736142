using ZalleVik;

// One attribute line (id, value, added value) shown in attribute lists, and the few list rows that
// reuse it for reward or help entries.
public class AttrRandPair : UIItemData
{
    public uint id;
    public int curVal;
    public uint addValue;
    public int diffValue;
    public uint attribute;
    public uint typeNum;
    public uint typeNum2;
    public uint nameId;
    public string name;
    public uint level;
    public string openFrom;
    public bool isadd;
    public bool isUp;
    public bool isTuZhi;
    public bool isShowZero;
    public int isOnlyCurVal;

    // Reward rows: up to six items each.
    public string[] itemName = new string[6] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
    public uint[] itemNum = new uint[6];
    public uint[] itemQuality = new uint[6];

    // Attribute ids run from 0 to NUM - 1, one for each value of stUnitAttribute.AttValues.
    public enum ID
    {
        NUM = 15,
    }
}
