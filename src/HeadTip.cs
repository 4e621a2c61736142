/*
 * Shows one floating popup above a character: a row of digit slots plus an optional type icon,
 * thrown along an arc, then faded and handed back to the pool. The caller sets NumColor,
 * Description and Type, then calls Begin, which resets alpha, speed and timers and starts a scale
 * tween. Update moves the popup after a short delay and fades it once its display time is over.
 */
using UnityEngine;
using System.Collections;
using ZalleVik;
using System.Collections.Generic;

public class HeadTip : Form {
    public MeshRenderer MeshType; //弹出信息类型，比如暴击

    public Texture m_texture;

	[HideInInspector]
	public float alpha = 1f;				// 信息透明度

    private Vector3 _from;

    private Vector3 _to;

    private bool _bBegin;		// 显示信息的开关

    private float _lastTime;	// 当前时间

    private float _scale; //增长速率

    private float _scaleTime; //增长时间

	public UIItemGrid GridNum; //显示伤害的地方
    private string mDes = string.Empty;
    private List<UIItemData> mData = new List<UIItemData>();
    public GameObject gbBaojiDi;
    private HeadTipType mType;

	public float time = 0.7f;			// 伤害信息弹出的时间
	public float g = -10f;				// 重力系数，影响伤害信息弹出时的下降或上升速度

    private NUMColor m_NumColor;

    private Vector2 singleTexSize;  
    /// <summary>
    /// The type icon sheet is 3 columns by 4 rows, and Awake scales the texture to one cell.
    /// </summary>
    private float countX = 3f;  
    private float countY = 4f;

	private Quaternion m_Quaternion;

	private Vector3	speed;				// 多次下来的速度，不会变
	private Vector3	Gravity;			// 重力速度，会变

    private float m_alltime;
    private float m_disTime;

    private bool m_bIsHero;

    /// <summary>
    /// Shared by every popup. PopHeadTip enqueues and drops the oldest beyond 15, a finished popup
    /// dequeues the front entry, and Close drains it.
    /// </summary>
    public static Queue<HeadTip> headTipList = new Queue<HeadTip>();

	// 获取设置数字颜色
	public NUMColor NumColor
	{
		get
		{
			return m_NumColor;
		}

		set
		{
			m_NumColor = value;
		}
	}

	protected override void Awake() {
		singleTexSize = new Vector2 (1f / countX, 1f / countY);
		MeshType.material.mainTextureScale = singleTexSize;
	}

	public override FormType GetFormType() {
		return FormType.FORM_TYPE_HEADTIP;
	}

    protected override void Start() {
    }

	/// <summary>
	/// 设置弹出文字类型
	/// </summary>
    public HeadTipType Type {
        get {
            return mType;
        }
        set {
            mType = value;
            if(mType == HeadTipType.None) {
                MeshType.enabled = false;
            } else {
                MeshType.enabled = true;

                // The column is the type value mod 3, and rows fill from the top, with V = 0.25 ×
                // (3 − value / 3). For a type value of 4: column 1 (U = 1/3), going 2, V = 0.5.
                int pos = (int)mType % (int)countX;
                int going = 3 - (int)mType/3;
                float curY = (float)( 0.25f * going );
                float uiX = pos / countX;
                MeshType.material.SetTexture ("_MainTex", m_texture);
                MeshType.material.SetTextureOffset ("_MainTex", new Vector2 (uiX, curY));
            }
            
            gbBaojiDi.SetActive(mType == HeadTipType.BaoJi || mType == HeadTipType.BaoJi1);
        }
    }

    //传入描述，每个容器初始化自身承载的描述
    public string Description {
        get {
            return mDes;
        }
        set {
            mDes = value;

            // Each character becomes one NumData carrying the colour held at this moment, so
            // NumColor must be set before Description for the digits to take it.
            mData.Clear();
            for(int i = 0; i < mDes.Length; i++) {
                NumData _colorData = new NumData();
                _colorData.color = m_NumColor;
                _colorData.data = mDes[i];
                mData.Add(_colorData);
            }

            GridNum.DataProvider = mData;
        }
    }

