/*
 * Drives a server selection screen from ServerDataCache. It has a range grid of page buttons, a
 * view of recommended and last-login servers, and a server list fetched one page at a time.
 * Picking a range slot calls ShowServerList: index 0 fills the recommended and last-login grids
 * from cached data, and any other index asks the global server for a page. The
 * MPE_UPDATE_SERVER_LIST event then fills the normal grid and, once per opening, scrolls to the
 * last-login server. Server slots in all three grids report to SelectServer, which stores the
 * choice or shows an opening or maintenance notice. Clicking a slot then leads to OnClickContinue
 * and the login form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;

public class ServerRangeItemSlot : UIItemSlot
{
    public UILabel lblTxt;
    public int m_index;

    /// <summary>
    /// Slot 0 is the recommended entry. Slot n shows _num - n, so with pageSize 3 (_num 4), slot 1
    /// shows 3 and slot 3 shows 1. That shown number equals the m_selectIndex + 1 that
    /// ShowServerList later computes.
    /// </summary>
    protected override void OnReset()
    {
        // A negative index leaves the label and m_index untouched.
        if (nIndex < 0)
        {
            return;
        }
        m_index = nIndex;
        if (nIndex == 0)
        {
            lblTxt.text = DataManager.GetStringLangById(40000006);
        }
        else
        {
            lblTxt.text = string.Format(DataManager.GetStringLangById(40000007), GameUIServerSelector.Instance._num - nIndex);
        }
    }

    protected override void OnSelected()
    {
        base.OnSelected();
        GameUIServerSelector.Instance.ShowServerList(m_index);
    }
}

public class UIServerItemSlot : UIItemSlot
{
    public UILabel ServerName;
    public UISprite spr_server_status;
    [HideInInspector]
    public ServerItem si;
    public UISprite spr_server_bg;


    /// <summary>
    /// This runs by Invoke when the open time arrives. It only flips the local status to Normal and
    /// swaps the status sprite, without asking the server again.
    /// </summary>
    void StartServer()
    {
        si.gsStatus = (uint)GameServerRegister.ServerStatusType.eServerStat_Normal;

        string[] st = GetServerConfigText((GameServerRegister.ServerStatusType)si.gsStatus);

        spr_server_status.spriteName = st[0];

    }

    protected override void OnReset()
    {
        base.OnReset();

        // Missing data leaves the slot as it is. A zero logic id or an empty name hides the slot.
        si = (ServerItem)GetItemData<ServerItem>();
        if (si == null)
        {
            return;
        }
        if (si.gsLogicId == 0 || si.gsName == string.Empty)
        {
            gameObject.SetActive(false);
            return;
        }
        ServerName.text = si.gsName;

        string[] st = GetServerConfigText((GameServerRegister.ServerStatusType)si.gsStatus);

        spr_server_status.spriteName = st[0];
        // CancelInvoke first, so a recycled slot never carries a StartServer timer left over from
        // its previous server.
        if (si.gsStatus == 0)
        {
            CancelInvoke("StartServer");
            // The delay is gsOpenTime minus GlobalServerTime in seconds. If the result is zero or
            // negative, StartServer runs on the next frame.
            Invoke("StartServer", (int)(si.gsOpenTime - Hero.MyHero.GlobalServerTime));
        }
    }

    /// <summary>
    /// Returns a two-element array with a status sprite name at [0] and a second name at [1].
    /// WaitingOpen and Mainten give the same pair, and unknown statuses give empty strings.
    /// </summary>
    public static string[] GetServerConfigText(GameServerRegister.ServerStatusType ct)
    {
        string[] result = new string[2];
        switch (ct)
        {
            case GameServerRegister.ServerStatusType.eServerStat_WaitingOpen:
                result[0] = "dl_WeiHuTiShi";
                result[1] = "WeiHuQu";
                break;
            case GameServerRegister.ServerStatusType.eServerStat_Normal:
                result[0] = "dl_LiuChangTiShi";
                result[1] = "LiuChangQu";
                break;
            case GameServerRegister.ServerStatusType.eServerStat_Hot:
                result[0] = "dl_FanMangTiShi";
                result[1] = "FanMangQu";
                break;
            case GameServerRegister.ServerStatusType.eServerStat_VeryHot:
                result[0] = "dl_BaoManTiShi";
                result[1] = "BaoManQu";
                break;
            case GameServerRegister.ServerStatusType.eServerStat_Mainten:
                result[0] = "dl_WeiHuTiShi";
                result[1] = "WeiHuQu";
                break;
            default:
                result[0] = string.Empty;
                result[1] = string.Empty;
                break;
        }
        return result;
    }

    public override void OnClickItem()
    {
        base.OnClickItem();

        // A server under maintenance (4) or not open yet (0) keeps the selector and the notice that
        // SelectServer shows; any other status continues to the login form.
        if (si.gsStatus != 4 && si.gsStatus != 0)
        {
            GameUIServerSelector.Instance.OnClickContinue();
        }
    }
}

public class GameUIServerSelector : Form
{

    /// <summary>
    /// The page size is used twice: as the request offset multiplier (m_selectIndex 2 gives offset
    /// 60) and as the modulo for finding the last-login server inside a page.
    /// </summary>
    public static int SERVER_PAGE_NUM = 30;

    /// <summary>
    /// Reused across calls and cleared before each refill.
    /// </summary>
    public List<UIItemData> lastList = new List<UIItemData>();
    public UIItemGrid m_serverItemGrid;
    public UIItemGrid m_rec_serverItemGrid;
    public UIItemGrid m_last_serverItemGrid;
    public UIItemGrid m_serverRangeItemGrid;
    public UISprite loadingSpr;
    public UILabel lbllastInfo;

    /// <summary>
    /// Starts as an empty ServerItem rather than null. It only becomes null when SelectServer
    /// receives a null slot, and that is the only case in which EnterServer shows its message.
    /// </summary>
    private ServerItem m_CurSelectServer = new ServerItem();

    /// <summary>
    /// A one-shot flag set on every OnOpen and cleared after the first auto-scroll, so later page
    /// loads do not jump.
    /// </summary>
    [HideInInspector]
    public bool m_ShowLastServer = true;
    private int m_selectIndex;

    /// <summary>
    /// Number of range slots: pageSize + 1, with slot 0 reserved for the recommended view.
    /// </summary>
    [HideInInspector]
    public int _num;

    private static GameUIServerSelector m_Instance;
    public static GameUIServerSelector Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public GameObject goNormalServer;
    public GameObject goRecServer;

    public UILabel m_noServerHint;

    public ServerItem GetSelectServer()
    {
        return m_CurSelectServer;
    }
    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_SELECTSEVER;
    }
    void OnClickClose()
    {

    }

    protected override void OnClose()
    {
        base.OnClose();
        loadingSpr.gameObject.SetActive(false);
    }
    /// <summary>
    /// Instance points at the most recently awakened selector. The three grid subscriptions are
    /// removed again in OnDestroy.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;
        loadingSpr.gameObject.SetActive(false);
        m_serverItemGrid._OnSelectChange += SelectServer;
        m_rec_serverItemGrid._OnSelectChange += SelectServer;
        m_last_serverItemGrid._OnSelectChange += SelectServer;
    }

    void RefreshServerHint()
    {
        if (ServerDataCache.Instance._serverListConfig.TotalServerNum == 0)
        {
            m_noServerHint.gameObject.SetActive(true);
        }
        else
        {
            m_noServerHint.gameObject.SetActive(false);
        }
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        BoxCollider[] bxc = this.gameObject.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < bxc.Length; i++)
        {
            bxc[i].enabled = true;
        }
        // The range grid is rebuilt with _num slots, and the recommended view is shown until a
        // range is picked.
        _num = ServerDataCache.Instance._serverListConfig.pageSize + 1;

        m_serverRangeItemGrid.RefreshSlots(_num);
        ShowNoramlServer(false);

        m_ShowLastServer = true;

        RefreshServerHint();

        // Either way, slot 0 is chosen only when some recommended server is not in maintenance.
        // Otherwise slot 1 is chosen, which maps to the highest page index: with pageSize 5, _num
        // is 6 and m_selectIndex is 4, giving offset 120.
        if (ServerDataCache.Instance._serverListConfig.loginServerItem.Count > 0 || ServerDataCache.Instance._serverListConfig._recommand.Count > 0)
        {
            bool hasHotServer = false;
            for (int i = 0; i < ServerDataCache.Instance._serverListConfig._recommand.Count; i++)
            {
                if (((ServerItem)ServerDataCache.Instance._serverListConfig._recommand[i]).gsStatus != (uint)GameServerRegister.ServerStatusType.eServerStat_Mainten)
                {
                    hasHotServer = true;
                    break;
                }
            }
            m_serverRangeItemGrid.SelectItemSlot(hasHotServer ? 0 : 1);
        }
        else
        {
            m_serverRangeItemGrid.SelectItemSlot(1);
        }
        // lbllastInfo keeps its earlier text when there is no last-login entry.
        if (ServerDataCache.Instance._serverListConfig.loginServerItem.Count > 0)
        {
            lbllastInfo.text = ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsName;
        }
    }

    protected override void Update()
    {
        if (loadingSpr.gameObject.activeSelf)
        {
            // Spins the loading sprite at 300 degrees per second around z while it is shown.
            loadingSpr.gameObject.transform.Rotate(0, 0, -300*Time.deltaTime);
        }
    }

    void OnDestroy()
    {
        m_serverItemGrid._OnSelectChange -= SelectServer;
        m_rec_serverItemGrid._OnSelectChange -= SelectServer;
        m_last_serverItemGrid._OnSelectChange -= SelectServer;
    }

    /// <summary>
    /// Index 0 fills its grids straight away from cached data. Other indexes only send a request
    /// and depend on MPE_UPDATE_SERVER_LIST to fill m_serverItemGrid.
    /// </summary>
    public void ShowServerList(int index)
    {
        m_serverItemGrid.InitPos(false);

        if (index != 0)
        {
            ShowNoramlServer(true);
            // Maps the slot to a page index: with _num 4, slot 1 becomes page 2 and slot 3 becomes
            // page 0.
            m_selectIndex = Instance._num - index - 1;

            Hero.MyHero.GlobalServerSession.SendGetServerLst(m_selectIndex * SERVER_PAGE_NUM);
        }
        else
        {
            ShowNoramlServer(false);
            //这里是推荐服务器
            m_rec_serverItemGrid.DataProvider = ServerDataCache.Instance._serverListConfig._recommand;

            lastList.Clear();
            ServerItem item;
            foreach (var it in ServerDataCache.Instance._serverListConfig.loginServerItem)
            {
                // Each entry is cast to ServerItem, so an entry of any other type throws here.
                item = (ServerItem)it;
                lastList.Add(item);
            }
            m_last_serverItemGrid.DataProvider = lastList;
        }

        ScViewReset();
    }

    void ShowNoramlServer(bool isShow)
    {
        goNormalServer.SetActive(isShow);
        goRecServer.SetActive(!isShow);
    }
    void ScViewReset()
    {
        // This assumes each grid's parent carries a UIScrollView.
        m_serverItemGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        m_rec_serverItemGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        var type = args.Type;
        switch (type)
        {
            ///服务器列表  
            case MPETypes.MPE_UPDATE_SERVER_LIST:
                {
                    ShowNoramlServer(true);
                    // The cached list must already hold the response under the same m_selectIndex
                    // that ShowServerList used for the request.
                    m_serverItemGrid.DataProvider = ServerDataCache.Instance._serverListConfig._serverList[m_selectIndex];
                    if (m_ShowLastServer && ServerDataCache.Instance._serverListConfig.loginServerItem.Count > 0 && ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsLogicId != 0)
                    {
                        m_ShowLastServer = false;
                        //上次登录的服务器            
                        int scrollIndex = (int)((ServerDataCache.Instance._serverListConfig.loginServerItem[0].gsLogicId - 1) % SERVER_PAGE_NUM);
                        // The position is counted from the end of the page. With gsLogicId 35 and
                        // 30 servers loaded, (35 - 1) % 30 = 4, so the scroll goes to 30 - 1 - 4 =
                        // 25.
                        scrollIndex = ServerDataCache.Instance._serverListConfig._serverList[m_selectIndex].Count - 1 - scrollIndex;
                        m_serverItemGrid.AutoScrollWithContraint(scrollIndex);
                    }
                    ScViewReset();
                    RefreshServerHint();
                    break;
                }
            default:
                break;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }
    //进入服务器
    public void EnterServer()
    {
        if (m_CurSelectServer != null)
        {
            // Only servers that are neither waiting to open nor in maintenance get through. With
            // no session overhead a new connection is opened. With a game session in place the
            // character list is requested. Any other overhead type does nothing.
            if (m_CurSelectServer.gsStatus != (uint)GameServerRegister.ServerStatusType.eServerStat_WaitingOpen && m_CurSelectServer.gsStatus != (uint)GameServerRegister.ServerStatusType.eServerStat_Mainten)
            {
                if (Hero.MyHero.GameServerSession.m_overHeadType == GameSession.ServerOverHeadType.None_Type)
                {
                    Debuger.Log("connect gameserver:" + m_CurSelectServer.gsLogicId + ":" + m_CurSelectServer.gsListenPort);
                    Hero.MyHero.GameServerSession.GsLoginId = (int)m_CurSelectServer.gsLogicId;
                    Hero.MyHero.GameServerSession.GsPhyId = (int)m_CurSelectServer.gsPhyId;
                    Hero.MyHero.GameServerSession.GsName = m_CurSelectServer.gsName;

                    Hero.MyHero.GameServerSession.OpenSession(m_CurSelectServer.gsIp, m_CurSelectServer.gsListenPort);
                }
                else if (Hero.MyHero.GameServerSession.m_overHeadType == GameSession.ServerOverHeadType.Game_Type)
                {
                    Hero.MyHero.GameServerSession.m_CharacterHandler.SendReqListCharacter();
                }

            }
        }
        else
        {
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(40000005), DataManager.GetCommandName(CommandName.eOK), null);
        }
    }
    //选择服务器
    public void SelectServer(UIItemSlot selectItem, UIItemSlot unSelectedItem)
    {
        if (selectItem == null)
        {
            m_CurSelectServer = null;
        }
        else
        {
            // The cast assumes every grid hooked to this handler holds UIServerItemSlot items.
            m_CurSelectServer = ((UIServerItemSlot)selectItem).si;
            if (m_CurSelectServer.gsStatus == 0)
            {
                uint open = m_CurSelectServer.gsOpenTime; 
                DateTime now = DateTime.Now;
                // The open time is unix time, as the notice below shows it: it is compared as that
                // date with now.
                if (UnityHelper.ConvertIntDatetime(open) > now)
                {
                    DateTime time = UnityHelper.ConvertIntDatetime(m_CurSelectServer.gsOpenTime);
                    string msg = string.Format(DataManager.GetStringLangById(520000396), time.Month, time.Day, time.Hour);
                    MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), OnClickConfirm);
                }
            }
            else if (m_CurSelectServer.gsStatus == (uint)GameServerRegister.ServerStatusType.eServerStat_Mainten)//维护
            {
                uint end = m_CurSelectServer.gsMaintenanceEnd;
                DateTime now = DateTime.Now;
                // The notice appears only while the maintenance end is still in the future, and it
                // shows month, day, hour and minute of that end.
                if (UnityHelper.ConvertIntDatetime(end) > now)
                {
                    DateTime start_time = UnityHelper.ConvertIntDatetime(m_CurSelectServer.gsMaintenanceStart);
                    DateTime end_time = UnityHelper.ConvertIntDatetime(m_CurSelectServer.gsMaintenanceEnd);
                    string msg = string.Format(DataManager.GetStringLangById(520000395), end_time.Month, end_time.Day, end_time.Hour, end_time.Minute);
                    MessageManager.Instance.PopMsgBox(msg, DataManager.GetCommandName(CommandName.eOK), OnClickConfirm);
                }
            }
            else
            {
                // Only servers that are neither waiting to open nor in maintenance become the
                // session's currentServer. The other two states still update m_CurSelectServer.
                Hero.MyHero.GlobalServerSession.currentServer = m_CurSelectServer;
            }
        }
    }

    public void OnClickContinue()
    {
        // Only a current server with logic id 0 blocks the switch. A null currentServer still goes
        // through to the login form.
        if (Hero.MyHero.GlobalServerSession.currentServer != null && Hero.MyHero.GlobalServerSession.currentServer.gsLogicId == 0)
        {
            return;
        }

        MainUILayer.Instance.SwitchForm("ServerLoginForm");
    }

    void OnClickConfirm(MessageBox messageBox)
    {
        // Confirming a notice clears the selection in the normal server grid only, even when the
        // server was picked from the recommended or last-login grid.
        m_serverItemGrid.SelectItemSlot(null, true);
    }
}
