// HandleID: opcodes of the paragon and player-trade handlers. One handler table (GameSession._handles) takes them all: a member that names a GAME_OPCODE message has its number.
public static class HandleID
{
    /// <summary>
    /// Each value is the GAME_OPCODE member cast to ushort, so it follows that enum. The _SC
    /// members come from SMSG opcodes and the _CS members from CMSG opcodes.
    /// </summary>
    public const ushort eHandle_GetParagonInfo_SC = (ushort)GAME_OPCODE.SMSG_GET_PARAGON_INFO_RESP;
    public const ushort eHandle_ModifyParagonInfo_SC = (ushort)GAME_OPCODE.SMSG_SET_PARAGON_INFO_RESP;
    public const ushort eHandle_ResetParagon_SC = (ushort)GAME_OPCODE.SMSG_RESET_PARAGON_RESP;
    public const ushort eHandle_ModifyParagonInfo_CS = (ushort)GAME_OPCODE.CMSG_SET_PARAGON_INFO;
    public const ushort eHandle_GetParagonInfo_CS = (ushort)GAME_OPCODE.CMSG_GET_PARAGON_INFO;
    public const ushort eHandle_ResetParagon_CS = (ushort)GAME_OPCODE.CMSG_RESET_PARAGON;
    /// <summary>
    /// The trade and order shop ids without a suffix, and the _R ids, are cast from server-side
    /// SMSG opcodes (one is spelled SMGS in the enum).
    /// </summary>
    public const ushort eHandlePlayerTradeStatus = (ushort)GAME_OPCODE.SMSG_TRADE_STATUS;
    public const ushort eHandlePlayerTradeUpdate = (ushort)GAME_OPCODE.SMSG_TRADE_UPDATE;
    public const ushort eHandlePlayerShopGetListResp = (ushort)GAME_OPCODE.SMSG_ORDER_SHOP_GET_LIST_RESP;
    public const ushort eHandlePlayerShopFreshItem = (ushort)GAME_OPCODE.SMGS_ORDER_SHOP_FINISH_ORDER_FRESH;
    public const ushort eHandlePlayerCreateOrder_R = (ushort)GAME_OPCODE.SMSG_ORDER_SHOP_CREATE_ORDER_RESP;
    public const ushort eHandleBuySilverByGold_R = (ushort)GAME_OPCODE.SMSG_BUY_SLIVER_BY_GOLD_RESP;
    /// <summary>
    /// The _Q members are cast from CMSG opcodes.
    /// </summary>
    public const ushort eHandlePlayerTradeStatus_Q = (ushort)GAME_OPCODE.CMSG_TRADE_STATUS;
    public const ushort eHandlePlayerShopGetList_Q = (ushort)GAME_OPCODE.CMSG_ORDER_SHOP_GET_LIST;
    public const ushort eHandlePlayerOrderStatist_Q = (ushort)GAME_OPCODE.CMSG_ORDER_SHOP_STATIST;
    public const ushort eHandlePlayerCreateOrder_Q = (ushort)GAME_OPCODE.CMSG_ORDER_SHOP_CREATE_ORDER;
    public const ushort eHandlePlayerTradeUpdate_Q = (ushort)GAME_OPCODE.CMSG_TRADE_UPDATE;
    public const ushort eHandleBuySilverByGold_Q = (ushort)GAME_OPCODE.CMSG_BUY_SLIVER_BY_GOLD;
}
