/*
 * While disconnected, at most one outgoing packet waits: SendOrQueue keeps the latest one and
 * OnConnect sends it once a connection succeeds. Responses come in through HandlePacket, which
 * dispatches on the opcode and writes the results into the hero, the shared server list cache and
 * the resource download manager. Login and register store the credentials on the hero before
 * sending, and they store the account id only when the server reports success. Each server list
 * page is stored in the cache by its page index, and an event is raised so listeners can refresh.
 */
using System.Collections.Generic;
using ZalleVik;

// The session with the global (account) server: account login and register, and the server
// list that the server pick forms show. Its packets use GLOBAL_OPCODE.
public class GlobalSession : NetSession
{
    private Hero m_hero;
    /// <summary>
    /// Holds at most one packet. A second send before connecting replaces the first, which is then
    /// never sent.
    /// </summary>
    private NetPacket m_pendingPacket;

    public ServerItem currentServer;
    public GL_AccountLogin_Resp loginResp = new GL_AccountLogin_Resp();
    public AccountRegisterResp registerResp = new AccountRegisterResp();

    public GlobalSession(Hero hero)
    {
        m_hero = hero;
    }

    public Hero MyHero
    {
        get { return m_hero; }
    }

    public override void OnConnect(int errCode)
    {
        base.OnConnect(errCode);
        // A failed connect (a nonzero errCode) leaves the packet pending for a later connect.
        if (errCode == 0 && m_pendingPacket != null)
        {
            NetPacket packet = m_pendingPacket;
            // The field is cleared before sending, so a later reconnect does not send the packet
            // again.
            m_pendingPacket = null;
            SendPacket(packet);
        }
    }

    public override void OnDisconnect(int errCode)
    {
        Debuger.Log("GlobalSession OnDisconnect:" + errCode);
        // Any disconnect stops the session, whatever the error code.
        StopSession();
    }

    // Sent at once when connected, otherwise on connect.
    private void SendOrQueue(NetPacket packet)
    {
        if (IsConnectionOk())
        {
            SendPacket(packet);
        }
        else
        {
            m_pendingPacket = packet;
        }
    }

    public void SendAccountLogin(string username, string password)
    {
        // The credentials stay on the hero even if the login later fails.
        m_hero.username = username;
        m_hero.password = password;
        NetPacket packet = NetPacket.CreateNetPacket((ushort)GLOBAL_OPCODE.CL_ACCOUNT_LOGIN);
        packet.Write(username);
        packet.Write(password);
        packet.Write(AppGame.Instance.dllVersion);
        SendOrQueue(packet);
    }

    public void SendRegisterAccount(string username, string password, uint accountType, int channelType)
    {
        m_hero.username = username;
        m_hero.password = password;
        NetPacket packet = NetPacket.CreateNetPacket((ushort)GLOBAL_OPCODE.CL_ACCOUNT_REGISTER);
        packet.Write(username);
        packet.Write(password);
        packet.Write(accountType);
        packet.Write(channelType);
        SendOrQueue(packet);
    }

