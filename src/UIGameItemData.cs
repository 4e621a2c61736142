/*
 * Plain data carried to a grid slot for one game item entry, with no behaviour of its own.
 */
using ZalleVik;

public class UIGameItemData : UIItemData
{
    public Item pItem;
    public uint number;
    public CurrencyType currencyType;
    public bool bConsume;
    public bool setIconGray;
    public bool lockState;
    public uint slotid;
    public uint GUID;
    public uint itemId;
    public bool isPet;
    public uint star;
}
