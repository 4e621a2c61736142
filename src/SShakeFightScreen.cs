using UnityEngine;

// One screen shake of a hit: a swing before it, the shake, and the fade after it.
public struct SShakeFightScreen
{
    public Vector3 vecDirection;
    public int nPreSwing;
    public int nShakeSwing;
    public int nPreFrame;
    public float nPreCurFrame;
    public int nPostTime;
    public int nPostCurTime;
    public int nShakeState;
    public bool bOpened;
}
