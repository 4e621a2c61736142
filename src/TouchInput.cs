/*
 * Turns Unity touches into input events for registered handlers: taps, joystick drags, one-finger
 * panel pans and two-finger pinch scaling. Each Update, a touch that begins outside any GUILayer
 * collider takes one of three slots. It becomes the joystick finger if it starts in the left third
 * and lower half of the screen while the joystick is active, and otherwise the first or second
 * panel finger. Later phases of that finger are routed by the slot that holds its id. Init must
 * run before Update to find the UI root and camera, and to create the joystick when ShowJoyStrick
 * is already true.
 */
using UnityEngine;

using ZalleVik;

public class TouchInput
{
    public enum MouseEvent : int
    {
        M_DOWN = 0,
        M_JOYSTICKMOVE,     //支持触发 OnMouseDrag,viewMove
        M_PANELMOVE,        //支持触发 OnMouseDrag,viewMove
        M_JOYSTICKMOVE_END,     //支持触发
        M_PANELMOVE_END,        //支持触发
        M_UP,
        M_SCALE,
    }

    public struct MouseEventArg
    {
        public MouseEvent e;
        public Vector3 pos;
    }

    public delegate void OnEventHandler(MouseEventArg e);

    private struct TouchRecord
    {
        public int fingerId;
        public bool noClickOp;
        public Vector3 lastPos;
        public Vector3 nowPos;
    }
    /// <summary>
    /// A fingerId of -1 marks an empty slot. Every occupancy test compares against -1, and a slot
    /// is freed by copying this record into it.
    /// </summary>
    static TouchRecord InValidTouchRecord = new TouchRecord { fingerId = -1, noClickOp = false, lastPos = Vector3.zero, nowPos = Vector3.zero };

    /// <summary>
    /// Counts registrations. When unregistering brings the count to zero or below, ResetInput ends
    /// any held joystick drag. Registering the same handler twice counts twice.
    /// </summary>
    private int _eventSize =  0;

    /// <summary>
    /// Measured in joystick local units. Shorter knob offsets raise no M_JOYSTICKMOVE.
    /// </summary>
    public float movethreshold = 0.1f;

    private OnEventHandler mouseHandler;

    private bool m_Enable = true;

    private bool bShowJoyStrick = false;

    TouchRecord m_JoyMouseId = InValidTouchRecord;
    TouchRecord m_MouseId1 = InValidTouchRecord;
    TouchRecord m_MouseId2 = InValidTouchRecord;

    private Ray ray;

    public Camera m_UICamera;
    private Joystick joystick;

    private UIRoot root;

    /// <summary>
    /// Adds up how long the joystick finger has been stationary. At 0.15 s, a stationary touch
    /// starts to refresh the stick like a move.
    /// </summary>
    float respondTime = 0.0f;

    public void RigsterDelegate(OnEventHandler func)
    {
        _eventSize++;
        mouseHandler += func;
    }

    public void UnRegisterDelegate(OnEventHandler func)
    {
        mouseHandler -= func;
        _eventSize--;

        if (_eventSize <= 0)
        {
            ResetInput();
        }
    }

    public bool ShowJoyStrick
    {
        get { return bShowJoyStrick; }
        set {

			if (joystick != null)
			{
                // Changes only the layer of an existing joystick. Setting this to true after Init
                // does not create one.
                joystick.gameObject.layer = value ? FormManager.Instance.ActiveLayerMask : FormManager.Instance.unActiveLayerMask;
			}

            bShowJoyStrick = value;
        }
    }

    public void ResetInput()
    {
        if (joystick != null)
        {
            // A held joystick finger gets a final M_JOYSTICKMOVE_END at zero. The slot is cleared
            // before the notification, so a handler that checks sees no active finger. Without a
            // joystick nothing is reset, including the panel slots.
            if (m_JoyMouseId.fingerId != -1)
            {
                MouseEventArg temp;
                temp.e = TouchInput.MouseEvent.M_JOYSTICKMOVE_END;
                temp.pos = Vector3.zero;
                m_JoyMouseId = InValidTouchRecord;
                MouseEventNotify(temp);
            }
            m_MouseId1 = InValidTouchRecord;
            m_MouseId2 = InValidTouchRecord;
            joystick.Show(false, Joystick.InitPosition);
        }
    }

