namespace ZalleVik
{
    public class UIGameItemData : UIItemData
    {
        public Item pItem;
        public uint number;
        public CurrencyType currencyType;
        public bool bConsume;
    }
}
