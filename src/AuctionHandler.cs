/*
 * Client side of the auction house and the seller store protocol. Send methods build NetPackets
 * for the server, and Handle methods parse the replies; the constructor registers the handlers in
 * the GameSession's per-opcode table through InitHandler. Parsed data goes into public state:
 * listings go to m_auctionMerchandise, m_auctionMerchandiseHero and m_auctionFocus, trade logs to
 * tradelst, reference prices to m_ItemPirce and store fields to Hero.MyHero.m_store. After that an
 * MPEventManager event tells listeners to refresh. Several handlers answer a successful change by
 * sending a new query, so cached lists are rebuilt from the server's reply rather than edited in
 * place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One seller trade log entry, read field by field in the order itemid, num, price, time, and
/// stored in tradelst as a UIItemData.
/// </summary>
public class TradeLog : ZalleVik.UIItemData
{
    public UInt32 itemid;
    public UInt32 num;
    public UInt32 price;
    public UInt32 time;
}

public class AuctionHandler
{
    /// <summary>
    /// Pairs one listing's auction record with its decoded item and the remaining time read between
    /// them. The constructor gives non-null defaults, but the handlers replace m_auction and m_item
    /// with freshly read objects.
    /// </summary>
    public class AuctionMerchandise : ZalleVik.UIItemData
    {
        public AuctionDef.Auction m_auction;
        public Int32 RemainingTime;
        public Item m_item;
        public Boolean bAdd;

        public AuctionMerchandise()
        {
            m_auction = new AuctionDef.Auction();
            m_item = new Item();
            bAdd = false;
        }
    }

    private GameSession m_GameSession;
    /// <summary>
    /// Captured from the session when the handler is built, and replaceable through MyHero; several
    /// handlers read the static Hero.MyHero instead.
    /// </summary>
    private Hero m_hero;

    /// <summary>
    /// Listings from the last listing reply whose player id did not match the local hero; cleared
    /// and refilled by each such reply.
    /// </summary>
    public List<AuctionMerchandise> m_auctionMerchandise = new List<AuctionMerchandise>();
    /// <summary>
    /// Listings from replies whose player id equals the low part of the hero's guid; cleared and
    /// refilled by each such reply.
    /// </summary>
    public List<AuctionMerchandise> m_auctionMerchandiseHero = new List<AuctionMerchandise>();
    /// <summary>
    /// Focused listings, replaced as a whole by HandleGetAuctionFocus.
    /// </summary>
    public List<AuctionMerchandise> m_auctionFocus = new List<AuctionMerchandise>();
	/// <summary>
	/// Reference price per item id, written only by HandleGetReferPriceResp when the price lies
	/// inside the template's bounds; entries are overwritten there but never removed.
	/// </summary>
	public Dictionary<UInt32, UInt32> m_ItemPirce = new Dictionary<uint, uint>();
    /// <summary>
    /// Trade log entries: emptied and refilled by a full log reply, appended to by single-entry
    /// updates.
    /// </summary>
    public List<ZalleVik.UIItemData> tradelst = new List<ZalleVik.UIItemData>();

	/// <summary>
	/// Registers every reply handler at once, so the session's handler table and MyHero must
	/// already exist; building two handlers on one session subscribes each callback twice.
	/// </summary>
	public AuctionHandler(GameSession gameSession)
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
	
	/// <summary>
	/// Total count from the latest listing reply, read straight into this field and kept until the
	/// next listing reply.
	/// </summary>
	public UInt32 iGetTotalCount;
	
    /// <summary>
    /// Subscribes with +=, so each call adds another copy of every handler; the constructor already
    /// calls it once.
    /// </summary>
    public void InitHandler()
    {
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_NPC_RESP] += HandleGetAuction;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_GET_FOCUS_RESP] += HandleGetAuctionFocus;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_FOCUS_RESP] += HandleFocusItem;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ITEM_ADD_RESP] += HandleAddAuction;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ITEM_CANCEL_RESP] += HandleCancelAuction;
		m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ITEM_BID_RESP] += HandleBidAuction;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ITEM_BN_RESP] += HandleBnAuction;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ITEM_BN_MONEY_RESP] += HandleBnAuctionMoney;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_REQUEST_AUCTIONITEM_RESP] += HandleRequestAuction;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_CLIENT_MSG] += HandleClientMsg;

        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_QUERY_STORE_RESP] += HandleQueryStoreResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_CREATE_STORE_RESP] += HandleCreateStoreResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_MODIFY_RESP] += HandleModifyStoreResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ADD_MONEY_RESP] += HandleAddMoneyResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_GET_MONEY_RESP] += HandleGetMoneyResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ADD_SLOT_RESP] += HandleAddSlotResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_LOG_GET_RESP] += HandleGetLogResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_ITEM_UPDATE_RESP] += HandleGetLogUpdate;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_CANCEL_ALL_RESP] += HandleCancelAuctionAllResp;
        m_GameSession._handles[(ushort)NetWorkOpDef.OP_AUCTION_GET_ITEM_PRICE_RESP] += HandleGetReferPriceResp;
    }

	/// <summary>
	/// Writes a listing query in a fixed field order the server must parse the same way: paging
	/// (startIdx, num), main type, subtype, player id, sell flag, name filter, a count-prefixed
	/// itemId list, level range, a count-prefixed ListPart list, quality and class limit. Both
	/// lists must be non-null; an empty list is sent as a count of 0. For example, itemId {5, 9}
	/// writes 2, 5, 9. HandleGetAuction parses the reply.
	/// </summary>
	public void SendGetAuction(UInt32 startIdx, UInt32 num, Int32 maintyp, Int32 subtype, UInt32 playerId, string itemnamelike, List<UInt32> itemId,List<UInt32> ListPart, Boolean bIsSell = false, UInt32 minlevel = 0, UInt32 maxlevel = 1000, UInt32 quality = 0,UInt32 classlimit = 0)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_NPC_GET);
        packet.InitMemory(256);

        packet.Write(startIdx);
        packet.Write(num);
        packet.Write(maintyp);
        packet.Write(subtype);
        packet.Write(playerId);
        packet.Write(bIsSell);
        packet.Write(itemnamelike);

        Int32 size = itemId.Count;
        packet.Write(size);
        for (Int32 i = 0; i < size; i++)
        {
            packet.Write(itemId[i]);
        }
        packet.Write(minlevel);
        packet.Write(maxlevel);
        size = ListPart.Count;
        packet.Write(size);
        for (Int32 i = 0;i < size;++i)
        {
            packet.Write(ListPart[i]);
        }
        packet.Write(quality);
        packet.Write(classlimit);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Carries no payload; the reply replaces m_auctionFocus.
    /// </summary>
    public void SendGetFocusAuction()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_GET_FOCUS_REQ);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// The success reply echoes a focus flag that HandleFocusItem uses to pick its message, after
    /// which the focus list is requested again.
    /// </summary>
    public void SendFocusItem(Boolean isFocus, UInt32 auctionId)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_FOCUS_REQ);
        packet.Write(isFocus);
        packet.Write(auctionId);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// The item is named by its 64-bit guid, followed by count, bid price, buy-now price and con.
    /// HandleAddAuction handles the reply and, on success, reloads the hero's own listings.
    /// </summary>
    public void SendAddAuction(UInt64 itemGuid, UInt32 num, UInt32 bidPrice, UInt32 BNPrice, UInt32 con)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ITEM_ADD);
        packet.InitMemory(256);

		packet.Write(itemGuid);
		packet.Write(num);
        packet.Write(bidPrice);
        packet.Write(BNPrice);
        packet.Write(con);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Single-listing cancel, answered by HandleCancelAuction.
    /// </summary>
    public void SendCancelAuction(UInt32 auctionId)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ITEM_CANCEL);
        packet.InitMemory(256);
        packet.Write(auctionId);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Batch cancel under its own opcode: writes the array length as an int, then each id, and is
    /// answered by HandleCancelAuctionAllResp. An empty array sends only a count of 0; a null array
    /// throws at auctionId.Length.
    /// </summary>
    public void SendCancelAuction(UInt32[] auctionId)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_CANCEL_ALL);
        packet.InitMemory(256);
        packet.Write(auctionId.Length);
        for(int i=0;i<auctionId.Length;++i)
        {
            packet.Write(auctionId[i]);
        }
        m_GameSession.SendPacket(packet);
    }

	/// <summary>
	/// The reply goes to HandleBidAuction.
	/// </summary>
	public void SendBidAuction(UInt32 auctionId, float price)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ITEM_BID);
        packet.InitMemory(256);
        packet.Write(auctionId);
        packet.Write(price);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Buy-now of buyNum units, answered by HandleBnAuction; SendBnAuctionMoney uses the same
    /// layout under its own opcode, answered by HandleBnAuctionMoney.
    /// </summary>
    public void SendBnAuction(UInt32 auctionId, UInt32 buyNum)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ITEM_BN);
        packet.InitMemory(256);
        packet.Write(auctionId);
        packet.Write(buyNum);

        m_GameSession.SendPacket(packet);
    }
	
	public void SendBnAuctionMoney(UInt32 auctionId, UInt32 buynum)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ITEM_BN_MONEY);
        packet.InitMemory(256);
        packet.Write(auctionId);
        packet.Write(buynum);
        m_GameSession.SendPacket(packet);
    }

    public void SendGetAuctionByQueryString()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_QUERY_ITEM_BY_STRING);
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }

	public void SendRequestAuction()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_REQUEST_AUCTIONITEM_REQ);
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Fills an existing Auction in place, so this read order is the wire layout of one auction
    /// record. Callers read RemainingTime and an item record right after it, so a missing or
    /// reordered field shifts every later read in the same reply.
    /// </summary>
    public void LoadAuctionInfo(NetPacket recvPacket, AuctionDef.Auction pAuc)
    {
        recvPacket.Read(out pAuc.id);
        recvPacket.Read(out pAuc.item);
        recvPacket.Read(out pAuc.number);
        recvPacket.Read(out pAuc.level);
        recvPacket.Read(out pAuc.quality);

        recvPacket.Read(out pAuc.BidPrice);
        recvPacket.Read(out pAuc.BNPrice);

        recvPacket.Read(out pAuc.seller);
        recvPacket.Read(out pAuc.startTime);
        recvPacket.Read(out pAuc.endTime);
        recvPacket.Read(out pAuc.tempOwner);

        recvPacket.Read(out pAuc.type);
        recvPacket.Read(out pAuc.subType);
        recvPacket.Read(out pAuc.sellerName);
        recvPacket.Read(out pAuc.tempOwnerName);
        recvPacket.Read(out pAuc.slot);
        recvPacket.Read(out pAuc.itemname);
    }

    /// <summary>
    /// The header is reply flag, sell flag, last flag, player id, total count and record count.
    /// Only player id, total count and record count are used; the flags are read just to move past
    /// them. The target list is picked by comparing the player id with the low part of the hero's
    /// guid, so a query for the hero's own listings refills m_auctionMerchandiseHero and any other
    /// refills m_auctionMerchandise.
    /// </summary>
    public void HandleGetAuction(NetPacket recvPacket)
    {
        Boolean breply;
        recvPacket.Read(out breply);
        Boolean bisSell;
        recvPacket.Read(out bisSell);
        Boolean bisLast;
        recvPacket.Read(out bisLast);
        UInt32 playerID;
        recvPacket.Read(out playerID);
        recvPacket.Read(out iGetTotalCount);
        Int32 size;
        recvPacket.Read(out size);
        List<AuctionHandler.AuctionMerchandise> vec;
        if (ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid) == playerID)
        {
            vec = m_auctionMerchandiseHero;
        }
        else
        {
            vec = m_auctionMerchandise;
        }
        // Clearing before loading makes each reply replace the chosen list rather than add a page
        // to it; the other list is left as it was.
        vec.Clear();
        for (Int32 i = 0; i < size; i++)
        {
            AuctionHandler.AuctionMerchandise m = new AuctionHandler.AuctionMerchandise();

            AuctionDef.Auction auction = new AuctionDef.Auction();
            LoadAuctionInfo(recvPacket, auction);
            recvPacket.Read(out m.RemainingTime);
            m.m_auction = auction;
            Item item = new Item();
            // A record whose item fails to load is dropped, so the list can end up with fewer than
            // size entries. The loop keeps reading from wherever the packet position now is.
            if (item.LoadFromCreatePacket(recvPacket))
            {
                m.m_item = item;
                vec.Add(m);
            }
        }
        // Raised for either target list and even when size is 0, so listeners also see a list that
        // was emptied.
        MPEventManager.Instance.AddNewEvent(MPETypes.AUCTION_GET_ALL);
    }

    /// <summary>
    /// The focus flag is read only on success (1800); codes other than the three handled here show
    /// nothing.
    /// </summary>
    public void HandleFocusItem(NetPacket recvPacket)
    {
        UInt32 errMsgType;
        recvPacket.Read(out errMsgType);
        if (errMsgType == 1800)             //AEM_SUCCEED
        {
            Boolean bIsFocus;
            recvPacket.Read(out bIsFocus);
            if (bIsFocus)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000366), true);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000367), true);
            }
            // Refetches the focus list so m_auctionFocus follows the change; HandleGetAuctionFocus
            // raises AUCTION_GET_FOCUS when the reply arrives.
            SendGetFocusAuction();
        }
        else if (errMsgType == 1820)        //AEM_CONDITION_MAX_FOCUSCOUNT
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000365), true);
        }
        else if (errMsgType == 1801)    //AEM_PARAMETER_ERROR
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000364), true);
        }
    }

    /// <summary>
    /// Uses the same per-record layout as HandleGetAuction (auction record, remaining time, item)
    /// but has only a count header, and it always replaces m_auctionFocus.
    /// </summary>
    public void HandleGetAuctionFocus(NetPacket recvPacket)
    {
        Int32 size;
        recvPacket.Read(out size);
        m_auctionFocus.Clear();
        for (Int32 i = 0; i < size; i++)
        {
            AuctionHandler.AuctionMerchandise m = new AuctionHandler.AuctionMerchandise();
            AuctionDef.Auction auction = new AuctionDef.Auction();
            LoadAuctionInfo(recvPacket, auction);
            recvPacket.Read(out m.RemainingTime);
            m.m_auction = auction;
            Item item = new Item();
            if (item.LoadFromCreatePacket(recvPacket))
            {
                m.m_item = item;
                m_auctionFocus.Add(m);
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.AUCTION_GET_FOCUS);
    }

    /// <summary>
    /// On success it posts a chat line with the count and item name, raises AUCTION_SELL_MY_SILVER
    /// for item id 0 and AUCTION_SELL_MY_ITEM otherwise, and requests the hero's own listings
    /// again. Each other known code shows its own message box.
    /// </summary>
    public void HandleAddAuction(NetPacket recvPacket)
    {
        Int32 errMsgType;
        recvPacket.Read(out errMsgType);
        Int32 errCode;
        recvPacket.Read(out errCode);
        UInt32 item;
        recvPacket.Read(out item);
        UInt32 itemCount;
        recvPacket.Read(out itemCount);

        // errCode, item and itemCount are always read, even on failure, because they sit in fixed
        // positions in the reply.
        if (errMsgType == 1800)    //AEM_SUCCEED
        {
			GameSession.Instance.m_ChatSocialHandler.ShowChatMessage(6, string.Empty, MyHero.Guid,string.Format(DataManager.GetStringLangById(400000369), itemCount.ToString(), DataManager.GetItemName(item)));
			
            if (item == 0)
                MPEventManager.Instance.AddNewEvent(MPETypes.AUCTION_SELL_MY_SILVER);
            else
                MPEventManager.Instance.AddNewEvent(MPETypes.AUCTION_SELL_MY_ITEM);
            List<UInt32> Lst = new List<uint>();
            List<UInt32> LstPar = new List<uint>();
            // Queries from index 0 up to MINE_MAX_SALE_ITEM_NUM with the hero's low guid and the
            // sell flag true; HandleGetAuction routes a reply with that player id into
            // m_auctionMerchandiseHero.
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction(0, AuctionDef.MINE_MAX_SALE_ITEM_NUM, 0, 0,
                ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid), "", Lst, LstPar,true);
        }
        else if (errMsgType == 1805)    //AEM_ITEM_NOT_ENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000370), true);
        }
        else if (errMsgType == 1812)    //AEM_CONDITION_SELLINLIMIT
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000371), true);
        }
        else if (errMsgType == 1807)    //AEM_CONDITION_MONEYENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000372), true);
        }
        else if (errMsgType == 1813)    //AEM_CONDITION_SELLING_EXIST
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000373), true);
        }
        else if (errMsgType == 1811)    //AEM_CONDITION_FULL
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000356), true);
        }
        else if (errMsgType == 1817)    //FEM_ITEM_CANNT_AUCTION
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000703), true);
        }
        else if (errMsgType == 1814)    //price is zero
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000375), true);
        }
        else if (errMsgType == 1815)    // item is been fbing
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000376), true);
        }
        else if (errMsgType == 1818)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000970), true);
        }
    }

    /// <summary>
    /// After a successful cancel, isMine picks the refresh query. Both queries use the hero's low
    /// guid and the sell flag true, but the else branch also sets main type 28 and subtype 1.
    /// </summary>
    public void HandleCancelAuction(NetPacket recvPacket)
    {
        Int32 errMsgType;
        recvPacket.Read(out errMsgType);
        Boolean isMine;
        recvPacket.Read(out isMine);
        if (errMsgType == 1800)    //AEM_SUCCEED
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000377), true);
            if (isMine)
            {
                List<UInt32> Lst = new List<uint>();
                List<UInt32> LstPar = new List<uint>();
                SendGetAuction(0, AuctionDef.MINE_MAX_SALE_ITEM_NUM, 0, 0,
                ObjectDef.GET_LOW_GUID(MyHero.Guid), "", Lst, LstPar, true);
            }
            else
            {
                List<UInt32> Lst = new List<uint>();
                List<UInt32> LstPar = new List<uint>();
                SendGetAuction(0, AuctionDef.MINE_MAX_SALE_ITEM_NUM, 28, 1,
                ObjectDef.GET_LOW_GUID(MyHero.Guid), "", Lst, LstPar, true);
            }
        }
        else if (errMsgType == 1801)    //AEM_PARAMETER_ERROR
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000378), true);
        }
        else if (errMsgType == 1804)    //AEM_NOT_YOURSELF
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000379), true);
        }
    }

	/// <summary>
	/// auctionid is read before the branches and used in the chat line after the chain; that chat
	/// line is posted for every code, whether success, error or unrecognized.
	/// </summary>
	public void HandleBidAuction(NetPacket recvPacket)
    {
        Int32 errMsgType;
        recvPacket.Read(out errMsgType);
        UInt32 auctionid;
        recvPacket.Read(out auctionid);
        if (errMsgType == 1800)    //AEM_SUCCEED
        {
           HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000380), true);
        }
        else if (errMsgType == 1801)    //AEM_PARAMETER_ERROR
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000381), true);
        }
        else if (errMsgType == 1804)    //AEM_NOT_YOURSELF
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000379), true);
        }
        else if (errMsgType == 1807)  //AEM_CONDITION_MONEYENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000382), true);
        }
        else if (errMsgType == 1803)   //AEM_ITEM_CLOSING
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000383), true);
        }
        else if (errMsgType == 1802)  //AEM_ITEM_NOT_EXIST
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000384), true);
        }
        else if (errMsgType == 1811)   //AEM_CONDITION_FULL
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000385), true);
        }
        else if (errMsgType == 1809)   //AEM_CONDITION_LESSPRICE
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000386), true);
        }
        else if (errMsgType == 1810)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000387), true);
        }
		GameSession.Instance.m_ChatSocialHandler.ShowChatMessage(6, string.Empty, MyHero.Guid, string.Format(DataManager.GetStringLangById(400000388), auctionid.ToString()));
        
	}

    /// <summary>
    /// Only a success reply has extra fields: item count, then item id, then money, which fill the
    /// formatted purchase message. Codes 1804 and 1818 show the same message.
    /// </summary>
    public void HandleBnAuction(NetPacket recvPacket)
    {
        Int32 errMsgType;
        recvPacket.Read(out errMsgType);
        if (errMsgType == 1800)    //AEM_SUCCEED
        {
            UInt32 itemid,itemCount;
            // On success the server sends itemCount before itemid; the read order here must follow that.
            recvPacket.Read(out itemCount);
            recvPacket.Read(out itemid);
            UInt32 money;
            recvPacket.Read(out money);

            String msg = string.Format(DataManager.GetStringLangById(98316023), itemCount, DataManager.GetItemName(itemid), money);
            HintUILayer.Instance.PopMsgBox(msg, true);
            MPEventManager.Instance.AddNewEvent(MPETypes.AUCTION_BUY_SUCC);
        }
        else if (errMsgType == 1801)    //AEM_PARAMETER_ERROR
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000390), true);
        }
        else if (errMsgType == 1804)    //AEM_NOT_YOURSELF
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000379), true);
        }
        else if (errMsgType == 1807)    //AEM_CONDITION_MONEYENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000382), true);
        }
        else if (errMsgType == 1803)    //AEM_ITEM_CLOSING
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);
        }
        else if (errMsgType == 1802)    //AEM_ITEM_NOT_EXIST
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000384), true);
        }
        else if (errMsgType == 1808)    //AEM_CONDITION_MONEYENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000391), true);
        }
        else if (errMsgType == 1818)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000379), true);
        }
    }

    /// <summary>
    /// Works like HandleBnAuction but reads no payload on success and raises NEW_MSG after
    /// AUCTION_BUY_SUCC.
    /// </summary>
    public void HandleBnAuctionMoney(NetPacket recvPacket)
    {
        Int32 errMsgType;
        recvPacket.Read(out errMsgType);
        if (errMsgType == 1800)    //AEM_SUCCEED
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000389), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.AUCTION_BUY_SUCC);
			
			MPEventManager.Instance.AddNewEvent(MPETypes.NEW_MSG);
        }
        else if (errMsgType == 1801)    //AEM_PARAMETER_ERROR
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000390), true);
        }
        else if (errMsgType == 1804)    //AEM_NOT_YOURSELF
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000379), true);
        }
        else if (errMsgType == 1807)    //AEM_CONDITION_MONEYENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000382), true);
        }
        else if (errMsgType == 1803)    //AEM_ITEM_CLOSING
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000704), true);
        }
        else if (errMsgType == 1802)    //AEM_ITEM_NOT_EXIST
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000384), true);
        }
        else if (errMsgType == 1808)    //AEM_CONDITION_MONEYENOUGH
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000391), true);
        }
    }

    public void HandleRequestAuction(NetPacket recvPacket)
    {
    }

    public void HandleClientMsg(NetPacket recvPacket)
    {
        UInt32 id;
        recvPacket.Read(out id);
        if (id == 506)
        {
            UInt32 msgId;
            UInt32 auctionid;
            recvPacket.Read(out msgId);
            recvPacket.Read(out auctionid);
        }
        else if (id == 505)
        {
            UInt32 msgId;
            UInt32 auctionid;
            recvPacket.Read(out msgId);
            recvPacket.Read(out auctionid);
        }
    }

    #region 拍卖行卖家信息
    /// <summary>
    /// Asks for the hero's store; HandleQueryStoreResp parses the reply.
    /// </summary>
    public void SendQueryStore()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_STORE_QUERY);
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Writes straight into Hero.MyHero.m_store. The other fields follow only when isactive is 1;
    /// otherwise they keep their previous values. Store_UpDate is raised in both cases.
    /// </summary>
    public void HandleQueryStoreResp(NetPacket recvPacket)
    {
        recvPacket.Read(out Hero.MyHero.m_store.isactive);
        if (Hero.MyHero.m_store.isactive == 1)
        {
            recvPacket.Read(out Hero.MyHero.m_store.slotcount);
            recvPacket.Read(out Hero.MyHero.m_store.name);
            recvPacket.Read(out Hero.MyHero.m_store.money);
            recvPacket.Read(out Hero.MyHero.m_store.lastGetMoneyTime);
            recvPacket.Read(out Hero.MyHero.m_store.activeTime);
            recvPacket.Read(out Hero.MyHero.m_store.lastTaxTime);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
    }

    public void SendCreateStore(string name)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_STORE_CREATE);
        packet.InitMemory(256);
        packet.Write(name);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// isactive doubles as the result code here. A value of 2 shows a message, reads nothing more
    /// and leaves m_store.isactive at 2. Any other value is followed by the full store record in
    /// the same order as HandleQueryStoreResp.
    /// </summary>
    public void HandleCreateStoreResp(NetPacket recvPacket)
    {
        recvPacket.Read(out Hero.MyHero.m_store.isactive);
        if (Hero.MyHero.m_store.isactive == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000363), true);
        }
        else
        {
            recvPacket.Read(out Hero.MyHero.m_store.slotcount);
            recvPacket.Read(out Hero.MyHero.m_store.name);
            recvPacket.Read(out Hero.MyHero.m_store.money);
            recvPacket.Read(out Hero.MyHero.m_store.lastGetMoneyTime);
            recvPacket.Read(out Hero.MyHero.m_store.activeTime);
            recvPacket.Read(out Hero.MyHero.m_store.lastTaxTime);
            MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(98316092), DataManager.GetCommandName(CommandName.eOK), null);
        }
    }

    public void SendModifyStore(string name)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_STORE_MODIFY);
        packet.InitMemory(256);
        packet.Write(name);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// States 0 and 2 each show their own message and raise Store_UpDate; any other state shows a
    /// third message with no event. This method does not touch m_store.name.
    /// </summary>
    public void HandleModifyStoreResp(NetPacket recvPacket)
    {
        UInt32 state;
        recvPacket.Read(out state);
        if (state == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000360), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
        }
        else if (state == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000361), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000362), true);
        }
    }

    public void SendAddMoney(uint num)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ADD_MONEY);
        packet.InitMemory(256);
        packet.Write(num);
        m_GameSession.SendPacket(packet);
    }
    /// <summary>
    /// retCode 0 is success and the only case that raises Store_UpDate; every nonzero code shows
    /// the same message that HandleGetMoneyResp uses. m_store.money is not changed here.
    /// </summary>
    public void HandleAddMoneyResp(NetPacket recvPacket)
    {
        UInt32 retCode;
        recvPacket.Read(out retCode);
        if (retCode == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316129), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260), true);
        }
    }
    /// <summary>
    /// The reply goes to HandleGetMoneyResp.
    /// </summary>
    public void SendGetMoney(uint num)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_GET_MONEY);
        packet.InitMemory(256);
        packet.Write(num);
        m_GameSession.SendPacket(packet);
    }
    public void HandleGetMoneyResp(NetPacket recvPacket)
    {
        UInt32 retCode;
        recvPacket.Read(out retCode);
        if (retCode == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316133), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000260), true);
        }
    }
    public void SendAddSlot()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_ADD_SLOT);
        packet.InitMemory(256);
        m_GameSession.SendPacket(packet);
    }
    /// <summary>
    /// 0 is success; every other code shares one message and raises no event.
    /// </summary>
    public void HandleAddSlotResp(NetPacket recvPacket)
    {
        UInt32 retCode;
        recvPacket.Read(out retCode);
        if (retCode == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316110), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98316111), true);
        }
    }
	
    /// <summary>
    /// The reply is cached in m_ItemPirce under the id echoed back by the server.
    /// </summary>
    public void SendGetReferPrice(UInt32 itemid)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_GET_ITEM_PRICE);
        packet.InitMemory(256);
        packet.Write(itemid);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// A price of 0 returns early with no event. Otherwise the price is stored only if the item has
    /// an ItemAuction template and the price lies within minPricePCT..maxPricePCT inclusive; with
    /// bounds 100..500, 500 is kept and 501 dropped. Store_UpDate is raised for every nonzero
    /// price.
    /// </summary>
    public void HandleGetReferPriceResp(NetPacket recvPacket)
    {
        UInt32 itemguid;
        recvPacket.Read(out itemguid);
        UInt32 price;
        recvPacket.Read(out price);
        if (price == 0)
            return;
        ItemAuction temp;
        if (ItemAuction.mTemplateList.TryGetValue(itemguid, out temp) && price >= temp.minPricePCT && price <= temp.maxPricePCT)
        {
            m_ItemPirce[itemguid] = price;
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
    }
    #endregion

    /// <summary>
    /// Writes dstar then dend as two uints; HandleGetLogResp replaces tradelst with the result.
    /// </summary>
    public void SendGetLog(uint dstar,uint dend)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)NetWorkOpDef.OP_AUCTION_LOG_GET);
        packet.InitMemory(256);
        packet.Write(dstar);
        packet.Write(dend);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// A count above 0 refreshes the hero's listings, with the sell flag false; a count of 0 does
    /// nothing and shows no message.
    /// </summary>
    private void HandleCancelAuctionAllResp(NetPacket recvPacket)
    {
        UInt32 g;
        recvPacket.Read(out g);

        if (g > 0)
        {
            List<UInt32> Lst = new List<uint>();
            List<UInt32> LstPar = new List<uint>();
            Hero.MyHero.GameServerSession.m_AuctionHandler.SendGetAuction(0, AuctionDef.MINE_MAX_SALE_ITEM_NUM, 0, 0,
            ObjectDef.GET_LOW_GUID(Hero.MyHero.Guid), "", Lst, LstPar, false);
        }
    }

    /// <summary>
    /// Full log reply: clears tradelst, then reads logCount four-field records in TradeLog order.
    /// It then sets the log red point and raises Store_UpDate.
    /// </summary>
    public void HandleGetLogResp(NetPacket recvPacket)
    {
        UInt32 logCount;
        recvPacket.Read(out logCount);

        tradelst.Clear();
        for (int i = 0; i < logCount; i++)
        {
            TradeLog log = new TradeLog();

            recvPacket.Read(out log.itemid);
            recvPacket.Read(out log.num);
            recvPacket.Read(out log.price);
            recvPacket.Read(out log.time);

            tradelst.Add(log);
        }
        RedHintPointMgr.SetLogRedPoint();
        MPEventManager.Instance.AddNewEvent(MPETypes.Store_UpDate);
    }

    /// <summary>
    /// Appends one pushed entry without clearing, so it adds onto the last full log; the next full
    /// log reply discards it. It raises Sys_Update rather than Store_UpDate.
    /// </summary>
    public void HandleGetLogUpdate(NetPacket recvPacket)
    {
        TradeLog log = new TradeLog();

        recvPacket.Read(out log.itemid);
        recvPacket.Read(out log.num);
        recvPacket.Read(out log.price);
        recvPacket.Read(out log.time);

        tradelst.Add(log);
        RedHintPointMgr.SetLogRedPoint();
        MPEventManager.Instance.AddNewEvent(MPETypes.Sys_Update);
    }
}  
