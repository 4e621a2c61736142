/*
 * Callback objects for asset loads, whose OnLoadAssetFinished or OnLoadAssetFinishedFailed
 * receives the loaded object. Each subclass turns that object into something usable: a clone under
 * a holder, an effect under its EffectProxy, a cinematic object, a UI model with its own camera,
 * or a UITexture's texture. The result then goes to the shared _callBack. Most subclasses drop the
 * result when their target object has been destroyed in the meantime. isCache chooses ObjectPool
 * over plain instantiation, and CustomCameraParams is a settings holder with a copy constructor.
 */
using System;
using UnityEngine;

//资源加载完成后客户端的需要用到的方法 
public class LoadFinishedProcessor
{
    /// <summary>
    /// Receives the final object and this processor; where a subclass clones, the final object is
    /// the clone, not the prefab. When null, nothing is reported.
    /// </summary>
    public LoadFinishedCallback _callBack;
    /// <summary>
    /// When true, subclasses create clones through ObjectPool instead of Object.Instantiate.
    /// </summary>
    public bool isCache;
    /// <summary>
    /// Set to true by LoadFinishedUITexture's constructor.
    /// </summary>
    public bool isCommonAsset;
    public UnityEngine.Object _obj;
    public virtual void OnLoadAssetFinished(UnityEngine.Object obj)/*抛出资源*/
    {//资源加载完成
        if (_callBack != null)
        {
            _callBack(obj, this);
        }
    }

    /// <summary>
    /// Does nothing by default; LoadEffectFinishedProcessor overrides it to remove its effect.
    /// </summary>
    public virtual void OnLoadAssetFinishedFailed(UnityEngine.Object obj)
    {//资源加载失败
    }
    public delegate void LoadFinishedCallback(UnityEngine.Object obj, LoadFinishedProcessor _params);
}

public class LoadAutoMatFinishedProcessor : LoadFinishedProcessor
{
    public GameObject _holder;
    public override void OnLoadAssetFinished(UnityEngine.Object obj)
    {
        // A destroyed or unset holder compares equal to null in Unity, so the result is dropped
        // and the callback never runs.
        if (_holder == null)
        {
            return;
        }
        base.OnLoadAssetFinished(obj);
    }

}
//-----------------------------------------------------------------
public class LoadFinishedCreateObject : LoadFinishedProcessor
{
    public GameObject parentGameObject;
    public LoadFinishedCreateObject() { }
    public LoadFinishedCreateObject(GameObject parentGameObject, LoadFinishedCallback callFunc)
    {
        this.parentGameObject = parentGameObject;
        _callBack = callFunc;
    }
    /// <summary>
    /// The clone is created at the parent's pose, then parented, with its local position and
    /// rotation zeroed so it sits exactly on the parent. The callback gets the clone, not the
    /// prefab. A null prefab or parent ends without a callback.
    /// </summary>
    public override void OnLoadAssetFinished(UnityEngine.Object prefabObject)
    {
        if (prefabObject != null && parentGameObject != null)
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = Quaternion.identity;
            if (parentGameObject != null)
            {
                pos = parentGameObject.transform.position;
                rot = parentGameObject.transform.rotation;
            }

            //　实例化出来的对象
            GameObject _clonedGameObject = null;
            if (isCache)
            {
                _clonedGameObject = ObjectPool.Instance.CreateObject(prefabObject as GameObject, pos, rot);
            }
            else
            {
                _clonedGameObject = UnityEngine.Object.Instantiate(prefabObject, pos, rot) as GameObject;
            }

            if (parentGameObject != null)
            {
                _clonedGameObject.transform.parent = parentGameObject.transform;
            }

            // 归0
            _clonedGameObject.transform.localPosition = Vector3.zero;
            _clonedGameObject.transform.localRotation = Quaternion.identity;
            // The clone is activated before the callback sees it.
            _clonedGameObject.SetActive(true);

            // 回调
            base.OnLoadAssetFinished(_clonedGameObject);
        }
    }
}

