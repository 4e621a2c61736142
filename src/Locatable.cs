/*
 * Base for world objects that have a type, guid, name, creator guid, position and orientation.
 * ReadFromCreatePacket fills these from a create packet and then passes on to the inherited
 * value-block reader.
 */
using UnityEngine;

public class Locatable : BitMaskObject
{
    public ObjectDef.OBJECT_TYPE m_objType;
    public ulong m_guid;
    public string m_Name = string.Empty;
    public ulong m_createrGuid;
    public Vector3 m_position = Vector3.zero;
    public float m_orientation;

    public Locatable(ObjectDef.OBJECT_TYPE objType)
    {
        m_objType = objType;
    }

    public ulong Guid
    {
        get { return m_guid; }
        set { m_guid = value; }
    }

    public uint GuidLow
    {
        // Keeps only the low 32 bits; for example, 0x0000000500000007 gives 7.
        get { return (uint)(m_guid & 0xFFFFFFFF); }
    }

    public string Name
    {
        get { return m_Name; }
        set { m_Name = value; }
    }

    // Create packet, after the guid: position, orientation, creator guid, then the value block.
    public virtual void ReadFromCreatePacket(NetPacket recvPacket)
    {
        recvPacket.Read(out m_position);
        recvPacket.Read(out m_orientation);
        recvPacket.Read(out m_createrGuid);
        // Must come last, because the value block follows the creator guid in the packet.
        LoadUpdateValueFromPacket(recvPacket);
    }
}
