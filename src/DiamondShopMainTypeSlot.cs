/*
 * Grid slot for one main category of the diamond shop. On reset it builds a sub-type entry for
 * each sub key of that category in ShopBindDiamond.mTemplateTypeDic and hides its sub grid.
 * Clicking the slot makes it DiamondShopView's selected main type, and picking a sub slot passes
 * that slot's ShopDiamondType to the view as the selected type.
 */
using System.Collections.Generic;
using ZalleVik;

public class DiamondShopMainTypeSlot : UIItemSlot
{
    public UIItemGrid subTypeGrid;

    private ShopDiamondType m_type;

    protected override void Awake()
    {
        base.Awake();
        // Subscribed once per slot and removed in OnDestroy, so the grid stops calling back into a
        // destroyed slot.
        subTypeGrid._OnSelect += OnSelectSubType;
    }

    void OnDestroy()
    {
        subTypeGrid._OnSelect -= OnSelectSubType;
    }

    protected override void OnReset()
    {
        base.OnReset();
        m_type = GetItemData<ShopDiamondType>();
        if (m_type == null)
        {
            return;
        }
        // A category with no sub keys gets an empty list, so old sub types do not remain.
        List<UIItemData> subTypes = new List<UIItemData>();
        Dictionary<uint, List<ShopBindDiamond>> subDic;
        if (ShopBindDiamond.mTemplateTypeDic.TryGetValue(m_type.mainType, out subDic))
        {
            foreach (KeyValuePair<uint, List<ShopBindDiamond>> kv in subDic)
            {
                ShopDiamondType sub = new ShopDiamondType();
                sub.mainType = m_type.mainType;
                sub.subType = kv.Key;
                subTypes.Add(sub);
            }
        }
        subTypeGrid.DataProvider = subTypes;
        // The sub grid starts hidden after every reset; SetGridActive(true) has to be called to
        // show it.
        SetGridActive(false);
    }

    public void SetGridActive(bool active)
    {
        subTypeGrid.gameObject.SetActive(active);
        if (active)
        {
            // Showing the grid lays it out again and lets it select a slot automatically.
            subTypeGrid.Reposition();
            subTypeGrid.SelectAutoItemSlot();
        }
    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        if (DiamondShopView.Instance != null)
        {
            DiamondShopView.Instance.SelectMainType = this;
        }
    }

    void OnSelectSubType(UIItemSlot selected)
    {
        if (selected != null && DiamondShopView.Instance != null)
        {
            DiamondShopView.Instance.SelectType = selected.GetItemData<ShopDiamondType>();
        }
    }
}
