/*
 * Shows a ranking detail form: it fills the header labels and the player's own stat row for the
 * chosen list type, then binds the cached server ranking to two grids. RefreshData stores the type
 * in m_lstType. Later level, fighting and JIANGSHAN_ZONGHE load events call RefreshData again with
 * that stored type. DrawTargetModel builds an avatar model into a texture once and uses
 * LoadFashionFinished as the callback for every outfit part. OnOpen needs RankingView.mInstance to
 * exist already.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class FightingView : TableForm
{
    public UISprite iconmyclass;
    public UIItemGrid gridRank;
    public UIItemGrid topgridRank;
    public UISprite iconGang;
    /// <summary>
    /// RefreshData writes entries 1 to 4 only; entry 0 is left as set in the scene.
    /// </summary>
    public UILabel[] lblTitleName = new UILabel[4];
    /// <summary>
    /// Only entries 0 and 1 receive text, and the parent of entry 0 is the row that RefreshData
    /// shows or hides.
    /// </summary>
    public UILabel[] lblMyattri = new UILabel[4];
    /// <summary>
    /// Awake blanks these labels at startup, and nothing else here writes them.
    /// </summary>
    public UILabel[] lblNo1Attr = new UILabel[5];

    public UnityEngine.GameObject gbCenterbk;
    /// <summary>
    /// Indexes ServerDataCache.Instance._rankListCache. The event handler reuses it, so it holds
    /// the enum default until RefreshData first runs.
    /// </summary>
    private RANKINGLISTTYPE m_lstType;
    public static FightingView mInstance;
    private int m_tableid;


    protected override void Awake()
    {
        base.Awake();
        mInstance = this;
        // Walks indices 0 to 4 of the five-slot array and skips unassigned slots.
        for (int i = 0; i <= 4; i++)
        {
            if (lblNo1Attr[i] != null)
            {
                lblNo1Attr[i].text = string.Empty;
            }
        }
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_RANKDETAIL;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        // Reads through the static RankingView instance, which must already be set when this form
        // opens or the call throws.
        m_tableid = RankingView.mInstance.GetCurrentTableId();
    }

    protected override void OnReset()
    {
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Header texts are written first, then the per-type branch adjusts labels and the player row,
    /// and finally both grids are bound from the cache slot selected by the type.
    /// </summary>
    public void RefreshData(RANKINGLISTTYPE type)
    {
        m_lstType = type;
        // These three headers are the defaults; the last branch overwrites all of them.
        lblTitleName[1].text = DataManager.GetStringLangById(98323010);
        lblTitleName[2].text = DataManager.GetStringLangById(510001249);
        lblTitleName[3].text = DataManager.GetStringLangById(510000121);
        // The player row is visible by default, and only the last branch hides it.
        lblMyattri[0].transform.parent.gameObject.SetActive(true);
        if (type == RANKINGLISTTYPE.RANKINGLISTTYPE_LVL)
        {
            lblTitleName[4].text = DataManager.GetStringLangById(510000467);
            lblMyattri[0].text = String.Format(DataManager.GetStringLangById(98335160), DataManager.GetStringLangById(510001251));
            lblMyattri[1].text = String.Format(DataManager.GetStringLangById(98335161), Hero.MyHero.Level);
            iconmyclass.gameObject.SetActive(true);
        }
        else if (type == RANKINGLISTTYPE.RANKINGLISTTYPE_FIGHTING)
        {
            lblMyattri[0].text = String.Format(DataManager.GetStringLangById(98335160), DataManager.GetStringLangById(510001251));
            lblMyattri[1].text = String.Format(DataManager.GetStringLangById(98335162), Hero.MyHero.m_Fighting);
            lblTitleName[4].text = DataManager.GetStringLangById(510001252);
            iconmyclass.gameObject.SetActive(true);
        }
        else
        {
            // Every type other than LVL and FIGHTING takes this branch. It swaps all four headers
            // and hides the class icon and player row. It still fills the row labels with the
            // gang's fighting value when m_gang exists, or clears them otherwise.
            lblTitleName[1].text = DataManager.GetStringLangById(510001253);
            lblTitleName[2].text = DataManager.GetStringLangById(98335163);
            lblTitleName[3].text = DataManager.GetStringLangById(510000176);
            lblTitleName[4].text = DataManager.GetStringLangById(98335166);
            iconmyclass.gameObject.SetActive(false);
            lblMyattri[0].transform.parent.gameObject.SetActive(false);
            if (Hero.MyHero.m_gang != null)
            {
                lblMyattri[0].text = String.Format(DataManager.GetStringLangById(98335164), DataManager.GetStringLangById(510001251));
                lblMyattri[1].text = String.Format(DataManager.GetStringLangById(98335165), Hero.MyHero.m_gang.m_gangInfo.fighting);
            }
            else
            {
                lblMyattri[0].text = string.Empty;
                lblMyattri[1].text = string.Empty;

            }
        }
        // A null cache slot empties both grids and returns before the scroll reset.
        if (ServerDataCache.Instance._rankListCache[(int)m_lstType] == null)
        {
            topgridRank.DataProvider = null;
            gridRank.DataProvider = null;
            return;
        }
        List<ZalleVik.UIItemData> topList = new List<ZalleVik.UIItemData>();
        // Takes at most three entries: a cached list of 2 yields 2, and a list of 10 yields 3.
        for (int i = 0; i < 3 && i < ServerDataCache.Instance._rankListCache[(int)m_lstType].Count; i++)
        {
            topList.Add(ServerDataCache.Instance._rankListCache[(int)m_lstType][i]);
        }
        topgridRank.DataProvider = topList;
        // The full list is bound as well, so the top three also appear in gridRank.
        gridRank.DataProvider = ServerDataCache.Instance._rankListCache[(int)m_lstType];
        // Scrolls the main grid back to its start after rebinding.
        gridRank.GetComponent<UIScrollView>().SetDragAmount(0);
    }

    public UITexture m_tex_model;
    /// <summary>
    /// Root of the drawn model. Once it is set, DrawTargetModel does nothing on later calls.
    /// </summary>
    GameObject go;

    /// <summary>
    /// Runs for each outfit part that finishes loading and is also called directly. It re-layers go
    /// rather than obj, so newly attached parts join EffectLayer. It plays "ui_idle" when present,
    /// falls back to "idle", and then shows the texture; a null obj changes nothing.
    /// </summary>
    void LoadFashionFinished(GameObject obj)
    {
        if (obj != null)
        {
            NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));
            Animation ani = obj.gameObject.GetComponentInChildren<Animation>();
            if (ani != null && ani.GetClip("ui_idle") != null)
            {
                ani.Play("ui_idle", PlayMode.StopAll);
            }
            else if (ani != null && ani.GetClip("idle") != null)
            {
                ani.Play("idle", PlayMode.StopAll);
            }
            m_tex_model.gameObject.SetActive(true);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    FashionComponet m_FashionComponet;

    /// <summary>
    /// Draws the model only once per form, so a later call with another cls keeps the first model.
    /// cls is also cast to PlayerClass for the avatar path.
    /// </summary>
    public void DrawTargetModel(uint cls)
    {
        if (go == null)
        {
            string path = DataManager.GetPlayerAvatarPath((PlayerClass)cls);
            go = FormManager.DrawModel(this, m_tex_model, path, null, -1);
            m_FashionComponet = go.transform.GetChild(0).gameObject.AddComponent<FashionComponet>();
            HeroCreateInfo heroInfo;
            // Expects cls to be a key of HeroCreateInfo.mTemplateList, since heroInfo is used
            // without checking the lookup result.
            HeroCreateInfo.mTemplateList.TryGetValue(cls, out heroInfo);
            // A second FashionComponet goes on the root; it loads body, hair and weapon, each
            // reporting back through LoadFashionFinished.
            FashionComponet fashion = go.AddComponent<FashionComponet>();
            fashion.SetBody(heroInfo.body, new FashionComponet.LoadFinishedCallback(LoadFashionFinished), false);
            fashion.SetHair(heroInfo.hair, new FashionComponet.LoadFinishedCallback(LoadFashionFinished));
            fashion.SetWeapon(heroInfo.weapon, FashionComponet.weaponpoint, new FashionComponet.LoadFinishedCallback(LoadFashionFinished));
            NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));
            if (go != null)
            {
                // The direct call makes the model visible and idle without waiting for the part
                // callbacks.
                LoadFashionFinished(go);
                m_tex_model.gameObject.AddComponent<PanelWithMouse>();
                // Mouse handling rotates child 0, the same child that received m_FashionComponet.
                m_tex_model.gameObject.GetComponent<PanelWithMouse>().target = go.gameObject.transform.GetChild(0);
            }
        }
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while this object is inactive.
        if (!gameObject.activeSelf)
            return;

        switch (args.Type)
        {
            case MPETypes.DENGJI_RANKLIST_LOAD_LIST:
            case MPETypes.ZHANLI_RANKLIST_LOAD_LIST:
            case MPETypes.JIANGSHAN_ZONGHE_RANKLIST_LOAD_LIST:
                RefreshData(m_lstType);
                break;
        }
    }

}
