/*
 * Shows the local hero's model in a UI texture and keeps its body, hair, weapon, weapon effect and
 * wings in step with the hero's attributes. DrawPlayerModel builds the model once and then asks
 * FashionComponet to load each part. The body callback reveals the texture and marks loading
 * finished, while the hair and weapon callbacks only set the layer and idle animations. Open
 * subscribes to the hero's attribute changes, and Close removes that subscription and destroys the
 * model. DrawPlayerModel must therefore run before any attribute event reaches myOnAtrDataChanged.
 */
using UnityEngine;
using ZalleVik;

public class CharacterChangeWeaponModel : MonoBehaviour
{
    public UITexture m_tex_model;
    public GameObject modelEffect;
    [HideInInspector]
    public Form baseForm;

    private GameObject go;
    public GameObject GameObj { get { return go; } }

    public FashionComponet m_FashionComponet;

    public static CharacterChangeWeaponModel minstance;

    public bool IsLoadingFinshed { get; set; }
    private bool m_isShowModel = true;
    /// <summary>
    /// Before the body has loaded, only the flag is stored and LoadFinishedBody applies it later,
    /// so setting false during loading keeps the texture hidden.
    /// </summary>
    public bool IsShowModel
    {
        get { return m_isShowModel; }
        set
        {
            if (IsLoadingFinshed)
            {
                NGUITools.SetActive(m_tex_model.gameObject, value);
            }
            m_isShowModel = value;
        }
    }

    void Awake()
    {
        minstance = this;
        IsShowModel = true;
    }

    public void Open()
    {
        // Each call adds another subscription, so each Open needs exactly one matching Close.
        Hero.MyHero.onAttrDataChanged += myOnAtrDataChanged;
    }

    public void Close()
    {
        Hero.MyHero.onAttrDataChanged -= myOnAtrDataChanged;
        NGUITools.SetActive(m_tex_model.gameObject, false);
        if (go != null)
        {
            DestroyImmediate(go);
            go = null;
        }
    }

    public void PlayUpLevelEffect()
    {
        EffectManager.Instance.PlayEffectForUI(this, "sfx_58098_belive", m_tex_model.gameObject, true, false);
    }

    /// <summary>
    /// weaponId and weaponEffectId go straight to FashionComponet instead of the hero's own weapon
    /// field, so the shown weapon can differ from the equipped one until an INT_WEAPON_ID change
    /// replaces it.
    /// </summary>
    public void DrawPlayerModel(uint weaponId =0,uint weaponEffectId = 0)
    {
        if (go == null)
        {
            // The hero's class picks both the avatar prefab path and the camera index used to draw
            // it.
            int nClass = Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_CLASS);
            string path = DataManager.GetPlayerAvatarPath((PlayerClass)nClass);
            int index = DataManager.GetPlayerCameraIndex((PlayerClass)nClass);
            go = FormManager.DrawModel(this, m_tex_model, path, null, index);
            GameObject obj = go.transform.GetChild(0).gameObject;
            m_FashionComponet = obj.AddComponent<FashionComponet>();
            PanelWithMouse pewterCup = m_tex_model.gameObject.GetComponent<PanelWithMouse>();
            if (pewterCup == null)
            {
                pewterCup = m_tex_model.gameObject.AddComponent<PanelWithMouse>();
            }
            m_tex_model.gameObject.GetComponent<PanelWithMouse>().target = go.gameObject.transform.GetChild(0);

            if (modelEffect != null)
            {
                GameObject effectObject = GameObject.Instantiate(modelEffect) as GameObject;
                effectObject.transform.parent = go.transform;
                effectObject.transform.localPosition = new Vector3(0, -0.1f, -0.25f);
            }
        }
        // The texture is hidden and the flag cleared before any part loads, so the model appears
        // only once LoadFinishedBody reports a loaded body.
        m_tex_model.gameObject.SetActive(false);
        IsLoadingFinshed = false;

        m_FashionComponet.SetBody((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_BODY_ID), LoadFinishedBody);
        m_FashionComponet.SetHair((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_HAIR_ID), LoadFinished);
        //武器
        m_FashionComponet.SetWeapon(weaponId, FashionComponet.weaponpoint, LoadFinished);
        m_FashionComponet.SetWeaponEffect(weaponEffectId);
        //翅膀
        m_FashionComponet.SetWing((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_WING_ID), (uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_WING_ID_1));
    }

    private void LoadFinishedBody(GameObject obj)
    {
        // When the body comes back null, the texture stays hidden and IsLoadingFinshed stays
        // false, so later IsShowModel changes only store their value.
        if (obj != null)
        {
            NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));
            Animation animation = obj.gameObject.GetComponentInChildren<Animation>();
            // ui_idle is preferred and idle is the fallback; with neither clip the animation is
            // left as it is. Only the first Animation under the loaded body is used.
            if (animation != null && animation.GetClip("ui_idle") != null)
            {
                animation.Play("ui_idle", PlayMode.StopAll);
            }
            else if (animation != null && animation.GetClip("idle") != null)
            {
                animation.Play("idle", PlayMode.StopAll);
            }
            m_tex_model.gameObject.SetActive(IsShowModel);
            IsLoadingFinshed = true;
        }
    }

    /// <summary>
    /// obj is not read: every Animation under the whole model gets the idle clip, not just the part
    /// that has just loaded.
    /// </summary>
    private void LoadFinished(GameObject obj)
    {
        if (go != null)
        {
            NGUITools.SetLayer(go, LayerMask.NameToLayer("EffectLayer"));
            Animation[] animation = go.GetComponentsInChildren<Animation>();

            for (int i = 0; i < animation.Length; i++)
            {
                if (animation[i].GetClip("ui_idle") != null)
                {
                    animation[i].Play("ui_idle", PlayMode.StopAll);
                }
                else if (animation[i].GetClip("idle") != null)
                {
                    animation[i].Play("idle", PlayMode.StopAll);
                }

            }
        }
    }

    void myOnAtrDataChanged(uint attrId)
    {
        // Each branch reads the new value back from the hero, because the event carries only the
        // field id.
        if (attrId == (uint)UNIT_FIELDS.INT_WEAPON_ID)
        {
            m_FashionComponet.SetWeapon((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_WEAPON_ID), FashionComponet.weaponpoint, LoadFinished);
        }
        else if (attrId == (uint)UNIT_FIELDS.INT_HAIR_ID)
        {
            m_FashionComponet.SetHair((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_HAIR_ID), LoadFinished);
        }
        else if (attrId == (uint)UNIT_FIELDS.INT_BODY_ID)
        {
            m_FashionComponet.SetBody((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_BODY_ID), LoadFinishedBody);
            // 身体换了，武器，发型的位置都需要重设
            m_FashionComponet.SetHair((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_HAIR_ID), LoadFinished);
            m_FashionComponet.SetWeapon((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_WEAPON_ID), FashionComponet.weaponpoint, LoadFinished);
            m_tex_model.gameObject.GetComponent<PanelWithMouse>().target = go.gameObject.transform.GetChild(0);
        }
        else if (attrId == (uint)UNIT_FIELDS.INT_WING_ID || attrId == (uint)UNIT_FIELDS.INT_WING_ID_1)
        {
            // Either wing field triggers a reload with both current wing values.
            m_FashionComponet.SetWing((uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_WING_ID), (uint)Hero.MyHero.GetI32Value((int)UNIT_FIELDS.INT_WING_ID_1));
        }
    }
}
