// Header of an outgoing packet as ClientSocket writes it: total size, then the opcode.
public class NetPacketHeader
{
    public ushort size;
    public ushort cmd;
}
