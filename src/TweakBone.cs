/*
 * Each LateUpdate, after animation, sets the local scale to Scale; Pos and Rot are not applied.
 */
using UnityEngine;

public class TweakBone : MonoBehaviour
{
    public Vector3 Pos;
    public Quaternion Rot;
    public Vector3 Scale;
    public Transform tmp;

    void Awake()
    {
    }

    void LateUpdate()
    {
        tmp = transform;
        tmp.localScale = Scale;
    }
}