//-----------------------------------------------------------------
class LoadEffectFinishedProcessor : LoadFinishedProcessor
{
    public long sfxId;
    public bool isUIEffect;
    public float sfxScale = 1f;
    /// <summary>
    /// A failure matters only while the effect is still registered; in that case a null object
    /// removes the effect's entry.
    /// </summary>
    public override void OnLoadAssetFinishedFailed(UnityEngine.Object prefabObject)
    {

        if (!EffectManager.Instance.HasEffect(sfxId))
        {
            return;
        }
        if (prefabObject == null)
        {
            EffectManager.Instance.RemoveEffect(sfxId);
            return;
        }
    }
    public override void OnLoadAssetFinished(UnityEngine.Object prefabObject)
    {
        
        // The effect may have been removed during loading; if so, the loaded prefab is ignored. A
        // null prefab removes the pending effect rather than leaving an empty proxy.
        if (!EffectManager.Instance.HasEffect(sfxId))
        {
            return;
        }
        if (prefabObject == null)
        {
            EffectManager.Instance.RemoveEffect(sfxId);
            return;
        }
        EffectProxy effectProxy = EffectManager.Instance.GetEffectProxy(sfxId);
        if (effectProxy == null)
        {
            return;
        }
        Vector3 pos = effectProxy.gameObject.transform.position;
        Quaternion rot = effectProxy.gameObject.transform.rotation;

        // The clone sits at the proxy's origin with unit local scale. Any sfxScale other than 1 is
        // applied through sfx_ParticleScaler, reusing one already on the clone.
        GameObject _clone = UnityEngine.Object.Instantiate(prefabObject, pos, rot) as GameObject;
        _clone.transform.parent = effectProxy.gameObject.transform;
        _clone.transform.localPosition = Vector3.zero;
        _clone.transform.localRotation = Quaternion.identity;
        _clone.transform.localScale = new Vector3(1f, 1f, 1f);

        if (sfxScale != 1f)
        {
            sfx_ParticleScaler particleScaler = _clone.GetComponent<sfx_ParticleScaler>();
            if (particleScaler == null)
            {
                particleScaler = _clone.AddComponent<sfx_ParticleScaler>();
            }
            particleScaler.particleScale = sfxScale;

        }
        // UI effects move to GUILayer and get an SFXRenderQueue aimed at the nearest UIWidget
        // above the proxy, and the proxy is scaled to 0.5. Other effects go to EffectLayer.
        if (isUIEffect)
        {
            NGUITools.SetLayer(_clone.transform.gameObject, LayerMask.NameToLayer("GUILayer"));
            SFXRenderQueue ren = _clone.AddComponent<SFXRenderQueue>();
            ren.Target = _clone.transform.parent.GetComponentInParent<UIWidget>();
            ren.m_layerNum = 22;
            ren.m_type = SFXRenderQueue.RenderType.MESHES_AND_PARTICLES;
            _clone.transform.parent.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
        {
            NGUITools.SetLayer(_clone, LayerMask.NameToLayer("EffectLayer"));
        }
        // The proxy is marked loaded and played before the callback, which receives the clone.
        effectProxy.IsHasLoadEffect = true;
        effectProxy.Play();
        base.OnLoadAssetFinished(_clone);
    }
}

//-----------------------------------------------------------------
public class LoadCinematicFinished : LoadFinishedProcessor
{
    public bool farcePlay;
    public bool isBegin;
    public string cinematicName;
    public GameObject holderGo;
    public InstanceGUID instanceGuid;

