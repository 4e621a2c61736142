using ZalleVik;

/// <summary>
/// 金币商店类型数据
/// </summary>
public class GoldShopItemType : UIItemData {
    //主类型
    public uint mainType;
    //子类型
    public uint subType;
    //职业
    public uint heroClass;
}

/// <summary>
/// 装备条件筛选栏
/// </summary>
public class EquipConditionData : UIItemData {
    //筛选类型0英雄等级1装备部位2装备品质
    public uint conditionType;
    //备选条件0英雄等级0-150级1到170级2到180级3到190级4到200级5全部1装备部位0臂甲1胸甲2腿甲3头盔4腰带5项链6背饰7戒指8武器100全部2装备品质8全部
    public uint _id;
}

/// <summary>
/// 搜索数据
/// </summary>
public class SearchItemData : UIItemData {
    //搜索道具id
    public uint itemId;
    //搜索历史
    public bool isHistory;
}

// One entry of the gold shop's item grid: an auction item of the chosen category, or a listing
// found for it. Picking the item asks for its listings; a listing becomes the one to buy.
public class GoldShopItemSlot : UIItemSlot
{
    public UISprite icon;
    public UISprite quality;
    public UILabel lblName;
    public UILabel lblNum;
    public UILabel lblPrice;

    protected override void OnReset()
    {
        base.OnReset();
        AuctionHandler.AuctionMerchandise goods = GetItemData<AuctionHandler.AuctionMerchandise>();
        ItemAuctionEx config = GetItemData<ItemAuctionEx>();
        uint itemId = goods != null ? goods.m_auction.item : (config != null ? config.id : 0);
        if (itemId == 0)
        {
            return;
        }
        DataManager.GetItemIconPath(itemId, icon);
        DataManager.GetItemQualitySprite(itemId, quality);
        lblName.text = DataManager.GetItemName(itemId);
        lblNum.text = goods != null ? goods.m_auction.number.ToString() : string.Empty;
        lblPrice.text = goods != null ? goods.m_auction.BNPrice.ToString() : string.Empty;
    }

    protected override void OnSelected()
    {
        base.OnSelected();
        if (GoldShopBuyView.Instance != null)
        {
            GoldShopBuyView.Instance.SelectBuyItem = GetItemData<AuctionHandler.AuctionMerchandise>();
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        ItemAuctionEx config = GetItemData<ItemAuctionEx>();
        GoldShopBuyView view = GoldShopBuyView.Instance;
        if (config == null || view == null)
        {
            return;
        }
        view.PageNum = 1;
        view.itemidList.Clear();
        view.itemidList.Add(config.id);
        Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction(0, AuctionDef.EACH_PAGE_ITEM_COUNT, 0, 0, 0, string.Empty, view.itemidList, new System.Collections.Generic.List<uint>(), false, 0, 1000, 0, 0);
    }
}
