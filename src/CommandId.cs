// CommandId: the mail opcode. CMD_MAIL is 1204 (GAME_OPCODE.SMSG_MAIL), the number MailHandler registers its handler under; every mail operation travels under it.
public enum CommandId : ushort
{
    CMD_MAIL = (ushort)GAME_OPCODE.SMSG_MAIL,
}
