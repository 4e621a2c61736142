/*
 * Declares an enum with three explicitly numbered values and a mutable struct of fields.
 */
using UnityEngine;
using UnityEngine.Events;
public enum RoomType
{
    TEAM = 0,
    GANG = 1,
    VIP = 2
}
/// <summary>
/// Assigning this struct copies every field, so edits to a copy leave the source unchanged.
/// </summary>
public struct SShakeScreen
{
    public float curIndex;
    public float curTime;

    public bool bOpened;
    public float swing;
    public int count;
    public float time;
    public float shaketype;
    public Vector3 vecDirection;
}
