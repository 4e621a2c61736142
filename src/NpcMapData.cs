/*
 * Data for one area map row; tabs use name and iconName, list entries use objType, gmapId,
 * position and name.
 */
using ZalleVik;
using UnityEngine;

public class NpcMapData : UIItemData
{
    public ObjectDef.OBJECT_TYPE objType;
    /// <summary>
    /// Holds an NPC prototype ID, spawn point ID or teleport ID, depending on objType.
    /// </summary>
    public uint gmapId;
    public Vector3 position;
    public string name;
    public string iconName;
    public NpcMapData(string sname = "", string siconName = "")
    {
        this.name = sname;
        this.iconName = siconName;
    }
}
