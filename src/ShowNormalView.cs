/*
 * Normal shop page split into category tabs. On open, ReadyTopData builds one tab for each
 * distinct cls among the cached normal-shop goods, and then the first tab is clicked. A tab
 * selection sets m_itemType and marks the form dirty, and each reset rebuilds the goods grid
 * through PrepareData, keeping only goods whose cls equals m_itemType. Shop update events mark the
 * form dirty again, which refreshes the goods but not the tabs; the tabs are rebuilt only on open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;

public class ShowNormalView : TableForm
{
    static ShowNormalView mInstance;
    public UIToggle tog;
    public UIItemGrid ShopGrid;

    /// <summary>
    /// Values run from 0 to 4 with type0 = 1, so each OnClicktypeN handler sets value N; for
    /// example, OnClicktype4 sets type3, which is 4.
    /// </summary>
    public enum shopItemType
    {
        typenone = 0,
        type0 = 1,
        type1,
        type2,
        type3,
    };
    public shopItemType m_itemType;

    public UIPanel scPanel;

    public UIItemGrid topGrid;
    public ShopTopSlot[] allItemInfo;
    ShopTopSlot curTypeSlot;

    List<UIItemData> m_listGoods = new List<UIItemData>();
    public List<UIItemData> topDataList = new List<UIItemData>();

    public static ShowNormalView Instance
    {
        get
        {
            return mInstance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;

        // Tab selections are routed here from Awake onward; the handler ignores them while the
        // page is inactive.
        topGrid._OnSelect += TopChangeSelect;
    }

    public void TopChangeSelect(UIItemSlot selected)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (selected != null)
        {
            this.curTypeSlot = (ShopTopSlot)selected;
            // The tab's data type becomes the category filter that PrepareData applies on the next
            // reset.
            m_itemType = (shopItemType)curTypeSlot.data.type;
            Dirty();
        }
    }

    public override bool ReOpen()
    {
        return true;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        OnAnimBegin();

        ReadyTopData();
        OnClickFirst();
    }

    void OnClickFirst()
    {
        // Inactive child slots are included when looking for the first tab.
        allItemInfo = topGrid.GetComponentsInChildren<ShopTopSlot>(true);
        if (allItemInfo.Length > 0)
        {
            allItemInfo[0].OnClickItem();
        }
    }

    protected override void OnReset()
    {
        base.OnReset();

        PrepareData();
    }

    void ReadyTopData()
    {
        topDataList.Clear();

        Dictionary<uint, uint> _dicTopProData = new Dictionary<uint, uint>();

        List<uint> tg = null;
        tg = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistNormalMarket;

        for (int i = 0; i < tg.Count; ++i)
        {
            UIItemData uiID;
            if (ShopItem.mTemplateList.TryGetValue(tg[i], out uiID))
            {
                ShopItem shop = (ShopItem)uiID;
                // Later goods with the same cls overwrite the name id, so each tab is named after
                // the last listed good of its class. For example, goods with cls 1, 2, 1 give two
                // tabs, and tab 1 takes the third good's name.
                _dicTopProData[shop.cls] = shop.itemDesId;
            }
        }

        // Tab order follows the dictionary's enumeration.
        foreach (KeyValuePair<uint, uint> pair in _dicTopProData)
        {
            ShopTopData data = new ShopTopData();
            data.type = pair.Key;
            data.nameid = pair.Value;
            topDataList.Add(data);
        }

        topGrid.DataProvider = topDataList;
    }

    void PrepareData()
    {
        m_listGoods.Clear();
        List<uint> tg = null;
        tg = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistNormalMarket;

        for (int i = 0; i < tg.Count; ++i)
        {
            UIItemData uiID;
            // cls is compared with the enum's numeric value, so typenone (0) matches goods whose
            // cls is 0.
            if (ShopItem.mTemplateList.TryGetValue(tg[i], out uiID) && (uint)((ShopItem)uiID).cls == (int)m_itemType)
            {
                m_listGoods.Add(uiID);
            }
        }

        ShopGrid.DataProvider = m_listGoods;

        ShopGrid.GetComponent<UIScrollView>().ResetPosition();
    }

    void OnClicktype4()
    {
        m_itemType = shopItemType.type3;
        Dirty();
    }

    void OnClicktype3()
    {
        m_itemType = shopItemType.type2;
        Dirty();
    }

    void OnClicktype2()
    {
        m_itemType = shopItemType.type1;
        Dirty();
    }

    void OnClicktype1()
    {
        m_itemType = shopItemType.type0;
        Dirty();
    }

    void OnAnimBegin()
    {
    }

    public void OnAinmEnd()
    {
        // Soft clipping is switched on once the opening animation ends.
        scPanel.clipping = UIDrawCall.Clipping.SoftClip;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (gameObject.activeSelf == false)
        {
            return;
        }
        if (args.Type == MPETypes.SHOP_UPDATA)
        {
            Dirty();
        }
    }
}
