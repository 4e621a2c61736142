/// <summary>
/// Holds a gacha luck entry; PacketTo reads id, luck base, luck max and grid id in that order.
/// </summary>
public class GachaLucky
{
	public uint _id;
	public uint _luckyBase;
	public uint _luckyMax;
	public uint _luckyGridId;

	public void PacketTo(NetPacket recvPacket)
	{
		recvPacket.Read(out _id);
		recvPacket.Read(out _luckyBase);
		recvPacket.Read(out _luckyMax);
		recvPacket.Read(out _luckyGridId);
	}
}