    public override void OnLoadAssetFinished(UnityEngine.Object obj)
    {
        // The result is dropped when the holder is gone, there is no map, or the hero's instance
        // SID or MAPID differs from instanceGuid.
        if (holderGo == null
            || Hero.MyHero.mapInfo == null)
        {
            return;
        }
        if (Hero.MyHero.InstanceID.SID != instanceGuid.SID
            || Hero.MyHero.InstanceID.MAPID != instanceGuid.MAPID)
        {
            return;
        }
        if (obj != null)
        {
            GameObject go = null;
            // Unlike LoadFinishedCreateObject, the cinematic object is not parented: it is placed
            // at the origin and passed straight to _callBack.
            if (isCache)
            {
                go = ObjectPool.Instance.CreateObject(obj as GameObject, Vector3.zero, Quaternion.identity);
            }
            else
            {
                go = UnityEngine.Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
            }
            go.SetActive(true);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            if (_callBack != null)
            {
                _callBack(go, this);
            }
        }
    }
}


//-----------------------------------------------------------------
// 主界面上模型就采用了这个方法
public class CustomCameraParams
{
    public int layer;
    public bool isOrtho;
    public float orthoSize;
    public int cullingMask;
    public float fov;
    public float depth;
    public CameraClearFlags clearFlags;
    public float nearClip;
    public float farClip;
    public Color backgroundColor;
    public float aspect;
    public Vector2 OffsetPercent;
    public CustomCameraParams() { }
    /// <summary>
    /// Copies every field from other, so other must not be null.
    /// </summary>
    public CustomCameraParams(CustomCameraParams other)
    {
        layer = other.layer;
        isOrtho = other.isOrtho;
        orthoSize = other.orthoSize;
        cullingMask = other.cullingMask;
        fov = other.fov;
        depth = other.depth;
        clearFlags = other.clearFlags;
        nearClip = other.nearClip;
        farClip = other.farClip;
        backgroundColor = other.backgroundColor;
        aspect = other.aspect;
        OffsetPercent = new Vector2(other.OffsetPercent.x, other.OffsetPercent.y);
    }
}

// 专用于DrawRoleModel带特写机位的
public class LoadFinishedDrawModel : LoadFinishedProcessor
{
    // 设置特殊Camera参数
    float[,] cameraPos = new float[,]{{15,0,1.47f,12.19f,0,180,0},//战士
                             {15,0,1.72f,10.56f,2,180,0},//法师
                             {15,0,1.4f,10.92f,0,180,0},};//弓手

    private GameObject parentGameObject;
    private UITexture targetTexture;

    /// <summary>
    /// Selects a row of cameraPos to apply after the default placement; -1 keeps the computed
    /// camera. Each row holds field of view, local position x, y, z and Euler rotation x, y, z. Row
    /// 0 gives fov 15, position (0, 1.47, 12.19) and rotation (0, 180, 0).
    /// </summary>
    public int m_CameraIndex = -1;

    /// <summary>
    /// The texture stays hidden until the model has loaded; uitexture must not be null.
    /// </summary>
    public LoadFinishedDrawModel(GameObject targetGO, UITexture uitexture, LoadFinishedCallback callback, int cameraIndex = -1)
    {
        m_CameraIndex = cameraIndex;
        _callBack = callback;
        parentGameObject = targetGO;
        targetTexture = uitexture;

        NGUITools.SetActive(targetTexture.gameObject, false);
    }

    /// <summary>
    /// 复制原来公用方法：UIMainView,LearnSkillView,IdentifyInfoView,InviteToTeam等使用
    /// </summary>
    public void SetCamarea(GameObject bundleObject)
    {
        // The camera is searched under the model's grandparent, so the model must sit two levels
        // below the object that contains the camera.
        if (bundleObject == null)
        {
            return;
        }

        // 设置相机
        Camera pCam = bundleObject.transform.parent.parent.GetComponentInChildren<Camera>();

		if(pCam == null)
		{
			return;
		}

        // 由于选职业界面本来就是一个3D模型，这里跟其他地方不一样，不用mainView里面的方法
        pCam.gameObject.layer = LayerMask.NameToLayer("EffectLayer");
        // The camera renders only EffectLayer and PlayerLayer, in perspective at 30 degrees, at
        // depth 3, over a transparent background.
        pCam.GetComponent<Camera>().orthographic = false;
        pCam.GetComponent<Camera>().orthographicSize = 0.9f;
        pCam.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer("EffectLayer") | 1 << LayerMask.NameToLayer("PlayerLayer");
        pCam.GetComponent<Camera>().fieldOfView = 30f;
        pCam.GetComponent<Camera>().nearClipPlane = 0.1f;
        pCam.GetComponent<Camera>().farClipPlane = 200f;
        pCam.GetComponent<Camera>().depth = 3;
        pCam.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        pCam.GetComponent<Camera>().backgroundColor = new Color(0, 0, 0, 0);

        GameObject go = bundleObject;
        // The model moves to EffectLayer so this camera sees it. Its NavMeshAgent is disabled, and
        // ui_idle plays if present, otherwise idle.
        NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));