    private void UpdateTouchInput()
    {
        if (Input.touchCount <= 0)
        {
            return;
        }

        // Set when either pinch finger moved this frame. The pinch is evaluated once, after all
        // touches are handled.
        bool scaleop = false;
        for (int index = 0; index < Input.touchCount; index++)
        {
            Touch nowTouch = Input.GetTouch(index);
            if (nowTouch.phase == TouchPhase.Began)
            {
                if (m_UICamera)
                {
                    Vector3 checkpos = new Vector3(nowTouch.position.x, nowTouch.position.y, 0);
                    float adjust = root != null ? root.pixelSizeAdjustment : 1f;
                    Vector3 realPos = checkpos * adjust;
                    ray = m_UICamera.ScreenPointToRay(checkpos);
                    RaycastHit hitInfo;
                    //仅与指定的渲染层进行点击监测
                    if (!Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("GUILayer")))
                    {
                        // Screen.width / 3 and Screen.height / 2 are integer divisions. A second
                        // touch in this area while the joystick finger is held takes no slot.
                        if (joystick != null && joystick.gameObject.activeSelf && nowTouch.position.x < Screen.width / 3 && nowTouch.position.y < Screen.height / 2)
                        {
                            if (m_JoyMouseId.fingerId == -1)
                            {
                                m_JoyMouseId.fingerId = nowTouch.fingerId;
                                m_JoyMouseId.lastPos = m_JoyMouseId.nowPos = nowTouch.position;
                            }
                        }
                        else
                        {
                            if (m_MouseId1.fingerId == -1)
                            {
                                m_MouseId1.fingerId = nowTouch.fingerId;
                                m_MouseId1.lastPos = m_MouseId1.nowPos = nowTouch.position;
                            }
                            else if (m_MouseId2.fingerId == -1)
                            {
                                m_MouseId2.fingerId = nowTouch.fingerId;
                                m_MouseId2.lastPos = m_MouseId2.nowPos = nowTouch.position;
                            }
                        }

                        // M_DOWN is sent unless both panel slots are full. The first panel finger
                        // raises it, but the finger that fills the second slot and any finger
                        // after that do not.
                        if (m_MouseId1.fingerId == -1 || m_MouseId2.fingerId == -1)
                        {
                            MouseEventArg evt;
                            evt.pos = nowTouch.position;
                            evt.e = MouseEvent.M_DOWN;
                            MouseEventNotify(evt);
                        }
                    }
                }
            }
            else if (nowTouch.fingerId == m_JoyMouseId.fingerId)
            {
                //方框操作
                if (nowTouch.phase == TouchPhase.Moved || (nowTouch.phase == TouchPhase.Stationary && respondTime >= 0.15f))
                {
                    // Pinning respondTime at 0.15 lets every later Stationary frame refresh the
                    // stick without waiting again. Any Moved phase also reaches this value.
                    respondTime = 0.15f;

                    m_JoyMouseId.lastPos = m_JoyMouseId.nowPos = nowTouch.position;
                    Vector3 joyMove = Vector3.zero;
                    if (joystick != null)
                    {
                        Vector3 checkpos = new Vector3(nowTouch.position.x, nowTouch.position.y, 0);
                        // The touch is scaled by UIRoot's pixelSizeAdjustment into the joystick's
                        // coordinate space. Show recenters only on the first frame it turns
                        // visible.
                        float adjust = root != null ? root.pixelSizeAdjustment : 1f;
                        Vector3 realPos = checkpos * adjust;

                        joystick.Show(true, realPos);
                        joyMove = joystick.SetJoyStickPosByMouse(realPos);
                    }
                    if (joyMove.magnitude >= movethreshold)
                    {
                        MouseEventArg evt;
                        // pos carries the knob offset from SetJoyStickPosByMouse, not a screen
                        // position.
                        evt.pos = joyMove;
                        evt.e = MouseEvent.M_JOYSTICKMOVE;
                        m_JoyMouseId.noClickOp = true;
                        MouseEventNotify(evt);
                    }
                }
                else if (nowTouch.phase == TouchPhase.Ended || nowTouch.phase == TouchPhase.Canceled)
                {
                    if (m_JoyMouseId.fingerId == nowTouch.fingerId)
                    {
                        if (joystick != null)
                        {
                            joystick.Show(false, Joystick.InitPosition);
                        }

                        MouseEventArg evt;
                        evt.pos = nowTouch.position;
                        // A joystick touch that never produced a move event ends as M_UP, a tap.
                        // Otherwise it ends as M_JOYSTICKMOVE_END.
                        evt.e = (m_JoyMouseId.noClickOp) ? MouseEvent.M_JOYSTICKMOVE_END : MouseEvent.M_UP;
                        MouseEventNotify(evt);
                        respondTime = 0.0f;
                        m_JoyMouseId = InValidTouchRecord;
                    }
                }
                else if (nowTouch.phase == TouchPhase.Stationary)
                {                    
                    // Only Stationary frames before the first refresh add time. Ending the touch
                    // resets it to 0.
                    respondTime += Time.deltaTime;
                }
            }
            //双指
            else if (
                    (m_MouseId1.fingerId == nowTouch.fingerId && m_MouseId2.fingerId != -1) ||
                    (m_MouseId2.fingerId == nowTouch.fingerId && m_MouseId1.fingerId != -1)
                )
            {
                // Once two panel fingers are down, both count as moved. When the remaining finger
                // later lifts, it ends with M_PANELMOVE_END instead of M_UP.
                m_MouseId1.noClickOp = true;
                m_MouseId2.noClickOp = true;
                if (nowTouch.phase == TouchPhase.Ended || nowTouch.phase == TouchPhase.Canceled)
                {
                    // When the first finger lifts, the second becomes the first, and its last
                    // position is set to its own current position. The next pan
                    // delta is therefore measured from there.
                    if (m_MouseId1.fingerId == nowTouch.fingerId)
                    {
                        m_MouseId1 = m_MouseId2;
                        m_MouseId1.lastPos = m_MouseId1.nowPos;
                        m_MouseId2 = InValidTouchRecord;
                    }
                    else
                    {
                        m_MouseId2 = InValidTouchRecord;
                    }
                }
                else if (nowTouch.phase == TouchPhase.Moved)
                {
                    // Only nowPos is updated here. lastPos stays at the previous pinch frame, so
                    // the scale step below measures from it.
                    scaleop = true;

                    if (m_MouseId1.fingerId == nowTouch.fingerId)
                    {
                        m_MouseId1.nowPos = nowTouch.position;
                    }
                    else
                    {
                        m_MouseId2.nowPos = nowTouch.position;
                    }
                }
            }
            else if (m_MouseId1.fingerId == nowTouch.fingerId)
            {
                if (nowTouch.phase == TouchPhase.Moved)
                {
                    float adjust = root != null ? root.pixelSizeAdjustment : 1f;
                    // The pan delta is measured from the last reported position and scaled. Until
                    // the finger is panning, moves of 3 units or less are ignored, so jitter
                    // during a tap still ends as M_UP. lastPos only advances when an event is
                    // sent, so two moves of 2 each give a delta of 4, then sqrMagnitude 16 > 9,
                    // and (4, 0) is sent.
                    Vector3 lastMovement = new Vector3((nowTouch.position.x - m_MouseId1.lastPos.x) , (nowTouch.position.y - m_MouseId1.lastPos.y),0 )* adjust;
                    if (m_MouseId1.noClickOp || lastMovement.sqrMagnitude > 9)
                    {
                        MouseEventArg evt;
                        evt.e = MouseEvent.M_PANELMOVE;
                        evt.pos = lastMovement;
                        m_MouseId1.lastPos = nowTouch.position;
                        m_MouseId1.noClickOp = true;
                        MouseEventNotify(evt);
                    }
                }
                else if (nowTouch.phase == TouchPhase.Ended || nowTouch.phase == TouchPhase.Canceled)
                {
                    MouseEventArg evt;
                    // The end position is the raw touch position, unlike the scaled pan deltas.
                    evt.e = (m_MouseId1.noClickOp) ? MouseEvent.M_PANELMOVE_END : MouseEvent.M_UP;
                    evt.pos = nowTouch.position;
                    MouseEventNotify(evt);
                    m_MouseId1 = InValidTouchRecord;
                }
            }
        }

