/*
 * Moves this GameObject along a list of points at a fixed speed and writes each frame's position
 * to its LocatableController. MovePath loads a walk and its callback. Update spends speed times
 * frame time across as many points as that distance covers. Finish gives the callback its single
 * call. InterruptPathMove ends a walk early, either with that call or after dropping it.
 */
using System.Collections.Generic;
using UnityEngine;

// Walks a unit along a list of points at a given speed, one frame at a time.
public class PathMoveComponent : MonoBehaviour
{
    public delegate void OnMoveFinished(bool isFinished);

    public class PathMoveAlgor
    {
        /// <summary>
        /// Points still to walk start at m_pathWayId; the path and the index are reset together
        /// when a walk ends.
        /// </summary>
        public List<Vector3> m_movePath = new List<Vector3>();
        public int m_pathWayId;
    }

    public PathMoveAlgor _PathMoveAlgor = new PathMoveAlgor();
    private bool m_finished = true;
    public bool Suspend;
    public bool UpdateRotation = true;
    public float m_speed = 5f;

    private OnMoveFinished m_onFinished;

    // A walk that ends, arrived or stopped (StopFindWay), leaves no path behind.
    public bool IsMoveToTargetFinished
    {
        get { return m_finished; }
        set
        {
            m_finished = value;
            if (value)
            {
                _PathMoveAlgor.m_movePath.Clear();
                _PathMoveAlgor.m_pathWayId = 0;
            }
        }
    }

    public void MovePath(List<Vector3> path, int startIndex, float speed, OnMoveFinished onFinished)
    {
        // The list is copied, so later changes to the caller's list do not alter this walk; a
        // negative startIndex counts as 0.
        _PathMoveAlgor.m_movePath = new List<Vector3>(path);
        _PathMoveAlgor.m_pathWayId = Mathf.Max(0, startIndex);
        m_speed = speed;
        m_onFinished = onFinished;
        // A start at or past the end finishes at once: a 3-point path with startIndex 3 calls
        // onFinished(true) inside MovePath itself.
        IsMoveToTargetFinished = _PathMoveAlgor.m_movePath.Count <= _PathMoveAlgor.m_pathWayId;
        if (IsMoveToTargetFinished)
        {
            Finish(true);
        }
    }

    // Stops where the unit stands; notify reports the stop to whoever started the walk.
    public void InterruptPathMove(bool notify)
    {
        IsMoveToTargetFinished = true;
        if (notify)
        {
            Finish(false);
        }
        else
        {
            m_onFinished = null;
        }
    }

    private void Finish(bool reached)
    {
        // The field is cleared before the call, so the callback runs only once and can start a new
        // MovePath without its new callback being wiped.
        OnMoveFinished onFinished = m_onFinished;
        m_onFinished = null;
        if (onFinished != null)
        {
            onFinished(reached);
        }
    }

    void Update()
    {
        if (IsMoveToTargetFinished || Suspend)
        {
            return;
        }
        List<Vector3> path = _PathMoveAlgor.m_movePath;
        // Leftover step carries past reached points: speed 5 at 0.02 s gives a step of 0.1; a
        // point 0.04 away is reached and the remaining 0.06 goes toward the next point.
        float step = m_speed * Time.deltaTime;
        Vector3 position = transform.position;
        while (step > 0f && _PathMoveAlgor.m_pathWayId < path.Count)
        {
            Vector3 target = path[_PathMoveAlgor.m_pathWayId];
            Vector3 offset = target - position;
            float distance = offset.magnitude;
            if (UpdateRotation)
            {
                Vector3 flat = new Vector3(offset.x, 0f, offset.z);
                // The unit turns only in the horizontal plane, and near-zero offsets are skipped
                // because they give LookRotation no direction.
                if (flat.sqrMagnitude > 0.0001f)
                {
                    transform.rotation = Quaternion.LookRotation(flat);
                }
            }
            if (distance <= step)
            {
                position = target;
                step -= distance;
                _PathMoveAlgor.m_pathWayId++;
            }
            else
            {
                position += offset / distance * step;
                step = 0f;
            }
        }
        GetComponent<LocatableController>().PositionReal = position;
        if (_PathMoveAlgor.m_pathWayId >= path.Count)
        {
            IsMoveToTargetFinished = true;
            Finish(true);
        }
    }
}
