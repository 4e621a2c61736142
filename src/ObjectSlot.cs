/*
 * Pairs a GameObject with an m_UnUse flag for one slot.
 */
using UnityEngine;

public class ObjectSlot
{
    public GameObject m_Obj;
    public bool m_UnUse;
}
