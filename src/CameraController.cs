/*
 * Drives a Unity camera through several modes chosen by m_Camera_type, which Update reads each
 * frame to pick the positioning routine. In the default follow mode the camera sits behind the
 * followed target along a fixed direction and distance; in 3D orbit and mount preview it orbits by
 * eularAngle and shortens its distance with raycasts against wall and road geometry. Zoom lives in
 * AppGame.Instance.m_CameraScale: SetCamSale writes it, crossing 0.4 toggles near and follow
 * modes, and every placement routine multiplies its distance by it. SetCameraCtrlType is the
 * single switch between modes and also toggles hero input, suspension, culling and far plane.
 * Coroutines run fades, a boss intro, Animator-driven cinematics and timed screen effects; Awake
 * must run first because it sets Instance and derives the high and low view directions.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CameraController : CameraBaseController
{
    /// <summary>
    /// SetCamSale clamps to this range, and its zoom ratio divides by 1.3, which is this value
    /// minus minCameraScale, so the ratio runs from 0 at 0.2 to 1 at 1.5.
    /// </summary>
    private const float maxCameraScale = 1.5f;//镜头拉杆最大值
    private const float minCameraScale = 0.2f;//镜头拉杆最小值
    
	[HideInInspector]
	public CameraCtrlType m_Camera_type;
	[HideInInspector]
	public CameraCtrlType m_Camera_last_type;
	
	/// <summary>
	/// Camera forward captured in Awake; boss placement and ForwardDir (outside follow mode) use
	/// this fixed direction, not the live rotation.
	/// </summary>
	private Vector3 m_OriginalDirection;

    //在默认视角下，角色中间到俯视角色的脚底为目标方向，随机会缩小摄像机方向和脚底位置造成俯视的效果
    //飞行和坐骑下，则需要调整俯视的目标为角色头部，同时缩小摄像机方向
    public Vector3 m_targetDirection;//目标俯视120度
    public Vector3 m_targetDirection_High;//摄像机方向：镜头拉升到最大时的方向，也就是最高方向
    public Vector3 m_targetDirection_Low;//摄像机方向：镜头拉升到最小时的方向，也就是最低方向

	public Vector3 m_targetOffset;//目标距离：脚底距离,框架自动设置两个值
	public Vector3 m_targetOffset_High;//目标距离：镜头拉升到最大时的目标距离，也就是最远的目标，最高目标距离
	public Vector3 m_targetOffset_Low;//目标距离：镜头拉升到最小时的目标距离，也就是最近的目标，离英雄最近的距离

	/// <summary>
	/// The direction blend starts from here: UpdateCameraDirection lerps m_Direction from
	/// m_fromDirection toward m_targetDirection as m_DirLerpTime counts down from
	/// m_DirLerpTotalTime.
	/// </summary>
	private Vector3 m_fromDirection;
	/// <summary>
	/// Current normalized view direction; follow placement backs off along it and
	/// ResetFollowCameraDirection points the camera along it.
	/// </summary>
	private Vector3 m_Direction;
	private float m_DirLerpTime;
	private float m_DirLerpTotalTime = 0.5f;

    private int fingerCount = 0;

	// boss 相关
	[HideInInspector]
	public GameObject 		m_CameraLimit;

	[HideInInspector]
	public LocatableController m_FollowLoctableController;
	
	public GameObject m_ObjectFollowLocal;

	/// <summary>
	/// SmoothDamp velocity state for position and distance; SetCameraCtrlType zeroes both so each
	/// mode starts without carried momentum.
	/// </summary>
	private Vector3 cameraVelocity = Vector3.zero;//在个方向的当前矢量
	private float cameraDistVelocity;//缩放值的当前值
	private Vector3 m_targetPos;
	private float camerafov = 45.0f;// 这个值是为了第一人称准备的

	/// <summary>
	/// Current distance versus requested distance; LerpCameraDistance moves the first onto the
	/// second, so the first Update turns 13 into 16.
	/// </summary>
	private float m_CameraDistance = 13.0f;
	private float m_CameraTargetDistance = 16.0f;

	[HideInInspector]
	public Vector3 m_CameraOffset = Vector3.zero;
	[HideInInspector]
	public Vector3 m_CameraAtPos = Vector3.zero;

	private Camera m_mainCamera;//相机

	private Vector3 eularAngle = Vector3.zero;//欧拉角度

	public float cameraClampMin = -60.0f;//摄像机回旋的上数度的角度限制
	public float cameraClampMax = 80.0f;

	/// <summary>
	/// Yaw and pitch frozen by StartNo3d; Update3DChanging rotates from this toward m_Direction.
	/// </summary>
	public Vector3 is3DChangingEularAngle = Vector3.zero;//当摄像机从3D变回2D的时候的方向

	/// <summary>
	/// Last placed position before m_CameraOffset; SmoothDamp starts from it, and UpdatePosToFollow
	/// reuses it when there is no target.
	/// </summary>
	private Vector3 m_CurCamPos;
	
	private float m_oldFarClipPlane; //为了实现一个距离镜头比较近的光照效果，设置镜头的最大距离，当镜头远离角色则不接受光照阴影
	
	/// <summary>
	/// Used twice in the wall check: its square (4) is the distance threshold and its plain value
	/// (2) is the distance then applied.
	/// </summary>
	private float minCameraDinstance = 2.0f;
    private float cameraChangingTime = 0.8f;//从3D摄像机变回2D摄像机需要的时间长度为0.8秒，带有平滑过度

    /// <summary>
    /// Holds the full requested mask; the CullingMask setter gives the main camera this mask minus
    /// the name layer bit.
    /// </summary>
    protected int m_myCullMask; // 镜头的裁剪光效层

    private bool m_isDirChange;
    private bool m_bCameraRot;
    public bool is3DChange;
    public float is3DChangingTime;
    public bool IsClickBossComeForm;
    /// <summary>
    /// Smoothed 3D distance; zero means "take the next computed distance at once", so setting it to
    /// 0 forces a snap instead of a glide.
    /// </summary>
    private float m_SmoothDis;
    /// <summary>
    /// Extra factor on the camera distance in follow, 3D and transition placement; 1 leaves the
    /// distance unchanged.
    /// </summary>
    public float m_CameraScaleShake = 1.0f;
    /// <summary>
    /// SmoothDamp time for position; modes set 0.15, 0.5 or 1.0, and UpdatePosToFollow returns it
    /// to 0.15 once the camera slows below 0.2.
    /// </summary>
    private float m_CamPosLerpTime = 0.5f;

    /// <summary>
    /// Awake assigns this, so the controller that woke last is the one other code reaches.
    /// </summary>
    public static CameraController Instance { get; set; }//将自己的实例化代码赋值给该属性

    public Vector3 EularAngle
    {
        get{ return eularAngle; }
        set 
        {
            // Only a real change flags rotation and zeroes m_SmoothDis, so the next 3D update
            // snaps to its distance rather than easing.
            if(eularAngle!=value)
            {
                eularAngle = value; 
                m_bCameraRot = true;
                m_SmoothDis = 0; 
            }
        }
    }//获得与设置摄像机的方向

    public bool BeginLerp { get; set; }
    public bool Can3DCamera
    {
        get
        {
            // False when the hero has no map info; true only for map types 1, 4, 5, 10 and 11
            // whose subtype is not MST_SEIZE.
            bool can3DCamera = false;
            if (Hero.MyHero.mapInfo != null)
            {
                if (Hero.MyHero.mapInfo.maptype == 1
                    || Hero.MyHero.mapInfo.maptype == 4
                    || Hero.MyHero.mapInfo.maptype == 5
                        || Hero.MyHero.mapInfo.maptype == 11
                        || Hero.MyHero.mapInfo.maptype == 10)
                {
                    if (Hero.MyHero.mapInfo.subType != (uint)MapInfo.MapSubType.MST_SEIZE)
                    {
                        can3DCamera = true;
                    }
                }
            }
            return can3DCamera;
        }
    }//能够实现3D摄像机的地图种类的判断

    public bool Is3DCamera
    {
        get
        {
            // 3D needs both the global toggle and a permitting map; without an AppGame the camera
            // is never 3D.
            if (AppGame.Instance != null)
            {
                return AppGame.Instance.Is3DCamera && Can3DCamera;
            }
            return false;
        }
    }//过滤条件后剩下的能实现3D摄像机的地图种类的判断

    public Camera MyCamera { get { return m_mainCamera; } }

    public void OnMouseMove(Vector3 delta) 
    {
        // Mount preview accepts drag even outside 3D maps, and keeps pitch fixed, so only yaw
        // moves there.
        if (!Is3DCamera && m_Camera_type != CameraCtrlType.Camera_Mount_Preview)
        {
            return;
        }
        if (m_Camera_type != CameraCtrlType.Camera_Mount_Preview)
        {
            // Vertical drag is halved and inverted for pitch, horizontal drag adds to yaw one to
            // one: delta (10, 4) lowers pitch by 2 and raises yaw by 10, then pitch is held within
            // cameraClampMin..cameraClampMax (-60..80 by default).
            eularAngle.x -= delta.y * 0.5f;
        }
        eularAngle.y += delta.x * 1.0f;

        eularAngle.x = Mathf.Clamp(eularAngle.x, cameraClampMin, cameraClampMax);
        m_isDirChange = true;
        m_bCameraRot = true;
        // Manual rotation cancels the auto-lerp toward the target's facing, and zeroing
        // m_SmoothDis snaps the orbit distance next frame.
        BeginLerp = false;  
        m_SmoothDis = 0; 
    }//摄像机视角变更后的运算

    public void StartDepthBlur()
    {
        // Adds at most one DepthBlur; EndDepthBlur destroys it.
        DepthBlur blur = gameObject.GetComponent<DepthBlur>();
        if (blur == null) 
        {
            gameObject.AddComponent<DepthBlur>();
        }
    }

    public void EndDepthBlur() 
    {
        DepthBlur blur = gameObject.GetComponent<DepthBlur>();
        if (blur != null) 
        {
            Object.Destroy(blur);
        }
    }

    private void MousePanelMove(TouchInput.MouseEventArg e) 
    {
        if (m_FollowLoctableController == null) 
        {
            return;
        }
        // Turns the followed target itself, not the camera: horizontal panel movement lowers the
        // target's local yaw by pos.x degrees.
        Vector3 r = m_FollowLoctableController.transform.localEulerAngles;
        r.y -= e.pos.x;
        m_FollowLoctableController.transform.localEulerAngles = r;
    }//摄像机跟随of将要旋转的角度

    protected void OnMouseHandler(TouchInput.MouseEventArg e) 
    {
        // SetCameraCtrlType registers this handler on entering Camera_Near and removes it when
        // switching to Camera_Follow from Camera_Near.
        switch (e.e)
        {
            case TouchInput.MouseEvent.M_PANELMOVE:
                MousePanelMove(e);
                break;
            case TouchInput.MouseEvent.M_SCALE:
                // Pinch distance is scaled by 1/250: pos.x of 50 adds 0.2 to the current scale
                // before SetCamSale clamps it.
                SetCamSale(AppGame.Instance.m_CameraScale + (e.pos.x / 250.0f));
                break;
            default:
                break;
        }

    }//调整摄像机视角的判断handler

    public void SetCamSale(float scale = 1.5f) 
    {
        // The new scale is always stored, even in 3D, where the method then returns early, so 3D
        // placement picks it up through m_CameraScale.
        scale = Mathf.Clamp(scale, minCameraScale, maxCameraScale);//限制缩放的值在镜头拉杆之间
        
        AppGame.Instance.m_OldCameraScale = AppGame.Instance.m_CameraScale;
        AppGame.Instance.m_CameraScale = scale;//缩放镜头拉杆的值赋值个AppGame的m_CameraScale

        m_SmoothDis = 0;//他的作用是关于射线碰撞用的

        if (Is3DCamera)
        {
            return;
        }

        //判断摄像机缩放到最小值则改变摄像机的类型变为近距离摄像机
        if (AppGame.Instance.m_OldCameraScale > 0.4 && AppGame.Instance.m_CameraScale <= 0.4)
        {
            // Only crossing 0.4 changes mode: going from 0.5 to 0.3 enters Camera_Near, going from
            // 0.3 back to 0.5 returns to Camera_Follow, and 0.3 to 0.2 changes nothing.
            SetCameraCtrlType(CameraCtrlType.Camera_Near);
        }
            
        //判断摄像机拉离最小值则改变拉杆为跟随摄像机
        if (AppGame.Instance.m_OldCameraScale <= 0.4 && AppGame.Instance.m_CameraScale > 0.4)
        {
            SetCameraCtrlType(CameraCtrlType.Camera_Follow);
        }
            

        // The shadow light's camera size follows zoom: 12.5 × 1.5 = 18.75 at full zoom out, 12.5 ×
        // 0.2 = 2.5 at full zoom in.
        if (ShadowLight.Instance != null)//阴影灯光的缩放
        {
            //当前镜头拉伸后光照摄像机的视野大小
            ShadowLight.Instance.SetCameraSize(12.5f * scale);
            ShadowLight.Instance.UpdateDirectionLightCamera(Hero.MyHero.Controller.gameObject);
        }
            

        // Ratio from scale: 0.85 gives (0.85 - 0.2) / 1.3 = 0.5, halfway between the low (10°) and
        // high (37°) directions and offsets.
        float zoomRatio = (AppGame.Instance.m_CameraScale - minCameraScale) / 1.3f;//当镜头缩放时，目标需要跟随的方向和距离要随着拉升而高低变化
        m_targetDirection = Vector3.Lerp(m_targetDirection_Low, m_targetDirection_High, zoomRatio);
        m_targetOffset = Vector3.Lerp(m_targetOffset_Low, m_targetOffset_High, zoomRatio);

        // With no timed blend running the view snaps: UpdateCameraDirection then sees zero time
        // left, uses t = 1 and sets m_Direction to a target it recomputes with its own ratio,
        // which is 0 for any scale at or below 1.0.
        if (m_DirLerpTime <= 0)
        {
            m_Direction = m_targetDirection;
            m_Direction.Normalize();
            SetCameraRot(Quaternion.LookRotation(m_Direction, Vector3.up));
            OnChangeCameraDir();
            UpdateCameraDirection();
        }   
    }//设置摄像机的缩放值以及设置不同地图不同摄像机的效果

    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        // Requires a Camera on this object; the field of view is forced to 30 and camerafov later
        // copies that value.
        m_mainCamera = base.GetComponent(typeof(Camera)) as Camera;
        m_oldFarClipPlane = m_mainCamera.farClipPlane;
        m_mainCamera.fieldOfView = 30.0f;//视野
        m_myCullMask = m_mainCamera.cullingMask;

		// ~(1 << layer) keeps every layer but that one, so the mask starts as everything except
		// the three named UI and post layers; the setter reads FormManager.Instance, which must
		// already exist.
		CullingMask = ~(1 << LayerMask.NameToLayer("GUILayer"));
		CullingMask &= ~(1 << LayerMask.NameToLayer("UnActiveGUILayer"));
		CullingMask &= ~(1 << LayerMask.NameToLayer("PostLayer"));

		m_Camera_type = CameraCtrlType.Camera_Follow;//从动态镜头也就是说摄像机的类型就是跟随视角
		m_Camera_last_type = m_Camera_type;
		m_Direction = m_mainCamera.transform.forward;
		m_targetDirection = m_mainCamera.transform.forward;

		Quaternion originalQuaternion = Quaternion.LookRotation(m_targetDirection);
		Vector3 originalEulerAngles = originalQuaternion.eulerAngles;
		// High and low directions keep the starting yaw and roll but pitch down 37° and 10°,
		// giving the zoomed-out and zoomed-in view directions that zoom blends between.
		m_targetDirection_High = Quaternion.Euler(37.0f, originalEulerAngles.y, originalEulerAngles.z) * Vector3.forward;
		m_targetDirection_High.Normalize();

		m_targetDirection_Low = Quaternion.Euler(10.0f, originalEulerAngles.y, originalEulerAngles.z) * Vector3.forward;
		m_targetDirection_Low.Normalize();


		// Look-at height above the target's feet: 2.0 when zoomed out, 1.6 when zoomed in.
		m_targetOffset = m_targetOffset_High = new Vector3(0, 2.0f, 0);
		m_targetOffset_Low = new Vector3(0, 1.6f, 0);

		m_fromDirection = m_mainCamera.transform.forward;
		m_OriginalDirection = m_mainCamera.transform.forward;

		camerafov = m_mainCamera.fieldOfView;

        eularAngle = this.transform.rotation.eulerAngles;

		// Makes sure the main camera's object carries a CameraBaseController, adding one if
		// absent.
		CameraBaseController cameraBaseController = Camera.main.gameObject.GetComponent<CameraBaseController>();
		if (cameraBaseController == null)
		{
			cameraBaseController = Camera.main.gameObject.AddComponent<CameraBaseController>();
		}
		
		SystemMonitor system = m_mainCamera.GetComponent<SystemMonitor>();
		if (system != null)
		{
			system.enabled = false;
		}
        m_CurCamPos = (gameObject.transform.position);
        m_CamPosLerpTime = 0.15f;

        // m_Camera_type is already Camera_Follow here, so this call places the camera behind the
        // hero at once.
        if (Hero.MyHero.Controller != null)
        {
            SetFollowTarget(Hero.MyHero.Controller);
        }

		// Because the type is already Camera_Follow, this returns without running the follow
		// branch.
		SetCameraCtrlType(CameraCtrlType.Camera_Follow);


		// 添加动画事件处理
		this.gameObject.AddComponent<AnimEventDispatcher>();
	}//摄像机初始化数据

    public void SetCameraOffset(Vector3 vecOffset) 
    {
        m_CameraOffset = vecOffset;
    }

    public void RadialBlurEffect( float x,float y, float time )
    {
        if(gameObject.GetComponent<RadialBlur>() != null)
        {
            return;
        }
        // A second call while a blur is active is ignored; otherwise the hero's movement and touch
        // input stop until ResetRadialBlur removes the blur after time seconds.
        RadialBlur blur = gameObject.AddComponent<RadialBlur>();
        if(blur)
        {
            blur.InitCenter(x,y);
        }
        Hero.MyHero.MyMoveToAction.Clean();
        Hero.MyHero.Controller.EnableTouchInputController(false); 
        Hero.MyHero.Controller.m_MovementComponent.StopFindWay();
        StartCoroutine( ResetRadialBlur(time) );
    }

    public void FireEffect(float time)
    {
        if (MainView.Instance != null && MainView.Instance.m_FireSfx != null)
        {
            MainView.Instance.m_FireSfx.SetActive(true);
            // Hides the fire effect after time seconds, rechecking that the view still exists.
            StartCoroutine(ResetFireEffect(time));
        }

    }

    public IEnumerator ResetFireEffect(float time)
    {
        yield return new WaitForSeconds(time);
        if (MainView.Instance != null && MainView.Instance.m_FireSfx != null)
        {
            MainView.Instance.m_FireSfx.SetActive(false);
        }
    }

    public void Glasses2Effect( string name,float time )
    {
        StartCoroutine( ResetGlasses2(name,time) );
    }

    public void GlassesEffect( string name,float time )
    {
        StartCoroutine( ResetGlasses(name,time) );
    }

    public IEnumerator ResetRadialBlur(float time)
    {
        yield return new WaitForSeconds(time);
        RadialBlur blur = gameObject.GetComponent<RadialBlur>();
        if (blur != null)
        {
            Object.Destroy(blur);
        }
        Hero.MyHero.Controller.EnableTouchInputController(true);  
    }

    public IEnumerator ResetGlasses2(string name, float time)
    {
        // The component is added before the texture finishes loading; the texture is looked up by
        // bundle name and the name's file name without extension, and the component is destroyed
        // one second after its effect time.
        Glasses2 glasses = this.gameObject.AddComponent<Glasses2>();
        yield return ResourceManager.Instance.LoadAsset("Texture/" + name);
        Texture tex = ResourceManager.Instance.GetLoadedObjectBundle(name, Path.GetFileNameWithoutExtension(name)) as Texture;
        glasses.InitTexture(name, tex, time);
        yield return new WaitForSeconds(time + 1.0f);
        GameObject.Destroy(glasses);
    }

    public IEnumerator ResetGlasses(string name,float time)
    {
        // Same load path as ResetGlasses2, but the component is destroyed exactly time seconds
        // after loading.
        Glasses glasses = gameObject.AddComponent<Glasses>();
        yield return ResourceManager.Instance.LoadAsset("Texture/" + name);
        Texture tex = ResourceManager.Instance.GetLoadedObjectBundle(name, Path.GetFileNameWithoutExtension(name)) as Texture;
        glasses.InitTexture( name,tex );
        yield return new WaitForSeconds(time);
        Destroy(glasses);
    }

    public void StartCameraBoss(CreatureController creatureController)
    {
        SetCameraCtrlType(CameraCtrlType.Camera_Boss);
        // Places the camera two units above the creature and m_CameraDistance back along the
        // original direction; Camera_Boss has no per-frame update, so it stays there.
        m_CurCamPos = creatureController.PositionReal + new Vector3(0,2.0f,0) - (m_CameraDistance * m_OriginalDirection);
        SetCameraPos(m_CurCamPos);
        StartCoroutine( CameraBossBegin(creatureController));

    }

    public void StartColorBack()
    {
        StartCoroutine(WaitStartColorBack());
    }

    IEnumerator WaitStartColorBack()
    {
        // Fades to black over one second, then fades back and destroys the effect.
        ScreenToColorEffect screenToColorEffect =  GetScreenToColorEffect();
        yield return PlayerScreenToColorBegin(Color.black, 1.0f, null, screenToColorEffect);
        yield return PlayerScreenToColorEnd(screenToColorEffect, true);
    }

    IEnumerator CameraBossBegin(CreatureController creatureController)
    {
        // One effect instance spans the whole intro: 0.5 s to black, UI layer 1 and health bars
        // hidden, fade back keeping the effect, 3 s hold, 0.2 s to black, UI and bars restored,
        // follow mode, final fade that destroys the effect.
        ScreenToColorEffect screenToColorEffect = GetScreenToColorEffect();
        yield return PlayerScreenToColorBegin(Color.black, 0.5f, null,screenToColorEffect);
        ZalleVik.FormManager.Instance.ShowLayers(1, false);
        CullingMask &= ~(1 << LayerMask.NameToLayer("UnitIconLayer")); // 不显示血条层
        yield return PlayerScreenToColorEnd(screenToColorEffect, false);

        yield return new WaitForSeconds(3.0f);
        yield return PlayerScreenToColorBegin(Color.black, 0.2f, null, screenToColorEffect);
        ZalleVik.FormManager.Instance.ShowLayers(1, true);
        CullingMask |= (1 << LayerMask.NameToLayer("UnitIconLayer"));
        SetCameraCtrlType(CameraCtrlType.Camera_Follow);
        yield return PlayerScreenToColorEnd(screenToColorEffect, true);
    }

    public void StartCameraCinema2(string name)
    {
        Debuger.Log("StartCameraCinema2" + name);
        // Ignored while a cinematic is already playing.
        if (m_Camera_type == CameraCtrlType.Camera_Cinematic)
        {
            return;
        }
        StartCoroutine(BeginCameraCinnema2(name));
    }

    public void EndCameraCinema2()
    {
        StartCoroutine(EndCameraCinerma2());
    }

    IEnumerator EndCameraCinerma2()
    {
        ScreenToColorEffect screenToColorEffect = GetScreenToColorEffect();
        yield return PlayerScreenToColorBegin(Color.black, 1.0f, null, screenToColorEffect);
		ZalleVik.FormManager.Instance.GetLayer(1).ClearAllForms(); // 清除所有动态ui等
        ZalleVik.FormManager.Instance.ShowLayers(1, true); // 显示ui层
        // Destroying the Animator stops it driving the camera transform before follow mode takes
        // over again.
        Animator animator = gameObject.GetComponent<Animator>();
        Object.Destroy(animator);
        CullingMask |= (1 << LayerMask.NameToLayer("UnitIconLayer"));
        SetCameraCtrlType(CameraCtrlType.Camera_Follow);
        yield return PlayerScreenToColorEnd(screenToColorEffect, true);
    }
    //开始电影动画
    IEnumerator BeginCameraCinnema2(string name)
    {
        RuntimeAnimatorController animatorRuntime = null;
        // Takes the controller from the bundle when it loaded, unloading the bundle right after;
        // otherwise from Resources under Anim/ plus the name. No controller or no clips means
        // nothing starts.
        yield return ResourceManager.Instance.LoadAsset("Anim/anim", string.Empty);
        if (!ResourceManager.Instance.IsHasAssetbundle("Anim/anim"))
        {
            animatorRuntime = Resources.Load("Anim/" + name) as RuntimeAnimatorController;
        }
        else
        {
            animatorRuntime = ResourceManager.Instance.GetLoadedObjectBundle("Anim/anim", name) as RuntimeAnimatorController;
			ResourceManager.Instance.UnLoadObjectBundle("Anim/anim",false);
        }
        if(animatorRuntime == null)
        {
            yield break;
        }
        if(animatorRuntime.animationClips.Length <= 0)
        {
            yield break;
        }
        // Playing the first clip once lets its normalized time pass 0.99, which
        // UpdateCameraCinematic2 treats as the end.
        animatorRuntime.animationClips[0].wrapMode = WrapMode.Once;

        // The mode is set before the fade so repeat StartCameraCinema2 calls are rejected and
        // Update stops normal placement at once.
        SetCameraCtrlType(CameraCtrlType.Camera_Cinematic);
        ScreenToColorEffect screenToColorEffect = GetScreenToColorEffect();
        yield return PlayerScreenToColorBegin(Color.black, 1.0f, null, screenToColorEffect);
        CullingMask &= ~(1 << LayerMask.NameToLayer("UnitIconLayer")); // 不显示血条层
		ZalleVik.FormManager.Instance.ShowLayers(1, false); // 隐藏ui层
        Animator animator = gameObject.GetComponent<Animator>();
        if(animator == null)
        {
            animator = gameObject.AddComponent<Animator>();
        }

        animator.runtimeAnimatorController = animatorRuntime;

        yield return PlayerScreenToColorEnd(screenToColorEffect, false);
    }

    public void WaitCheckClickForm()
    {
        StartCoroutine( CheckClickForm() );
    }

    IEnumerator CheckClickForm()
    {
        Animator animator = gameObject.GetComponent<Animator>();
        // Needs an Animator already on the object; the cinematic is frozen until
        // IsClickBossComeForm becomes true, which is polled each frame and not cleared here.
        animator.speed = 0;
        while (!IsClickBossComeForm)
        {
            yield return new WaitForSeconds(0);
        }
        animator.speed = 1;
    }

    private void UpdateCameraCinematic2()
    {
        Animator animator = gameObject.GetComponent<Animator>();
        if(animator != null)
        {
            // Setting speed to 0 makes this fire once; a paused animator (speed 0) is never
            // treated as finished.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.99 && animator.speed != 0)
            {
                animator.speed = 0;
                EndCameraCinema2();
            }
        }

    }

    public Vector3 GetCameraOriginalDirection()
    {
        return m_OriginalDirection;
    }//获得摄像机的方向

    public void SetTargetDirection(Vector3 targetDir, float lerpTime = 2.5f)
    {
        // Starts a timed blend from the current direction over lerpTime seconds; a lerpTime of 0
        // leaves zero total time, and the blend step then skips rotation.
        m_DirLerpTime = lerpTime;
        m_DirLerpTotalTime = lerpTime;
        m_targetDirection = targetDir;
        m_fromDirection = m_Direction;
    }//设置相机的方面

    public void SetCameraDistance(float dist)
    {
        m_CameraTargetDistance = dist;
    }//摄像机的目标距离

    private void UpdateCameraDirection()
    {
        if (m_DirLerpTime > 0)
        {
            m_DirLerpTime -= Time.deltaTime; 
        }
        // Keeps the remaining time within 0..total so the blend factor below stays within 0..1.
        m_DirLerpTime = Mathf.Clamp(m_DirLerpTime, 0, m_DirLerpTotalTime);

        float scale = AppGame.Instance.m_CameraScale;
        float minscale = 1.0f;
        if (scale < minscale)
        {
            scale = minscale;
        }

        // Only scales above 1.0 raise the view: 1.25 gives (1.25 - 1) / (1.5 - 1) = 0.5, while
        // anything at or below 1.0 gives the low direction.
        float zoomRatio = (scale - minscale) / (maxCameraScale - minscale);
        m_targetDirection = Vector3.Lerp(m_targetDirection_Low, m_targetDirection_High, zoomRatio);

        if (m_DirLerpTotalTime != 0.0f)
        {
            // Elapsed fraction: 2.5 s total with 1.0 s left gives t = 0.6 of the way from
            // m_fromDirection.
            float t = 1.0f - m_DirLerpTime / m_DirLerpTotalTime;
            m_Direction = Vector3.Lerp(m_fromDirection, m_targetDirection, t);
            m_Direction.Normalize();
            SetCameraRot(Quaternion.LookRotation(m_Direction, Vector3.up));
        }
    }//更新摄像机时间方面

    private void UpdateScale() 
	{
        //主UI层级关系代表哪些form显示，哪些form隐藏
		if (ZalleVik.MainUILayer.Instance == null)
		{
			return;
		}

        //如果是镜头角色点击获得的焦点不然不执行摄像机下面的代码
		ZalleVik.Form focusForm = ZalleVik.MainUILayer.Instance.TopForm();
		// Scroll zoom applies only when the top form is the main view or is not shown.
		if (!focusForm || (focusForm.GetFormType() != ZalleVik.FormType.FORM_TYPE_MAINVIEW && focusForm.IsFormShow()))
		{
			return;
		}

		if (Input.GetAxis("Mouse ScrollWheel") != 0.0f) 
		{

			// Scrolling up lowers the scale: an axis value of 0.1 at scale 1.0 asks for 0.9.
			SetCamSale(AppGame.Instance.m_CameraScale - Input.GetAxis("Mouse ScrollWheel"));
		}
	}//更新镜头的视角

	void Update()//更改摄像机的类型视角，如何更新视角呢？需要射线采集碰撞信息，需要阴影信息，设置好
	                //目标的方向和目标跟随的距离最后计算出摄像机的地面和方向以及位置
	{
		// Cinematic, NPC chat and None modes leave the camera to other code, so neither direction
		// nor distance is updated for them.
		if(m_Camera_type == CameraCtrlType.Camera_Cinematic)
		{
			UpdateCameraCinematic2();
			return ;
		}
		//停止动画效果 做了演示对话
		if(m_Camera_type == CameraCtrlType.Camera_Npc_Chat)
		{
			return;
		}
		
		//暂无效果
		if (m_Camera_type == CameraCtrlType.Camera_None) 
		{
			return;
		}

		// The direction blend advances only while time remains; SetCamSale and
		// ResetFollowCameraDirection handle the static case.
		if(m_DirLerpTime > 0)
		{
			UpdateCameraDirection();
		}

		//摄像机距离不是刚好等于目标距离
		LerpCameraDistance(); 

		// Camera_Boss does nothing per frame, holding the position StartCameraBoss set.
		switch (m_Camera_type) 
		{
			case CameraCtrlType.Camera_Follow:
            case CameraCtrlType.Camera_Near:

                if (Is3DCamera)
                {
                    UpdateThreeCamera();
                }
                else
                {
				    UpdatePosToFollow(false);
                }
				break;
            case CameraCtrlType.Camera_Mount_Preview:
                UpdateThreeCamera();
                break;
            case CameraCtrlType.Camera_Boss:
                break;
            case CameraCtrlType.Camera_at_pos:
                UpdateCameraAtPos();
                break;
        }
    }//根据摄像机类型更新摄像机视角

    public Vector3 ForwardDir
    {
        get
        {   
            // In follow mode the live camera forward is reported; every other mode reports the
            // fixed starting direction.
            if(m_Camera_type == CameraCtrlType.Camera_Follow)
            {
                return m_mainCamera.transform.forward;
            }
            else
            {
                return m_OriginalDirection;
            }
        }
    }//找到能镜头能够聚焦的方向

    void ResetFollowCameraDirection()
    {
        m_Direction.Normalize();
        SetCameraRot(Quaternion.LookRotation( m_Direction,Vector3.up ));
    }

	public CameraCtrlType GetCameraCtrlType()
	{
		return m_Camera_type;
	}//获得摄像机控制类型

    public int CullingMask
    {
        get { return m_myCullMask; }
        set
        {
            m_myCullMask = value;
      
            if (ShadowLight.Instance != null)
            {
                ShadowLight.Instance.ResetCullingMask(value);
            }
            
			// The name layer bit in the stored mask decides whether the name UI overlay is shown,
			// but the main camera itself always drops that bit.
			if (ZalleVik.FormManager.Instance != null)
			{
				if ((value & (1 << ZalleVik.FormManager.Instance.NameGuilLayerMask)) != 0)
				{
					ZalleVik.FormManager.Instance.ShowNameGuilLayer(true);
				}
				else
				{
					ZalleVik.FormManager.Instance.ShowNameGuilLayer(false);
				}
			}
			
			m_mainCamera.cullingMask = value & ~(1 << ZalleVik.FormManager.Instance.NameGuilLayerMask);
        }
    }

	public void SetCameraCtrlType(CameraCtrlType newType)//设置摄像机不同的类型视角
	{
		// Setting the current type again does nothing: no entry work, no velocity reset.
		if (newType != m_Camera_type)
		{
			switch (newType) 
			{
			case CameraCtrlType.Camera_Follow:
                    ResetFollowCameraDirection();
                    // Leaving Camera_Near restores the main UI and removes the pinch and panel
                    // handler it registered.
                    if (m_Camera_type == CameraCtrlType.Camera_Near)
                    {
                        ZalleVik.MainUILayer.Instance.ShowLayer(true);
                        Hero.MyHero.Controller.m_TouchInput.UnRegisterDelegate(OnMouseHandler);
                    }
                    // Returning from Camera_at_pos glides back with 0.5 s smoothing; other sources
                    // use 0.15 s.
                    if (m_Camera_type == CameraCtrlType.Camera_at_pos)
                    {
                        m_CamPosLerpTime = 0.5f;
                    }
                    else
                    {
                        m_CamPosLerpTime = 0.15f;
                    }
                    CullingMask |= (1 << ZalleVik.FormManager.Instance.NameGuilLayerMask);
				Hero.MyHero.Controller.EnableTouchInputController(true);
				m_isDirChange = true;
                    GetComponent<Camera>().farClipPlane = 1000.0f;
                    Hero.MyHero.Controller.Suspend = false;
                    break;
				// Focus on a point: slow 1 s smoothing, names hidden, hero input off, combo
				// released, idle state and hero suspended.
				case CameraCtrlType.Camera_at_pos:
                    m_CamPosLerpTime = 1.0f;
                    CullingMask &= ~(1 << ZalleVik.FormManager.Instance.NameGuilLayerMask);
				    Hero.MyHero.Controller.EnableTouchInputController(false);
                    //暂时把动作停止事件dispatchevent
					Hero.MyHero.Controller.ReleaseCombo();
					Hero.MyHero.Controller.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
                    Hero.MyHero.Controller.Suspend = true;
                    BeginLerp = false;
				break;
                case CameraCtrlType.Camera_Mount_Preview:
                    m_CamPosLerpTime = 1.0f;
                    CullingMask &= ~(1 << ZalleVik.FormManager.Instance.NameGuilLayerMask);
                    Hero.MyHero.Controller.EnableTouchInputController(true);
                    Hero.MyHero.Controller.ReleaseCombo();
                    Hero.MyHero.Controller.Suspend = true;
                    // Preview starts at yaw 90 with input kept on so drags reach OnMouseMove.
                    eularAngle.y = 90;
                    BeginLerp = false;
                    break;
                case CameraCtrlType.Camera_Near:
                    CullingMask &= ~(1 << ZalleVik.FormManager.Instance.NameGuilLayerMask);
                    ZalleVik.MainUILayer.Instance.ShowLayer(false);
                    Hero.MyHero.Controller.EnableTouchInputController(false);
                    // Registers OnMouseHandler; the Camera_Follow branch unregisters it when
                    // leaving Camera_Near.
                    Hero.MyHero.Controller.m_TouchInput.RigsterDelegate(OnMouseHandler);
                    Hero.MyHero.Controller.Suspend = true;
                    BeginLerp = false;
                    break;
                // Every other mode (boss, cinematic, chat and so on) idles and suspends the hero
                // and extends the far plane to 2000.
                default:
                    Hero.MyHero.Controller.m_AnimationComponent.EnterState(STATE_ID.ACTION_STATE_IDLE);
                    Hero.MyHero.Controller.EnableTouchInputController(false);
                    Hero.MyHero.Controller.ReleaseCombo();
                    GetComponent<Camera>().farClipPlane = 2000.0f;
                    Hero.MyHero.Controller.Suspend = true;
                    BeginLerp = false;
                    break;
			}
			m_Camera_last_type = m_Camera_type;
			m_Camera_type = newType;
			// Clearing velocities stops SmoothDamp motion from the old mode carrying into the new
			// one.
			cameraVelocity = Vector3.zero;
			cameraDistVelocity = 0;
		}
	}

	public bool PosEqual(Vector3 p1, Vector3 p2, float Val)
	{
		// Strict per-axis test, so a tolerance of 0 never reports equal.
		return 
			(Mathf.Abs(p1.x - p2.x) < Val) &&
				(Mathf.Abs(p1.y - p2.y) < Val) &&
				(Mathf.Abs(p1.z - p2.z) < Val);
	}//判断两个向量是否相等

    private Vector3 TopPos
    {
        get
        {
            // The orbit pivot is two units above the target, or 3.5 when the player's hard point
            // value is nonzero; the target must be a Player locatable.
            float offset = 2;
            // 玩家镜头增加最大高度随时放大
            if (m_FollowLoctableController.GetLocatable<Player>().GetI32Value((uint)HERO_PROPERTY.HERO_HARD_POINT) != 0)
            {
                offset += maxCameraScale;
            }
            
            return m_FollowLoctableController.transform.position + Vector3.up * offset;
        }
    }

	public void UpdateThreeCamera()//3D摄像机更新函数
	{
		if (m_FollowLoctableController == null || AppGame.Instance == null)
		{
			return;
		}
        // Orbit distance before collision: scale 1.0, shake 1.0 and distance 16 give 16.
        float dis = AppGame.Instance.m_CameraScale * m_CameraScaleShake * m_CameraDistance;//缩放值、时间效果值、镜头拉杆之间游动值相乘

 		Quaternion tmprot = this.transform.rotation;
        // Yaw about world up applied after pitch about world right, so pitch tilts the view before
        // yaw turns it.
        tmprot = Quaternion.AngleAxis(eularAngle.y, Vector3.up) * Quaternion.AngleAxis(eularAngle.x, Vector3.right);//基于世界坐标空间的基础上
        //沿世界坐标x轴做绕坐标原点的欧拉角运动,沿世界坐标Z轴做绕坐标原点的y欧拉角运动

		if (BeginLerp) //插值操作
		{
			// Within one degree of the target's yaw the angle snaps to it; otherwise the rotation
			// eases toward the target's facing by 0.2 × realDeltaTime per frame.
			if (m_FollowLoctableController.transform.rotation.eulerAngles.y != eularAngle.y
				&& Mathf.Abs(eularAngle.y - m_FollowLoctableController.transform.rotation.eulerAngles.y) < 1)
			{
				eularAngle.y = m_FollowLoctableController.transform.rotation.eulerAngles.y;
                m_bCameraRot = true;
			}
			else
			{
				tmprot = Quaternion.Lerp(tmprot, Quaternion.Euler(eularAngle.x, m_FollowLoctableController.transform.rotation.eulerAngles.y, 0), 0.2f * AppGame.Instance.realDeltaTime);
	            if (eularAngle != tmprot.eulerAngles)
				{
					m_isDirChange = true;
	                m_bCameraRot = true;
				}
			}
		}

 
        // During the 3D-to-2D transition Update3DChanging owns the rotation.
        if (!is3DChange) 
        {
            SetCameraRot(tmprot);	
        }
		

		float finalDist = dis;//设置镜头距离英雄的头顶距离信息	
		RaycastHit hitinfo;
		bool HitCheck = false;
		// Casts backward from the pivot along the view up to the full distance against WallLayer;
		// only mesh colliders are examined further.
		if (Physics.Raycast(TopPos, tmprot * Vector3.forward * -1,out hitinfo, dis, 1 << LayerMask.NameToLayer("WallLayer"))) 
		{
			MeshCollider c =  hitinfo.collider as MeshCollider;
		    if (c != null)
		    {
                Hero.MyHero.m_SceneCollider.wallMeshCollider = c;
                //前、后、脚下墙壁检查
                Color32 c0= Hero.MyHero.m_SceneCollider.GetTriangleColor(c, hitinfo.triangleIndex, 0);

                if (c0 != Color.black)
                {
                    Color32 c1 = Hero.MyHero.m_SceneCollider.GetTriangleColor(c, hitinfo.triangleIndex, 1);
                    Color32 c2 = Hero.MyHero.m_SceneCollider.GetTriangleColor(c, hitinfo.triangleIndex, 2);

                    // A wall counts only when the hit triangle's first vertex color is not black,
                    // all three red channels are 255 and the first blue channel is not 255.
                    if (c0.r == 255 && c1.r == 255 && c2.r == 255 && c0.b != 255)
                    {
                        HitCheck = true;
                    }
                }
                
		        if (HitCheck)
		        {
		            float dist = hitinfo.distance;
		            // Hits nearer than 4 (two squared) pull the camera to 2; a hit at 3 gives 2, a
		            // hit at 5 gives 5.
		            if (dist < (minCameraDinstance * minCameraDinstance))
		            {
		                finalDist = minCameraDinstance;
		            }
		            else
		            {
		                finalDist = dist;
		            }
                }
		    }

        }
		
		// A road hit overrides the wall result, stopping 0.5 short of it and snapping with no
		// smoothing.
		if (Physics.Raycast(TopPos, tmprot * Vector3.forward * -1,out hitinfo, dis, 1 << LayerMask.NameToLayer("RoadLayer")))
		{
            m_SmoothDis = 0;
            finalDist = hitinfo.distance - 0.5f;

		}
        else 
        {
            Vector3 plannedCameraPos = TopPos - tmprot * Vector3.forward * finalDist;
            if (plannedCameraPos.y < m_FollowLoctableController.transform.position.y) 
            {
                m_SmoothDis = 0;
                // If the planned position falls below the target's feet the distance shrinks by 2
                // / (pivot height - planned height): a drop of 4 turns 16 into 8.
                finalDist = 2.0f/(TopPos.y-plannedCameraPos.y) * finalDist;
            }
        }

		// Tells MapCellManager once per direction change, then clears the flag.
		if (m_isDirChange)
		{
			OnChangeCameraDir();
			m_isDirChange = false;
		}
         

        // Zero snaps, within 0.1 also snaps; otherwise easing out is slower than easing in.
        if (m_SmoothDis == 0)
        {
            m_SmoothDis = finalDist;
        }
        else
        {
			if (Mathf.Abs(m_SmoothDis - finalDist) < 0.1f)
			{
               m_SmoothDis = finalDist;
			}
			else 
			{
				// With realDeltaTime 0.02, going from 8 toward 16 moves to 8.08, while going from
				// 16 toward 8 moves to 15.84.
				if (m_SmoothDis < finalDist)
	            {
					m_SmoothDis = Mathf.Lerp(m_SmoothDis, finalDist, 0.5f * AppGame.Instance.realDeltaTime);
	            }
	            else
	            {   
					m_SmoothDis = Mathf.Lerp(m_SmoothDis, finalDist, AppGame.Instance.realDeltaTime);
	            }
			}
        }

        Vector3 finalpos = TopPos - tmprot * Vector3.forward * m_SmoothDis;
        // Update3DChanging places the camera itself, so the custom target offset and
        // m_CameraOffset below are skipped.
        if (is3DChange)
        {
            Update3DChanging();
            return;
        }
        Vector3 tmpObj = Vector3.zero;
        // The custom target's local position shifts the camera along the camera's own right, up
        // and forward axes.
        if (m_ObjectFollowLocal != null)
        {
            tmpObj = m_ObjectFollowLocal.transform.localPosition;
            m_targetPos = finalpos;
            m_targetPos += this.transform.right * tmpObj.x;
            m_targetPos += this.transform.up * tmpObj.y;
            m_targetPos += this.transform.forward * tmpObj.z;
            finalpos = m_targetPos;
        }

        SetCameraPos(finalpos + m_CameraOffset);
	}

    public void ResetObjectFollowLocal()
    {
        if (m_ObjectFollowLocal != null)
        {
            m_ObjectFollowLocal.transform.localPosition = Vector3.zero;
        }
    }

    public void Update3DChanging() 
    {
        // The transition ends on the first call after the timer drops below zero, turning off
        // global 3D so Update returns to follow placement.
        if (is3DChangingTime < 0)
        {
            is3DChangingTime = 0;
            is3DChange = false;
            AppGame.Instance.Is3DCamera = false;
        }
        // Elapsed fraction of 0.8 s: 0.4 s left gives 0.5.
        float lerp = (cameraChangingTime - is3DChangingTime) / cameraChangingTime;
        if (lerp > 1)
        {
            lerp = 1;
        }

        Quaternion tmprot = Quaternion.AngleAxis(is3DChangingEularAngle.y, Vector3.up) * Quaternion.AngleAxis(is3DChangingEularAngle.x, Vector3.right);
        // The pivot slides from the orbit pivot down to the follow look point (feet plus
        // m_targetOffset).
        Vector3 center = Vector3.Lerp(TopPos, m_FollowLoctableController.transform.position + m_targetOffset, lerp);

        Quaternion fromRotation = Quaternion.LookRotation(tmprot * Vector3.forward); 
        Quaternion toRotation = Quaternion.LookRotation(m_Direction);
        //This resolves the issue.
        if(fromRotation.w * toRotation.w < 0f) 
        {
            // q and -q are the same rotation; flipping when the w parts differ in sign keeps the
            // lerp on the shorter arc.
            fromRotation.x = -fromRotation.x;
            fromRotation.y = -fromRotation.y;
            fromRotation.z = -fromRotation.z;
            fromRotation.w = -fromRotation.w; 
        }

        Quaternion result = Quaternion.Lerp(fromRotation,toRotation,lerp);
        float from = m_SmoothDis;
        // Distance moves from the last smoothed orbit distance to the follow distance used by
        // UpdatePosToFollow.
        float to = m_CameraDistance * m_FollowLoctableController.transform.localScale.x * AppGame.Instance.m_CameraScale * m_CameraScaleShake;

        float tmpDist1 = from + (to - from) * lerp;
        Vector3 tmpPos = center - result * Vector3.forward * tmpDist1;


        SetCameraRot(result);
        is3DChangingTime -= Time.deltaTime;
        SetCameraPos(tmpPos + m_CameraOffset);
    }

    public void StartNo3d()
    {
        // Starts the 0.8 s transition on the shared instance, freezing the current orbit angles as
        // its start.
        CameraController.Instance.is3DChange = true;
        CameraController.Instance.is3DChangingTime = cameraChangingTime;
        CameraController.Instance.is3DChangingEularAngle = CameraController.Instance.EularAngle;
    }

    public void OnChangeCameraDir()
    {
        MapCellManager.Instance.HasChangeCameraDir = true;
    }

    public void LerpCameraDistance() 
    {
        if (m_CameraDistance != m_CameraTargetDistance)
        {
            m_CameraDistance = Mathf.SmoothDamp(m_CameraDistance, m_CameraTargetDistance, ref cameraDistVelocity, 1.0f);
            if (cameraDistVelocity < 1.0f)
            {
                m_CameraDistance = m_CameraTargetDistance;
            }
            // Whatever SmoothDamp produced, this sets the distance to the target, so a
            // SetCameraDistance change applies within one frame; SmoothDamp only leaves
            // cameraDistVelocity updated.
            m_CameraDistance = m_CameraTargetDistance;
        }
    }//移动摄像头的目标距离

	public void UpdatePosToFollow(bool isShoothDamp) 
	{
		if (m_FollowLoctableController != null && AppGame.Instance != null) 
		{
			Vector3 tmpObj = Vector3.zero;
			if (m_ObjectFollowLocal != null)
			{
				tmpObj = m_ObjectFollowLocal.transform.localPosition;
			}

			// Follow position: look point minus direction × distance × target X scale × zoom ×
			// shake; 16 × 1 × 1.0 × 1 puts the camera 16 units back from the point two units above
			// the feet.
			m_targetPos = m_FollowLoctableController.transform.position + m_targetOffset - m_Direction * m_CameraDistance
				* m_FollowLoctableController.transform.localScale.x * AppGame.Instance.m_CameraScale * m_CameraScaleShake;
			m_targetPos += this.transform.right * tmpObj.x;
			m_targetPos += this.transform.up * tmpObj.y;
			m_targetPos += this.transform.forward * tmpObj.z;
            

            // Shown callers pass false, so follow placement jumps straight to the target position.
            if (isShoothDamp)
            {
                //smoothDamp和lerp两者都可以达到平滑效果，但是从代码看来，只是为了数值的移动特性，也就是进出调零的过程
                m_targetPos = Vector3.SmoothDamp(m_CurCamPos, m_targetPos, ref cameraVelocity, m_CamPosLerpTime);
            }

            // Once the camera slows below 0.2, smoothing returns to the 0.15 default used by other
            // follow transitions.
            if (cameraVelocity.magnitude < 0.2f)
            {
                m_CamPosLerpTime = 0.15f;
            }

            m_CurCamPos = m_targetPos;
            
        }
        // With no target the camera is re-placed at the last position.
        SetCameraPos(m_CurCamPos + m_CameraOffset);
    }

    public void UpdateCameraAtPos() 
    {
        //目标距离可以理解为镜头拉杆和视角百分比值两者需要的距离
        m_CameraDistance = Mathf.SmoothDamp(m_CameraDistance, m_CameraTargetDistance, ref cameraDistVelocity, 1.0f);

        //NPC对话的效果为目标方向矢量 -（目标向量 * 摄像机距离），最终镜头向量不会改变
        m_targetPos = m_CameraAtPos - m_Direction * m_CameraDistance;
        // Update has already run LerpCameraDistance, so the distance is at its target; the
        // position glides toward the point with the mode's smoothing time and no m_CameraOffset.
        m_targetPos = Vector3.SmoothDamp(m_CurCamPos, m_targetPos, ref cameraVelocity, m_CamPosLerpTime);//平滑镜头的距离

        m_CurCamPos = m_targetPos;
        SetCameraPos(m_CurCamPos);
    }

    public void SetFollowTarget(LocatableController target) 
    {
        m_FollowLoctableController = target;
        // A null target clears following but leaves the previous m_ObjectFollowLocal in place.
        if (target != null)
        {
            m_ObjectFollowLocal = UnityHelper.Find(target.gameObject, "customcameratarget");//将目标角色的customcameratarget做一个标记为跟随摄像机
        }

        // Outside follow mode only the target changes; the next placement in a follow mode uses
        // it.
        if (GetCameraCtrlType() != CameraCtrlType.Camera_Follow)
        {
            return;
        }

        ResetFollowCameraDirection();

        UpdatePosToFollow(false);
        SetCameraPos(m_CurCamPos + m_CameraOffset);
        // Re-reads the resulting rotation so a later 3D orbit starts from the current view.
        eularAngle = this.transform.rotation.eulerAngles;
        OnChangeCameraDir();
	}

	public void PlayerDeadPostEffect()
	{
		// Adds the effect once and reuses it; PlayerDeadPostEnd only disables it.
		DeadPostEffect deadPostEffect = gameObject.GetComponent<DeadPostEffect>();
		if (deadPostEffect == null)
		{
			deadPostEffect = gameObject.AddComponent<DeadPostEffect>();
		}
		deadPostEffect.BeginEffect();
	}

	public void PlayerDeadPostEnd()
	{
		DeadPostEffect deadPostEffect = gameObject.GetComponent<DeadPostEffect>();
		if (deadPostEffect != null)
		{
			deadPostEffect.enabled = false;
		}
	}

    public void PlayerScreenMulColorEffect(Color color, float lerpTime, ScreenMulColorEffect.CallBack callBack)
    {
        if (MainView.Instance != null)
        {
            // Also sets the main view's map name from a language table string.
            MainView.Instance.SetMapName(DataManager.GetStringLangById(510000000));
        }
        ScreenMulColorEffect screenMulColorEffect  = gameObject.GetComponent<ScreenMulColorEffect>();
        if(screenMulColorEffect == null)
        {
            screenMulColorEffect = gameObject.AddComponent<ScreenMulColorEffect>();
        }
        screenMulColorEffect.BeginEffect(color, lerpTime, callBack);
    }

    public void PlayerScreenMulColorEnd()
    {
        ScreenMulColorEffect screenMulColorEffect  = gameObject.GetComponent<ScreenMulColorEffect>();
        if(screenMulColorEffect != null)
        {
            screenMulColorEffect.enabled = false;
        }
    }



    public ScreenToColorEffect GetScreenToColorEffect()
    {
        // Every call adds a new effect to the UI camera; callers pass that instance to both fade
        // coroutines so one instance is started, ended and possibly destroyed.
        ScreenToColorEffect screenMulColorEffect = ZalleVik.FormManager.Instance.GetUiCamera().gameObject.AddComponent<ScreenToColorEffect>();
        return screenMulColorEffect;
    }

    public IEnumerator PlayerScreenToColorBegin(Color color, float lerpTime, ScreenToColorEffect.CallBack callBack,ScreenToColorEffect screenToColorEffect )
    {
        screenToColorEffect.BeginEffect(color, lerpTime, callBack);
        // Yielding this coroutine waits for the full fade-in.
        yield return new WaitForSeconds(lerpTime);
    }

    public IEnumerator PlayerScreenToColorEnd(ScreenToColorEffect screenToColorEffect, bool destroy)
    {
        screenToColorEffect.EndEffect(null);
        yield return new WaitForSeconds(screenToColorEffect.Lerptime);
        // Callers keep the effect when another fade follows, as the boss intro does between its
        // two blackouts.
        if (destroy)
        {
            Object.Destroy(screenToColorEffect);
        }
    }
}