    // One page of the server list, from the index of its first server.
    public void SendGetServerLst(int start)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)GLOBAL_OPCODE.CL_GET_SERVER_LIST);
        packet.Write(start);
        // The page size is sent along with the start, and the response stores its page at start /
        // SERVER_PAGE_NUM.
        packet.Write(GameUIServerSelector.SERVER_PAGE_NUM);
        SendOrQueue(packet);
    }

    // Where the resources are served and their version, for the resource update.
    public void SendResServer()
    {
        SendOrQueue(NetPacket.CreateNetPacket((ushort)GLOBAL_OPCODE.CL_RES_SERVER));
    }

    public override void HandlePacket(NetPacket packet)
    {
        // Opcodes not listed in this switch are ignored.
        switch ((GLOBAL_OPCODE)packet.OpCode)
        {
            case GLOBAL_OPCODE.LC_RES_SERVER_RESP:
                HandleResServerResp(packet);
                break;
            case GLOBAL_OPCODE.LC_ACCOUNT_LOGIN_RESP:
                HandleAccountLoginResp(packet);
                break;
            case GLOBAL_OPCODE.LC_ACCOUNT_REGISTER_RESP:
                HandleAccountRegisterResp(packet);
                break;
            case GLOBAL_OPCODE.LC_GET_SERVER_LIST_RESP:
                HandleServerListResp(packet);
                break;
            case GLOBAL_OPCODE.LC_SEND_RECOMMAND_LIST:
                HandleRecommandList(packet);
                break;
        }
    }

    // The resources are downloaded from the server's address; the download step runs when the server's
    // resource version is above the local one.
    private void HandleResServerResp(NetPacket packet)
    {
        ServerRes res = ResUpdateManager.Instance.m_ServerRes;
        // The packet is read into the ServerRes instance that ResUpdateManager holds, so later
        // readers of it see the new address and version.
        res.InitFromPack(packet);
        DownLoadManager.SERVER_RES_URL = res.serverResAddress;
        // Both versions are handed to the EnterDown step; comparing them is left to
        // DownLoadManager.
        DownLoadManager.Instance.SetClientVersion(DownLoadStep.DLS_EnterDown, ResUpdateManager.Instance.m_LocalRes.resVersionNum);
        DownLoadManager.Instance.SetServerVersion(DownLoadStep.DLS_EnterDown, res.resVersionNum);
    }

    private void HandleAccountLoginResp(NetPacket packet)
    {
        loginResp.PacketToStruct(packet);
        // Only Success stores the account id and switches to the server login form. Every other
        // code shows the same generic message that a failed register shows.
        if (loginResp.respCode == (uint)GL_AccountLogin_Resp.ReturnCode.Success)
        {
            m_hero.accountId = loginResp.accountID;
            MainUILayer.Instance.SwitchForm("ServerLoginForm");
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000654), true);
        }
    }

    private void HandleAccountRegisterResp(NetPacket packet)
    {
        registerResp.PacketToStruct(packet);
        // On success the sign-in view is told, if one exists. An existing account gets its own
        // message, and any other failure gets the generic one.
        if (registerResp.RespCode == AccountRegisterResp.ReturnCode.Success)
        {
            m_hero.accountId = registerResp.AccountID;
            if (SignInView.instance != null)
            {
                // Unity's SendMessage calls OnRegisterSuccessfully on the view's components by
                // name, so that method must keep exactly this name.
                SignInView.instance.SendMessage("OnRegisterSuccessfully");
            }
        }
        else if (registerResp.RespCode == AccountRegisterResp.ReturnCode.Account_Exit)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000016), true);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000654), true);
        }
    }

    // The global server's time, the number of servers, the recommended servers and the servers
    // the account played on last. It comes before the login's or register's answer, which opens the form
    // that shows it.
    private void HandleRecommandList(NetPacket packet)
    {
        ServerListConfig config = ServerDataCache.Instance._serverListConfig;
        uint time;
        packet.Read(out time);
        m_hero.GlobalServerTime = time;
        uint total;
        packet.Read(out total);
        // The total goes into both TotalServerNum and serverNum, while a page response later
        // updates only TotalServerNum.
        config.TotalServerNum = total;
        config.serverNum = total;

        // Each list is cleared and rebuilt, so every message replaces the previous one. The counts
        // are single bytes, so each list holds at most 255 servers.
        config._recommand.Clear();
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            ServerItem item = new ServerItem();
            item.PacketToStruct(packet);
            config._recommand.Add(item);
        }

        config.loginServerItem.Clear();
        // The same byte count variable is reused for the second list.
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            ServerItem item = new ServerItem();
            item.PacketToStruct(packet);
            config.loginServerItem.Add(item);
        }

        // The first last-played server becomes current only when none is chosen yet and its
        // gsLogicId is nonzero. A server that is already chosen is kept.
        if (currentServer == null && config.loginServerItem.Count > 0 && config.loginServerItem[0].gsLogicId != 0)
        {
            currentServer = config.loginServerItem[0];
        }
    }

    private void HandleServerListResp(NetPacket packet)
    {
        ServerListConfig config = ServerDataCache.Instance._serverListConfig;
        uint start;
        // start is read as a uint and cast to int for the page index. For example, with a page
        // size of 10, start 20 fills page 2.
        packet.Read(out start);
        uint total;
        packet.Read(out total);
        config.TotalServerNum = total;

        List<UIItemData> page = new List<UIItemData>();
        byte count;
        packet.Read(out count);
        for (int i = 0; i < count; ++i)
        {
            ServerItem item = new ServerItem();
            item.PacketToStruct(packet);
            page.Add(item);
        }
        // The page replaces whatever was stored earlier at the same page index.
        config._serverList[(int)start / GameUIServerSelector.SERVER_PAGE_NUM] = page;
        // The event is raised for every page, even an empty one.
        MPEventManager.Instance.AddNewEvent(MPETypes.MPE_UPDATE_SERVER_LIST);
    }
}
