// FriendOpCode: opcodes of the gift handler. One handler table (GameSession._handles) takes them all: a member that names a GAME_OPCODE message has its number.
public enum FriendOpCode : ushort
{
    GiftC = (ushort)GAME_OPCODE.SMSG_GIFT,
    GiftS = (ushort)GAME_OPCODE.CMSG_GIFT,
}
