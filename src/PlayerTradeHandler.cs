/*
 * Handles trading between players, the pay shop list, creating payment orders and exchanging gold
 * for silver over the game session. The constructor registers six response callbacks. Shop entries
 * are cached in m_PayShopDefDir by id: a full list response replaces the cache, and a single-item
 * refresh inserts or overwrites one entry. Both post PAY_SHOP_UPDATA. When an order is created,
 * the response's index is looked up in that cache, so payment can start only for an entry whose
 * list or refresh has already arrived. Trade updates overwrite the single m_PlayerTrade record.
 */
using System;
using System.Collections.Generic;


public class PlayerTradeHandler
{
    private GameSession m_GameSession;
    private Hero m_hero = null;
    /// <summary>
    /// Keyed by PayShopDef.id; the order response uses its index field to look up the entry to pay
    /// for.
    /// </summary>
    public Dictionary<uint, PayShopDef> m_PayShopDefDir = new Dictionary<uint, PayShopDef>();
    /// <summary>
    /// Holds only the latest trade update received; each update overwrites its guid, money and item
    /// slots.
    /// </summary>
    PlayerTradeTargetData m_PlayerTrade = new PlayerTradeTargetData();

    public PlayerTradeHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = m_GameSession.MyHero;
        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public void InitHandler()
    {
        m_GameSession._handles[(int)HandleID.eHandlePlayerTradeStatus] += HandlePlayerTradeStatus;        // 别人请求or交易建立
        m_GameSession._handles[(int)HandleID.eHandlePlayerTradeUpdate] += HandlePlayerTradeUpdate;        // 交易端数据更新
     
        m_GameSession._handles[(int)HandleID.eHandlePlayerShopGetListResp] += HandlePlayerShopGetListResp;  // 元宝商店列表
        m_GameSession._handles[(int)HandleID.eHandlePlayerShopFreshItem] += HandlePlayerShopRefreshItem;    // 元宝商店刷新一个项目

        m_GameSession._handles[(int)HandleID.eHandlePlayerCreateOrder_R] += HandlePlayerCreateOrderResp;    // 创建订单订单，成功失败都返回
        m_GameSession._handles[(int)HandleID.eHandleBuySilverByGold_R] += HandlePlayerBuySilverByGold;    // 返回结果  
    }
    #region 元宝交易
    // 请求游戏内的交易操作，发起，确认，取消等
    public void SendPlayerTradeStatus(ulong guidTarget, int msgtype, bool isConfirmed)
    {
        NetPacket packet = NetPacket.CreateNetPacket(HandleID.eHandlePlayerTradeStatus_Q);
        packet.Write(guidTarget);
        packet.Write(msgtype);
        // The confirm flag is written only for CONFIRMDOWN; other message types carry just the
        // target guid and type, the same layout HandlePlayerTradeStatus reads back.
        if (msgtype == (int)PlayerTradeMsg.MSG_TYPE_CONFIRMDOWN)
        {
            packet.Write(isConfirmed);
        }

        m_GameSession.SendPacket(packet);
    }
    #endregion

    #region 元宝商店
    // 发送请求服务器元宝商店列表
    public void SendPlayerShopGetList()
    {
        NetPacket packet = NetPacket.CreateNetPacket(HandleID.eHandlePlayerShopGetList_Q);
        m_GameSession.SendPacket(packet);
    }
    // 处理一个刷新
    public void HandlePlayerShopRefreshItem(NetPacket recvPacket)
    {
        PayShopDef sp = new PayShopDef();
        sp.PacketTo(recvPacket);
        // Insert or overwrite by id, so repeated refreshes of one item keep a single entry.
        if(m_PayShopDefDir.ContainsKey(sp.id))
        {
            m_PayShopDefDir[sp.id] = sp;
        }
        else
        {
            m_PayShopDefDir.Add(sp.id,sp);
        }

        // 刷新
        MPEventManager.Instance.AddNewEvent(MPETypes.PAY_SHOP_UPDATA);
    }
    // 处理所有充值项目
    public void HandlePlayerShopGetListResp(NetPacket recvPacket)
    {
        uint count;
        recvPacket.Read(out count);
        // Clearing first drops ids missing from the new list; a duplicate id inside one packet
        // would make Dictionary.Add throw ArgumentException.
        m_PayShopDefDir.Clear();
        for (int i = 0; i < count; i++)
        {
            PayShopDef sp = new PayShopDef();
            sp.PacketTo(recvPacket);
            m_PayShopDefDir.Add(sp.id, sp);
        }
        // 刷新
        MPEventManager.Instance.AddNewEvent(MPETypes.PAY_SHOP_UPDATA);
    }

