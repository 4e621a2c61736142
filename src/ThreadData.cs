/*
 * Grid data for one map line; threadNum is the line number, starting at 1 as set by
 * RefreshLineInfo.
 */
using ZalleVik;
using UnityEngine;

public class ThreadData : UIItemData
{
    public uint threadNum;
    public int state;
}
