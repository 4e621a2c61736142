/*
 * Keeps an estimated position and facing for the followed leader between server updates.
 * SetLeaderPlayerGuid seeds the estimate from the leader's scene object when one exists.
 * SetMovePath hands over a path that Update then walks at m_speed each frame, and StopMovePath
 * drops the path and pins the final position. _blastTargetPosChange is set whenever the estimate
 * moves, and in this class only CleanAll clears it. CleanAll resets the map checks and the path
 * but keeps _lastTargetPos, Forward and m_speed.
 */
using System.Collections.Generic;
using UnityEngine;

// Where the leader the hero follows is: its map, and its position as it walks the paths the
// server relays (PlayerAIController follows it).
public class TeamFollowTargetComponent
{
    public const float DEFAULT_SPEED = 5f;

    public InstanceGUID LastTargetMap;
    public MapInfo _lastmapInfo;
    public bool HasCheckTargetMap;
    public bool HasPassCanToTargetMap;
    public bool bCheckMyInstance;
    public Vector3 _lastTargetPos = Vector3.zero;
    public bool _blastTargetPosChange;
    public Vector3 Forward = Vector3.forward;

    private ulong m_leaderGuid;
    private List<Vector3> m_path = new List<Vector3>();
    /// <summary>
    /// Index of the next path point to reach; it equals m_path.Count once the walk is done, which
    /// makes Update return at once.
    /// </summary>
    private int m_pathIndex;
    private float m_speed = DEFAULT_SPEED;

    public ulong LeaderGuid
    {
        get { return m_leaderGuid; }
    }

    public void SetLeaderPlayerGuid(ulong guid)
    {
        m_leaderGuid = guid;
        LocatableController leader = AppGame.Instance.GetGameObject(guid);
        if (leader != null)
        {
            _lastTargetPos = leader.PositionReal;
            Forward = leader.transform.forward;
            _blastTargetPosChange = true;
        }
    }

    public void CleanAll()
    {
        m_leaderGuid = 0;
        LastTargetMap = new InstanceGUID();
        _lastmapInfo = null;
        HasCheckTargetMap = false;
        HasPassCanToTargetMap = false;
        bCheckMyInstance = false;
        _blastTargetPosChange = false;
        m_path.Clear();
        m_pathIndex = 0;
    }

    public void SetMovePath(List<Vector3> path, float speed)
    {
        // The path is copied, so later changes to the caller's list do not move the estimate; a
        // null path throws.
        m_path = new List<Vector3>(path);
        m_pathIndex = 0;
        SetSpeed(speed);
    }

    public void SetSpeed(float speed)
    {
        // Zero or negative speed falls back to DEFAULT_SPEED, so SetSpeed(0) gives 5.
        m_speed = speed > 0f ? speed : DEFAULT_SPEED;
    }

    public void StopMovePath(Vector3 position)
    {
        m_path.Clear();
        m_pathIndex = 0;
        // Only a real change raises the flag, so a stop at the current estimate causes no update.
        if (position != _lastTargetPos)
        {
            _lastTargetPos = position;
            _blastTargetPosChange = true;
        }
    }

    // Walks the leader's known path on with time.
    public void Update()
    {
        if (m_pathIndex >= m_path.Count)
        {
            return;
        }
        // Distance allowed this frame, and any leftover after reaching a point carries into the
        // next segment: speed 5 and 0.1 s give 0.5, and a point 0.3 away is reached with 0.2 left
        // for the next one.
        float step = m_speed * Time.deltaTime;
        while (step > 0f && m_pathIndex < m_path.Count)
        {
            Vector3 offset = m_path[m_pathIndex] - _lastTargetPos;
            float distance = offset.magnitude;
            // A zero-length segment leaves Forward unchanged instead of normalising a zero vector.
            if (distance > 0.0001f)
            {
                Forward = new Vector3(offset.x, 0f, offset.z).normalized;
            }
            if (distance <= step)
            {
                _lastTargetPos = m_path[m_pathIndex];
                step -= distance;
                m_pathIndex++;
            }
            else
            {
                _lastTargetPos += offset / distance * step;
                step = 0f;
            }
        }
        // Set even when the path runs out during this frame.
        _blastTargetPosChange = true;
    }
}
