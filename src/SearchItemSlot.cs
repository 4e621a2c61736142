using ZalleVik;

// A name in the gold shop's search preview or history; picking it puts the item in the search box.
public class SearchItemSlot : UIItemSlot
{
    public UILabel lblName;

    protected override void OnReset()
    {
        base.OnReset();
        SearchItemData data = GetItemData<SearchItemData>();
        if (data != null)
        {
            lblName.text = DataManager.GetItemName(data.itemId);
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        SearchItemData data = GetItemData<SearchItemData>();
        if (data != null && GoldShopBuyView.Instance != null)
        {
            GoldShopBuyView.Instance.SetSearchInput(data.itemId);
        }
    }
}
