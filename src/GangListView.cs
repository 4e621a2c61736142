/*
 * Shows the gangs the hero can apply to, with a detail panel for the selected gang. On open it
 * either shows a saved copy of the last full list or asks the server for one. Server replies
 * arrive as GANG_LIST events, and the refreshSearchList flag decides whether a reply is a search
 * result (only shown) or a full list (saved in oldgangInfoList, then shown). Each display sorts a
 * copy with GangSort, binds it to the grid, scrolls to the top and clicks the first slot. Join
 * requests go through the gang handler, and PLAYER_APPLY_GANG events refresh the applied marker
 * and buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataProp = GangInformation;
using ZalleVik;

class GangListView : TableForm 
{
    public UIItemGrid GangGrid;
    public static GangListView Instance;

    /// <summary>
    /// Holds the last full, unsearched gang list from the server; when it is non-empty, OnOpen and
    /// an empty search can show it again without a new request.
    /// </summary>
    public List<UIItemData> oldgangInfoList = new List<UIItemData>();

    GangInformation m_selectGang;

    /// <summary>
    /// Stores the gang used by OnClickEnterMapInstance and recomputes hasApply from the hero's
    /// applied gang ids; a null value leaves hasApply false.
    /// </summary>
    public GangInformation SelectGang
    {
        set
        {
            m_selectGang = value;
            hasApply = false;
            if (m_selectGang != null)
            {
                hasApply = Hero.MyHero.HasApplyGangId(m_selectGang.Id);
            }
        }
    }
    
    public UIInput inputName;
    private bool hasApply = false;
    /// <summary>
    /// Tells the GANG_LIST handler whether the pending reply answers a search (true, shown only) or
    /// a full refresh (false, also saved in oldgangInfoList).
    /// </summary>
    private bool refreshSearchList = false;
    private GangItemSlot curSlot;
    public UISprite sp_icon;
    public UILabel lbl_name;
    public UILabel lbl_LV;
    public UILabel lbl_notice;
    public GameObject goHasApplyFlag;
    public GameObject goCanApplyBtn;
    public GameObject goCanYiJianApplyBtn;
    /// <summary>
    /// Cap checked by OnClickSearch: an empty search restores the saved list only while the server
    /// cache holds fewer than 50 gangs.
    /// </summary>
    private const int maxAllCount = 50;
    
    protected override void Awake()
    {
        base.Awake();
        GangListView.Instance = this;
		// Grid selections reach GangChangeSelect through this subscription, which is how the
		// detail panel gets filled.
		this.GangGrid._OnSelect += GangChangeSelect;
    }
    
    #region 继承/以下为继承覆盖部分

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_GANG_LIST;
    }

    public override bool ReOpen()
    {
        return true;
    }

    protected override void OnReset()
    {
        base.OnReset();
    }
    #endregion

    public void GangChangeSelect(UIItemSlot selected)
    {
        // Selections that arrive while the view is hidden are ignored, so curSlot and the panel
        // keep their previous values.
        if (!this.gameObject.activeInHierarchy)
            return;
        if (selected != null)
        {
            curSlot = (GangItemSlot)selected;
            SelectGang = curSlot.pItem;
            ShowRightInfo();
        }
    }

    private void ShowRightInfo()
    {
        // Reads curSlot, so it must run only after GangChangeSelect has set it.
        GangInformation gang = curSlot.pItem;
        if (gang != null)
        {
            DataManager.SetGangIconByIndex(gang.gangicon, sp_icon);
            lbl_name.text = gang.name;
            lbl_LV.text = string.Format(DataManager.GetStringLangById(510000772), gang.level);
            // An empty notice is replaced by a fixed localized string.
            lbl_notice.text = gang.notice == "" ? DataManager.GetStringLangById(510001382) : gang.notice;
            // When the hero has already applied to this gang, the applied flag shows and both
            // apply buttons hide; otherwise the reverse.
            NGUITools.SetActive(goHasApplyFlag, Hero.MyHero.HasApplyGangId(gang.Id));
            NGUITools.SetActive(goCanApplyBtn, !Hero.MyHero.HasApplyGangId(gang.Id));
            NGUITools.SetActive(goCanYiJianApplyBtn, !Hero.MyHero.HasApplyGangId(gang.Id));
        }
    }

    //导入数据

    private void RefreshGangList(List<UIItemData> list)
    {
        // Sorting a copy keeps the caller's list, either the server cache or oldgangInfoList, in
        // the order it was received.
        List<UIItemData> gangsort = new List<UIItemData>(list.ToArray());

        gangsort.Sort(GangSort);
        GangGrid.DataProvider = gangsort;
        
        UIScrollView view = NGUITools.FindInParents<UIScrollView>(GangGrid.gameObject);
        // Scrolls back to the start so the first sorted entry is visible.
        view.ResetPosition();
        
    }

    /// <summary>
    /// Puts gangs with free places before full ones. Among gangs with room, higher level comes
    /// first, then fewer free places, then lower Id. For two level 3 gangs at 10/20 and 18/20, the
    /// free places are 10 and 2, so the 18/20 gang comes first. Pairs not caught by the first three
    /// branches, such as two full gangs, are ordered by higher level, then lower Id.
    /// </summary>
    public static int GangSort(UIItemData m_a, UIItemData m_b)
    {
        GangInformation a = (GangInformation)m_a;
        GangInformation b = (GangInformation)m_b;

        if (a.number < a.maxNum && b.number < b.maxNum)
        {
            if (a.level < b.level)
            {
                return 1;
            }
            else if (a.level > b.level)
            {
                return -1;
            }
            else
            {
                if (a.maxNum - a.number < b.maxNum - b.number)
                {
                    return -1;
                }
                else if (a.maxNum - a.number > b.maxNum - b.number)
                {
                    return 1;
                }
                else
                {               
                    if (a.Id < b.Id)
                    {
                        return -1;
                    }
                    else if (a.Id > b.Id)
                    {
                        return 1;
                    }
                    return 0;
                }

            }
        }
        else if (a.number < a.maxNum && b.number == b.maxNum)
        {
            return -1;
        }
        else if (a.number == a.maxNum && b.number < b.maxNum)
        {
            return 1;
        }
        else
        {
           

            if (a.level < b.level)
            {
                return 1;
            }
            else if (a.level > b.level)
            {
                return -1;
            }
            else
            {
                if (a.Id < b.Id)
                {
                    return -1;
                }
                else if (a.Id == b.Id)
                {
                    return 0;
                }
                return 1;
            }

        }

    }

    public GangItemSlot[] allItemInfo;

    void OnClickFirst()
    {
        // Includes inactive slots because of the true argument; the first slot found gets a click
        // so a gang is selected after each list change.
        allItemInfo = GangGrid.GetComponentsInChildren<GangItemSlot>(true);
        if (allItemInfo.Length > 0)
        {
            allItemInfo[0].OnClickItem();
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        //重置搜索内容
        GangGrid.DataProvider = null;
        refreshSearchList = false;
        inputName.value = "";
        // Reuses the saved full list when one exists; otherwise asks the server, whose reply
        // arrives as a GANG_LIST event.
        if (oldgangInfoList.Count > 0)
        {
            BackOldAndFirst();
        }
        else
        {
            OnClickRefresh();
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    void OnClickRefresh()
    {
        refreshSearchList = false;
        // Clearing the flag first makes the reply count as a full list, so it is saved.
        Hero.MyHero.GameServerSession.m_GangHandler.SendGangList(0, 0, String.Empty, eGangListFilter.eTypeApply);
    }

    void OnClickSearch()
    {
        //搜索帮派
        string searchName = inputName.value.Trim();
        if (searchName == "")
        {
            
            //查看所有帮派
            if (oldgangInfoList.Count > 0)
            {

                // With empty search text and a saved list, the saved list is restored only while
                // the server cache is under maxAllCount, and no request is sent either way. With
                // no saved list, execution falls through and sends a request with an empty name.
                if(ServerDataCache.Instance._gangInfoList.Count < maxAllCount)
                    BackOldAndFirst();

                return;
            }
        }

        // The flag makes the GANG_LIST handler show the reply without saving it.
        refreshSearchList = true;
        Hero.MyHero.GameServerSession.m_GangHandler.SendGangList(0, 10, searchName, eGangListFilter.eTypeApply);
    }

    void OnClickJoinGang()
    {
        // 申请帮派
        GangInformation gang = curSlot.pItem;
        if (gang == null)
        {
            return;
        }
        Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(gang.Id);
    }

    void OnClickYiJianJoinGang()
    {
        List<UIItemData> items = GangGrid.DataProvider;
        List<GangInformation> gangList = new List<GangInformation>();
        // Each grid item is cast to GangInformation, and the list keeps the grid's sorted order.
        foreach (GangInformation gang in items)
        {
            gangList.Add(gang);
        }
        // At most the first five gangs get a join request; a list of eight sends requests for
        // entries 0 to 4 only.
        if (gangList.Count <= 5)
        {
            for (int i = 0; i < gangList.Count; ++i)
            {
                Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(gangList[i].Id);
            }
        }
        else if(gangList.Count>5)
        {
            for (int i = 0; i < 5; ++i)
            {
                Hero.MyHero.GameServerSession.m_GangHandler.SendAddRequestGang(gangList[i].Id);
            }
        }
       
    }

    void OnClickEnterMapInstance()
    {
        if (m_selectGang == null)
        {
            return;
        }
        Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(m_selectGang.Id, false);
    }

    void OnClickCreate()
    {
        MainUILayer.Instance.PushForm("CreateGangForm");
    }
    
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the view is inactive; OnOpen rebuilds the list from the saved
        // copy or a new request instead.
        if (!this.gameObject.activeSelf)
            return;
        if (args.Type == MPETypes.PLAYER_APPLY_GANG)
        {
            // Only the apply indicators are refreshed here, from the hero's current applied ids,
            // for the gang in the selected slot.
            if (curSlot != null && curSlot.pItem != null)
            {
                NGUITools.SetActive(goHasApplyFlag, Hero.MyHero.HasApplyGangId(curSlot.pItem.Id));
                NGUITools.SetActive(goCanApplyBtn, !Hero.MyHero.HasApplyGangId(curSlot.pItem.Id));
                NGUITools.SetActive(goCanYiJianApplyBtn, !Hero.MyHero.HasApplyGangId(curSlot.pItem.Id));
            }
        }

        if (args.Type == MPETypes.GANG_LIST)
        {
            

            if (refreshSearchList)
            {
                // An empty search result pops a message box and leaves the grid showing the
                // previous list.
                if (ServerDataCache.Instance._gangInfoList.Count == 0 )
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001383), true);
                    return;
                }
                DirtyNewAndFirst();
                refreshSearchList = false;
            }
            else
            {
                // Full refreshes are copied into oldgangInfoList before they are displayed.
                BuildOldGangInfo();
                DirtyNewAndFirst();
            }
            

        }
    }
    //存储原始的帮派信息列表
    void BuildOldGangInfo()
    {
        oldgangInfoList.Clear();
        // Copies the entries into a new list, so the saved list does not follow later changes to
        // the server cache.
        oldgangInfoList = new List<UIItemData>(ServerDataCache.Instance._gangInfoList.ToArray());
    }
    void DirtyNewAndFirst()
    {
        RefreshGangList(ServerDataCache.Instance._gangInfoList);  
        OnClickFirst();
    }
    void BackOldAndFirst()
    {
        RefreshGangList(oldgangInfoList);  
        OnClickFirst();
    }

}
