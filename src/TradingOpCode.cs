// TradingOpCode: opcodes of the investment handler. One handler table (GameSession._handles) takes them all: a member that names a GAME_OPCODE message has its number.
public enum TradingOpCode : ushort
{
    PlayerInvestInfo = (ushort)GAME_OPCODE.SMSG_PLAYER_INVEST_INFO,
    PlayerInvestConfig = (ushort)GAME_OPCODE.SMSG_PLAYER_GET_INVEST_CONFIG_RESP,
    PlayerInvestResp = (ushort)GAME_OPCODE.SMSG_PLAYER_INVEST_RESP,
    PlayerGetInvestBackResp = (ushort)GAME_OPCODE.SMSG_PLAYER_GET_INVEST_BACK_RESP,
    GetPlayerInvestInfo = (ushort)GAME_OPCODE.CMSG_PLAYER_INVEST_INFO,
    GetInvestConfig = (ushort)GAME_OPCODE.CMSG_PLAYER_GET_INVEST_CONFIG,
    PlayerInvest = (ushort)GAME_OPCODE.CMSG_PLAYER_INVEST,
    PlayerGetInvestBack = (ushort)GAME_OPCODE.CMSG_PLAYER_GET_INVEST_BACK,
}
