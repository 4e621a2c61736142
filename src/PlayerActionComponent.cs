/*
 * Static target-finding helpers over guid-to-controller maps such as the game's creature and mine
 * directories. FindTargetByAngle returns the single nearest match inside an angle and distance
 * limit, FindTargetsNear returns every match, and SortTargetsByDis orders such a list by distance
 * from the hero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PlayerActionComponent
{
    /// <summary>
    /// The result depends only on the creature's m_nFlag: 11, 12 and 13 reject, and any other value
    /// allows.
    /// </summary>
    public static bool CanAttackCreature(UnitController targetController, CreatureController creatureController)
    {
        if (creatureController.m_Creature.m_nFlag == 11)
        {
            return false;
        }
        if (creatureController.m_Creature.m_nFlag == 12 ||
            creatureController.m_Creature.m_nFlag == 13)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the key of the nearest entry that can be targeted for protoId and is not dead. It
    /// must also pass CanAttack, lie within maxAngle of playerRotation on the horizontal plane and
    /// be within attackDist of centerPos. Returns 0 if none qualifies. distLimit shrinks to each
    /// accepted distance, so a later entry must be strictly closer, and the first of equal
    /// distances wins.
    /// </summary>
    public static ulong FindTargetByAngle(UnitController targetController, Dictionary<ulong, LocatableController> dir, float maxAngle, Quaternion playerRotation, uint protoId, Vector3 centerPos, float attackDist, bool findRedPlayer = false)
    {
        float distLimit = attackDist;
        float angleLimit = maxAngle;
        ulong result = 0UL;
        Dictionary<ulong, LocatableController>.Enumerator enumerator = dir.GetEnumerator();
        while (enumerator.MoveNext())
        {
            LocatableController value = enumerator.Current.Value;
            if (!(value == null) && value.CanBeTarget(protoId))
            {
                UnitController unitController = value as UnitController;
                if (unitController != null)
                {
                    if (unitController.IsDead())
                    {
                        continue;
                    }
                    if (!targetController.CanAttack(unitController))
                    {
                        continue;
                    }
                }

                // With findRedPlayer set, players must also have a positive value in field 34.
                PlayerController playerController = value as PlayerController;
                if (playerController != null && findRedPlayer)
                {
                    if (playerController == null)
                    {
                        continue;
                    }
                    if (playerController._locatable.GetF32Value(34) <= 0f) // 可被攻击状态红名玩家
                    {
                        continue;
                    }
                }

                CreatureController creatureController = value as CreatureController;
                if (creatureController != null && !targetController.CanAttack(creatureController))
                {
                    continue;
                }

                // Distance uses the full 3D offset measured before y is zeroed; only the angle
                // ignores height. Quaternion.Angle never exceeds 180, so a maxAngle of 360 accepts
                // every direction.
                Vector3 a = value.transform.position - centerPos;
                float magnitude = a.magnitude;
                a.y = 0f;
                a.Normalize();
                Quaternion to = Quaternion.LookRotation(a);
                float angle = Quaternion.Angle(to, playerRotation);

                if (angle < angleLimit && magnitude < distLimit)
                {
                    distLimit = magnitude;
                    result = enumerator.Current.Key;
                }
            }
        }
        enumerator.Dispose();
        return result;
    }
    /// <summary>
    /// Collects every match rather than the nearest, unsorted in dictionary order, measuring from
    /// targetController's own position; SortTargetsByDis can order the result.
    /// </summary>
    public static List<LocatableController> FindTargetsNear(UnitController targetController, Dictionary<ulong, LocatableController> dir, float maxAngle, Quaternion playerRotation, uint protoId, float attackDist)
    {
        float distLimit = attackDist;
        float angleLimit = maxAngle;
        List<LocatableController> list = new List<LocatableController>();
        Dictionary<ulong, LocatableController>.Enumerator enumerator = dir.GetEnumerator();
        while (enumerator.MoveNext())
        {
            LocatableController value = enumerator.Current.Value;
            if (!(value == null) && value.CanBeTarget(protoId))
            {
                UnitController unitController = value as UnitController;
                if (unitController != null && unitController.IsDead())
                {
                    continue;
                }

                if (!targetController.CanAttack(unitController))
                {
                    continue;
                }

                Vector3 a = value.transform.position - targetController.transform.position;
                float magnitude = a.magnitude;
                a.y = 0f;
                a.Normalize();
                Quaternion to = Quaternion.LookRotation(a);
                float angle = Quaternion.Angle(to, playerRotation);
                if (angle < angleLimit && magnitude < distLimit)
                {
                    list.Add(enumerator.Current.Value);
                }
            }
        }
        enumerator.Dispose();
        return list;
    }
    /// <summary>
    /// Comparison for List.Sort that puts entries nearer the hero first; e.g. distances 3 and 5
    /// give -1.
    /// </summary>
    public static int SortTargetsByDis(LocatableController a, LocatableController b)
    {
        Vector3 offsetA = a.transform.position - Hero.MyHero.Controller.gameObject.transform.position;
        float distA = offsetA.magnitude;
        Vector3 offsetB = b.transform.position - Hero.MyHero.Controller.gameObject.transform.position;
        float distB = offsetB.magnitude;
        if (distA < distB)
        {
            return -1;
        }
        if (distA == distB)
        {
            return 0;
        }
        return 1;
    }
}
