/*
 * Runs one client connection from Update. Each frame Update ticks the ClientSocket, advances the
 * reconnect logic and handles queued incoming packets through HandlePacket. While a socket exists,
 * it also calls UpdateHeartPing once per HEART_BEAT_TIME. Subclasses supply HandlePacket and
 * UpdateHeartPing. OnConnect and OnDisconnect feed RetryConnection, which opens a retry run.
 * UpdateReconntection then calls OpenSession at most once per RE_CONNECTION_TIME until the socket
 * connects or the attempts run out, at which point a message box leads back to the login scene.
 */
using System;
using System.Collections.Generic;

public class NetSession
{
    public NetSession()
    { 
    }

    public HeartBeatTime HearBeat { get { return m_BeatTime; } }

    public virtual void Update()
    {
        if (m_ClientSocket != null)
        {
            m_ClientSocket.Update();
            
        }

        UpdateReconntection();
        UpdateQueue();

        if (m_ClientSocket != null)
        {
            // Adds real frame time, so with HEART_BEAT_TIME at 1 a ping goes out in the first
            // frame after the sum passes one second.
            m_lastPong += AppGame.Instance.realDeltaTime;

            if (m_lastPong > HEART_BEAT_TIME)
            {
                UpdateHeartPing();
                m_lastPong = 0f;// 发送心跳包开始计时
                m_BeatTime.BeginHeartBeat(UnityEngine.Time.time);// 发送心跳包开始计时
            }
        }
	}

    public virtual void UpdateHeartPing()
    {
    }

    /// <summary>
    /// Moves every queued packet into m_ProcessNetPacket and clears the queue before handling.
    /// Packets queued during HandlePacket therefore wait for the next Update instead of altering
    /// the list being walked. If one packet throws, its opcode is logged and the rest still run.
    /// </summary>
    private void UpdateQueue()
    {
        if (m_msgQueue.Count == 0) {
            return;
        }

        Queue<NetPacket>.Enumerator it = m_msgQueue.GetEnumerator ();
        while (it.MoveNext()) {
            m_ProcessNetPacket.Add(it.Current);
        }
        it.Dispose();

        m_msgQueue.Clear ();

        for (int i = 0; i < m_ProcessNetPacket.Count; i++)
        {
            try
            {
                HandlePacket(m_ProcessNetPacket[i]);
            }
            catch (System.Exception)
            {
                Debuger.Log("HandlePacket error OP:"+m_ProcessNetPacket[i].OpCode);
            }
		}
        m_ProcessNetPacket.Clear();
    }

    //处理具体数据包
    //需要继承类负责函数实现
    public virtual void HandlePacket(NetPacket packet )
    {
        
    }
    
    /// <summary>
    /// Returns early while already connected or connecting, so repeated calls in a retry run never
    /// start a second connect. Otherwise it drops queued packets, resets the socket, stores the
    /// address and port for later reconnects, and connects.
    /// </summary>
    public virtual void OpenSession(string address, int port)
    {
        Debuger.Log("OpenSession Address : " + address + " Port :" + port);
        if (m_ClientSocket == null)
        {
            m_ClientSocket = new ClientSocket();
        }
        
        if(m_ClientSocket.IsConnected || m_ClientSocket.IsConnecting)
        {
            return;
        }

        m_msgQueue.Clear();
        m_ClientSocket.Reset();
        m_address = address;
        m_port = port;
        m_ClientSocket.Session = this;
        m_ClientSocket.Connection(address, port);
    }

	/// <summary>
	/// With the socket gone, IsConnectionOk returns false and SendPacket does nothing.
	/// </summary>
	public virtual void StopSession()
	{
        if (m_ClientSocket != null)
        {
            m_ClientSocket.Reset();
            m_ClientSocket = null;
		}
		m_msgQueue.Clear();
	}
	
	public void QueuePacket(NetPacket packet)
	{
		m_msgQueue.Enqueue(packet);
	}

    public virtual void SendPacket(NetPacket packet)
    {
        if (m_ClientSocket != null)
        {
            m_ClientSocket.SendPacket(packet);
        }
    }

    public bool IsConnectionOk()
    {
        return m_ClientSocket==null?false:m_ClientSocket.IsConnected;
    }

    public ClientSocket GetClientSocket()
    {
        return m_ClientSocket;
    }




    //////////////////////////重试连接///////////////////////////////////
    protected virtual void CleanReConntectionState()
    {
        Debuger.Log("CleanReConntectionState");
        m_nReconnection = 0;
        WaitingUILayer.Instance.ClearAllForms();
        m_ReconnectionTime = 0;
        m_ReconnectionCount = 0;
    }

