/*
 * One main type slot in the gold shop's type list, with a grid of sub types beneath it. A reset
 * builds the sub types from the auction table and hides the grid. Clicking the slot or picking a
 * sub type reports the choice to GoldShopBuyView's instance when one exists, and SetGridActive
 * lets outside code show or hide the grid.
 */
using System.Collections.Generic;
using ZalleVik;

public class GoldShopMainTypeSlot : UIItemSlot
{
    public UIItemGrid subTypeGrid;

    protected override void Awake()
    {
        base.Awake();
        // The handler is subscribed in Awake and removed in OnDestroy, so the grid stops calling a
        // slot once it is destroyed.
        subTypeGrid._OnSelect += OnSelectSubType;
    }

    void OnDestroy()
    {
        subTypeGrid._OnSelect -= OnSelectSubType;
    }

    // The main type is the slot index; its sub types are the auction sub-catalogs of catalog
    // mainType + 1, the same rule GoldShopBuyView uses to list items.
    protected override void OnReset()
    {
        // A slot with no index (-1) is left unchanged and skips even the base reset.
        if (nIndex == -1)
        {
            return;
        }
        base.OnReset();
        uint mainType = (uint)nIndex;
        List<uint> subIds = new List<uint>();
        foreach (var item in ItemAuctionEx.mTemplateList)
        {
            // Null entries are skipped, and Contains keeps each subcatalog only once. For example,
            // slot 0 collects the subcatalogs of catalog 1.
            if (item.Value != null && item.Value.catalog == mainType + 1 && !subIds.Contains(item.Value.subcatalog))
            {
                subIds.Add(item.Value.subcatalog);
            }
        }
        // Sorting puts the sub types in ascending id order, whatever the order of the table.
        subIds.Sort();
        List<UIItemData> subTypes = new List<UIItemData>();
        for (int i = 0; i < subIds.Count; i++)
        {
            GoldShopItemType type = new GoldShopItemType();
            type.mainType = mainType;
            type.subType = subIds[i];
            subTypes.Add(type);
        }
        subTypeGrid.DataProvider = subTypes;
        // The grid starts hidden after every reset.
        subTypeGrid.gameObject.SetActive(false);
    }

    public void SetGridActive(bool active)
    {
        subTypeGrid.gameObject.SetActive(active);
        if (active)
        {
            // The grid is repositioned only when it is being shown.
            subTypeGrid.Reposition();
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        if (GoldShopBuyView.Instance != null)
        {
            GoldShopBuyView.Instance.SelectMainType = this;
        }
    }

    void OnSelectSubType(UIItemSlot selected)
    {
        if (selected != null && GoldShopBuyView.Instance != null)
        {
            GoldShopBuyView.Instance.SelectType = selected.GetItemData<GoldShopItemType>();
        }
    }
}