        //******************* Feed Multi Touch
        if (scaleop)
        {
            // Uses raw screen positions. All three components hold the last distance minus the
            // current one, so pos is positive when the fingers close: 300 to 280 gives 20.
            float nowScaleDistance = Vector2.Distance(m_MouseId1.nowPos, m_MouseId2.nowPos);
            float lastScaleDistance = Vector2.Distance(m_MouseId1.lastPos, m_MouseId2.lastPos);

            MouseEventArg evt;
            evt.e = MouseEvent.M_SCALE;
            evt.pos = new Vector3(lastScaleDistance - nowScaleDistance, lastScaleDistance - nowScaleDistance, lastScaleDistance - nowScaleDistance);
            MouseEventNotify(evt);

            // Both fingers start the next pinch measurement from here.
            m_MouseId1.lastPos = m_MouseId1.nowPos;
            m_MouseId2.lastPos = m_MouseId2.nowPos;
        }
    }

    public void Init()
    {
        // Only the first UIRoot is used. With none, the scale factor stays 1.
        if (UIRoot.list.Count > 0)
        {
            root = UIRoot.list[0];            
        }

        if (m_UICamera == null)
        {
            GameObject go = GameObject.Find("UICamera");
            if (go)
            {
                m_UICamera = go.GetComponent<Camera>();
            }
        }


		if (bShowJoyStrick)
		{
			// Created from the "Joystick" GUI resource under FormManager's root with unit scale
			// and zero offset, then placed at InitPosition.
			GameObject go = ResourceManager.Instance.GetGui("Joystick") as GameObject;

			GameObject mInstance = (GameObject)GameObject.Instantiate(go);
			mInstance.transform.parent = FormManager.Instance.QueryRoot().transform;
			mInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			mInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
			joystick = mInstance.GetComponent<Joystick>();
			joystick.InitPos(Joystick.InitPosition);
		}
    }

    public void Destroy()
    {
        if (joystick != null)
        {
            ObjectPool.Instance.DestroyObject(joystick.gameObject);
        }
    }

    public Joystick GetJoystick()
    {
        return joystick;
    }

    public void Update()
    {
        // While m_Enable is false, no touches are read, and slot states carry over unchanged.
        if (!m_Enable)
        {
            return;
        }
        UpdateTouchInput();
    }

    void MouseEventNotify(MouseEventArg e)
    {
        // Handlers are called synchronously in the order they were added, inside
        // UpdateTouchInput's loop.
        if (mouseHandler != null)
        {
            mouseHandler(e);
        }
    }
}
