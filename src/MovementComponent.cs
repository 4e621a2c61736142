/*
 * Moves the hero either along a held input direction or to a clicked destination. Routes are
 * planned with NavMesh queries and handed as corner lists to PlayerController.MovePath, and the
 * server is told when a route starts or ends. SetMoveDis stores the direction, and BeginMove plans
 * a short stretch ahead, passing itself as MovePath's finish callback so planning continues while
 * the direction is non-zero. AutoFindWay plans to a destination, switches to CHAR_NAV and
 * registers StopFindWay as the finish callback, which returns to CHAR_CONTROL and fires the
 * caller's callback. Both paths reuse m_NavPath and m_pathList, so a new route replaces the
 * previous one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.AI;



public class MovementComponent : MonoBehaviour
{
    public enum MOVE_MEHTOD
    {
        CHAR_CONTROL,
        CHAR_NAV,
    }

    Hero m_hero;

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }
    public delegate void OnFinishedMove(bool isReach);

    /// <summary>
    /// Held input direction, zero when idle; BeginMove scales it by m_nextMoveLength, so a unit
    /// vector looks 6 units ahead.
    /// </summary>
    public Vector3 m_moveDis;

    private float m_nextMoveTime = 1.0f;
    private float m_nextMoveLength = 6.0f;
    [HideInInspector]
    public Vector3 m_moveTargetPos = Vector3.zero;
    private UnityEngine.AI.NavMeshAgent m_NavAgent;
    [HideInInspector]
    public MOVE_MEHTOD m_eMoveMethod = MOVE_MEHTOD.CHAR_CONTROL;
    [HideInInspector]
    public NavMeshPath m_NavPath = null;
    [HideInInspector]
    public OnFinishedMove _MoveFinishedSuccessMove = null;
    List<Vector3> m_pathList = new List<Vector3>();

    private AnimationComponent m_AnimationComponent = null;
    
    

    public PlayerController m_PlayerController = null;
    
    public bool m_enterMoveState = true;

    void Awake()
    {
        m_AnimationComponent = GetComponent(typeof(AnimationComponent)) as AnimationComponent;
        m_PlayerController = GetComponent(typeof(PlayerController)) as PlayerController;

        m_NavPath = new UnityEngine.AI.NavMeshPath();
    }
    /// <summary>
    /// go must carry a NavMeshAgent or the next line throws; routes here come from static NavMesh
    /// queries while the agent stays off.
    /// </summary>
    public void SetMoveGame(GameObject go)
    {
        m_NavAgent = go.GetComponent<UnityEngine.AI.NavMeshAgent>();
        m_NavAgent.enabled = false;
    }

    public void Start()
    {
        m_nextMoveTime = 1.0f;
    }

    public void SwitchMoveMethod(MOVE_MEHTOD method)
    {
        m_eMoveMethod = method;
    }

    /// <summary>
    /// Snaps pos to the nearest NavMesh point within 1 unit using area mask 1; on failure pos is
    /// left unchanged and false is returned.
    /// </summary>
    public static bool GetPositionOnNavMesh(ref Vector3 pos)
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(pos, out hit, 1.0f/*路径偏离允许的最最大距离*/, 1))
        {
            pos = hit.position;
            return true;
        }
        return false;
    }

    public float GetRealSpeed()
    {
        return m_PlayerController.GetRealSpeed();
    }
	// Update is called once per frame
    public void Update()
    {

    }

    /// <summary>
    /// Uses the controller as a probe. y is forced to -10 so the move also drops onto ground, and
    /// the resulting world position is read before the controller is reset to its parent's origin
    /// and disabled. On flat ground, start (5,0,5) with move (1,·,0) returns (6,0,5).
    /// </summary>
    public static void GetCharacterControllerMove(out Vector3 returnPos, CharacterController characterController, Vector3 moveDis)
    {
        Vector3 oldBeginPos = characterController.transform.position;
        returnPos = oldBeginPos;

        characterController.enabled = true;
        moveDis.y = -10.0f;
        characterController.Move(moveDis);
        Vector3 movePos = characterController.transform.position;
        characterController.transform.localPosition = Vector3.zero;
        characterController.enabled = false;

        returnPos += movePos - oldBeginPos;
    }
    /// <summary>
    /// Unchanged input returns early, though a repeated zero still clears the manual combo
    /// direction. Switching to zero announces the path end and marks the path move finished; a new
    /// non-zero direction starts planning at once.
    /// </summary>
    public void SetMoveDis(Vector3 vec3, bool enterState = true)
    {
        m_enterMoveState = enterState;
        if (m_moveDis == vec3)
        {
            if (vec3 == Vector3.zero)
            {
                m_PlayerController.m_ManualSetComboDir = false;
            }
            return;
        }

        if (vec3 == Vector3.zero)
        {
            MyHero.GameServerSession.m_MovementHandler.SendPlayerMovementByPathEnd(this.transform.position, this.transform.rotation.eulerAngles.y);
            m_moveDis = Vector3.zero;
            m_PlayerController.m_PathMoveComponent.IsMoveToTargetFinished = true;
            m_PlayerController.m_ManualSetComboDir = false;
        }
        else
        {
            m_moveDis = vec3;
            BeginMove(true);
        }
    }

    /// <summary>
    /// isFinished is not read; the signature matches PathMoveComponent.OnMoveFinished so this
    /// method can be its own finish callback. m_NavPath must already exist, which Awake ensures.
    /// </summary>
    public void BeginMove(bool isFinished)
    {
        if(m_moveDis == Vector3.zero)
        {
            return;
        }

        Vector3 destPos = m_moveDis * m_nextMoveLength + this.gameObject.transform.position;
        //判断是否会走出NavMesh,是的话贴着走
        bool bNavMove = true;
        UnityEngine.AI.NavMeshHit hit;
        // If the straight line leaves the NavMesh, the target slides along the blocking edge.
        // Crossing the edge normal with up gives a direction along the edge, and tangentDir *
        // modulus projects the remaining lookahead onto it, so the sign of tangentDir cancels. A
        // hit after 2 units at 45 degrees slides about 2.83 units; a head-on hit stays at the hit
        // point.
        if(NavMesh.Raycast(this.transform.position, destPos, out hit, NavMesh.AllAreas))
        {
            Vector3 tangentDir = Vector3.Cross(hit.normal, m_moveDis);
            tangentDir = Vector3.Cross(hit.normal, this.transform.up * (Vector3.Dot(tangentDir, this.transform.up) > 0.0f ? 1.0f : -1.0f));
            float modulus = Vector3.Dot(tangentDir, m_moveDis * (m_nextMoveLength - hit.distance));
            destPos = hit.position + tangentDir * modulus;
            bNavMove = false;
        }
        
        if(NavMesh.CalculatePath(this.transform.position, destPos, NavMesh.AllAreas, m_NavPath))
        {
            if(m_NavPath.corners.Length >= 2)
            {
                m_pathList.Clear();
                for(int i = 1;i < m_NavPath.corners.Length;i++)
                {
                    m_pathList.Add(m_NavPath.corners[i]);
                }
                CheckPathWithCollision(this.transform.position, ref m_pathList, 0.0f);
                m_PlayerController.MovePath(m_pathList, 0, new PathMoveComponent.OnMoveFinished(BeginMove));
                if (bNavMove == false)
                {
                    m_PlayerController.SetDirection(m_moveDis, true);
                }
                m_PlayerController.m_PathMoveComponent.UpdateRotation = bNavMove;

                // 0.25 is a squared distance, so the route is sent only when its first corner is
                // over 0.5 units away and path movement is not suspended.
                if ((m_pathList[0] - this.transform.position).sqrMagnitude > 0.25f
                    && m_PlayerController.m_PathMoveComponent.Suspend == false)
                {
                    MyHero.GameServerSession.m_MovementHandler.SendPlayerMovementByPathStart(this.transform.position, m_pathList);
                }
                
            }
        }
    }
    /// <summary>
    /// Raycasts each static controller's Value along every segment: startPos to the first corner,
    /// then corner to corner. At the first hit, the rest of the route is replaced by one point 2
    /// units back from the hit. For example, a hit at (6,0,0) on a segment from the origin along +x
    /// ends the route at (4,0,0).
    /// </summary>
    void CheckPathWithCollision(Vector3 startPos, ref List<Vector3> pathList, float remainDistance)
    {
        if(remainDistance == 0 && StaticObjectController.mColStaticObjecControllers.Count == 0)
        {
            return;
        }

        for(int i = 0; i < pathList.Count; ++i)
        {
            foreach(var so in StaticObjectController.mColStaticObjecControllers)
            {
                Vector3 begin = startPos;
                Vector3 dir = pathList[0] - startPos;

                if (i > 0)
                {
                    dir = pathList[i] - pathList[i - 1];
                    begin = pathList[i - 1];
                }

                float length = dir.magnitude;
                dir.Normalize();
                RaycastHit hit;
                bool collide = so.Value.Raycast(new Ray(begin, dir), out hit, length);
                if (collide == true)
                {
                    pathList.RemoveRange(i, pathList.Count - i);
                    Vector3 clip = hit.point;
                    clip -= dir * 2.0f;
                    pathList.Add(clip);
                    return;
                }
            }
        }
        
    }
    //目的是对玩家点地操作做一些特殊要求  其他比如血瓶巡路时 用原来的寻路
    public bool AutoFindWay(Vector3 dest, float remainDistance, OnFinishedMove finshedMoveCallBack = null, bool showNavIcon = true)
    {
        // Refusals come first and leave any current route alone. An IsSafeArea value of 2 shows a
        // message; forbid-move or scan-start flags, stun, sleep, immobilize and a missing
        // m_NavPath return false silently.
        if (Hero.MyHero.GetI32Value((uint)HeroField.eAttrField_IsSafeArea) == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100326), true);
            return false;
        }

        //寻路中刷新会触发 两个都为1时 锁住了 不能点地
        if (Hero.MyHero.HasOneOfFlag((uint)NetModelAttr.FLAG_FIELD.FLAG_FORBID_MOVE, (uint)NetModelAttr.FLAG_FIELD.FLAG_SCAN_START) == true)
        {
            return false;
        }

        if (m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_STUN
            || m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_SLEEP
            || m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_IMMOBILIZE)
        {
            return false;
        }

        if (m_NavPath == null)
        {
            return false;
        }

        //走远中术 则停止术式 走近中术 则需要进入寻路 否则会卡巡路状态
        if (m_AnimationComponent.GetCurState() == STATE_ID.ACTION_STATE_SPELL_CHANT)
        {
            // This runs before the range check, so even a click within range cancels the chant.
            MyHero.GameServerSession.m_SpellHandler.SendSpellCancel();
            m_PlayerController.SetIsCastSpell(false);
        }

        // With remainDistance 3, a hero 2.5 units away (6.25 <= 9) has arrived; with 0 the
        // tolerance is 0.5 units. StopFindWay runs first, so a previous route's callback gets
        // false before the new one gets true.
        float direct = (this.transform.position - dest).sqrMagnitude;
        if (direct <= remainDistance * remainDistance || (remainDistance == 0.0f && direct < 0.25f))
        {
            StopFindWay(false);
            if (finshedMoveCallBack != null)
            {
                finshedMoveCallBack(true);
            }
            return true;
        }
        
        if (m_eMoveMethod == MOVE_MEHTOD.CHAR_NAV)
        {
            //当正在走同一个点
            if ((dest - m_moveTargetPos).sqrMagnitude < 0.25f)
            {
                return false;
            }
        }
        m_NavPath.ClearCorners();
        if (NavMesh.CalculatePath(this.transform.position, dest, NavMesh.AllAreas, m_NavPath))
        {
            m_pathList.Clear();
            for (int i = 1; i < m_NavPath.corners.Length; i++)
            {
                m_pathList.Add(m_NavPath.corners[i]);
            }

            if (m_pathList.Count == 0)
            {
               return false;
            }

            // Ends the route remainDistance short of the destination, measured along the path.
            // Working back from the last corner, segments no longer than the leftover are dropped
            // and the first longer one is cut. With segments A-B 5 and B-C 2 and remainDistance 3,
            // C is dropped and the route ends 1 unit before B.
            if (remainDistance > 0.0f)
            {
                for (int i = m_NavPath.corners.Length - 1; i > 0; --i)
                {
                    Vector3 offset = m_NavPath.corners[i] - m_NavPath.corners[i - 1];
                    float length = remainDistance - offset.magnitude;
                    if (length < 0.0f)
                    {
                        m_pathList[i - 1] = m_NavPath.corners[i] - offset.normalized * remainDistance;
                        break;
                    }
                    else
                    {
                        m_pathList.RemoveAt(i - 1);
                        remainDistance = length;
                    }
                }
            }

            if (m_pathList.Count == 0)
            {
                StopFindWay(false);
                if (finshedMoveCallBack != null)
                {
                    finshedMoveCallBack(true);
                }
                return true;
            }

            // remainDistance now holds the trim leftover, positive when a segment was cut, so the
            // collision check does not exit early.
            CheckPathWithCollision(this.transform.position, ref m_pathList, remainDistance);

            // The caller's callback waits in _MoveFinishedSuccessMove and reaches the caller only
            // through StopFindWay.
            _MoveFinishedSuccessMove = finshedMoveCallBack;
            m_PlayerController.MovePath(m_pathList, 0, new PathMoveComponent.OnMoveFinished(StopFindWay));

            if ((m_pathList[0] - this.transform.position).sqrMagnitude > 0.25f
                && m_PlayerController.m_PathMoveComponent.Suspend == false)
            {
                MyHero.GameServerSession.m_MovementHandler.SendPlayerMovementByPathStart(this.transform.position, m_pathList);
            }
            
            SwitchMoveMethod(MOVE_MEHTOD.CHAR_NAV);
            m_moveTargetPos = dest;
            if (MainView.Instance != null && Hero.MyHero.Controller.m_PathMoveComponent.Suspend == false)
            {
                MainView.Instance.ShowNavIcon(showNavIcon);
            }
            if (showNavIcon == true)
            {
                CameraController.Instance.BeginLerp = true;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Acts only in CHAR_NAV, so repeated calls do nothing. If a direction is still set,
    /// SetMoveDis(zero) sends a second path end after the one above.
    /// </summary>
    public void StopFindWay(bool isFinished = false)
    {
        if (m_eMoveMethod == MOVE_MEHTOD.CHAR_NAV)
        {
            m_NavPath.ClearCorners();
            SwitchMoveMethod(MOVE_MEHTOD.CHAR_CONTROL);

            if (MainView.Instance != null)
            {
                MainView.Instance.ShowNavIcon(false);
            }

            MyHero.GameServerSession.m_MovementHandler.SendPlayerMovementByPathEnd(this.transform.position, this.transform.rotation.eulerAngles.y);
            SetMoveDis(Vector3.zero);
            Hero.MyHero.Controller.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
            m_PlayerController.m_PathMoveComponent.IsMoveToTargetFinished = true;
            m_PlayerController.m_eMoveType = UnitController.MoveType.MT_IN_CONTROL;
            EffectManager.Instance.RemoveEffect(Hero.MyHero.Controller.m_ClickEffectHandle);
            CameraController.Instance.BeginLerp = false;

            // The field is cleared before the call, so a callback that starts a new AutoFindWay
            // keeps its own stored callback and none fires twice.
            if(_MoveFinishedSuccessMove != null)
            {
                OnFinishedMove callback = _MoveFinishedSuccessMove;
                _MoveFinishedSuccessMove = null;
                callback(isFinished);
            }
        }
    }
}
