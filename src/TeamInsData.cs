/*
 * Item data describing a team map entry and its target.
 */
using System;
using ZalleVik;
public class TeamInsData : UIItemData
{
    public UInt32 mapId;
    public UInt32 mapType;
    public UInt32 m_teamTarget;
    public string mapName;
}