    //通过抛诸曲线把文字弹出
	public void Begin(Vector3 from, Vector3 to, bool isHero)
	{
        m_bIsHero = isHero;

        if(isHero) {
            m_alltime = 0.6f;
            m_disTime = 0.2f;
        } else {
            m_alltime = 0.7f;
            m_disTime = 0.2f;
        }

		alpha = 1f;			// 初始化透明度为不透明

		//把弹出文字节点移动到玩家的上空
		gameObject.transform.position = from;
		
		_from = from;
		_to = to;
		
		_lastTime = RealTime.time;

		dTime = 0;
        //执行文字飘动
		_bBegin = true;

		//取得弹出文字的页面中，所有插入显示伤害文字的元素
		MeshRenderer[] mrs = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		// Resets any fade left on the shaders by an earlier use of this pooled object.
		for (int i = 0; i < mrs.Length; i++)
		{
			// 把这些插入的显示伤害就文字的meshrenderer里的材质分别设置为，不透明
			mrs[i].material.SetFloat("_Alpha", 1.0f);
		}

		//计算伤害文字的移动速度，在固定的时间内从起始点移动到目标点
        speed = new Vector3((_to.x - _from.x) / time, (_to.y - _from.y) / time - 1.5f * g * time, (_to.z - _from.z) / time);
		//初始化重力速度为0
		Gravity = Vector3.zero;

        //播放弹出特效
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        // The scale pop starts at once, while Update holds the motion back for its first 0.4 s.
        StartCoroutine(WaitForPlayAinm(this.gameObject, m_bIsHero ,mType ));
	}

	private float dTime; //记录抛物线进行的时长
	
    protected override void Update() { 
		Vector3 _cameraForward = Camera.main.transform.forward;

		
        m_Quaternion = Quaternion.LookRotation(_cameraForward);

         //执行伤害文字飘动
		if (_bBegin && RealTime.time - _lastTime > 0.4f)
		{			
            // Past the display time, alpha falls linearly to 0 over m_disTime. For a hero at 0.7 s
            // elapsed, ph = 1 − (0.7 − 0.6) / 0.2 = 0.5.
            if(RealTime.time - _lastTime > m_alltime) {

                float ph = 1 - (RealTime.time - _lastTime - m_alltime) / m_disTime;


                MeshRenderer[] mrs = this.gameObject.GetComponentsInChildren<MeshRenderer> ();						//把透明度赋值给完成，消耗shader里的alpha
                for (int i = 0; i < mrs.Length; i++)
                {
                    mrs[i].material.SetFloat("_Alpha", ph);
                }

                // Once nearly invisible, the popup stops, removes the front (oldest) entry of the
                // shared queue and returns itself to the layer's head-tip pool.
                if (ph < 0.01f) {
                    _bBegin = false;
                    if (headTipList.Count > 0) {
                        headTipList.Dequeue();
                    }

                    HintUILayer.Instance._ObjectHeadTip.FreeObj(this);
                }
            }

			// 获取y轴上速度，发生变化，只与重力速度发生关系，如果设置，轨迹改变。
			Gravity.y = g * (dTime += Time.fixedDeltaTime);
			transform.Translate(speed * Time.fixedDeltaTime);
			transform.Translate(Gravity * Time.fixedDeltaTime);
		}

        // Set every frame, even before the motion starts, so the popup keeps facing along the
        // camera's forward axis.
        transform.rotation = m_Quaternion;
	}

	/// <summary>
	/// Runs three NGUI scale tweens: up to the max in 0.1 s, after 0.3 s down to the min over 0.2
	/// s, then 0.05 s later to the final size over 0.3 s. Only BaoJi, not BaoJi1, takes the larger
	/// set of sizes.
	/// </summary>
	public static IEnumerator WaitForPlayAinm(GameObject go, bool isHero, HeadTipType mType )
	{
        float MaxScaleRate = 0;
        float MinScaleRate = 0;
        float MinScaleRate2 = 0;

        if(isHero) {
            if(mType == HeadTipType.BaoJi) {
                MaxScaleRate = 3f;
                MinScaleRate = 1.5f;
                MinScaleRate2 = 0.8f;
            } else {
                MaxScaleRate = 1.5f;
                MinScaleRate = 0.75f;
                MinScaleRate2 = 0.4f;
            }
        } else {
            if(mType == HeadTipType.BaoJi) {
                MaxScaleRate = 3.5f;
                MinScaleRate = 2.5f;
                MinScaleRate2 = 0.8f;
            } else {
                MaxScaleRate = 1.45f;
                MinScaleRate = 1.25f;
                MinScaleRate2 = 0.4f;
            }
        }


		TweenScale.Begin (go, 0.1f, Vector3.one * MaxScaleRate);
		
		yield return new WaitForSeconds(0.3f);

		TweenScale.Begin (go, 0.2f, Vector3.one * MinScaleRate);

		yield return new WaitForSeconds(0.05f);

		// Starts while the 0.2 s tween before it is still running, so it takes over from whatever
		// scale that one had reached.
		TweenScale.Begin (go, 0.3f, Vector3.one * MinScaleRate2);
	}
}
