public class NetPacketHeader
{
}
