/*
 * Non-blocking TCP client that frames outgoing packets into a send ring buffer and reassembles the
 * incoming byte stream into NetPackets for a NetSession. Connection resolves the address and
 * starts a non-blocking connect. Update must then be called each frame: it runs one poll step
 * through OnRun and counts down an inactivity timeout. OnRun first flushes queued packets, then
 * either completes the connect or performs one read or one write. Received bytes go through the
 * receive ring into OnRead, which splits them by the 4-byte header and decompresses flagged
 * payloads. Every disconnect path ends in Reset, which closes the socket and drops the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// 客户端与服务器的连接
/// </summary>
public class ClientSocket
{
    /// <summary>
    /// Results of _OutPacket: SUCCESS lets the caller free the packet, NO_ROOM_IN_BUFFER leaves it
    /// queued for a later try, and any other value makes UpdateQueuedPackets clear the whole queue.
    /// </summary>
    enum OUTPACKET_RESULT
    {
        OUTPACKET_RESULT_SUCCESS = 1,
        OUTPACKET_RESULT_NO_ROOM_IN_BUFFER = 2,
        OUTPACKET_RESULT_NOT_CONNECTED = 3,
        OUTPACKET_RESULT_SOCKET_ERROR = 4
    };

    private static byte[] s_decompressBuf = new byte[65536];
    /// <summary>
    /// Static staging area for compressed payloads, shared by all instances; 65536 bytes covers any
    /// payload because the header's size field is a ushort.
    /// </summary>
    private static byte[] s_compressBuf = new byte[65536];

    /// <summary>
    /// Compression statistics accumulated by OnRead: packet count, compressed bytes and
    /// decompressed bytes; nothing in this class resets them.
    /// </summary>
    public static uint s_compressPack = 0;
    public static uint s_compressSize = 0;
    public static uint s_uncompressSize = 0;

    /// <summary>
    /// Capacities of the two ring buffers, allocated once in the constructor.
    /// </summary>
    const int CLIENTSOCKET_RECVBUF_SIZE = 1024 * 1024; // >= 32KB
    const int CLIENTSOCKET_SENDBUF_SIZE = 1024 * 1024; // >= 10KB

    /// <summary>
    /// Header layout: a ushort total length that includes the header itself, then a ushort opcode
    /// whose top bit marks a compressed payload.
    /// </summary>
    public const int PACKET_HEADER_SIZE = 4;
    /// <summary>
    /// Size of _buf and so the most bytes one Receive call can take.
    /// </summary>
    private const int RECV_BUFFER_SIZE = 16384;
    
    private IPAddress m_IpAddress;
    private IPEndPoint m_IpEndPoint;
    ArrayList m_read = new ArrayList();
    ArrayList m_write = new ArrayList();
    ArrayList m_error = new ArrayList();

    /// <summary>
    /// Last sampled Time.realtimeSinceStartup; 0 means no sample has been taken since ResetTimeOut.
    /// </summary>
    private float m_realTime = 0f;

    private Socket mSocket = null;

    private CircularBuffer m_recvCircularBuffer;
    private CircularBuffer m_SendCircularBuffer;
    private int m_BytesRecieved;
    private int m_BytesSent;
    private byte[] _buf = new byte[RECV_BUFFER_SIZE];
    #region		recv data info
    /// <summary>
    /// Parse state of OnRead; m_nRemaining is the payload length still awaited, and m_Opcode keeps
    /// the raw opcode with its flag so a packet split across reads resumes after the header.
    /// </summary>
    private int m_nRemaining;
    private int m_nSize;
    private ushort m_Opcode;
    private NetSession m_pSession = null;
    byte[] m_recvBuffer = new byte[1024];
    #endregion
    /// <summary>
    /// Becomes true only after OnConnect(true); it tells OnRun whether it is waiting for the
    /// connect to finish or serving an open connection.
    /// </summary>
    private bool m_bConnectioned = false;
    private bool m_bConnecting = false;
    /// <summary>
    /// Packets that did not fit into the send ring, or that arrived while earlier ones were
    /// waiting; kept in FIFO order so sends stay ordered.
    /// </summary>
    private Queue<NetPacket> m_sendQueue = new Queue<NetPacket>();
    public bool IsConnecting { get { return m_bConnecting; } }

	public ClientSocket()
	{
		m_recvCircularBuffer = new CircularBuffer();
		m_recvCircularBuffer.Allocate(CLIENTSOCKET_RECVBUF_SIZE);

		m_SendCircularBuffer = new CircularBuffer();
		m_SendCircularBuffer.Allocate(CLIENTSOCKET_SENDBUF_SIZE);
	}

    // 客户端可、不可写Buffer
    public CircularBuffer RecvBuffer
    {
        get { return m_recvCircularBuffer; }
    }

    public CircularBuffer SendBuffer
    {
        get { return m_SendCircularBuffer; }
    }

    public NetSession Session
    {
        get { return m_pSession; }
        set { m_pSession = value; }
    }

    public bool IsConnected
    {
        get
        {
            return mSocket != null && mSocket.Connected;
        }
    }

    /// <summary>
    /// Seconds without received data before Update reports disconnect code 2; every successful read
    /// restarts the countdown.
    /// </summary>
    public float TIME_TIMEOUT = 360;

    float m_timeout = 0f;

    /// <summary>
    /// Returns true once a connect has been started; completion is detected later when OnRun polls
    /// the socket. Returns false if the address cannot be resolved or Connect fails with anything
    /// but a pending code.
    /// </summary>
    public bool Connection(string Address, int Port)
    {
        ResetTimeOut();

        SendBuffer.Clear();



        // Defaults to IPv4 and switches to IPv6 only when the first usable DNS result is an IPv6
        // address.
        System.Net.Sockets.AddressFamily mAddrFamily = System.Net.Sockets.AddressFamily.InterNetwork;

        m_IpAddress = null;
        // A literal IP address is tried first; a FormatException falls through to DNS resolution.
        try
        {
            m_IpAddress = IPAddress.Parse(Address);
        }
        catch (FormatException)
        {
            //两种情况1.使用IPV4地址，可能不支持 2.域名格式
        }

        if (m_IpAddress == null)
        {
            //尝试解析域名
            try
            {
                IPAddress[] list = Dns.GetHostAddresses(Address);
                Debuger.Log("ip address list: " + list);
                // Takes the first IPv4 or IPv6 entry in list order and skips other families.
                for (int i = 0; i < list.Length; ++i)
                {
                    IPAddress ip = list[i];
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        m_IpAddress = ip;
                        Debuger.Log("ipv4 address" + ip);
                        break;
                    }
                    else if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        mAddrFamily = AddressFamily.InterNetworkV6;
                        m_IpAddress = ip;
                        Debuger.Log("ipv6 address" + ip);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        if (m_IpAddress == null)
        {
            return false;
        }

        //Create End Point
        m_IpEndPoint = new IPEndPoint(m_IpAddress, Port);

        //Create Socket        
        mSocket = new System.Net.Sockets.Socket(mAddrFamily, SocketType.Stream, ProtocolType.Tcp);
        // NoDelay turns off Nagle batching so small packets go out at once; non-blocking mode
        // makes Connect, Send and Receive throw WouldBlock instead of waiting.
        mSocket.NoDelay = true;
        mSocket.Blocking = false;

        // A non-blocking Connect usually throws InProgress or WouldBlock; these count as a pending
        // connect and still return true.
        try
        {
            Debuger.Log("ClientSocket Connection:");
            mSocket.Connect(m_IpEndPoint);
            m_bConnecting = true;
        }
        catch (SocketException e)
        {
            if (e.SocketErrorCode != SocketError.InProgress && e.SocketErrorCode != SocketError.WouldBlock)
            {
                m_bConnecting = false;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Last disconnect code: 0 for a polled error or lost connection, 1 for a zero-byte receive, 2
    /// for the timeout, otherwise a socket error code.
    /// </summary>
    public int m_errorCode = -1;

    /// <summary>
    /// Performs one OnRun step, then counts down the timeout. The first call after ResetTimeOut
    /// only samples the clock, so at about 0.016 seconds per frame the 360-second budget runs out
    /// after 360 seconds without received data.
    /// </summary>
    public void Update()
    {
        if (mSocket == null)
        {
            return;
        }
        OnRun();

        if (m_realTime == 0)
        {
            m_realTime = Time.realtimeSinceStartup;
        }

        m_timeout -= Time.realtimeSinceStartup - m_realTime;
        m_realTime = Time.realtimeSinceStartup;

        // OnDisConnect(2) resets the socket, so later Update calls return early until Connection
        // is called again.
        if (m_timeout <= 0)
        {
            OnConnectionTimeOut();
            ResetTimeOut();
        }
    }
    private void Run()
    {
        while(OnRun())
        {

        }
    }

    /// <summary>
    /// One poll step. While connecting, any of write, error or read readiness ends the attempt and
    /// Socket.Connected decides the result. Once connected, an error or lost connection
    /// disconnects, and reading takes priority over writing. An exception returns false without
    /// disconnecting.
    /// </summary>
    private bool OnRun()
    {
        try
        {
            if (mSocket == null)
            {
                return false;
            }
            UpdateQueuedPackets();
            if (!m_bConnectioned)
            {
                if (mSocket.Poll(0, SelectMode.SelectWrite)== true || mSocket.Poll(0, SelectMode.SelectError) == true || mSocket.Poll(0, SelectMode.SelectRead) == true)
                {
                    OnConnect(IsConnected);
                    return IsConnected;
                }
            }
            else
            {
                if (mSocket.Poll(0, SelectMode.SelectError) == true || mSocket.Connected == false)
                {
                    OnDisConnect(0);
                    return false;
                }
                else if (mSocket.Poll(0, SelectMode.SelectRead) == true)
                {
                    return ReadData();
                }

                else if (mSocket.Poll(0, SelectMode.SelectWrite) == true)
                {
                    return WriteData();
                }
            }
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 重设Socket
    /// </summary>
    public void Reset()
    {
        // Clears the socket, the session, pending outgoing bytes and the timer; the receive ring,
        // the parse state and m_sendQueue are left as they are.
        if (mSocket != null)
        {
            mSocket.Close();
        }
        mSocket = null;

        m_bConnectioned = false;
        m_pSession = null;

        SendBuffer.Clear();

        ResetTimeOut();
    }

    /// <summary>
    /// The session receives 0 on success and 1 on failure; after a failure the socket reference is
    /// dropped.
    /// </summary>
    public void OnConnect(bool isConn)
    {
        m_bConnecting = false;
        m_bConnectioned = isConn;

        if(m_pSession != null)
        {
            m_pSession.OnConnect(isConn ? 0:1);
        }
        if (!isConn)
        {
            mSocket = null;
        }
    }
    private void OnConnectionTimeOut()
    {
        OnDisConnect(2);
    }
    /// <summary>
    /// The session is told before Reset runs, because Reset sets m_pSession to null.
    /// </summary>
    public void OnDisConnect(int errorCode)
    {
        Debuger.Log("ClientSocket OnDisconnect:"+errorCode);
        m_bConnectioned = false;
        m_errorCode = errorCode;
        if (m_pSession != null)
        {
            m_pSession.OnDisconnect(errorCode);
        }
        Reset();
    }
    private void ResetTimeOut()
    {
        m_realTime = 0f;
        m_timeout = TIME_TIMEOUT;
    }

    /// <summary>
    /// Does one Receive of up to 16384 bytes, appends the bytes to the receive ring and parses
    /// every complete packet. With the ring full, nothing is read and the data waits in the socket.
    /// </summary>
    private bool ReadData()
    {
        if (!IsConnected)
        {
            return false;
        }

        try
        {
            if (RecvBuffer.GetFreeSpaceSize() == 0)
            {
                Debuger.Log("Read very slow");
                return true;
            }

            int size = mSocket.Receive(_buf, RECV_BUFFER_SIZE, SocketFlags.None);
            // A readable socket that returns zero bytes has been closed by the peer, reported as
            // code 1.
            if (size <= 0)
            {
                OnDisConnect(1);
                return false;
            }

            AppGame.Instance.byteCount += size;
            RecvBuffer.Write(_buf, size);

            m_BytesRecieved += size;
            ResetTimeOut();

            OnRead();
        }
        catch (SocketException e)
        {
            if (e.SocketErrorCode != SocketError.WouldBlock)
            {
                Debuger.Log("ReadData Connection Error " + e.ErrorCode);
                OnDisConnect(e.ErrorCode);
                return false;
            }
        }
        
        return true;
    }
    /// <summary>
    /// Loops until the buffered bytes hold no complete packet. For example, header bytes with size
    /// 10 and opcode 0x8005 give a 6-byte payload, the compressed flag 1 and opcode 5.
    /// </summary>
    private void OnRead()
    {
        while(true)
        {
            if (m_nRemaining == 0)
            {
                if (RecvBuffer.GetUsedSpaceSize() < PACKET_HEADER_SIZE)
                {
                    return;
                }

                byte[] temp = new byte[PACKET_HEADER_SIZE];
                RecvBuffer.Read(temp, PACKET_HEADER_SIZE);

                // BitConverter uses the machine's byte order, the same order _OutPacket uses to
                // write headers.
                ushort size = BitConverter.ToUInt16(temp, 0);
                m_Opcode = BitConverter.ToUInt16(temp, 2);

                Debuger.Assert(size >= PACKET_HEADER_SIZE);

                // The size counts the header, so size 4 gives an empty payload and a packet with
                // no content memory.
                m_nSize = m_nRemaining = size - PACKET_HEADER_SIZE;
                RecvBuffer.Remove(PACKET_HEADER_SIZE);
            }
            // If the payload is not fully buffered yet, the state is kept and parsing resumes on
            // the next read.
            if (m_nRemaining > 0 && RecvBuffer.GetUsedSpaceSize() < m_nRemaining)
            {
                return;
            }


            NetPacket pck = NetPacket.CreateNetPacket();

            // The top bit is the compression flag and the low 15 bits are the opcode, so opcodes
            // range from 0 to 32767.
            uint isCompress = (uint)m_Opcode >> 15;
            pck.OpCode = (ushort)(m_Opcode & 0x7fff);

            if (m_nRemaining > 0)
            {
                if (isCompress == 1)
                {

                    s_compressPack++;
                    s_compressSize += (uint)m_nRemaining;
					RecvBuffer.Read(s_compressBuf, m_nRemaining);
					RecvBuffer.Remove(m_nRemaining);
					byte[] uncompressedOut = LZ4.decompressBufferPacket(s_compressBuf, m_nRemaining);

                    s_uncompressSize += (uint)uncompressedOut.Length;

                    // Content is rewound to position 0 so that the consumer reads from the start
                    // of the payload.
                    pck.InitMemory(256);
                    pck.Content.Write(uncompressedOut, 0, uncompressedOut.Length);
                    pck.Content.Seek(0, SeekOrigin.Begin);

                }
                else
                {
                    byte[] tempb = new byte[m_nRemaining];
                    RecvBuffer.Read(tempb, m_nRemaining);
                    pck.InitMemory(256);
                    pck.Content.Write(tempb, 0, m_nRemaining);
                    pck.Content.Seek(0, SeekOrigin.Begin);
                    RecvBuffer.Remove(m_nRemaining);
                }
            }            
            // Parse state is cleared before dispatch so that the next loop pass starts with a new
            // header.
            m_nSize = m_nRemaining = 0;
            m_Opcode = 0;
            AppGame.Instance.rPackCount++;
            // With no session, the finished packet is not queued anywhere.
            if (m_pSession != null)
            {
                // A multi-pack carries count sub-packets read one after another; each is queued on
                // its own and the container is freed.
                if (pck.IsMultiPack())
                {
                    ushort count = pck.GetMultiPackCount();
                    for (ushort i = 0; i < count; i++)
                    {
                        NetPacket pckSub = null;
                        pck.Read(out pckSub);
                        m_pSession.QueuePacket(pckSub);
                        LogPacket(pckSub);
                    }
                    NetPacket.FreeNetPacket(pck);
                }
                else
                {
                    m_pSession.QueuePacket(pck);
                    LogPacket(pck);
                }
            }
        }
    }

    /// <summary>
    /// Per-opcode receive statistics: bytes count the content length plus the 4-byte header, and
    /// the packet count grows only when content is present.
    /// </summary>
    private void LogPacket(NetPacket pck)
    {
        if (AppGame.Instance.m_byteDirRead.ContainsKey(pck.OpCode))
        {
            AppGame.Instance.m_byteDirRead[pck.OpCode] = AppGame.Instance.m_byteDirRead[pck.OpCode] + (pck.Content == null ? 0 : pck.Content.Length) + PACKET_HEADER_SIZE;
        }
        else
        {
            AppGame.Instance.m_byteDirRead.Add(pck.OpCode, (pck.Content == null ? 0 : pck.Content.Length) + PACKET_HEADER_SIZE);
        }

        if (AppGame.Instance.m_byteDirReadNum.ContainsKey(pck.OpCode))
        {
            AppGame.Instance.m_byteDirReadNum[pck.OpCode] = AppGame.Instance.m_byteDirReadNum[pck.OpCode] + (pck.Content == null ? 0 : 1);
        }
        else
        {
            AppGame.Instance.m_byteDirReadNum.Add(pck.OpCode, pck.Content == null ? 0 : 1);
        }
    }
    #region SocketOut
    /// <summary>
    /// Sends queued packets in FIFO order while the socket is connected; the first
    /// NO_ROOM_IN_BUFFER stops the loop and leaves that packet at the head.
    /// </summary>
    private void UpdateQueuedPackets()
    {
        if (!IsConnected || m_sendQueue.Count == 0)
        {
            return;
        }
        Queue<NetPacket> sendQueue = m_sendQueue;
        while (m_sendQueue.Count > 0)
        {
            NetPacket queuePacket = m_sendQueue.Peek();
            switch (_OutPacket(queuePacket.OpCode, queuePacket.Content))
            {
                case OUTPACKET_RESULT.OUTPACKET_RESULT_SUCCESS:

                    m_sendQueue.Dequeue();
                    NetPacket.FreeNetPacket(queuePacket);

                    break;
                case OUTPACKET_RESULT.OUTPACKET_RESULT_NO_ROOM_IN_BUFFER:
                    return;
                default:
                    m_sendQueue.Clear();
                    break;
            }
        }
    }

    /// <summary>
    /// Sends the span GetCRsize reports, starting at Rpos, and removes only the bytes actually
    /// sent, so a partial send leaves the rest for the next write poll.
    /// </summary>
    private bool WriteData()
    {
        if (!IsConnected)
        {
            return false;
        }

        if (SendBuffer.GetUsedSpaceSize() > 0)
        {
            try
            {
                AppGame.Instance.byteCount += SendBuffer.GetCRsize();
                int bytesSent = mSocket.Send(SendBuffer.Content, SendBuffer.Rpos, SendBuffer.GetCRsize(), SocketFlags.None);
                SendBuffer.Remove(bytesSent);
                m_BytesSent += bytesSent;
            }
            catch (SocketException e)
            {
                if (e.SocketErrorCode != SocketError.WouldBlock)
                {
                    OnDisConnect((int)e.SocketErrorCode);
                    Debuger.Log("WriteData Connection Error " + e.SocketErrorCode);
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Records statistics, then writes directly only when nothing is queued, so a new packet never
    /// overtakes older ones. A direct success frees the packet here, and queued packets are freed
    /// by UpdateQueuedPackets. Packets sent while disconnected stay queued until a connection
    /// exists.
    /// </summary>
    public void SendPacket(NetPacket packet)
    {
        if (packet == null)
        {
            return;
        }

        if (AppGame.Instance.m_byteDirWrite.ContainsKey(packet.OpCode))
        {
            AppGame.Instance.m_byteDirWrite[packet.OpCode] = AppGame.Instance.m_byteDirWrite[packet.OpCode] + (packet.Content == null ? 0 : packet.Content.Length) + PACKET_HEADER_SIZE;
        }
        else
        {
            AppGame.Instance.m_byteDirWrite.Add(packet.OpCode, (packet.Content == null ? 0 : packet.Content.Length) + PACKET_HEADER_SIZE);
        }

        OUTPACKET_RESULT err = m_sendQueue.Count > 0 ? OUTPACKET_RESULT.OUTPACKET_RESULT_NO_ROOM_IN_BUFFER : _OutPacket(packet.OpCode, packet.Content);
        if (err != OUTPACKET_RESULT.OUTPACKET_RESULT_SUCCESS)
        {
            Queue<NetPacket> sendQueue = m_sendQueue;
            m_sendQueue.Enqueue(packet);
        }
        else
        {
            NetPacket.FreeNetPacket(packet);
        }
    }

    /// <summary>
    /// Frames one packet only if header and payload both fit, so a partial packet never enters the
    /// ring, then tries an immediate send. A 10-byte payload with opcode 7 needs 14 free bytes and
    /// writes size 14, then 7, then the payload.
    /// </summary>
    private OUTPACKET_RESULT _OutPacket(ushort opcode, MemoryStream data)
    {
        if (!IsConnected)
        {
            return OUTPACKET_RESULT.OUTPACKET_RESULT_NOT_CONNECTED;
        }
        
        int size = data != null ? (int)data.Length : 0;

        if (SendBuffer.GetFreeSpaceSize() < (size + PACKET_HEADER_SIZE))
        {
            return OUTPACKET_RESULT.OUTPACKET_RESULT_NO_ROOM_IN_BUFFER;
        }
        NetPacketHeader header;

        header = new NetPacketHeader();

        header.size = (ushort)(size + PACKET_HEADER_SIZE);
        header.cmd = opcode;

        byte[] sizeBytes = BitConverter.GetBytes(header.size);        
        SendBuffer.Write(sizeBytes, sizeBytes.Length);

        sizeBytes = BitConverter.GetBytes(header.cmd);
        SendBuffer.Write(sizeBytes, sizeBytes.Length);

        if (data != null)
        {
            // GetBuffer returns the whole backing array, which can be longer than the stream, so
            // only Length bytes are copied, starting at index 0 whatever the stream position.
            SendBuffer.Write(data.GetBuffer(), (int)data.Length);
        }

        //确保正确的修改Buffer信息
        WriteData();
        return OUTPACKET_RESULT.OUTPACKET_RESULT_SUCCESS;
    }

    #endregion
}
