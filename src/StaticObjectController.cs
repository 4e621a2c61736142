using System.Collections.Generic;
using UnityEngine;

// A static scene object (door, wall, teleporter). Those with a collider block the hero's paths
// (MovementComponent.CheckPathWithCollision) while they exist.
public class StaticObjectController : LocatableController
{
    public static Dictionary<ulong, Collider> mColStaticObjecControllers = new Dictionary<ulong, Collider>();

    protected override void OnLocatableSet()
    {
        Collider collider = GetComponentInChildren<Collider>();
        if (collider != null)
        {
            mColStaticObjecControllers[MyGuid] = collider;
        }
    }

    public override bool CanBeTarget(uint protoId)
    {
        return false;
    }

    void OnDestroy()
    {
        mColStaticObjecControllers.Remove(MyGuid);
    }
}
