using ZalleVik;

// A top-up good in PayShopView's grid: its price; a click picks it, puts its price in the amount field and opens
// the view's quantity panel.
public class PayShopItemSlot : UIItemSlot
{
    public UILabel lblPrice;
    public PayShopDef payItem;

    protected override void OnReset()
    {
        base.OnReset();
        payItem = GetItemData<PayShopDef>();
        if (payItem != null)
        {
            lblPrice.text = payItem.buyPrice.ToString();
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        if (payItem != null)
        {
            PayShopView.mInstance.goodId = payItem.id;
            PayShopView.mInstance.BuyNUM.value = payItem.buyPrice.ToString();
            PayShopView.mInstance.BuyForm.SetActive(true);
        }
    }
}
