/*
 * Shows the master-market shop. Opening sends a request for the player's own master info, and each
 * reset fills a label with that info's shishengSore score and rebuilds the goods grid from the
 * master-market id list. A MASTERUPDATE event that arrives while the view is active calls
 * Dirty(true).
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class ShopMasterView : TableForm
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null before Awake and after
    /// destruction.
    /// </summary>
    private static ShopMasterView mInstance;
    public UIItemGrid ShopGrid;
    public UILabel lblShisheng;
    private List<UIItemData> m_listGoods = new List<UIItemData>();

    public static ShopMasterView Instance
    {
        get { return mInstance; }
    }

    protected override void Awake()
    {
        base.Awake();
        ShopMasterView.mInstance = this;
    }

    private void OnDestroy()
    {
        ShopMasterView.mInstance = null;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        GameSession.Instance.m_masterHandler.SendGetMySelfInfo();
        base.OnOpen();
    }

    protected override void OnReset()
    {
        base.OnReset();
        // Reads m_selfInfo as it is held at reset time, which may be before the request sent in
        // OnOpen is answered.
        lblShisheng.text = string.Format(DataManager.GetStringLangById(510001279), GameSession.Instance.m_masterHandler.m_selfInfo.shishengSore);
        PrepareData();
    }

    private void PrepareData()
    {
        // Cleared first so repeated resets do not append duplicates to the same list.
        this.m_listGoods.Clear();

        List<uint> idlist = null;
        idlist = Hero.MyHero.GameServerSession.m_ItemHandler.m_ShoplistMasterMarket;
        for (int i = 0; i < idlist.Count; i++)
        {
            UIItemData shopItemData;
            // Ids with no template are dropped, so five ids with one unknown give four grid
            // entries.
            if (ShopItem.mTemplateList.TryGetValue(idlist[i], out shopItemData))
            {
                m_listGoods.Add(shopItemData);
            }
        }

        ShopGrid.DataProvider = m_listGoods;
        ShopGrid.GetComponent<UIScrollView>().ResetPosition();
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events that arrive while the object is inactive are ignored.
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (args.Type == MPETypes.MASTERUPDATE)
        {
            Dirty(true);
        }
    }
}
