/*
 * Plays, tracks, pools and removes visual effects by numeric id, and drives two camera-shake
 * animations every frame. A PlayEffect call can refuse other players' effects when that setting is
 * off. Otherwise it takes the next id and calls PlayEffectFromAssert, which gets a proxy from the
 * per-name pool or makes a new one, places or parents it, and registers it in m_Effects under that
 * id. It then either starts an asset load or plays the proxy at once. EffectProxy.Play schedules
 * StopPlayer, which calls RemoveEffect, and RemoveEffect returns loaded proxies to m_sfxCache for
 * reuse. The setters act only on ids still in m_Effects and return false otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;



/// <summary>
/// Holds a game object, a time and a position-change flag, all set together by the constructor.
/// </summary>
public class SpellObjTime
{
	public GameObject	_go;
	public float		_time;
    public bool         _bChangePos = false;
    public SpellObjTime(GameObject go, float time, bool bChangePos=false)
	{
        _go = go;
        _time = time;
        _bChangePos = bChangePos;
	}
}



public class EffectManager : MonoBehaviour
{

    private EffectManager()
    {
        m_curSfxId = 0;
        m_Effects.Clear();
    }

    /// <summary>
    /// Next id to hand out. PlayEffect returns its current value and then increments it, so ids
    /// start at 0 and grow by one for each accepted call.
    /// </summary>
    private long m_curSfxId;

    /// <summary>
    /// Set in Awake, so it is null until the component has woken; the last EffectManager to wake
    /// becomes the instance.
    /// </summary>
    public static EffectManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Awake()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Screen shake runs before fight shake, so when both are active in one frame, the fight
    /// shake's SetCameraOffset call is the one that stands.
    /// </summary>
    public void Update()
    {
        UpdateShakeScreenSfx();
        UpdateShakeFightScreenSfx();
    }

    // 根据特效名获取特效物体，如果特效播放完自动销毁，返回为NULL
    public Transform GetEffectTransform(long id)
    {
        if (m_Effects.ContainsKey(id))
			return m_Effects[id].gameObject.transform;
    	
        return null;
    }

    public bool HasEffect(long id)
    {
        return m_Effects.ContainsKey(id);
    }

    public EffectProxy GetEffectProxy(long id)
    {
        if(!HasEffect(id))
        {
            return null;
        }
        return m_Effects[id];
    }

    // 设置特效位置
    public bool SetPosition(long id, Vector3 position)
    {
        if (m_Effects.ContainsKey(id))
        {
            m_Effects[id].gameObject.transform.position = position;
            return true;
        }

        return false;
    }

    // 设置特效层级
    public bool SetLayer(long id, int layer)
    {
        // Only this setter also checks that the proxy's game object still exists; the layer change
        // goes through NGUITools.SetLayer.
        if (m_Effects.ContainsKey(id) && m_Effects[id].gameObject != null)
        {
            NGUITools.SetLayer(m_Effects[id].gameObject, layer);
            return true;
        }
        
        return false;
    }

    // 设置特效朝向
    public bool SetRotation(long id, Quaternion q)
    {
        if (m_Effects.ContainsKey(id))
        {
            m_Effects[id].gameObject.transform.rotation = q;
            return true;
        }
        return false;

    }

    //设置特效播放速度
    public bool SetPlaySpeed(long id, float playSpeed)
    {
        if (m_Effects.ContainsKey(id))
        {
            // Only stores the speed. EffectProxy.Play reads it when it restarts particles and
            // animations, so the change takes effect on the next Play, and CreateEffectProxy
            // resets it to 1 when a proxy is reused.
            m_Effects[id].playSpeed = playSpeed;
            return true;
        }
        return false;
    }
    //设置特效大小
    public bool SetlocalScale( long id, Vector3 scale)
    {
        if (m_Effects.ContainsKey(id))
        {
            m_Effects[id].gameObject.transform.localScale = scale;
            return true;
        }
        return false;
    }
    // 移除某个特效
    public void RemoveEffect(long id)
    {
        EffectProxy effect=null;
        if(null != m_Effects)
        {
            if(m_Effects.TryGetValue(id,out effect))
            {
                // Only proxies whose asset has loaded go back to the pool; any others are just
                // dropped from the map and their game object is left as it is.
                if (effect.IsHasLoadEffect)
                {
                    FreeEffectProxy(effect);
                }
                m_Effects.Remove(id);
            }
        }
    }

    // 析构
    public void DeInit()
    {
        // 清空特效
        List<EffectProxy> effectList = new List<EffectProxy>();

        // Proxies are copied out and the map is cleared before anything is destroyed. Destroying a
        // proxy runs its OnDestroy, which calls RemoveEffect; with the map already empty, that
        // call finds nothing, so the map is never edited while it is being iterated.
        foreach (KeyValuePair<long, EffectProxy> skillSfx in m_Effects)
        {
            if (skillSfx.Value != null)
            {
                effectList.Add(skillSfx.Value);
            }
        }

        m_Effects.Clear();

        for (int i = 0; i < effectList.Count; ++i)
        {
            effectList[i].IsHasLoadEffect = false;
            DestroyImmediate(effectList[i].gameObject);
        }

        // Pooled proxies are not in m_Effects, so they are destroyed separately here; their
        // OnDestroy calls to RemoveEffect find no entry.
        foreach (var list in m_sfxCache)
        {
            for (int i = 0; i < list.Value.Count; ++i)
            {
                DestroyImmediate(list.Value[i].gameObject);
            }
        }
        m_sfxCache.Clear();
    }

    /// <summary>
    /// For a non-following effect, snapshots the target's current position and rotation. For a
    /// following one it passes zero and identity, which go unused because the proxy is parented and
    /// reset to local zero. Scale is always 1.
    /// </summary>
    public long PlayEffect(MonoBehaviour holder, string effectName, GameObject target, bool follow, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null)
    {
        //判断是否是hero以外的玩家，是的话，看是否开启其他玩家特效设置，不开启的话，不播放该特效。
        if (!GameSetting.Instance.m_showOtherPlayerEffect)
        {
            PlayerController otherPlayerController = holder as PlayerController;
            if (otherPlayerController != null && otherPlayerController != Hero.MyHero.Controller)
            {
                // -1 means refused: no id is taken and nothing is registered.
                return -1;
            }

            // A creature with a nonzero m_createrGuid is looked up in AppGame; if that creator is
            // a player other than the hero, the effect is refused. A guid of 0, or a creator that
            // is not found, lets it through.
            CreatureController otherCreatureController = holder as CreatureController;
            if (otherCreatureController != null && otherCreatureController._locatable.m_createrGuid != 0)
            {
                LocatableController creater = AppGame.Instance.GetGameObject(otherCreatureController._locatable.m_createrGuid);
                if (creater != null)
                {
                    PlayerController createPlayer = creater as PlayerController;
                    if (createPlayer != null && createPlayer != Hero.MyHero.Controller)
                    {
                        return -1;
                    }
                }
            }

            // Same creator rule, applied to ethereal holders.
            EtherealController otherEtherealController = holder as EtherealController;
            if (otherEtherealController != null && otherEtherealController._locatable.m_createrGuid != 0)
            {
                LocatableController creater = AppGame.Instance.GetGameObject(otherEtherealController._locatable.m_createrGuid);
                if (creater != null)
                {
                    PlayerController createPlayer = creater as PlayerController;
                    if (createPlayer != null && createPlayer != Hero.MyHero.Controller)
                    {
                        return -1;
                    }
                }
            }
        }

        Vector3 pos = Vector3.zero;
        Quaternion q = Quaternion.identity;
        if (!follow)
        {
            pos = target.transform.position;
            q = target.transform.rotation;
        }
        return PlayEffect(holder, effectName, target, follow, pos, q, new Vector3(1, 1, 1), isFlush, loadFinishedCallback);
    }
    /// <summary>
    /// Holds the id from the latest PlayEffect2 call, including -1 when the main PlayEffect refuses
    /// it; an early return in PlayEffect2 leaves the old value in place.
    /// </summary>
    private long sfx2_id = 0;
    /// <summary>
    /// Same filtering and placement as PlayEffect above; the only difference is that the result is
    /// also kept in sfx2_id.
    /// </summary>
    public long PlayEffect2(MonoBehaviour holder, string effectName, GameObject target, bool follow, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null)
    {
        //判断是否是hero以外的玩家，是的话，看是否开启其他玩家特效设置，不开启的话，不播放该特效。
        if (!GameSetting.Instance.m_showOtherPlayerEffect)
        {
            PlayerController otherPlayerController = holder as PlayerController;
            if (otherPlayerController != null && otherPlayerController != Hero.MyHero.Controller)
            {
                return -1;
            }

            CreatureController otherCreatureController = holder as CreatureController;
            if (otherCreatureController != null && otherCreatureController._locatable.m_createrGuid != 0)
            {
                LocatableController creater = AppGame.Instance.GetGameObject(otherCreatureController._locatable.m_createrGuid);
                if (creater != null)
                {
                    PlayerController createPlayer = creater as PlayerController;
                    if (createPlayer != null && createPlayer != Hero.MyHero.Controller)
                    {
                        return -1;
                    }
                }
            }

            EtherealController otherEtherealController = holder as EtherealController;
            if (otherEtherealController != null && otherEtherealController._locatable.m_createrGuid != 0)
            {
                LocatableController creater = AppGame.Instance.GetGameObject(otherEtherealController._locatable.m_createrGuid);
                if (creater != null)
                {
                    PlayerController createPlayer = creater as PlayerController;
                    if (createPlayer != null && createPlayer != Hero.MyHero.Controller)
                    {
                        return -1;
                    }
                }
            }
        }

        Vector3 pos = Vector3.zero;
        Quaternion q = Quaternion.identity;
        if (!follow)
        {
            pos = target.transform.position;
            q = target.transform.rotation;
        }
        sfx2_id = PlayEffect(holder, effectName, target, follow, pos, q, new Vector3(1, 1, 1), isFlush,
            loadFinishedCallback);
        return sfx2_id;
    }

    /// <summary>
    /// Skips the wrappers' other-player filters and passes isUI, which makes PlayEffectFromAssert
    /// ignore the CanPlayerEffect limits. The main PlayEffect still refuses a holder that is
    /// another player when the setting is off.
    /// </summary>
    public long PlayEffectForUI(MonoBehaviour holder, string effectName, GameObject target, bool follow, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null)
    {
        Vector3 pos = Vector3.zero;
        Quaternion q = Quaternion.identity;
        if (!follow)
        {
            pos = target.transform.position;
            q = target.transform.rotation;
        }
        return PlayEffect(holder, effectName, target, follow, pos, q, new Vector3(1, 1, 1), isFlush, loadFinishedCallback, isUI: true);
    }
    /// <summary>
    /// Takes position, rotation and scale directly. Of the filters it applies only the other-player
    /// check, so creature or ethereal holders that call here directly are not checked against their
    /// creator.
    /// </summary>
    public long PlayEffect(MonoBehaviour holder, string effectName, GameObject target, bool follow, Vector3 targetPos, Quaternion targetRot, Vector3 targetScale, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null, bool isUI = false, float SFXscale = 1f)
    {
        //判断是否是hero以外的玩家，是的话，看是否开启其他玩家特效设置，不开启的话，不播放该特效。
        if (!GameSetting.Instance.m_showOtherPlayerEffect)
        {
            PlayerController otherPlayerController = holder as PlayerController;
            if (otherPlayerController != null && otherPlayerController != Hero.MyHero.Controller)
            {
                return -1;
            }
        }

        // The id is used up even when PlayEffectFromAssert declines to create a proxy, so a
        // returned id may never appear in m_Effects; HasEffect tells the two cases apart.
        PlayEffectFromAssert(holder, effectName, target, follow, targetPos, targetRot, targetScale, m_curSfxId, isFlush, loadFinishedCallback,isUI,SFXscale);
        m_curSfxId++;

        // The counter is passed before the increment, so the value returned matches the proxy's
        // sfxId and its map key. Example: counter 7 means the effect is registered as 7, the
        // counter becomes 8, and 7 is returned.
        return m_curSfxId - 1;
    }
    
    /// <summary>
    /// Throttles effects on stationary targets. Following effects and null targets always pass, and
    /// inactive targets never do. The hero itself, or anything within 6 units of the hero, passes;
    /// farther targets pass only while at most 30 effects are live. Example: a target 7 units away
    /// (square 49, not under 36) is refused when m_Effects holds 31 entries.
    /// </summary>
    private bool CanPlayerEffect(string effectName, GameObject target, bool follow, long sfxId)
    {
        if (target == null || follow == true)
        {
            return true;
        }
        if (target.activeSelf == false)
        {
            return false;
        }
        // With no hero controller there is no distance to measure, so the effect is allowed.
        if (Hero.MyHero.Controller == null || Hero.MyHero.Controller.gameObject == target)
        {
            return true;
        }
        // Compared as a squared distance against 6*6, which avoids a square root.
        float disSquare = (target.transform.position - Hero.MyHero.Controller.transform.position).sqrMagnitude;
        if (disSquare < 6 * 6)
        {
            return true;
        }
        if (m_Effects.Count > 30)
        {
            return false;
        }
        return true;
    }

    private  void PlayEffectFromAssert(MonoBehaviour holder, string effectName, GameObject target, bool follow, Vector3 targetPos, Quaternion targetRot, Vector3 targetScale, long sfxId, bool isFlush = false, LoadFinishedProcessor.LoadFinishedCallback loadFinishedCallback = null, bool isUI = false, float SFXscale = 1f)
    {
        // isFlush or isUI bypasses the throttle.
        if (!isFlush && !CanPlayerEffect(effectName, target, follow, sfxId) && !isUI)
        { 
            return;
        }
        // CanPlayerEffect lets null targets pass, so a following effect with nothing to parent to
        // is stopped here instead.
        if (follow == true && target == null)
        {
            return;
        }
        bool isHeroPlayer = false;
        // Marks effects played on the hero's own object; the flag is stored on the proxy as
        // IsHeroPlayer.
        if (Hero.MyHero != null && Hero.MyHero.Controller != null && target == Hero.MyHero.Controller.gameObject)
        {
            isHeroPlayer = true;
        }

        EffectProxy effectProxy = CreateEffectProxy(effectName);
        effectProxy.follow = follow;

        if (follow)
        {
            // Following effects are parented to the target and reset to its origin and
            // orientation, so they move with it; targetPos and targetRot are ignored in this case.
            effectProxy.transform.parent = (target.transform);
            effectProxy.transform.localPosition = Vector3.zero;
            effectProxy.transform.localRotation = Quaternion.identity;
            effectProxy.transform.localScale = targetScale;
        }
        else
        {
            effectProxy.transform.position = targetPos;
            effectProxy.transform.rotation = targetRot;
            effectProxy.transform.localScale = targetScale;
        }
        effectProxy.sfxId = sfxId;
        effectProxy.IsHeroPlayer = isHeroPlayer;
        // Keyed by m_curSfxId, which still equals sfxId because the caller increments it only
        // after this method returns. Dictionary.Add throws if the key is already present.
        m_Effects.Add(m_curSfxId, effectProxy);

        // Pooled proxies come back inactive from FreeEffectProxy, so they are switched on before
        // reuse.
        effectProxy.gameObject.SetActive(true);
        // A new proxy has no content yet, so its asset is loaded asynchronously through
        // ResourceManager, with the id, UI flag, scale and callback carried on the processor. A
        // pooled proxy keeps its flag and content, so it plays at once.
        if (!effectProxy.IsHasLoadEffect)
        {
            // The path is SFXDir plus CryptHelper.UserMd5 of the effect name; the file-name part
            // without extension is passed as the asset name.
            string path = ResourcePath.SFXDir + CryptHelper.UserMd5(effectName);
            LoadEffectFinishedProcessor loadFinishedProcessor = new LoadEffectFinishedProcessor();
            loadFinishedProcessor._callBack = loadFinishedCallback;
            loadFinishedProcessor.isUIEffect = isUI;
            loadFinishedProcessor.sfxId = sfxId;
            loadFinishedProcessor.sfxScale = SFXscale;
            ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.LoadAsset(path, Path.GetFileNameWithoutExtension(path), loadFinishedProcessor));
        }
        else
        {
            effectProxy.Play();
        }
    }



    /// <summary>
    /// Replaces any fight shake in progress; later Update calls animate it only if the passed value
    /// has bOpened set.
    /// </summary>
    public void OpenSfxShakeFightScreen(SShakeFightScreen Prarm)
    {
        m_ShakeFightScreen = Prarm;
    }

    /// <summary>
    /// Replaces any screen shake in progress; later Update calls animate it only if the passed
    /// value has bOpened set.
    /// </summary>
    public void OpenSfxShakeScreen(SShakeScreen Prarm)
    {
        m_ShakeScreen = Prarm;
    }

    /// <summary>
    /// Runs count back-and-forth cycles as count*2 half-swings. On an even curIndex, curTime climbs
    /// to time; on an odd one it falls back to 0, and reaching either end advances curIndex. The
    /// amplitude is swing scaled by curTime/time. Example: starting from curTime 0 and curIndex 0,
    /// count 2 gives four half-swings, so with time 0.1 s the shake lasts about 0.4 s.
    /// </summary>
    public void UpdateShakeScreenSfx()
    {
        if (m_ShakeScreen.bOpened == true)
        {
            if (m_ShakeScreen.curIndex < m_ShakeScreen.count*2)
            {
                // Computed from curTime before this frame's step, so the applied amplitude lags
                // the timer by one frame.
                float swingCur = m_ShakeScreen.swing * m_ShakeScreen.curTime / m_ShakeScreen.time;
                if (m_ShakeScreen.curIndex % 2 == 0)
                {
                    m_ShakeScreen.curTime += Time.deltaTime;
                    if (m_ShakeScreen.curTime > m_ShakeScreen.time)
                    {
                        m_ShakeScreen.curTime = m_ShakeScreen.time;
                        m_ShakeScreen.curIndex++;
                    }
                }
                else if (m_ShakeScreen.curIndex % 2 == 1)
                {
                    m_ShakeScreen.curTime -= Time.deltaTime;
                    if (m_ShakeScreen.curTime < 0)
                    {
                        m_ShakeScreen.curTime = 0;
                        m_ShakeScreen.curIndex++;
                    }
                    
                }
                // Type 0 moves the camera along vecDirection; type 1 ignores the offset and
                // changes m_CameraScaleShake instead.
                Vector3 cameraOffset = swingCur * m_ShakeScreen.vecDirection;
                CameraController cameraController = Camera.main.GetComponent<CameraController>();
                if (cameraController != null)
                {
                    if (m_ShakeScreen.shaketype == 0)
                    {
                        cameraController.SetCameraOffset(cameraOffset);
                    }
                    else if (m_ShakeScreen.shaketype == 1)
                    {
                        // The amplitude is capped at 5, which keeps the scale between 1.0 and 0.5;
                        // for example, swingCur 3 gives 0.7.
                        if (swingCur > 5)
                        {
                            swingCur = 5;
                        }
                        cameraController.m_CameraScaleShake = 1.0f -(swingCur / 10);
                    }
                }
            }
            else
            {
                // On finish, both the offset and the scale are reset, whichever type ran.
                m_ShakeScreen.bOpened = false;

                CameraController cameraController = Camera.main.GetComponent<CameraController>();
                if (cameraController != null)
                {
                    cameraController.SetCameraOffset(Vector3.zero);
                    cameraController.m_CameraScaleShake = 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// A three-stage state machine in nShakeState. Stage 0 pulls the camera back against
    /// vecDirection during a pre-phase, stage 1 snaps it forward by nShakeSwing, and stage 2 eases
    /// it back to rest over nPostTime milliseconds. Every offset is divided by 100 before it
    /// reaches the camera.
    /// </summary>
    private void UpdateShakeFightScreenSfx()
    {
        if (m_ShakeFightScreen.bOpened == true)
        {
            switch (m_ShakeFightScreen.nShakeState)
            {
                case 0:
                    {
                        if (m_ShakeFightScreen.nPreFrame > 0)
                        {
                            // nPreCurFrame accumulates milliseconds and is compared with nPreFrame
                            // times 30, so each pre-frame counts as 30 ms. Example: nPreFrame 2
                            // gives a 60 ms pre-phase, and at 30 ms the offset is -0.5 * nPreSwing
                            // / 100 along vecDirection.
                            m_ShakeFightScreen.nPreCurFrame += Time.deltaTime * 1000;

                            if ((float)m_ShakeFightScreen.nPreCurFrame > (float)m_ShakeFightScreen.nPreFrame * 30.0f)
                            {
                                // The frame that crosses the threshold sets no offset; state 1
                                // applies the peak on the next Update.
                                m_ShakeFightScreen.nShakeState = 1;
                            }
                            else
                            {
                                float afScale = -1.0f * ((float)m_ShakeFightScreen.nPreCurFrame / ((float)m_ShakeFightScreen.nPreFrame * 30.0f)) * (float)m_ShakeFightScreen.nPreSwing;
                                Vector3 cameraOffset = m_ShakeFightScreen.vecDirection * afScale;
                                CameraController cameraController = Camera.main.GetComponent<CameraController>();


                                cameraOffset /= 100.0f;

                                if (cameraController != null)
                                {
                                    cameraController.SetCameraOffset(cameraOffset);
                                }


                            }
                        }
                        else
                        {
                            // With no pre-phase, the snap happens on the next Update.
                            m_ShakeFightScreen.nShakeState = 1;
                        }

                    }
                    break;
                case 1:
                    {
                        Vector3 cameraOffset = m_ShakeFightScreen.vecDirection * (float)m_ShakeFightScreen.nShakeSwing;
                        CameraController cameraController = Camera.main.GetComponent<CameraController>();

                        cameraOffset /= 100.0f;

                        if (cameraController != null)
                        {
                            cameraController.SetCameraOffset(cameraOffset);
                        }

                        // Resets the post timer so the ease-out starts from the full swing.
                        m_ShakeFightScreen.nPostCurTime = 0;
                        m_ShakeFightScreen.nShakeState = 2;
                    }
                    break;
                case 2:
                    {
                        // Truncated to whole milliseconds each frame, so a 16.7 ms frame adds 16.
                        m_ShakeFightScreen.nPostCurTime += (int)(Time.deltaTime * 1000);

                        if (m_ShakeFightScreen.nPostCurTime > m_ShakeFightScreen.nPostTime)
                        {
                            // Clamping makes afScale exactly 0 on the last frame, which leaves the
                            // camera at zero offset as the shake closes.
                            m_ShakeFightScreen.nPostCurTime = m_ShakeFightScreen.nPostTime;
                            m_ShakeFightScreen.bOpened = false;
                        }

                        float afScale = 1.0f - ((float)m_ShakeFightScreen.nPostCurTime / (float)m_ShakeFightScreen.nPostTime);

                        Vector3 cameraOffset = m_ShakeFightScreen.vecDirection * (float)m_ShakeFightScreen.nShakeSwing * afScale;
                        CameraController cameraController = Camera.main.GetComponent<CameraController>();

                        cameraOffset /= 100.0f;
                        if (cameraController != null)
                        {
                            cameraController.SetCameraOffset(cameraOffset);
                        }

                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Pool of inactive, loaded proxies keyed by effect name; CreateEffectProxy takes from the end
    /// of each list and FreeEffectProxy appends to it.
    /// </summary>
    private Dictionary<string, List<EffectProxy>> m_sfxCache = new Dictionary<string, List<EffectProxy>>();

    /// <summary>
    /// Live effects by id; entries leave only through RemoveEffect or DeInit.
    /// </summary>
    private Dictionary<long, EffectProxy> m_Effects = new Dictionary<long, EffectProxy>();
    private List<long> m_TmpKeys = new List<long>();
    private static EffectManager m_Instance = null;

    // ***********特效震动屏幕
    private SShakeFightScreen m_ShakeFightScreen;
    private SShakeScreen m_ShakeScreen;
    // *************





    public EffectProxy CreateEffectProxy(string effectName)
    {
        EffectProxy effectProxy = null ;

        List<EffectProxy> effectList = null;
        // Reuses the most recently pooled proxy for this name and resets its speed to 1; follow,
        // placement and id are set again by PlayEffectFromAssert.
        if (m_sfxCache.TryGetValue(effectName, out effectList)
            && effectList != null
            && effectList.Count > 0)
        {
            effectProxy = effectList[effectList.Count - 1];
            effectList.RemoveAt(effectList.Count - 1);
            effectProxy.playSpeed = 1;
        }

        if (effectProxy == null)
        {
            // A fresh proxy is an empty game object under _SfxRoot, named after the effect, with
            // no loaded content yet.
            GameObject go = new GameObject(effectName);
            go.transform.parent = (AppGame.Instance._SfxRoot.transform);

            effectProxy = go.AddComponent<EffectProxy>();
        }
        effectProxy.effectName = effectName;

        return effectProxy;
    }

    /// <summary>
    /// Moves the proxy back under _SfxRoot, which detaches it from any followed target, so the
    /// pooled object no longer moves or is destroyed along with that target.
    /// </summary>
    public void FreeEffectProxy(EffectProxy effectProxy)
    {
        //移动减缓性卡顿的处理
        effectProxy.gameObject.transform.parent = AppGame.Instance._SfxRoot.transform;

        List<EffectProxy> effectList = null;
        if (!m_sfxCache.TryGetValue(effectProxy.effectName, out effectList))
        {
            effectList = new List<EffectProxy>();
            m_sfxCache.Add(effectProxy.effectName, effectList);
        }

        effectList.Add(effectProxy);

        // Deactivated rather than destroyed. IsHasLoadEffect stays set, so the next
        // CreateEffectProxy for this name skips the asset load.
        effectProxy.gameObject.SetActive(false);
    }
}

/// <summary>
/// SFX proxy. 特效组件，要求播放前特效中含有EffectInstance脚本用于获取特效时长.
/// </summary>
public class EffectProxy : MonoBehaviour
{
    /// <summary>
    /// 特效ID，用于通知删除等操作.
    /// </summary>
    [HideInInspector]
    public long sfxId;

    /// <summary>
    /// 特效名.
    /// </summary>
    [HideInInspector]
    public string effectName;

    /// <summary>
    /// 特效是否依附于特效播放目标.
    /// </summary>
    [HideInInspector]
    public bool follow;

    /// <summary>
    /// 是否已经加载了特效.
    /// </summary>
    protected bool m_isLoadEffect;

    /// <summary>
    /// 播放速度.
    /// </summary>
    [HideInInspector]
    public float playSpeed = 1;


    /// <summary>
    /// Setting true runs the shader swap on the loaded content, while setting false only clears the
    /// flag. RemoveEffect pools a proxy only while this is true.
    /// </summary>
    public bool IsHasLoadEffect 
    {
        get { return m_isLoadEffect; }
        set
        {
            if (value)
            {
                DealSfxconsort();
            }
            m_isLoadEffect = value;
        }
    }

    void OnDestroy()
    {
        // Clears the flag so that the StopPlayer → RemoveEffect call made during destruction drops
        // the entry from m_Effects without pooling an object that is being destroyed.
        IsHasLoadEffect = false;
        StopPlayer();
    }

    /// <summary>
    /// Set by PlayEffectFromAssert when the target is the hero's own object.
    /// </summary>
    public bool IsHeroPlayer
    {
        get;
        set;
    }

    void Start()
    {
    }

    /// <summary>
    /// 播放特效.
    /// </summary>
    public void Play()
    {
        // Only logs; playback goes ahead anyway.
        if (!IsHasLoadEffect)
        {
            Debuger.LogError("Not Find EffectInstance");
        }
        // Cancels a pending stop from an earlier play, so a replayed or reused proxy is not cut
        // short by the old timer.
        CancelInvoke("StopPlayer");

        // Expects the loaded effect as the first child; GetChild(0) throws if the proxy has no
        // children.
        EffectInstance effectInstance = transform.GetChild(0).gameObject.GetComponent<EffectInstance>();
        //遍历粒子系统并播放
        ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particles.Length; ++i)
        {
            // Stop followed by Play restarts each system from its beginning; the speed comes from
            // playSpeed.
            particles[i].Stop();
            particles[i].Play();
            particles[i].enableEmission = true;
            particles[i].playbackSpeed = playSpeed;
        }
        //遍历动画并播放
        Animation[] animations = gameObject.GetComponentsInChildren<Animation>();
        for (int i = 0; i < animations.Length; ++i)
        {
            // Every animation state gets the speed before the animation restarts.
            foreach (AnimationState code in animations[i])
            {
                code.speed = playSpeed;
            }
            animations[i].Stop();
            animations[i].Play();
        }

        //根据是否可循环设置停止时间
        if (effectInstance != null)
        {
            // Non-looping effects stop after m_fDuration seconds (1.5 by default); looping ones
            // run until RemoveEffect is called for their id.
            if (!effectInstance.m_bLoop)
            {
                // StopPlayer is named by string here and in CancelInvoke above, so renaming the
                // method breaks both calls.
                Invoke("StopPlayer", effectInstance.m_fDuration);
            }
        }
        else
        {
            // 没有脚本，销毁
            StopPlayer();
			Debug.Log("no script in sfx! pls check!" + effectName);
        }
        // The swap runs again on every Play, not only when the load flag is set.
        DealSfxconsort();
    }

    /// <summary>
    /// Includes inactive children. For each renderer, the first shared material whose shader name
    /// contains AdditiveContort is switched to Particles/AdditiveContortOld, and the renderer's
    /// object moves to PostLayer. Shared materials are used by other renderers too, so the change
    /// reaches every renderer using that material. The new name still contains AdditiveContort, so
    /// repeat calls just reassign the same shader.
    /// </summary>
    private void DealSfxconsort()
    {
        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renders.Length; ++i)
        {
            Material[] materials = renders[i].sharedMaterials;
            for (int j = 0; j < materials.Length; ++j)
            {
                if (materials[j] != null && materials[j].shader.name.Contains("AdditiveContort"))
                {
                    materials[j].shader = Shader.Find("Particles/AdditiveContortOld");
                    renders[i].gameObject.layer = LayerMask.NameToLayer("PostLayer");
                    // Only one material per renderer is changed.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 停止播放.
    /// </summary>
    void StopPlayer()
    {
        // Reached through Invoke, directly from Play and from OnDestroy; the check covers the case
        // where no manager instance exists.
        if (EffectManager.Instance != null)
        {
            EffectManager.Instance.RemoveEffect(sfxId);
        }
    }
}
