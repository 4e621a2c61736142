using ZalleVik;

// A good of the diamond shop's buy grid (a shop_binddiamond row): its item and the price the server
// lists it at; picking it makes it the good to buy.
public class DiamondShopItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite quality;
    public UILabel lblName;
    public UILabel lblPrice;

    ItemHandler.ShopItemDiamond Good()
    {
        ShopBindDiamond row = GetItemData<ShopBindDiamond>();
        ItemHandler.ShopItemDiamond good = null;
        if (row != null)
        {
            Hero.MyHero.GameServerSession.m_ItemHandler._shopItemDiamonds.TryGetValue(row.itemid, out good);
        }
        return good;
    }

    protected override void OnReset()
    {
        base.OnReset();
        ShopBindDiamond row = GetItemData<ShopBindDiamond>();
        if (row == null)
        {
            return;
        }
        DataManager.GetItemIconPath(row.itemid, icon);
        DataManager.GetItemQualitySprite(row.itemid, quality);
        lblName.text = DataManager.GetItemName(row.itemid);
        ItemHandler.ShopItemDiamond good = Good();
        lblPrice.text = good != null ? good.price.ToString() : string.Empty;
    }

    protected override void OnSelected()
    {
        base.OnSelected();
        if (DiamondShopView.Instance != null)
        {
            DiamondShopView.Instance.SelectBuyOrSaleItem = Good();
        }
    }
}
