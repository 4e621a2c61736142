// Stand-in for the global login server: the global session of src/GlobalSession.cs. It answers the ping,
// account registration, account login and the server list, whose one server is this program's game
// session on 127.0.0.1.
using System;
using System.Collections.Generic;

public class GlobalService : Service
{
    // src/GameDefineProtocolMsg.cs, GLOBAL_OPCODE (the file does not compile alone: it uses UnityEngine).
    private const ushort CL_PING = 3;
    private const ushort CL_PONG = 4;
    private const ushort CL_ACCOUNT_LOGIN = 7;
    private const ushort LC_ACCOUNT_LOGIN_RESP = 8;
    private const ushort CL_ACCOUNT_REGISTER = 11;
    private const ushort LC_ACCOUNT_REGISTER_RESP = 12;
    private const ushort CL_GET_SERVER_LIST = 13;
    private const ushort LC_GET_SERVER_LIST_RESP = 14;

    private static readonly Dictionary<ushort, string> s_names = new Dictionary<ushort, string>
    {
        { CL_PING, "CL_PING" }, { CL_PONG, "CL_PONG" },
        { CL_ACCOUNT_LOGIN, "CL_ACCOUNT_LOGIN" }, { LC_ACCOUNT_LOGIN_RESP, "LC_ACCOUNT_LOGIN_RESP" },
        { CL_ACCOUNT_REGISTER, "CL_ACCOUNT_REGISTER" }, { LC_ACCOUNT_REGISTER_RESP, "LC_ACCOUNT_REGISTER_RESP" },
        { CL_GET_SERVER_LIST, "CL_GET_SERVER_LIST" }, { LC_GET_SERVER_LIST_RESP, "LC_GET_SERVER_LIST_RESP" },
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

    private readonly ushort m_gamePort;
    private Store.Account m_account;

    public GlobalService(Store store, ushort gamePort) : base(store)
    {
        m_gamePort = gamePort;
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
            case CL_PING:
                connection.Send(new Packet(CL_PONG).PutF32("time", packet.F32("time")));
                return true;
            case CL_ACCOUNT_REGISTER:
                Register(connection, packet);
                return true;
            case CL_ACCOUNT_LOGIN:
                Login(connection, packet);
                return true;
            case CL_GET_SERVER_LIST:
                ServerList(connection, packet);
                return true;
        }
        return false;
    }

    // GlobalSession.SendRegisterAccount: name, password, account type, channel. The answer is read by
    // AccountRegisterResp.PacketToStruct: the code, then the account id.
    private void Register(Connection connection, Packet packet)
    {
        string name = packet.Str("username");
        string password = packet.Str("password");
        packet.U32("accountType");
        packet.I32("channel");
        Store.Account account = m_store.Register(name, password);
        connection.Send(new Packet(LC_ACCOUNT_REGISTER_RESP)
            .PutI32("code", account != null ? REGISTER_SUCCESS : REGISTER_ACCOUNT_EXIT)
            .PutU32("accountID", account != null ? account.Id : 0));
    }

    // The answer is GL_AccountLogin_Resp.PacketToStruct: the code, and on success the account id, the
    // gem count and the character count.
    private void Login(Connection connection, Packet packet)
    {
        string name = packet.Str("username");
        string password = packet.Str("password");
        Store.Account account = m_store.Find(name);
        uint code = account == null ? LOGIN_USER_NOT_EXIT : account.Password != password ? LOGIN_PASSWORD_ERROR : LOGIN_SUCCESS;
        m_account = code == LOGIN_SUCCESS ? account : null;
        Packet resp = new Packet(LC_ACCOUNT_LOGIN_RESP).PutU32("respCode", code);
        if (code == LOGIN_SUCCESS)
            resp.PutU32("accountID", account.Id).PutI32("momey", 0).PutI32("characterNum", m_store.CharactersOf(account).Count);
        connection.Send(resp);
    }

    // The list from the first index asked for: the total, the count, then ServerItem.PacketToStruct for
    // each. There is one server, this program's game session.
    private void ServerList(Connection connection, Packet packet)
    {
        int start = packet.I32("start");
        Packet resp = new Packet(LC_GET_SERVER_LIST_RESP).PutU32("total", 1);
        if (start > 0)
        {
            resp.PutU32("count", 0);
        }
        else
        {
            resp.PutU32("count", 1);
            PutServer(resp);
        }
        connection.Send(resp);
    }

    private void PutServer(Packet resp)
    {
        int characters = m_account != null ? m_store.CharactersOf(m_account).Count : 0;
        resp.PutU32("gsLogicId", 1).PutU32("gsPhyId", 1).PutStr("gsName", "127.0.0.1:" + m_gamePort).PutStr("gsIp", "127.0.0.1")
            .PutU16("gsListenPort", m_gamePort).PutU32("gsOpenTime", 0).PutU32("gsMaintenanceStart", 0).PutU32("gsMaintenanceEnd", 0)
            .PutU32("characterNum", (uint)characters).PutBool("isLastOnline", characters > 0).PutU32("gsStatus", SERVER_STATUS_NORMAL)
            .PutU32("configType", 0).PutU32("serverbuildversion", 0).PutBool("gsRecommand", true);
    }
}
