/*
 * Holds one activity's fields and moves them through a NetPacket: PacketTo fills them by reading
 * and ToPacket writes them, both in the same fixed order.
 */
using ZalleVik;


public class ActivityDef :UIItemData
{
	public int id;
	public int type;
	public  string title;
	public  string extratable;
	public  string showtime;
	public  string begintime;
	public  string endtime;
	public  string counttime;
	public  string extradata;

    public ActivityDef() { }

	
	/// <summary>
	/// This method reads from the packet. The eight reads must keep the sender's field order and
	/// types, and ToPacket must stay in step with them.
	/// </summary>
	public void PacketTo( NetPacket pack )
	{
		pack.Read(out id);
		pack.Read(out type);
		pack.Read(out title );
		pack.Read(out extratable );
		pack.Read(out begintime );
		pack.Read(out endtime );
		pack.Read(out counttime );
		pack.Read(out extradata );
	}
	
	public void ToPacket( NetPacket pack )
	{
		pack.Write(id);
		pack.Write(type);
		pack.Write(title );
		pack.Write(extratable );
		pack.Write(begintime );
		pack.Write(endtime );
		pack.Write(counttime );
		pack.Write(extradata );
	}
	
} 
