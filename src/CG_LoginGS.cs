// Game-server login request; StructToPacket writes the fields in the order they are declared.
public class CG_LoginGS
{
    public string username;
    public string password;
    public uint accountID;
    public int gsLoginId;
    public bool isReconnection;
    public int dllVersion;

    public void StructToPacket(NetPacket packet)
    {
        packet.Write(username);
        packet.Write(password);
        packet.Write(accountID);
        packet.Write(gsLoginId);
        packet.Write(isReconnection);
        packet.Write(dllVersion);
    }
}
