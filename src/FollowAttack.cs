// FollowAttack.cs
using UnityEngine;

public class FollowAttack
{
    /// <summary>
    /// 普攻跟随划过的技能连击段数
    /// </summary>
    public int m_AttackCount;

    /// <summary>
    /// 普攻连击标志位
    /// </summary>
    public float m_AttackTime = 0.0f;

    /// <summary>
    /// 普攻连击抬手等待时间-分段
    /// </summary>
    public float m_AttackCD = 0.0f;

    /// <summary>
    /// 普攻连击最近坐标，用于判断是否划过
    /// </summary>
    public Vector3 m_AttackPos = Vector3.zero;

    /// <summary>
    /// Returns all four fields to their initial values; AddAttack otherwise only ever adds to
    /// m_AttackCount.
    /// </summary>
    public void Clean()
    {
        m_AttackCD = 0.0f;
        m_AttackTime = 0.0f;
        m_AttackPos = Vector3.zero;
        m_AttackCount = 0;
    }

    /// <summary>
    /// Overwrites the time with a fixed 4.0 and the position with pos, but adds to the count, so
    /// two default calls after Clean leave m_AttackCount at 2.
    /// </summary>
    public void AddAttack(Vector3 pos, int attackCount = 1)
    {
        m_AttackTime = 4.0f;
        m_AttackPos = pos;
        m_AttackCount += attackCount;
    }
}
