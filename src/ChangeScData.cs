    /// <summary>
    /// Item data holding one unsigned count, which ChangeScSlot shows as text.
    /// </summary>
    public class ChangeScData : ZalleVik.UIItemData
    {
        public uint num;
    }