    public void SendPlayerOrderStatist(uint index,uint itemId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(HandleID.eHandlePlayerOrderStatist_Q);
        packet.Write(index);
        packet.Write(itemId);
        m_GameSession.SendPacket(packet);
    }
    #endregion

    #region 元宝订单
    // 发送请求创建订单
    public void SendPlayerGetOrder(uint itemId)
    {
        NetPacket packet = NetPacket.CreateNetPacket(HandleID.eHandlePlayerCreateOrder_Q);
        packet.Write(itemId);
        // After the item id, the low part of the hero's guid, the hero's level and the channel
        // type (as Int32) are written, in that order.
        packet.Write(ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid));
        packet.Write(Hero.MyHero.GetLevel());
        packet.Write((System.Int32)AppGame.Instance.channelType);
        m_GameSession.SendPacket(packet);
    }
    // 验证订单是否过期
    public void HandlePlayerCreateOrderResp(NetPacket recvPacket)
    {
        uint gsid;
        ushort playerguidlow;
        uint index;
        string strorderid;
        Int32 isOut;
        string signmsg = string.Empty;
        recvPacket.Read(out gsid);
        recvPacket.Read(out playerguidlow);
        recvPacket.Read(out index);
        recvPacket.Read(out strorderid);
        recvPacket.Read(out isOut);
        // The signature string is optional and read only if bytes remain; otherwise signmsg stays
        // string.Empty when handed to DoPay.
        if (recvPacket.CanRead())
        {
            recvPacket.Read(out signmsg);
        }
        Debuger.Log("HandlePlayerCreateOrderResp read finished!");
        // The ERR_TOO_LATE and ERR_SUCCEED codes each show a message and stop here; any other
        // value goes on to start payment.
        if (isOut == (int)SHOP_ERR_RE.ERR_TOO_LATE)
        {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000589), true);
            // 时效过去...
        }
        else if (isOut == (int)SHOP_ERR_RE.ERR_SUCCEED)
        {
             HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000590),true);
            // 服务器异常
        }
        else
        {
            // 获取充值的商品
            PayShopDef shopDef;
            // The lookup uses the index returned by the server, not the item id that was sent; if
            // that entry is not cached, the method returns without a message.
            m_PayShopDefDir.TryGetValue(index, out shopDef);
            if(shopDef == null)
            {
                return;
            }
            uint precByUser = shopDef.buyPrice;
            if(precByUser == 0)
            {
                precByUser = uint.Parse(PayShopView.mInstance.BuyNUM.value);
            }


            Debuger.Log("HandlePlayerCreateOrderResp begin sdk pay!");


            // The order id from the server, the shop entry (by ref) and hero and server details
            // are passed to the platform plugin; the login id string is passed twice.
            AppGame.Instance.m_UnityPlugin.DoPay(
                 Hero.MyHero.GameServerSession.GsLoginId.ToString(),
                 Hero.MyHero.GuidLow.ToString(), 
                 strorderid, 
                 ref shopDef,
                 Hero.MyHero.Level,
                 Hero.MyHero.Name, 
                 Hero.MyHero.GameServerSession.GsLoginId.ToString(),
                 Hero.MyHero.GameServerSession.GsName,
                 Hero.MyHero.GetMoney(2u),
                 signmsg
             );
        }
    }
    #endregion

    #region 元宝兑换银子
    // 返回生成结果
    public void HandlePlayerBuySilverByGold(NetPacket recvPacket)
    {
        uint res;
        recvPacket.Read(out res);
        // Results 1 and 0 each show their own message; any other value shows nothing.
        switch (res)
        {
            case 1:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40000074), true);
                break;
            case 0:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000488), true);
                break;
        }
    }
    #endregion


    // 玩家交易状态返回
    public void HandlePlayerTradeStatus(NetPacket recvPacket)
    {
        ulong playerGuid;
        recvPacket.Read(out playerGuid);
        int msgtype;
        recvPacket.Read(out msgtype);

        // Only the ERRORCODE type leads to visible output. For other types, at most a confirm flag
        // is read and nothing else happens.
        if (msgtype == (int)PlayerTradeMsg.MSG_TYPE_CONFIRMDOWN)
        {
            bool result;
            recvPacket.Read(out result);
        }
        else if (msgtype == (int)PlayerTradeMsg.MSG_TYPE_ERRORCODE)
        {
            int errorcode;
            recvPacket.Read(out errorcode);
            // Each of the four known error codes opens a box with an acknowledge button; any other
            // code is read and ignored.
            if (errorcode == (int)PlayerTradeErr.Status_OppoBusy)
            {
                // 对方忙
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000383), DataManager.GetCommandName(CommandName.eAck), null);
            }
            else if (errorcode == (int)PlayerTradeErr.Status_OppoOffline)
            {
                // 对方不在线
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000375), DataManager.GetCommandName(CommandName.eAck), null);
            }
            else if (errorcode == (int)PlayerTradeErr.Status_OppoRefuse)
            {
                // 对方拒绝交易
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000591), DataManager.GetCommandName(CommandName.eAck), null);

            }
            else if (errorcode == (int)PlayerTradeErr.Status_OppoCancel)
            {
                // 对方退出交易
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000592), DataManager.GetCommandName(CommandName.eAck), null);
            }
        }
    }

    // 发送，修改局部的交易状态信息
    public void SendPlayerTradeUpdate(PlayerTrade tradeinfo)
    {
        NetPacket packet = NetPacket.CreateNetPacket(HandleID.eHandlePlayerTradeUpdate_Q);
        // The packet body is written by PlayerTrade.FillToNetworkPacket, so the server-side layout
        // follows that method.
        tradeinfo.FillToNetworkPacket(packet);
        m_GameSession.SendPacket(packet);
    }

    // 服务器返回局部的交易状态信息
    public void HandlePlayerTradeUpdate(NetPacket recvPacket)
    {
        // 更新交易信息
        recvPacket.Read(out m_PlayerTrade.guid);
        recvPacket.Read(out m_PlayerTrade.uMoney);

        uint itemNum;
        recvPacket.Read(out itemNum);
        // The loop stops at whichever is smaller, itemNum or the slot count; slots past itemNum
        // keep the items from an earlier update.
        for (int i = 0; i < itemNum && i < m_PlayerTrade.itemTrade.Length; i++)
        {
            // Each entry is an int index followed by an item body; the index is read to move past
            // it, and the slot is chosen by position i.
            m_PlayerTrade.itemTrade[i] = new Item();
            int itemIndex = 0;
            recvPacket.Read(out itemIndex);
            m_PlayerTrade.itemTrade[i].LoadFromCreatePacket(recvPacket);
        }
    }

    public void SendBuySliverByGold(int iGold)
    {
        NetPacket packet = NetPacket.CreateNetPacket(HandleID.eHandleBuySilverByGold_Q);
        // The gold amount is sent as a signed int; HandlePlayerBuySilverByGold reports the result.
        packet.Write(iGold);
        m_GameSession.SendPacket(packet);
    }

    public void HandleBuySliverByGoldResp(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        switch (result)
        {
            case 0:
                break;
            default:
                break;
        }
    }

}
