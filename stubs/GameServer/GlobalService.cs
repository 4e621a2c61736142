// Stand-in for the global login server: the global session of src/GlobalSession.cs. It answers account
// registration and account login (each with the recommended list of the server pick), the pages of the
// server list, whose one server is this program's game session on 127.0.0.1, and the resource server: the
// http address where this program serves the folder res/ that it ships (ResourceServer).
using System;
using System.Collections.Generic;

public class GlobalService : Service
{
    // src/GameDefineProtocolMsg.cs, GLOBAL_OPCODE (the file does not compile alone: it uses UnityEngine).
    private const ushort CL_ACCOUNT_LOGIN = 7;
    private const ushort LC_ACCOUNT_LOGIN_RESP = 8;
    private const ushort CL_ACCOUNT_REGISTER = 11;
    private const ushort LC_ACCOUNT_REGISTER_RESP = 12;
    private const ushort CL_GET_SERVER_LIST = 13;
    private const ushort LC_GET_SERVER_LIST_RESP = 14;
    private const ushort CL_RES_SERVER = 17;
    private const ushort LC_RES_SERVER_RESP = 18;
    private const ushort LC_SEND_RECOMMAND_LIST = 21;

    private static readonly Dictionary<ushort, string> s_names = new Dictionary<ushort, string>
    {
        { CL_ACCOUNT_LOGIN, "CL_ACCOUNT_LOGIN" }, { LC_ACCOUNT_LOGIN_RESP, "LC_ACCOUNT_LOGIN_RESP" },
        { CL_ACCOUNT_REGISTER, "CL_ACCOUNT_REGISTER" }, { LC_ACCOUNT_REGISTER_RESP, "LC_ACCOUNT_REGISTER_RESP" },
        { CL_GET_SERVER_LIST, "CL_GET_SERVER_LIST" }, { LC_GET_SERVER_LIST_RESP, "LC_GET_SERVER_LIST_RESP" },
        { LC_SEND_RECOMMAND_LIST, "LC_SEND_RECOMMAND_LIST" },
        { CL_RES_SERVER, "CL_RES_SERVER" }, { LC_RES_SERVER_RESP, "LC_RES_SERVER_RESP" },
    };

    // src/CharacterInfo.cs: GL_AccountLogin_Resp.ReturnCode (Success, User_Not_Exit, Password_Error) and
    // AccountRegisterResp.ReturnCode (Success, Account_Exit).
    private const uint LOGIN_SUCCESS = 0;
    private const uint LOGIN_USER_NOT_EXIT = 1;
    private const uint LOGIN_PASSWORD_ERROR = 2;
    private const int REGISTER_SUCCESS = 0;
    private const int REGISTER_ACCOUNT_EXIT = 1;
    // src/GameServerRegister.cs, ServerStatusType.eServerStat_Normal.
    private const uint SERVER_STATUS_NORMAL = 1;
    private const uint SERVER_COUNT = 1;
    // The version of the resources in res/ (their list is res/PC/version.txt): a client whose resource
    // version is lower compares its files with that list.
    private const int RES_VERSION = 1;

    private readonly ushort m_gamePort;
    private readonly string m_resAddress;
    private Store.Account m_account;

    public GlobalService(Store store, ushort gamePort, string resAddress) : base(store)
    {
        m_gamePort = gamePort;
        m_resAddress = resAddress;
    }

    public override string Kind
    {
        get { return "global"; }
    }

    public override string Name(ushort opcode)
    {
        string name;
        return s_names.TryGetValue(opcode, out name) ? name : "?";
    }

    protected override bool Handle(Connection connection, Packet packet)
    {
        switch (packet.Opcode)
        {
            case CL_ACCOUNT_REGISTER:
                Register(connection, packet);
                return true;
            case CL_ACCOUNT_LOGIN:
                Login(connection, packet);
                return true;
            case CL_GET_SERVER_LIST:
                ServerList(connection, packet);
                return true;
            case CL_RES_SERVER:
                ResServer(connection);
                return true;
        }
        return false;
    }

