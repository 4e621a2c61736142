/*
 * Collects GrassForce components under this object, including inactive ones. It computes a Bounds
 * that starts at this object's position with zero size and grows to enclose every grass position.
 * GrassForce itself just sums the forces added to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticBatchManager : MonoBehaviour
{
    public class GrassForce : MonoBehaviour
    {
        public Vector3 m_Force = Vector3.zero;

        public void AddForce(Vector3 force)
        {
            m_Force += force;
        }
    }

    public Bounds Bound;
    public List<GrassForce> _GrassForces = new List<GrassForce>();

    void Awake()
    {
        _GrassForces.AddRange(GetComponentsInChildren<GrassForce>(true));
        Bound = new Bounds(transform.position, Vector3.zero);
        for (int i = 0; i < _GrassForces.Count; i++)
        {
            Bound.Encapsulate(_GrassForces[i].transform.position);
        }
    }
}