    protected virtual void EndReConnection(bool isSuccess)
    {
        if (isSuccess)
        {
            CleanReConntectionState();
        }
        else
        {
            WaitingUILayer.Instance.ClearAllForms();
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000649), DataManager.GetCommandName(CommandName.eOK), new Response(ExitGame));
        }

    }

    private void ExitGame(MessageBox messageBox)
    {
        AppGame.Instance.EnterLoginScene();
    }

    protected virtual void BeginReConnetion()
    {    
        Debuger.Log("BeginReConnetion:" + m_ReconnectionCount);
        string str = DataManager.GetStringLangById(400000692);
        // Shows m_ReconnectionCount/10 + 1 out of RE_CONNECTION_COUNT/10 using integer division: a
        // count of 25 shows 3 of 10.
        string reformattedStr = string.Format(str, m_ReconnectionCount /10 + 1,RE_CONNECTION_COUNT/10);
        WaitingUILayer.Instance.ShowReconnection(null,reformattedStr);
    }

    protected virtual void ReConnectionStep(int step)
    {
        string str = DataManager.GetStringLangById(400000692);
        string reformattedStr = string.Format(str, m_ReconnectionCount /10+ 1, RE_CONNECTION_COUNT / 10);
        WaitingUILayer.Instance.ShowReconnection(null, reformattedStr);
    }

    /// <summary>
    /// Does nothing when no retry run is active (m_nReconnection is 0), while a connect is pending,
    /// or once connected. Otherwise, after m_ReconnectionTime passes, it raises the count,
    /// refreshes the prompt, schedules the next try RE_CONNECTION_TIME seconds later and
    /// reconnects. The count stops at RE_CONNECTION_COUNT - 1, so a run makes at most 99 attempts.
    /// </summary>
    public void UpdateReconntection()
    {        
        if (m_nReconnection == 0 || (m_ClientSocket != null && m_ClientSocket.IsConnecting))
        {
            return;
        }

        if(m_ClientSocket != null && m_ClientSocket.IsConnected)
        {
            return;
        }

        if (m_ReconnectionTime < UnityEngine.Time.realtimeSinceStartup && m_ReconnectionCount < RE_CONNECTION_COUNT - 1)
        {
            m_ReconnectionCount ++;
            ReConnectionStep(m_ReconnectionCount);
            m_ReconnectionTime = UnityEngine.Time.realtimeSinceStartup + RE_CONNECTION_TIME;
            OpenSession(m_address, m_port);
        }
    }

    public virtual void OnDisconnect(int errCode)
    {
        Debuger.Log("Connection Error " + errCode);
        // Code 9998 goes straight to the login scene. Any other code starts a retry run, or ends
        // an exhausted one, with state 2.
        if(errCode == 9998)
        {
            AppGame.Instance.EnterLoginScene();
        }
        else
        {
            RetryConnection(2);
        }
    }

    /// <summary>
    /// If a run is active and the count has reached its cap, ends the run as failed. If no run is
    /// active, starts one with count and time at 0, so the first attempt fires on the next Update.
    /// A failure below the cap changes nothing here, and UpdateReconntection keeps trying.
    /// </summary>
    public void RetryConnection(int reconnectionstate)
    {
        Debuger.Log("RetryConnection:" + m_nReconnection);
        if (m_nReconnection != 0 && m_ReconnectionCount == RE_CONNECTION_COUNT - 1)
        {
            EndReConnection(false);
        }
        else if (m_nReconnection == 0)
        {
            BeginReConnetion();
            m_nReconnection = reconnectionstate;
            m_ReconnectionCount = 0;
            m_ReconnectionTime = 0;
        }
    }

    /// <summary>
    /// A successful connect clears the retry state and the waiting forms. A failure retries with
    /// state 1.
    /// </summary>
    public virtual void OnConnect(int errCode)
    {
        if(errCode != 0)
        {
            Debuger.Log("Connection! Error Code :" + errCode);
        }

        if (errCode != 0)
        {
            RetryConnection(1);            
        }
        else
        {
            EndReConnection(true);
        }
    }

    private static float RE_CONNECTION_TIME = 1;

    private static uint RE_CONNECTION_COUNT = 100;
    private HeartBeatTime m_BeatTime = new HeartBeatTime();
    protected ClientSocket m_ClientSocket;
    public Queue<NetPacket> m_msgQueue = new Queue<NetPacket>();
    private float m_lastPong = 0f;
    //心跳时间
    private const float HEART_BEAT_TIME = 1f;

    /// <summary>
    /// 0 means no retry run; RetryConnection sets 1 after a failed connect and 2 after a
    /// disconnect.
    /// </summary>
    public int m_nReconnection = 0;
    protected int m_ReconnectionCount = 0;
    protected float m_ReconnectionTime = 0f;
    protected string m_address;
    protected int m_port;

    //我用这个缓存来防止发送消息过程中来消息的，导致崩溃
    private List<NetPacket> m_ProcessNetPacket = new List<NetPacket>();

    public delegate void HandleFunc(NetPacket packet);
	
}