    // GlobalSession.SendRegisterAccount: name, password, account type, channel. The answer is
    // AccountRegisterResp: the code, then the account id. A new account is logged in, and gets the
    // recommended list as a login does, before the answer, so that the server pick the answer opens
    // (SignInView) lists it.
    private void Register(Connection connection, Packet packet)
    {
        string name = packet.Str("username");
        string password = packet.Str("password");
        packet.U32("accountType");
        packet.I32("channel");
        Store.Account account = m_store.Register(name, password);
        if (account != null)
        {
            m_account = account;
            connection.Send(Recommanded(0));
        }
        connection.Send(new Packet(LC_ACCOUNT_REGISTER_RESP)
            .PutI32("code", account != null ? REGISTER_SUCCESS : REGISTER_ACCOUNT_EXIT)
            .PutU32("accountID", account != null ? account.Id : 0));
    }

    // GlobalSession.SendAccountLogin: name, password, dll version. The answer is GL_AccountLogin_Resp: the
    // code, and on success the account id, the gem count and the character count; before it, a login gets
    // the recommended list, as a register does: the server time, the server count, the recommended servers
    // and the servers played on last, each list a byte count and ServerItems. An account that has not played
    // yet gets one empty entry (logic id 0) as its last server, which makes ServerLoginForm take the
    // recommended one.
    private void Login(Connection connection, Packet packet)
    {
        string name = packet.Str("username");
        string password = packet.Str("password");
        packet.I32("dllVersion");
        Store.Account account = m_store.Find(name);
        uint code = account == null ? LOGIN_USER_NOT_EXIT : account.Password != password ? LOGIN_PASSWORD_ERROR : LOGIN_SUCCESS;
        Packet resp = new Packet(LC_ACCOUNT_LOGIN_RESP).PutU32("respCode", code);
        if (code != LOGIN_SUCCESS)
        {
            connection.Send(resp);
            return;
        }
        m_account = account;
        int characters = m_store.CharactersOf(account).Count;
        connection.Send(Recommanded(characters));
        connection.Send(resp.PutU32("accountID", account.Id).PutI32("momey", 0).PutI32("characterNum", characters));
    }

    private Packet Recommanded(int characters)
    {
        Packet recommand = new Packet(LC_SEND_RECOMMAND_LIST)
            .PutU32("time", (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            .PutU32("total", SERVER_COUNT)
            .PutU8("recommanded", 1);
        PutServer(recommand);
        recommand.PutU8("last", 1);
        if (characters > 0)
            PutServer(recommand);
        else
            recommand.PutU32("gsLogicId", 0);
        return recommand;
    }

    // GlobalSession.SendGetServerLst: the index of the page's first server, the page size. The answer: that
    // index, the server count, then a byte count and the ServerItems of the page.
    private void ServerList(Connection connection, Packet packet)
    {
        int start = packet.I32("start");
        int pageSize = packet.I32("pageSize");
        byte count = (byte)(start == 0 && pageSize > 0 ? SERVER_COUNT : 0);
        Packet resp = new Packet(LC_GET_SERVER_LIST_RESP).PutU32("start", (uint)start).PutU32("total", SERVER_COUNT).PutU8("count", count);
        if (count > 0)
            PutServer(resp);
        connection.Send(resp);
    }

    // GlobalSession.SendResServer, no fields. The answer is ServerRes.InitFromPack: the resource version,
    // the address (the client adds its platform's folder, PC/ here), the dll version and the dll name.
    private void ResServer(Connection connection)
    {
        connection.Send(new Packet(LC_RES_SERVER_RESP).PutI32("resVersionNum", RES_VERSION).PutStr("serverResAddress", m_resAddress)
            .PutI32("dllVersionNum", 0).PutStr("dllName", string.Empty));
    }

    // ServerItem.PacketToStruct.
    private void PutServer(Packet resp)
    {
        int characters = m_account != null ? m_store.CharactersOf(m_account).Count : 0;
        resp.PutU32("gsLogicId", 1).PutU32("gsPhyId", 1).PutStr("gsName", "127.0.0.1:" + m_gamePort).PutStr("gsIp", "127.0.0.1")
            .PutU16("gsListenPort", m_gamePort).PutU32("gsOpenTime", 0).PutU32("gsMaintenanceStart", 0).PutU32("gsMaintenanceEnd", 0)
            .PutU32("characterNum", (uint)characters).PutBool("isLastOnline", characters > 0).PutU32("gsStatus", SERVER_STATUS_NORMAL)
            .PutU32("configType", 0).PutU32("serverbuildversion", 0).PutBool("gsRecommand", true);
    }
}
