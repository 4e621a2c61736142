/*
 * Manages pooled overhead icons keyed by unit guid, each parented to its own UIPanel so it can be
 * moved independently. AddUnitIcon reuses a bound entry or takes one from the free list, or clones
 * m_Template with a new panel, then binds it to the unit's transform; RemoveUnitIcon hides it and
 * returns it to the free list. Each Update projects every active icon's anchor through the game
 * camera into the UI camera's space and moves its panel there.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleVik;

public class UnitIcon2DManager : Form{
   
    /// <summary>
    /// Next icon id; incremented per newly created icon, so ids and panel depths run 0, 1, 2 in
    /// creation order.
    /// </summary>
    int localId = 0;
    /// <summary>
    /// Pool entry pairing a UnitIcon with the panel that positions it.
    /// </summary>
    public class UnitIcon2DInPanel
    {
        public int m_id = 0;
        public bool m_bInUse = false;
        public UIPanel	  		m_ParentPanel;
        public UnitIcon 		m_UnitIcon;
        public Transform        m_followGo;

        public void SetInUse(bool bInUse)
        {
            m_bInUse = bInUse;
        }

        public void SetItsActive(bool active)
        {
            if (m_UnitIcon.gameObject.activeSelf != active)
            {
                NGUITools.SetActive(m_UnitIcon.gameObject, active);
            }
        }
    }

    public GameObject m_Template;
    private static UnitIcon2DManager m_Instance;
    /// <summary>
    /// Bound icons by unit guid; freed icons wait in the list below, taken from the end.
    /// </summary>
    private Dictionary<ulong, UnitIcon2DInPanel> m_DicUnitIcons = new Dictionary<ulong, UnitIcon2DInPanel>();
    private List<UnitIcon2DInPanel> m_ListUnitIconsFree = new List<UnitIcon2DInPanel>();
    /// <summary>
    /// Panels by icon id; a recycled icon keeps its panel.
    /// </summary>
    private Dictionary<int, UIPanel> m_Panels = new Dictionary<int, UIPanel>();

    public int m_nHideIconAngle = 18;

    bool m_bShowUnitIcon = true;
    bool m_bForceShowUnitIcon = true;

    public static UnitIcon2DManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_UNIT_ICON_2D_VIEW;
    }

    protected override void Awake()
    {
        base.Awake();
        m_Instance = this;
        localId = 0;
    }

    public override bool ReOpen()
    {
        OnClose();
        OnOpen();
        Dirty(true);
        return true;
    }

    /// <summary>
    /// Destroys icon objects of both bound and pooled entries, then empties both collections.
    /// </summary>
    protected void OnDestroy()
    {
        foreach (UnitIcon2DInPanel icon in m_DicUnitIcons.Values)
        {
            if (icon.m_UnitIcon.gameObject != null)
            {
                DestroyImmediate(icon.m_UnitIcon.gameObject);
            }
        }

        foreach (UnitIcon2DInPanel icon in m_ListUnitIconsFree)
        {
            if (icon.m_UnitIcon.gameObject != null)
            {
                DestroyImmediate(icon.m_UnitIcon.gameObject);
            }
        }

        m_DicUnitIcons.Clear();
        m_ListUnitIconsFree.Clear();
    }

    /// <summary>
    /// Moves the form between the GUI layer and the inactive layer, where Update stops positioning
    /// icons, and shows or hides every bound icon to match.
    /// </summary>
    public override void ShowForm(bool isShow)
    {
        gameObject.layer = isShow ? FormManager.Instance.NameGuilLayerMask : FormManager.Instance.unActiveLayerMask;

        foreach (var data in m_DicUnitIcons)
        {
            data.Value.SetItsActive(isShow);
        }

        if (GetFormType()==FormType.FORM_TYPE_MAINVIEW)
        {
            if (Hero.MyHero.Controller != null && Hero.MyHero.Controller.m_TouchInput != null)
            {
                Hero.MyHero.Controller.m_TouchInput.ShowJoyStrick = isShow;
            }
        }
    }

    /// <summary>
    /// Returns the guid's bound icon if present; otherwise looks up the unit (the player's hero or
    /// a game object) and binds a pooled icon to it. Returns null, taking nothing from the pool,
    /// when no such unit exists.
    /// </summary>
    public UnitIcon2DInPanel AddUnitIcon(ulong guid)
    {
        UnitIcon2DInPanel icon = null;
        if (m_DicUnitIcons.TryGetValue(guid, out icon))
        {
            if (icon != null)
            {
                icon.SetInUse(true);
                return icon;
            }
            else
            {
                // Dropping a null entry lets Add below reuse the key without throwing.
                m_DicUnitIcons.Remove(guid);
            }
        }

        LocatableController locatable = null;
        if (Hero.MyHero.Guid == guid)
        {
            locatable = Hero.MyHero.Controller;
        }
        else
        {
            locatable = AppGame.Instance.GetGameObject(guid);
        }

        if (locatable == null)
        {
            return null;
        }

        icon = GetFreeUnitIcon();
        icon.SetInUse(true);
        icon.m_UnitIcon.TargetGuid = guid;
        icon.m_UnitIcon.ConfigUnitIcon();
        icon.m_followGo = locatable.gameObject.transform;

        m_DicUnitIcons.Add(guid, icon);

        return icon;
    }

    /// <summary>
    /// Unknown guids are ignored; a removed icon is detached from its unit and hidden before going
    /// back to the pool.
    /// </summary>
    public void RemoveUnitIcon(ulong guid)
    {
        UnitIcon2DInPanel icon = null;
        if (!m_DicUnitIcons.TryGetValue(guid, out icon))
        {
            return;
        }

        m_DicUnitIcons.Remove(guid);

        icon.m_followGo = null;
        icon.SetInUse(false);
        icon.SetItsActive(false);

        m_ListUnitIconsFree.Add(icon);
    }

    public UnitIcon GetUnitIcon(ulong guid)
    {
        UnitIcon2DInPanel icon = null;
        if (!m_DicUnitIcons.TryGetValue(guid, out icon))
        {
            return null;
        }

        return icon.m_UnitIcon;
    }

    public override bool IsNeedSetLayer()
    {
        return false;
    }

    /// <summary>
    /// Pops the most recently freed icon; if none, clones m_Template and gives it a fresh id and a
    /// panel whose depth equals that id.
    /// </summary>
    private UnitIcon2DInPanel GetFreeUnitIcon()
    {
        UnitIcon2DInPanel nextIcon = null;
        if (m_ListUnitIconsFree.Count > 0)
        {
            nextIcon = m_ListUnitIconsFree[m_ListUnitIconsFree.Count - 1];
            m_ListUnitIconsFree.RemoveAt(m_ListUnitIconsFree.Count - 1);
        }

        if (nextIcon == null)
        {
            GameObject iconObj = GameObject.Instantiate(m_Template) as GameObject;
            iconObj.SetActive(true);

            nextIcon = new UnitIcon2DInPanel();

            nextIcon.m_id = localId++;

            int id = nextIcon.m_id;
            if (!m_Panels.ContainsKey(id))
            {
                GameObject panelObj = new GameObject("panel" + id);

                Transform mytransform = panelObj.transform;
                mytransform.parent = transform;
                mytransform.position = Vector3.zero;
                mytransform.rotation = Quaternion.identity;
                mytransform.localScale = Vector3.one;

                panelObj.layer = gameObject.layer;
                UIPanel panel = panelObj.AddComponent<UIPanel>();
                panel.depth = id;
                panel.widgetsAreStatic = true;

                m_Panels.Add(id, panel);
            }

            nextIcon.m_bInUse = true;
            nextIcon.m_ParentPanel = m_Panels[id];
            nextIcon.m_UnitIcon = iconObj.GetComponent<UnitIcon>();

            Transform unitTransform = nextIcon.m_UnitIcon.transform;
            // The icon sits at its panel's origin and takes the panel's layer, so placing the
            // panel places the icon.
            unitTransform.parent = nextIcon.m_ParentPanel.transform;
            unitTransform.position = Vector3.zero;
            unitTransform.rotation = Quaternion.identity;
            unitTransform.localScale = Vector3.one;
            nextIcon.m_UnitIcon.gameObject.layer = nextIcon.m_ParentPanel.gameObject.layer;
        }

        return nextIcon;
    }

    public void ResetIcon(ulong guid)
    {
        UnitIcon2DInPanel icon = null;
        if (!m_DicUnitIcons.TryGetValue(guid, out icon))
        {
            return;
        }

        ResetIcon(icon);
    }

    void ResetIcon(UnitIcon2DInPanel icon)
    {
        if (icon != null)
        {
            icon.m_UnitIcon.ConfigUnitIcon();
        }
    }

    /// <summary>
    /// Converts the unit's icon anchor to viewport coordinates with the game camera, then back to a
    /// world point with the UI camera, and moves the icon's panel there.
    /// </summary>
    public void UpdateUnitIcon2DInPanel(UnitIcon2DInPanel icon, Camera camera)
    {
        bool visible = true;
        Vector3 iconPos = Vector3.zero;
        icon.m_UnitIcon.m_LocatableController.GetUnitIconPos(ref iconPos);
        Vector3 unitScreenPos = camera.WorldToViewportPoint(iconPos);

        {
            // Anchors behind or nearly at the game camera (z below 0.1) get z = -10000, placing
            // the panel far behind the UI camera, out of its view.
            if (unitScreenPos.z < 0.1f || !visible)
            {
                unitScreenPos.z = -10000;
            }
        }
        Vector3 screenUv = FormManager.Instance.GetUiCamera().ViewportToWorldPoint(unitScreenPos);
        icon.m_ParentPanel.transform.position = screenUv;
    }

    /// <summary>
    /// Does nothing while the form is on the inactive layer or no game camera exists; otherwise
    /// repositions only icons whose objects are active.
    /// </summary>
    protected override void Update()
    {
        if (FormManager.Instance == null)
        {
            return;
        }

        if (gameObject.layer == FormManager.Instance.unActiveLayerMask)
        {
            return;
        }

        if (CameraController.Instance == null || CameraController.Instance.MyCamera == null)
        {
            return;
        }

        // 更新每个头顶条的世界坐标
        foreach (var item in m_DicUnitIcons)
        {
            if (item.Value.m_UnitIcon.gameObject.activeSelf)
            {
                UpdateUnitIcon2DInPanel(item.Value, CameraController.Instance.MyCamera);
            }
        }
    }

    /// <summary>
    /// Takes the first capsule, box or sphere collider found in the hierarchy, in that order,
    /// defaulting to 2, then adds 1. A capsule of height 2 gives 2 × 1.3 + 1 = 3.6; a sphere of
    /// radius 0.5 gives 0.5 × 2.3 + 1 = 2.15.
    /// </summary>
    float GetHeightOfObj(GameObject go)
    {
        float height = 0;
        CapsuleCollider cap = go.GetComponentInChildren<CapsuleCollider>();
        if (cap != null)
        {
            height = cap.height * 1.3f;
        }

        // A zero-sized collider also falls through to the next collider type.
        if (height == 0)
        {
            BoxCollider box = go.GetComponentInChildren<BoxCollider>();
            if (box != null)
            {
                height = box.size.y * 1.3f;
            }
        }

        if (height == 0)
        {
            SphereCollider sphere = go.GetComponentInChildren<SphereCollider>();
            if (sphere != null)
            {
                height = sphere.radius * 2.3f;
            }
        }

        if (height == 0)//真找不到，只有给默认值了
        {
            height = 2;
        }

        height += 1;

        // Only a negative collider size could bring the result below 1.
        height = Mathf.Max(1, height);

        return height;
    }
}
