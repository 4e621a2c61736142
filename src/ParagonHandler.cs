/// <summary>
/// Keeps the hero's point values in step with the server. The constructor registers three response
/// callbacks on the session's handler table, and the send methods issue get, modify and reset
/// requests. The get response stores the remaining points and up to six values in public fields,
/// then posts a PARAGON_INFO event. A modify response always triggers a new get request, and a
/// successful reset does too, so the stored fields are refreshed after either change.
/// </summary>
public class ParagonHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;

    public ParagonHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public void InitHandler()
    {
        m_GameSession._handles[(int)HandleID.eHandle_GetParagonInfo_SC] += new NetSession.HandleFunc(HandleGetParagonInfoResp);
        m_GameSession._handles[(int)HandleID.eHandle_ModifyParagonInfo_SC] += new NetSession.HandleFunc(HandleSetParagonInfoResp);
        m_GameSession._handles[(int)HandleID.eHandle_ResetParagon_SC] += new NetSession.HandleFunc(HandleResetParagonResp);
    }

    public uint remainPoint;
    public uint[] pointValueArr = new uint[6];

    //修改洗点卡点数
    public void SendSetParagonInfo(uint[] curPoins)
    {
        NetPacket packet = NetPacket.CreateNetPacket((int)(HandleID.eHandle_ModifyParagonInfo_CS));
        packet.InitMemory(256);
        for (var i = 0; i < curPoins.Length; i++)
        {
            packet.Write(curPoins[i]);
        }
        m_GameSession.SendPacket(packet);
    }

    private void HandleSetParagonInfoResp(NetPacket recvPacket)
    {
        uint res;
        recvPacket.Read(out res);
        // The result is read but every case ends the same way, so the follow-up request below is
        // sent whatever the server answered.
        switch (res)
        {
            //修改洗点卡值操作成功
            case 2:
                break;
            case 1:
            case 0:
            default:
                break;
        }
        //请求最新的数值
        SendGetParagonInfo();
    }

    //获取洗点卡点数
    public void SendGetParagonInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket((int)(HandleID.eHandle_GetParagonInfo_CS));
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }

    private void HandleGetParagonInfoResp(NetPacket recvPacket)
    {
        uint sucess;
        // The success flag and trigger count are read only to move past them; neither is stored.
        recvPacket.Read(out sucess);
        uint triggerCount;
        recvPacket.Read(out triggerCount);
        recvPacket.Read(out remainPoint);
        uint count;
        recvPacket.Read(out count);
        for (int idx = 0; idx < count; idx++)
        {
            // Values are stored only when count fits the six slots; for example, count 4 fills
            // indices 0 to 3 and leaves 4 and 5 holding their earlier values.
            if (count <= pointValueArr.Length)
            {
                uint temp = 0;
                recvPacket.Read(out temp);
                pointValueArr[idx] = temp;
            }
        }

        MPEventArgs e = new MPEventArgs();
        e.Type = MPETypes.PARAGON_INFO;
        MPEventManager.Instance.AddNewEvent(e);
    }

    //洗点卡重置登华
    public void SendResetParagon()
    {
        NetPacket packet = NetPacket.CreateNetPacket((int)(HandleID.eHandle_ResetParagon_CS));
        m_GameSession.SendPacket(packet);
    }

    private void HandleResetParagonResp(NetPacket recvPacket)
    {
        uint res;
        recvPacket.Read(out res);
        // Only status 3 continues: the rest of the packet holds character stats, read right after
        // the status, and then a new get request is sent. Statuses 4 and 518 only show a message,
        // and any other value is ignored.
        if (res == 3u)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000283), true);
            //重置成功
            Hero.MyHero.LoadFromCharacterStatsPacket(recvPacket);
            //请求最新数据
            SendGetParagonInfo();
        }
        else if (res == 4u)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000284), true);
        }
        else if (res == 518u)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000285), true);
        }
    }    
}
