/*
 * Places an on-screen joystick built from a background texture and a knob texture. Awake registers
 * the static instance and derives from the two texture sizes how far the knob may travel. InitPos
 * and Show put both parts at a center clamped to a fixed box. SetJoyStickPosByMouse moves the knob
 * and drags the whole stick when the finger passes the radius, then returns the knob's offset from
 * the background. guiCenter is kept in window coordinates and is shifted by half the window size
 * into the centered local frame.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    static Vector2 sizeJoy = new Vector2(160, 120);
    static public Vector2 InitPosition
    {
        get
        {
            return new Vector2(160, 150);
        }
    }

    static public Rect MoveRange
    {
        get
        {
            // The box is 160 by 120 and centered on (160, 150), so the center is limited to x 80
            // to 240 and y 90 to 210.
            return new Rect(Joystick.InitPosition - Joystick.sizeJoy * 0.5f, Joystick.sizeJoy);
        }
    }
    Rect defaultRect;
    Vector2 guiTouchOffset;
    Vector2 guiBkTouchOffset;

    float radius;
    Vector3 guiCenter;
    Vector3 guiEdge;
    bool isShow = false;
    public float showTime = 0.0f;

    public UITexture guiBk;
    public UITexture gui;

    public GameObject joySfx;

    public Camera uiCamera;

    public static Joystick instance;

    void Awake()
    {
        Joystick.instance = this;
        defaultRect.xMin = 0;
        defaultRect.yMin = 0;
        defaultRect.width = gui.mainTexture.width;
        defaultRect.height = gui.mainTexture.height;
        guiTouchOffset.x = defaultRect.width * 0.5f;
        guiTouchOffset.y = defaultRect.height * 0.5f;
        guiBkTouchOffset.x = guiBk.mainTexture.width * 0.5f;
        guiBkTouchOffset.y = guiBk.mainTexture.height * 0.5f;
        // The radius is half the size difference between background and knob plus 14, taking the
        // smaller of the two axes. A 200-wide background and an 80-wide knob give 100 - 40 + 14 =
        // 74.
        radius = Mathf.Min(guiBk.mainTexture.width * 0.5f - gui.mainTexture.width * 0.5f + 14, guiBk.mainTexture.height * 0.5f - gui.mainTexture.height * 0.5f + 14);
        uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        isShow = false;
        joySfx.SetActive(false);
    }

    public void InitPos(Vector3 _center)
    {
        guiCenter = new Vector3(Mathf.Clamp(_center.x, MoveRange.xMin, MoveRange.xMax),
                                Mathf.Clamp(_center.y, MoveRange.yMin, MoveRange.yMax),
                                0);
        Vector3 winSize = NGUITools.GetWindowSize();
        guiBk.transform.localPosition = guiCenter - winSize * 0.5f;
        gui.transform.localPosition = guiCenter - winSize * 0.5f;
    }

    public Vector3 GetCenterPos()
    {
        return guiCenter;
    }

    public Vector3 ScreenPosToLocalPos(Vector3 screenPos)
    {
        Vector3 mouseWorldPos = uiCamera.ScreenToWorldPoint(screenPos);
        //Local的矩阵转换必须使用中间变量
        Matrix4x4 convertMat = transform.parent.worldToLocalMatrix;
        return convertMat.MultiplyPoint3x4(mouseWorldPos);
    }

    public Vector3 LocalPosToScreenPos(Vector3 localPos)
    {
        Vector3 mouseWorldPos = transform.parent.localToWorldMatrix.MultiplyPoint3x4(localPos);
        return uiCamera.WorldToScreenPoint(mouseWorldPos);
    }

    public Vector3 SetJoyStickPosByMouse(Vector3 localPos)
    {
        Vector3 off = localPos - guiCenter;

        float len = off.magnitude;
        off = off.normalized;
        Vector3 winSize = NGUITools.GetWindowSize();

        // Inside the radius only the knob follows the finger, and the background stays put.
        if (len <= radius)
        {
            gui.transform.localPosition = localPos - winSize * 0.5f;
        }
        else
        {
            // Past the radius, the center moves toward the finger by the overshoot. With radius 74
            // and the finger 100 away, the center moves 26. After clamping, the knob sits exactly
            // on the rim of the clamped center.
            guiCenter += off * (len - radius);
            guiCenter = new Vector3(Mathf.Clamp(guiCenter.x, MoveRange.xMin, MoveRange.xMax),
                                    Mathf.Clamp(guiCenter.y, MoveRange.yMin, MoveRange.yMax),
                                    0);
            guiBk.transform.localPosition = guiCenter - winSize * 0.5f;
            gui.transform.localPosition = guiCenter + off * (radius) - winSize * 0.5f;
        }
        // The returned offset never exceeds the radius. Callers use it as the move direction and
        // strength, not as a screen position.
        return gui.transform.localPosition - guiBk.transform.localPosition;
    }

    public void Show(bool show, Vector3 center, bool isTutorial = false)
    {
        // Acts only when visibility changes, so repeated Show(true, ...) calls during a drag do
        // not recenter the stick. Apart from joySfx, nothing is activated or hidden here.
        if (show != isShow)
        {
            isShow = show;
            InitPos(center);
            
			if (isTutorial)
			{
				joySfx.SetActive(true);
				joySfx.transform.position = guiBk.transform.position;
			}
			else
			{
				joySfx.SetActive(false);
			}
        }
    }

    void OnDestroy()
    {
        Joystick.instance = null;
    }
}
