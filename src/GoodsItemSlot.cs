/*
 * Shows one shop good from its ShopItem: the icon, the quality frame, the currency icon, the name
 * coloured by quality, the price and the count. On a click it may open the buy form.
 */
using ZalleVik;

public class GoodsItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite iconQulity;
    public UISprite iconCurrency;
    public UILabel lblName;
    public UILabel lblPrice;
    public UILabel lblNum;

    public ShopItem goodsItem;

    protected override void OnReset()
    {
        base.OnReset();
        // The item is kept in goodsItem for the click. With no item, the widgets keep whatever
        // they showed last.
        goodsItem = GetItemData<ShopItem>();
        if (goodsItem == null)
        {
            return;
        }
        DataManager.GetItemIconPath(goodsItem.itemid, icon);
        DataManager.GetItemQualitySprite(goodsItem.itemid, iconQulity);
        // iconCurrency and lblNum are the only widgets checked for null; all the others are used
        // as assigned.
        if (iconCurrency != null)
        {
            DataManager.GetIconPathByMoneyType(iconCurrency, (CurrencyType)goodsItem.currency, true);
        }
        ItemPrototype item;
        // Without an item prototype, the name label keeps its previous text and colour.
        if (ItemPrototype.mTemplateList.TryGetValue(goodsItem.itemid, out item))
        {
            lblName.text = DataManager.GetStringLangById(item.nameId);
            lblName.color = DataManager.GetItemQualityTextColor(item.quality);
        }
        lblPrice.text = goodsItem.sellprice.ToString();
        if (lblNum != null)
        {
            // A count of 1 or less shows nothing; a count of 5 shows "5".
            lblNum.text = goodsItem.itemNum > 1 ? goodsItem.itemNum.ToString() : string.Empty;
        }
    }

    // In the mall's grids, which have no select handler of their own, a good opens the buy form.
    public override void OnClickItem()
    {
        base.OnClickItem();
        // If the grid has either a select or a select-change handler, that handler takes the click
        // and no form opens.
        if (goodsItem != null && Grid != null && Grid._OnSelect == null && Grid._OnSelectChange == null)
        {
            BuyForm form = (BuyForm)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BUY);
            form.Show(goodsItem.itemid);
        }
    }
}