        UnityEngine.AI.NavMeshAgent NavMeshAgent = go.GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
        if (NavMeshAgent != null)
        {
            NavMeshAgent.enabled = false;
        }
        Animation goAni = go.GetComponentInChildren<Animation>();
        if (goAni != null && goAni.GetClip("ui_idle") != null)
        {
            goAni.Play("ui_idle", PlayMode.StopAll);
        }
        else if (goAni != null && goAni.GetClip("idle") != null)
        {
            goAni.Play("idle", PlayMode.StopAll);
        }

        // 重新定位、设置相机位置，方向
        float y = 2.5f;
        // y is the height of a Top marker above the model, defaulting to 2.5. ch is half of y, or
        // half the Htop marker's height when that marker exists. With no markers, y = 2.5 and ch =
        // 1.25, so the camera sits at local (0, 1.25, 5) facing (0, 0, -5).
        GameObject _top = UnityHelper.FindContain(bundleObject.transform.parent.gameObject, "Top", false);
        if (_top != null)
        {
            y = _top.transform.position.y - go.transform.position.y;
        }

        float ch = (y) * 0.5f;
        GameObject _chx = UnityHelper.FindContain(bundleObject.transform.parent.gameObject, "Htop", false);
        if (_chx != null)
        {
            ch = (_chx.transform.position.y - go.transform.position.y) * 0.5f;
        }
        pCam.transform.localPosition = new Vector3(0, ch, (y) * 2);
        pCam.transform.forward = new Vector3(0, (y) * 0.5f, 0) - pCam.transform.localPosition;

        // 选择职业那边的特殊设置
        if (m_CameraIndex != -1)
        {
            pCam.GetComponent<Camera>().fieldOfView = cameraPos[m_CameraIndex, 0];
            pCam.transform.localPosition = new Vector3(cameraPos[m_CameraIndex, 1], cameraPos[m_CameraIndex, 2], cameraPos[m_CameraIndex, 3]);
            Vector3 vec = new Vector3(cameraPos[m_CameraIndex, 4], cameraPos[m_CameraIndex, 5], cameraPos[m_CameraIndex, 6]);
            pCam.transform.localRotation = Quaternion.Euler(vec);
        }
    }

    /// <summary>
    /// The prefab must be loaded before the camera can be placed. A null prefab is ignored here,
    /// as in the other processors.
    /// </summary>
    public override void OnLoadAssetFinished(UnityEngine.Object prefabObject)
    {
        if (parentGameObject == null || prefabObject == null)
        {
            return;
        }

        // The model is placed at the holder's origin, then the texture is shown, the camera is
        // set, and the callback receives the model.
        GameObject o = null;
        if (isCache)
        {
            o = ObjectPool.Instance.CreateObject(prefabObject as GameObject, Vector3.zero, Quaternion.identity);
        }
        else
        {
            o = UnityEngine.Object.Instantiate(prefabObject, Vector3.zero, Quaternion.identity) as GameObject;
        }

        o.transform.parent = parentGameObject.transform;
        o.transform.localPosition = Vector3.zero;
        o.transform.localRotation = Quaternion.identity;

        NGUITools.SetActive(targetTexture.gameObject, true);
        SetCamarea(o);
        base.OnLoadAssetFinished(o);
    }
}

public class LoadFinishedUITexture : LoadFinishedProcessor
{
    public UnityEngine.GameObject _holder;
    public UITexture _uiTexture;

    public LoadFinishedUITexture()
    {
        // Marks this processor's asset as a common asset.
        isCommonAsset = true;
    }

    public override void OnLoadAssetFinished(UnityEngine.Object obj)
    {
        // Nothing happens once the holder is destroyed. Otherwise a result that is not a Texture
        // leaves mainTexture null through the as cast, and the callback still runs.
        if (_holder == null)
        {
            return;
        }
        if (_uiTexture != null)
        {
            _uiTexture.mainTexture = obj as UnityEngine.Texture;
        }

        base.OnLoadAssetFinished(obj);
    }
}
