/*
 * Builds a character's look from separately loaded pieces, such as body, hair, weapons, wing,
 * mount, monster form, passenger and effects, beneath the object this component sits on. Each Set
 * call sets a bit in m_loadingFlag. It then either loads a prefab through LoadFashionFunc or
 * starts a coroutine that waits for the body load to end and looks up an attach node inside the
 * body. The matching Load...Complete callback replaces the previous instance, clears the bit and
 * calls that part's callback. Clearing the last bit also fires m_CallbackAll. Because
 * m_bIsLoadingBody starts true, every part that waits on the body stays pending until a SetBody
 * load completes.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public class FashionComponet : MonoBehaviour {

	/// <summary>
	/// Name of the weapon attach node. It is matched as a substring by FindContain, so any node
	/// whose name contains this text qualifies.
	/// </summary>
	public static string weaponpoint = "weaponpoint";
    /// <summary>
    /// Name of the wing attach node. WaitSetWing looks it up with UnityHelper.Find on m_Body, while
    /// LoadMonsterComplete uses FindContain with the same text.
    /// </summary>
    public static string wingpoint = "wingpoint";

    public uint m_faceId;
    public uint m_hairId;
    /// <summary>
    /// Assigned in Awake to this component's own GameObject. Body, mount, monster and special
    /// effects are parented here, and the colour passes search every renderer below it.
    /// </summary>
    public GameObject m_Root;
    private GameObject m_Hair;

    public uint m_moundId;
    private GameObject m_Mount;
    private GameObject m_Monster;
    private GameObject m_Passenger;
    /// <summary>
    /// Id of the body last requested through SetBody, where 0 means no body. SetBody compares a new
    /// id against it to skip reloading the same body.
    /// </summary>
    public uint m_bodyId = 0;
    private GameObject m_Body;

    public uint m_headwearId;
    public uint m_weaponId;
    public string m_weaponParent;
    private GameObject m_Weapon;
    private GameObject m_WeaponLeft;
    private GameObject m_WeaponRight;
    /// <summary>
    /// Effect handles use -1 to mean no effect is playing. WaitSetWeaponEffect removes any handle
    /// that is not -1 and resets it.
    /// </summary>
    private long m_WeaponEffectHandle = -1;
    private long m_WeaponEffectHandleLeft = -1;
    private long m_WeaponEffectHandleRight = -1;
    private GameObject m_Wing;
    /// <summary>
    /// Handle of the effect played on the "mountpoint" node, or -1 when none is playing.
    /// WaitSetMountEffect removes the old effect before it plays a new one.
    /// </summary>
    private long m_MountEffectHandle = -1;

    public string m_weaponEffect;
    public string m_weaponEffectParent;

    /// <summary>
    /// Each per-part callback receives the new part's GameObject, or null when the part was removed
    /// or the load gave no GameObject.
    /// </summary>
    public delegate void LoadFinishedCallback(GameObject obj);
    /// <summary>
    /// Private, unlike the other callbacks, and set only through SetBody. It runs before the body's
    /// loading bit is cleared, so it fires before m_CallbackAll.
    /// </summary>
    private LoadFinishedCallback m_CallbackBody = null;
    public LoadFinishedCallback m_CallbackHair = null;
    public LoadFinishedCallback m_CallbackMount = null;
    public LoadFinishedCallback m_CallbackWeapon = null;
    public LoadFinishedCallback m_CallbackWing = null;
    public LoadFinishedCallback m_CallbackMonster = null;
    /// <summary>
    /// Fired by AddLoadingFlag when a clear leaves no bit set. Every clearing call in this class
    /// passes no GameObject, so this callback always receives null here.
    /// </summary>
    public LoadFinishedCallback m_CallbackAll = null;
    public LoadFinishedCallback m_CallbackPassenger = null;
    public LocatableController m_locatableController;

    /// <summary>
    /// These booleans are separate from the bitmask. The coroutines poll m_bIsLoadingBody, and
    /// WaitSetHairColor also polls m_bIsLoadingHair. Because the body flag starts true, any part
    /// requested before the first body load finishes waits for it.
    /// </summary>
    private bool m_bIsLoadingBody = true;
    private bool m_bIsLoadingHair = true;
    private bool m_bIsLoadingWeapon = true;
    private bool m_bIsLoadingWing = true;
    private bool m_bIsLoadingMount = true;

    /// <summary>
    /// Bitmask of pending work built from LoadingFlag values. Any nonzero value means IsLoading
    /// reports true.
    /// </summary>
    private uint m_loadingFlag = 0;
    /// <summary>
    /// Each member is a distinct power of two, so the members combine in one uint. The literals are
    /// hexadecimal, not octal: 0x010 is 16 and 0x020 is 32, which keeps the sequence 1, 2, 4, 8,
    /// 16, 32 unbroken.
    /// </summary>
    private enum LoadingFlag
    {
        IsLoadingBody = 0x01,
        IsLoadingHair = 0x02,
        IsLoadingWeapon = 0x04,
        IsLoadingWing = 0x08,
        IsLoadingMount = 0x010,
        IsLoadingHairColor = 0x020,
        IsLoadingBodyColor = 0x040,
        IsLoadingWeaponEffect = 0x80,
        IsLoadingSpecialEffect = 0x100,
        IsLoadingMountEffect = 0x200,
        IsLoadingPassage = 0x400,
        IsLoadingWeaponLeft = 0x800,
        IsLoadingWeaponRight = 0x01000,
        IsLoadingMonster = 0x02000,
    };

    /// <summary>
    /// SetWeapon changes this to CLASS_LIEREN for weapon ids 5212 through 5240. Nothing shown here
    /// changes it back.
    /// </summary>
    PlayerClass m_playerClass = PlayerClass.CLASS_FASHI;

    /// <summary>
    /// List of node names on the mount, separated by '|'. LoadMountComplete activates these nodes
    /// once the mount has loaded.
    /// </summary>
    private string m_petSfx;
    /// <summary>
    /// Key into ItemWingEffect.mTemplateList used when the wing finishes loading. A value of 0
    /// skips SetWingLayer.
    /// </summary>
    private uint m_wingsfx;
    private uint m_wing;
    /// <summary>
    /// Icon whose height is recalculated after a mount change, because riding moves the body.
    /// </summary>
    private UnitIcon2DManager.UnitIcon2DInPanel m_unitIcon;
    private List<GameObject> m_pendingList = new List<GameObject>();

    void Awake()
    {
        // Assigned in Awake so that m_Root is ready before any other script's Start can call a Set
        // method.
        m_Root = base.gameObject;
    }

    void Start()
    {
    }

    public void SetFace(uint face)
    {
        m_faceId = face;
    }

    /// <summary>
    /// Sets or clears one bit. A clear fires m_CallbackAll whenever the mask ends at 0, even if
    /// that bit was never set. For example, a mask of 0x05 (body and weapon) becomes 0x04 after the
    /// body clear with no callback, then becomes 0 after the weapon clear and fires the callback.
    /// </summary>
    private void AddLoadingFlag(LoadingFlag flag, bool isAdd,GameObject go = null)
    {
        if (isAdd)
        {
            m_loadingFlag |= (uint)flag;
        }
        else
        {
            m_loadingFlag &= ~(uint)flag;
            if (m_loadingFlag == 0 && m_CallbackAll != null)
            {
                m_CallbackAll(go);
            }
        }
    }

    public bool IsLoading()
    {
        return m_loadingFlag != 0;
    }

    /// <summary>
    /// Parses eight hex digits as AARRGGBB. For example, "FF8000FF" gives alpha 1, red 128/255 ≈
    /// 0.502, green 0 and blue 1. Values with the top bit set parse to a negative int, but the
    /// &amp; 0xff mask keeps each byte in 0..255. Text that is not hex makes Int32.Parse throw.
    /// </summary>
    public static Color ToColor(string colorName)
    {
        int value = System.Int32.Parse(colorName, System.Globalization.NumberStyles.HexNumber);
        return new Color()
        {
            a = System.Convert.ToByte(((value >> 24) & 0xff)) / 255.0f,
            r = System.Convert.ToByte(((value >> 16) & 0xff)) / 255.0f,
            g = System.Convert.ToByte(((value >> 8) & 0xff)) / 255.0f,
            b = System.Convert.ToByte(((value >> 0) & 0xff)) / 255.0f
        };
    }

    /// <summary>
    /// Same AARRGGBB split as the string overload, taking the packed value directly.
    /// </summary>
    public static Color ToColor(uint colorValue)
    {
        return new Color()
        {
            a = System.Convert.ToByte(((colorValue >> 24) & 0xff)) / 255.0f,
            r = System.Convert.ToByte(((colorValue >> 16) & 0xff)) / 255.0f,
            g = System.Convert.ToByte(((colorValue >> 8) & 0xff)) / 255.0f,
            b = System.Convert.ToByte(((colorValue >> 0) & 0xff)) / 255.0f
        };
    }

    /// <summary>
    /// Derives the asset name from the path's file name without its extension, adding "_low" when
    /// requested. For example, "x/hair01.prefab" becomes "hair01" or "hair01_low". The load
    /// coroutine runs on ResourceManager.Instance, so its lifetime follows that object and not this
    /// component.
    /// </summary>
    public void LoadFashionFunc(GameObject parentGO, string prefabPath, LoadFinishedProcessor.LoadFinishedCallback _callBack, bool isLow = false)
    {
        LoadFinishedCreateObject lfco = new LoadFinishedCreateObject();
        lfco._callBack = _callBack;
        lfco.parentGameObject = parentGO;
        lfco.isCommonAsset = true;

        string prefabName = System.IO.Path.GetFileNameWithoutExtension(prefabPath);
        if (isLow)
        {
            prefabName += "_low";
        }
        ResourceManager.Instance.StartCoroutine(ResourceManager.Instance.LoadAsset(prefabPath, prefabName, lfco));
    }

    /// <summary>
    /// The bit is cleared before anything else. SetHair(0) also calls this method with null, which
    /// removes the current hair. Clearing m_bIsLoadingHair releases WaitSetHairColor.
    /// </summary>
    public void LoadHairComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        AddLoadingFlag(LoadingFlag.IsLoadingHair, false);
        if (m_Hair != null)
        {
            ObjectPool.Instance.DestroyObject(m_Hair);
        }

        m_Hair = obj as GameObject;
        m_bIsLoadingHair = false;

        if (m_CallbackHair != null)
        {
            m_CallbackHair(m_Hair);
        }
    }

    public IEnumerator WaitSetHair(uint hair)
    {
        // WaitForSeconds(0) resumes on a later frame, so this loop polls once per frame until
        // LoadBodyComplete clears the flag.
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }
        // The bone is matched by a name that contains this text. If no such bone is found the
        // coroutine stops after clearing m_bIsLoadingHair and the IsLoadingHair bit set by
        // SetHair.
        string boneName = "Bip001 Head";
        // The hair id is recorded only after the body exists and just before the bone lookup.
        m_hairId = hair;
        GameObject parentObject = UnityHelper.FindContain(m_Root, boneName);
        if (parentObject == null)
        {
            m_bIsLoadingHair = false;
            AddLoadingFlag(LoadingFlag.IsLoadingHair, false);
            yield break;
        }
        // The bit may already be set by SetHair. OR-ing it again changes nothing, but it keeps the
        // bit set for LoadHairComplete to clear.
        AddLoadingFlag(LoadingFlag.IsLoadingHair, true);
        // The prefab path is the id's bundle directory joined with its resource database path. The
        // same pattern is used for every id-based part.
        string prefabPath = ResourcePath.GetBundleDirById(m_hairId) + DataManager.GetResourceDBPath(m_hairId);
        LoadFashionFunc(parentObject, prefabPath, LoadHairComplete);
    }

    public void SetHair(uint hair, LoadFinishedCallback callBack = null)
    {
        // The callback is stored before the zero check, so SetHair(0, cb) still reports a null
        // hair through cb.
        m_CallbackHair = callBack;
        if (hair == 0)
        {
            LoadHairComplete(null, null);
            return;
        }
        AddLoadingFlag(LoadingFlag.IsLoadingHair, true);
        m_bIsLoadingHair = true;
        StartCoroutine(WaitSetHair(hair));
    }

    public void SetBodyColor(uint colorIndex)
    {
        // The bit stays set until the body is ready. The colours are then applied in the same
        // coroutine step as the clear.
        AddLoadingFlag(LoadingFlag.IsLoadingBodyColor, true);
        StartCoroutine(WaitSetBodyColor(colorIndex));
    }

    public IEnumerator WaitSetBodyColor(uint colorIndex)
    {
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }

        // The bit is cleared before any validation, so an unknown or malformed colour entry still
        // ends the pending state.
        AddLoadingFlag(LoadingFlag.IsLoadingBodyColor, false);

        if (colorIndex == 0)
        {
            yield break;
        }

        Color color1;
        Color color2;

        StringLang colorLang;
        // The entry's first text must be two 8-digit hex colours joined by '|'. A wrong count or a
        // wrong length stops the coroutine without changing any material.
        if (StringLang.mTemplateList.TryGetValue(colorIndex, out colorLang))
        {
            string[] colorStrs = colorLang.text[0].Split('|');
            if (colorStrs.Length != 2)
            {
                yield break;
            }
            for (int i = 0; i < colorStrs.Length; ++i)
            {
                if (colorStrs[i].Length != 8)
                {
                    yield break;
                }
            }
            color1 = ToColor(colorStrs[0]);
            color2 = ToColor(colorStrs[1]);
        }
        else
        {
            yield break;
        }

        Renderer[] renders =  m_Root.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renders.Length; ++i)
        {
            // Renderers whose names contain "zuoqi", "Weapon" or "weapon" keep their colours. All
            // other renderers under m_Root get both colours.
            if (renders[i].gameObject.name.Contains("zuoqi") || renders[i].gameObject.name.Contains("Weapon") || renders[i].gameObject.name.Contains("weapon"))
            {
                continue;
            }
            for (int j=0;j<renders[i].materials.Length;++j)
            {
                // In Unity, Renderer.materials returns this renderer's own material instances, so
                // the colour change does not touch shared materials.
                Material mat = renders[i].materials[j];
                if (mat)
                {
                    mat.SetColor("_ColorA",color1);
                    mat.SetColor("_ColorB",color2); 
                }
            }
        }
    }

    public void SetHairColor(uint colorIndex)
    {
        AddLoadingFlag(LoadingFlag.IsLoadingHairColor, true);
        StartCoroutine(WaitSetHairColor(colorIndex));
    }

    public IEnumerator WaitSetHairColor(uint colorIndex)
    {
        // Hair colour must wait for both the body and the hair, because the hair renderers have to
        // exist before they can be recoloured.
        while (m_bIsLoadingHair || m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }

        AddLoadingFlag(LoadingFlag.IsLoadingHairColor, false);

        if (colorIndex == 0)
        {
            yield break;
        }

        Color color1;
        Color color2;
        Color color3;
        Color color4;
        Color color5;
        Color color6;

        StringLang colorLang;
        if (StringLang.mTemplateList.TryGetValue(colorIndex, out colorLang))
        {
            // Six '|'-separated 8-digit hex colours are required, in the order of the six shader
            // properties set below.
            string[] colorStrs = colorLang.text[0].Split('|');
            if (colorStrs.Length != 6)
            {
                yield break;
            }
            for (int i = 0; i < colorStrs.Length; ++i)
            {
                if (colorStrs[i].Length != 8)
                {
                    yield break;
                }
            }
            color1 = ToColor(colorStrs[0]);
            color2 = ToColor(colorStrs[1]);
            color3 = ToColor(colorStrs[2]);
            color4 = ToColor(colorStrs[3]);
            color5 = ToColor(colorStrs[4]);
            color6 = ToColor(colorStrs[5]);
        }
        else
        {
            yield break;
        }

        // Unlike the body colour pass, no renderer is skipped here. Every material under m_Root
        // gets all six hair properties.
        Renderer[] renders = m_Root.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renders.Length; ++i)
        {
            for (int j = 0; j < renders[i].materials.Length; ++j)
            {
                Material mat = renders[i].materials[j];
                if (mat)
                {
                    mat.SetColor("_HairColor", color1);
                    mat.SetColor("_HairAColor", color2);
                    mat.SetColor("_HairSpecColor", color3);
                    mat.SetColor("_ExtraColor", color4);
                    mat.SetColor("_HairColorA", color5);
                    mat.SetColor("_HairColorB", color6);
                }
            }
        }
    }

    public IEnumerator WaitSetPassenger(uint guid)
    {
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }

        // The passenger bit clears as soon as the body is ready, whether or not the passenger
        // entity is found.
        AddLoadingFlag(LoadingFlag.IsLoadingPassage, false);
        
        // The passenger is looked up as an existing game entity by a GUID built from the passenger
        // type id and the given guid.
        LocatableController passenger = AppGame.Instance.GetGameObject(ObjectDef.MAKE_GUID((uint)EntityType.TypeId.TYPEID_PASSENGER, guid)) as LocatableController;
        PlayerController playerController = this.GetComponent<PlayerController>();
        // The passenger is reparented to this root at local origin only when this object has a
        // PlayerController whose unit field reads exactly 1. Otherwise the passenger is still
        // recorded, but it stays where it is.
        if (passenger != null && playerController != null && playerController.GetLocatable<Unit>().GetI32Value((uint)IDEnumUnit.UNIT_FIELD__LAST_BUS_ROLE_ID) == 1)
        {
            passenger.transform.parent = m_Root.transform;
            passenger.transform.localPosition = Vector3.zero;
            passenger.transform.localRotation = Quaternion.identity;
        }

        LoadPassengerComplete(passenger != null ? passenger.gameObject : null, null);
    }

    public IEnumerator WaitSetMonster(uint monster)
    {
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }
        // The monster prefab is parented to m_Root, next to the body rather than inside it.
        string prefabPath = ResourcePath.GetBundleDirById(monster) + DataManager.GetResourceDBPath(monster);
        LoadFashionFunc(m_Root, prefabPath, LoadMonsterComplete); 
    }

    public IEnumerator WaitSetMount(uint mount, string petsfx = null)
    {
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }
        // Stored for LoadMountComplete, which activates these nodes after the mount arrives.
        m_petSfx = petsfx;
        string prefabPath = ResourcePath.GetBundleDirById(mount) + DataManager.GetResourceDBPath(mount);
        LoadFashionFunc(m_Root, prefabPath, LoadMountComplete);
    }

	public IEnumerator WaitSetWing(uint wing, uint wingsfx)
	{
        // This waits until no loading bit of any kind is set, not only the body's, and it polls at
        // the end of each frame. SetWing clears the wing bit before starting this coroutine, so
        // the wait does not include the wing itself.
        while (IsLoading())
        {
            yield return new WaitForEndOfFrame();
        }
		// This uses an exact-name lookup on m_Body. If the node is missing, the coroutine stops
		// and the wing bit was never set.
		GameObject parentObject = UnityHelper.Find(m_Body, wingpoint);
		if (parentObject == null) { yield break; }

		AddLoadingFlag(LoadingFlag.IsLoadingWing, true);
		string prefabPath = ResourcePath.GetBundleDirById(wing) + DataManager.GetResourceDBPath(wing);
		LoadFashionFunc(parentObject, prefabPath, LoadWingComplete);
	}

    /// <summary>
    /// Activates, on the current mount, every node matching each '|'-separated name. For example,
    /// "fx_a|fx_b" turns on all matches of fx_a and then all matches of fx_b. A null mount or an
    /// empty string does nothing.
    /// </summary>
    private void WaitSetMountEffect1(string petsfx = null)
    {
        if (null == m_Mount)
			return;

        if (!string.IsNullOrEmpty(petsfx))
        {
            string[] parents = petsfx.Split('|');
            if (null == parents)
                return;

            for (int k = 0; k < parents.Length; ++k)
            {
                List<GameObject> objList = UnityHelper.FindAll(m_Mount, parents[k]);
                if (null != objList)
                {
                    for (int i = 0; i < objList.Count; ++i)
                    {
                        objList[i].SetActive(true);
                    }
                }
            }
        }
    }

    public void SetPassenger(uint guid)
    {
        // Guid 0 removes the passenger at once, without waiting for the body.
        if (guid == 0)
        {
            LoadPassengerComplete(null, null);
            return;
        }

        AddLoadingFlag(LoadingFlag.IsLoadingPassage, true);
        StartCoroutine(WaitSetPassenger(guid));
    }

    public void LoadPassengerComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        // A passenger removed with null is moved back under AppGame's unit root instead of being
        // destroyed. When one passenger is replaced by another, the old one is not reparented.
        if (m_Passenger != null && obj == null)
        {
            m_Passenger.transform.parent = AppGame.Instance._UnitRoot.transform;
        }
        m_Passenger = obj as GameObject;
        if (m_CallbackPassenger != null)
        {
            m_CallbackPassenger(m_Passenger);
        }
    }
    
    public void LoadMountComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        // The body may sit under the old mount's ridepoint. Moving it back to m_Root before
        // destroying the mount keeps it from being destroyed along with the mount's children. This
        // part uses Object.DestroyObject rather than ObjectPool.
        if (m_Mount != null)
        {
            if (m_Body != null)
            {
                m_Body.transform.parent = m_Root.transform;
            }
            DestroyObject(m_Mount);
        }
        m_Mount = obj as GameObject;
        // 关闭骑姿碰撞盒
        if (m_Mount != null)
        {
            // Only the first collider found in the mount's hierarchy is disabled.
            Collider mountCollider = m_Mount.GetComponentInChildren<Collider>();
            if (mountCollider != null)
            {
                mountCollider.enabled = false;
            }
        }
        if (m_Mount != null)
        {
            // The body is attached to the first node whose name contains "ridepoint", with an
            // identity local transform and unit scale, so it follows the mount. If no such node
            // exists, the body keeps its current parent and only a log line is written.
            GameObject mountPoint = UnityHelper.FindContain(m_Mount, "ridepoint");
            if (mountPoint == null)
            {
                Debuger.Log("not found ridepoint in mount");
            }
            else if (m_Body != null)
            {
                m_Body.transform.parent = mountPoint.transform;
                m_Body.transform.localPosition = Vector3.zero;
                m_Body.transform.localRotation = Quaternion.identity;
                m_Body.transform.localScale = Vector3.one;
            }
        }
        else if (m_Body != null)
        {
            m_Body.transform.parent = m_Root.transform;
            m_Body.transform.localPosition = Vector3.zero;
            m_Body.transform.localRotation = Quaternion.identity;
            m_Body.transform.localScale = Vector3.one;
        }
        // Loading state is cleared before the callbacks, so m_CallbackMount and any m_CallbackAll
        // see the mount fully attached.
        m_bIsLoadingMount = false;
        AddLoadingFlag(LoadingFlag.IsLoadingMount, false);
        if (m_CallbackMount != null)
        {
            m_CallbackMount(m_Mount);
        }

        // The unit icon height is recalculated only while the icon is active in the hierarchy.
        if (m_unitIcon != null && m_unitIcon.m_UnitIcon != null && m_unitIcon.m_UnitIcon.gameObject.activeInHierarchy)
        {
            m_unitIcon.m_UnitIcon.ReCaculateHeight();
        }

        WaitSetMountEffect1(m_petSfx);

        // Wing effect visibility is applied to the mount using the player's wing id field, read
        // from the nearest PlayerController found on this object or above it.
        PlayerController playerCtrl = GetComponentInParent<PlayerController>();
        if (playerCtrl != null)
            SetWingLayer(m_Mount, (uint)playerCtrl._locatable.GetI32Value((uint)IDEnumPlayer.PLAYER_FIELD_WINGID));
    }

    public void HideAll()
    {
        // m_Body must already be set here, because it is deactivated without a null check. Hair
        // and weapon are checked first.
        m_Body.SetActive(false);
        if (m_Hair)
        {
            m_Hair.SetActive(false);
        }
        if (m_Weapon)
        {
            m_Weapon.SetActive(false);
        }
    }

    /// <summary>
    /// A loaded monster replaces the character's look. Body renderers whose names contain "cloth",
    /// "hair" or "weapon" (case-sensitive) are deactivated, along with the "Bip00" bone node and
    /// the weapon and wing points. A null monster reactivates the same set.
    /// </summary>
    public void LoadMonsterComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        if (m_Monster != null)
        {
            ObjectPool.Instance.DestroyObject(m_Monster);
        }
        m_Monster = obj as GameObject;

        if (m_Monster != null)
        {
            if (m_Body != null)
            {
                // Passing true includes inactive renderers, so parts hidden by an earlier monster
                // are found again when the body is restored.
                Renderer[] renderers = m_Body.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renderers.Length; ++i)
                {
                    if (renderers[i].gameObject != null && renderers[i].gameObject.name.Contains("cloth"))
                    {
                        renderers[i].gameObject.SetActive(false);
                    }
                    if (renderers[i].gameObject != null && renderers[i].gameObject.name.Contains("hair"))
                    {
                        renderers[i].gameObject.SetActive(false);
                    }
                    if (renderers[i].gameObject != null && renderers[i].gameObject.name.Contains("weapon"))
                    {
                        renderers[i].gameObject.SetActive(false);
                    }
                }
                // FindContain returns a single node, so only the first match for "Bip00" is
                // toggled.
                GameObject bonegameObject = UnityHelper.FindContain(m_Body,"Bip00");
                if (bonegameObject != null)
                {
                    bonegameObject.SetActive(false);
                }
                GameObject weaponpointgameObject = UnityHelper.FindContain(m_Body, weaponpoint);
                if (weaponpointgameObject != null)
                {
                    weaponpointgameObject.SetActive(false);
                }
                GameObject weaponpointgameObject_L = UnityHelper.FindContain(m_Body, weaponpoint);
                if (weaponpointgameObject_L != null)
                {
                    weaponpointgameObject_L.SetActive(false);
                }
                GameObject weaponpointgameObject_L2 = UnityHelper.FindContain(m_Body, "Weaponpoint_left");
                if (weaponpointgameObject_L2 != null)
                {
                    weaponpointgameObject_L2.SetActive(false);
                }
                GameObject weaponpointgameObject_R = UnityHelper.FindContain(m_Body, "Weaponpoint_right");
                if (weaponpointgameObject_R != null)
                {
                    weaponpointgameObject_R.SetActive(false);
                }
                GameObject wingpointgameObject = UnityHelper.FindContain(m_Body, "wingpoint");
                if (wingpointgameObject != null)
                {
                    wingpointgameObject.SetActive(false);
                }
            }
        }
        else if (m_Body != null)
        {
            Renderer[] renderers = m_Body.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; ++i)
            {
                if (renderers[i].gameObject != null && renderers[i].gameObject.name.Contains("cloth"))
                {
                    renderers[i].gameObject.SetActive(true);
                }
                if (renderers[i].gameObject != null && renderers[i].gameObject.name.Contains("hair"))
                {
                    renderers[i].gameObject.SetActive(true);
                }
                if (renderers[i].gameObject != null && renderers[i].gameObject.name.Contains("weapon"))
                {
                    renderers[i].gameObject.SetActive(true);
                }
            }
            GameObject bonegameObject = UnityHelper.FindContain(m_Body, "Bip00");
            if (bonegameObject != null)
            {
                bonegameObject.SetActive(true);
            }
            GameObject weaponpointgameObject = UnityHelper.FindContain(m_Body, weaponpoint);
            if (weaponpointgameObject != null)
            {
                weaponpointgameObject.SetActive(true);
            }
            GameObject weaponpointgameObject_L = UnityHelper.FindContain(m_Body, weaponpoint);
            if (weaponpointgameObject_L != null)
            {
                weaponpointgameObject_L.SetActive(true);
            }
            GameObject weaponpointgameObject_L2 = UnityHelper.FindContain(m_Body, "Weaponpoint_left");
            if (weaponpointgameObject_L2 != null)
            {
                weaponpointgameObject_L2.SetActive(true);
            }
            GameObject weaponpointgameObject_R = UnityHelper.FindContain(m_Body, "Weaponpoint_right");
            if (weaponpointgameObject_R != null)
            {
                weaponpointgameObject_R.SetActive(true);
            }
            GameObject wingpointgameObject = UnityHelper.FindContain(m_Body, "wingpoint");
            if (wingpointgameObject != null)
            {
                wingpointgameObject.SetActive(true);
            }
        }
        // The monster bit is cleared on both paths. SetMonster(0) also ends here, with no bit
        // having been set.
        AddLoadingFlag(LoadingFlag.IsLoadingMonster, false);
        if (m_CallbackMonster != null)
        {
            m_CallbackMonster(m_Monster);
        }
    }

    public void SetMonster(uint monster)
    {
        if (monster == 0)
        {
            LoadMonsterComplete(null, null);
            return;
        }
        AddLoadingFlag(LoadingFlag.IsLoadingMonster, true);
        StartCoroutine(WaitSetMonster(monster));
    }

	public void SetWing(uint wing, uint wingsfx)
	{
		// Any stale wing bit is cleared before a new load starts. That clear can fire
		// m_CallbackAll if nothing else is pending.
		AddLoadingFlag(LoadingFlag.IsLoadingWing, false);
		m_bIsLoadingWing = true;
		m_wingsfx = wingsfx;
        m_wing = wing;
		if (wing == 0)
		{
			// Resetting the effect id means LoadWingComplete skips SetWingLayer when it is called
			// with a null wing.
			m_wingsfx = 0;
			LoadWingComplete(null, null);
			return;
		}
        StartCoroutine(WaitSetWing(wing, wingsfx));
	}

    public void SetMount(uint mount, UnitIcon2DManager.UnitIcon2DInPanel unitIcon, string petsfx =null)
    {
        // The icon is stored even for mount 0, so the icon height is still recalculated after
        // dismounting.
        m_unitIcon = unitIcon;
        m_bIsLoadingMount = true;
        if (mount == 0)
        {
            // Mount 0 completes at once. LoadMountComplete then puts the body back on m_Root, and
            // WaitSetMountEffect1 returns early because there is no mount.
            LoadMountComplete(null, null);
            return;
        }
        AddLoadingFlag(LoadingFlag.IsLoadingMount, true);
        StartCoroutine(WaitSetMount(mount, petsfx));
    }

    /// <summary>
    /// The previous body is returned through ObjectPool. Clearing m_bIsLoadingBody releases the
    /// waiting coroutines on their next poll.
    /// </summary>
    public void LoadBodyComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        if (m_Body != null)
        {
            ObjectPool.Instance.DestroyObject(m_Body);
        }

        m_Body = obj as GameObject;
        m_bIsLoadingBody = false;

        if (m_CallbackBody != null)
        {
            m_CallbackBody(m_Body);
        }

        // The bit is cleared after the body callback, so m_CallbackAll runs after m_CallbackBody.
        AddLoadingFlag(LoadingFlag.IsLoadingBody, false);
    }

    /// <summary>
    /// Id 0 completes at once with a null body and resets m_bodyId to 0. Requesting the
    /// current id returns without loading and without calling callBack, which was already stored.
    /// </summary>
    public void SetBody(uint body, LoadFinishedCallback callBack = null, bool isLow = false)
    {
        m_CallbackBody = callBack;

        if (body == 0)
        {
            m_bodyId = 0;
            LoadBodyComplete(null, null);
            return;
        }

        if (body == m_bodyId)
        {
            return;
        }

        m_bodyId = body;

        AddLoadingFlag(LoadingFlag.IsLoadingBody, true);
        string prefabPath = ResourcePath.GetBundleDirById(m_bodyId) + DataManager.GetResourceDBPath(m_bodyId);
        // The flag is raised before the load starts, so any part requested after this call waits
        // for the new body rather than using the old one.
        m_bIsLoadingBody = true;
        LoadFashionFunc(m_Root, prefabPath, LoadBodyComplete, isLow);
    }

    public void SetHeadwear(uint headwear)
    {
        m_headwearId = headwear;
    }

    public void LoadWeaponComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        // obj has to be a GameObject, because the new weapon's transform is used below without a
        // null check.
        AddLoadingFlag(LoadingFlag.IsLoadingWeapon, false);

        if (m_Weapon != null)
        {
            ObjectPool.Instance.DestroyObject(m_Weapon);
        }

        m_Weapon = obj as GameObject;

        // The scale is reset to 1 after parenting, so the weapon does not inherit a scale from its
        // prefab.
        m_Weapon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (m_CallbackWeapon != null)
        {
            m_CallbackWeapon(m_Weapon);
        }
    }

    /// <summary>
    /// Follows the same steps as LoadWeaponComplete for the left-hand slot, and it shares
    /// m_CallbackWeapon.
    /// </summary>
    public void LoadWeaponLeftComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        AddLoadingFlag(LoadingFlag.IsLoadingWeaponLeft, false);

        if (m_WeaponLeft != null)
        {
            ObjectPool.Instance.DestroyObject(m_WeaponLeft);
        }

        m_WeaponLeft = obj as GameObject;

        m_WeaponLeft.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (m_CallbackWeapon != null)
        {
            m_CallbackWeapon(m_WeaponLeft);
        }
    }

    /// <summary>
    /// Follows the same steps as LoadWeaponComplete for the right-hand slot, and it shares
    /// m_CallbackWeapon.
    /// </summary>
    public void LoadWeaponRightComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        AddLoadingFlag(LoadingFlag.IsLoadingWeaponRight, false);

        if (m_WeaponRight != null)
        {
            ObjectPool.Instance.DestroyObject(m_WeaponRight);
        }

        m_WeaponRight = obj as GameObject;

        m_WeaponRight.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (m_CallbackWeapon != null)
        {
            m_CallbackWeapon(m_WeaponRight);
        }
    }

    public IEnumerator WaitSetWeapon(uint weapon, string parent)
    {
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }

        // This reads the fields m_weaponParent and m_weaponId rather than the parameters, so a
        // later SetWeapon made before the body is ready decides what is loaded.
        GameObject parentObject = UnityHelper.FindContain(m_Body, m_weaponParent);
        if (parentObject == null)
        {
            AddLoadingFlag(LoadingFlag.IsLoadingWeapon, false);
            yield break;
        }
        AddLoadingFlag(LoadingFlag.IsLoadingWeapon, true);
        string prefabPath = ResourcePath.GetBundleDirById(m_weaponId) + DataManager.GetResourceDBPath(m_weaponId);
        LoadFashionFunc(parentObject, prefabPath, LoadWeaponComplete);
    }

    /// <summary>
    /// Moves an already loaded weapon to a different attach node, found by substring under m_Root,
    /// and resets its local transform. It does nothing before the first SetWeapon, while
    /// m_weaponParent is still null.
    /// </summary>
    public void CheckWeapon(string parent)
    {
        if (m_weaponParent == null)
        {
            return;
        }

        if (parent.CompareTo(m_weaponParent) != 0)
        {
            m_weaponParent = parent;
            if (m_Weapon != null)
            {
                GameObject weaponpar = UnityHelper.FindContain(m_Root, m_weaponParent);
                if (weaponpar != null)
                {
                    m_Weapon.transform.parent = weaponpar.transform;
                    m_Weapon.transform.localPosition = Vector3.zero;
                    m_Weapon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    m_Weapon.transform.localRotation = Quaternion.identity;
                }
            }
        }
    }

    public void SetWeapon(uint weapon, string parent, LoadFinishedCallback callback = null)
    {
        // The caller's parent is always replaced with weaponpoint. As a result, SetWeapon always
        // targets the weapon point, even after CheckWeapon has moved the weapon elsewhere.
        parent = weaponpoint;
        m_CallbackWeapon = callback;
        // The range is inclusive: ids 5212 and 5240 switch the class, while 5211 and 5241 do not.
        if (weapon >= 5212 && weapon <= 5240)
        {
            m_playerClass = PlayerClass.CLASS_LIEREN;
        }

        m_weaponId = weapon;
        m_weaponParent = parent;
        AddLoadingFlag(LoadingFlag.IsLoadingWeapon, true);
        StartCoroutine(WaitSetWeapon(weapon, parent));
    }

    public void LoadWeaponEffectComplete(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        // The loaded object is forwarded through the weapon callback before the effect bit is
        // cleared.
        if (m_CallbackWeapon != null)
        {
            m_CallbackWeapon(obj as GameObject);
        }
        AddLoadingFlag(LoadingFlag.IsLoadingWeaponEffect, false);
    }

    public IEnumerator WaitSetWeaponEffect(uint sfxid)
    {
        // This waits until every loading bit is clear, so the decoration nodes it toggles belong
        // to fully loaded parts.
        while (IsLoading())
        {
            yield return new WaitForEndOfFrame();
        }
        AddLoadingFlag(LoadingFlag.IsLoadingWeaponEffect, true);
		if (m_WeaponEffectHandle != -1)
        {
            EffectManager.Instance.RemoveEffect(m_WeaponEffectHandle);
            m_WeaponEffectHandle = -1;
        }
        if (m_WeaponEffectHandleLeft != -1)
        {
            EffectManager.Instance.RemoveEffect(m_WeaponEffectHandleLeft);
            m_WeaponEffectHandleLeft = -1;
        }
        if (m_WeaponEffectHandleRight != -1)
        {
            EffectManager.Instance.RemoveEffect(m_WeaponEffectHandleRight);
            m_WeaponEffectHandleRight = -1;
        }
		// Only the node whose index equals sfxid stays active. For example, sfxid 1 turns
		// sfx_decorate_1 on and turns _0 and _2 off, while sfxid 3 or more turns all three off.
		for (int i = 0; i < 3; ++i)
		{
			GameObject effect = UnityHelper.FindContain(m_Root, string.Format("sfx_decorate_{0}", i));
			if (effect != null)
			{
				effect.SetActive(sfxid == i);
			}
		}
        if (m_CallbackWeapon != null)
        {
            // The weapon callback is called with null after the toggle, and the bit set above is
            // cleared in the same step.
            m_CallbackWeapon(null);
        }
        AddLoadingFlag(LoadingFlag.IsLoadingWeaponEffect, false);
    }

    public void SetWeaponEffect(uint sfxid)
    {
        StartCoroutine(WaitSetWeaponEffect(sfxid));
    }

    public void LoadMountEffectComplete(UnityEngine.Object obj, LoadFinishedProcessor _params)
    {
        // Passed to EffectManager.PlayEffect as the completion callback. It ends the mount
        // effect's pending state.
        AddLoadingFlag(LoadingFlag.IsLoadingMountEffect, false);
    }

			public IEnumerator WaitSetMountEffect(string mountEffect)
			{
				while (m_bIsLoadingBody) {
						yield return new WaitForSeconds (0.0f);
				}
				if (m_MountEffectHandle != -1) {
						EffectManager.Instance.RemoveEffect (m_MountEffectHandle);
						m_MountEffectHandle = -1;
				}
				// If there is no "mountpoint" node, no effect is played and the bit is cleared
				// right away. Otherwise the bit waits for LoadMountEffectComplete.
				GameObject parentObject = UnityHelper.FindContain (m_Root, "mountpoint");
				if (parentObject != null) {
						m_MountEffectHandle = EffectManager.Instance.PlayEffect (this, mountEffect, parentObject, true, false, LoadMountEffectComplete);
				} else {
						AddLoadingFlag (LoadingFlag.IsLoadingMountEffect, false);
						yield break;
				}
	}

    public void SetMountEffect(string mountEffect)
    {
        AddLoadingFlag(LoadingFlag.IsLoadingMountEffect, true);
        StartCoroutine(WaitSetMountEffect(mountEffect));
    }

    public void LoadWingComplete(UnityEngine.Object obj, LoadFinishedProcessor _customParams)
    {
        if (m_Wing != null)
        {
            ObjectPool.Instance.DestroyObject(m_Wing);
        }

        m_Wing = obj as GameObject;
        m_bIsLoadingWing = false;
        // NGUITools.SetLayer sets the layer on the wing and all of its children. This has to run
        // before SetWingLayer, which then moves the selected effect nodes onto EffectLayer.
        if (m_Wing != null)
            NGUITools.SetLayer(m_Wing, UnityEngine.LayerMask.NameToLayer("PlayerLayer"));

        if (m_wingsfx != 0)
        {
            SetWingLayer(m_Wing, m_wingsfx);
        }

        if (m_CallbackWing != null)
        {
            m_CallbackWing(m_Wing);
        }

        AddLoadingFlag(LoadingFlag.IsLoadingWing, false);
    }

    /// <summary>
    /// 设置翅膀特效层级
    /// </summary>
    private void SetWingLayer(GameObject wing, uint winsfx)
    {
        // Looks up the effect entry by id, then splits its sfx and nosfx strings on '|'. Named
        // nodes under the wing from sfx are activated and put on EffectLayer, while those from
        // nosfx are deactivated. For example, sfx "a|b" with nosfx "c" shows a and b and hides c.
        // An unknown id changes nothing.
        ItemWingEffect wingEffect = null;
        if (ItemWingEffect.mTemplateList.TryGetValue(winsfx, out wingEffect))
        {
            string[] wingSfxItems = wingEffect.sfx.Split('|');
            for (int i = 0; i < wingSfxItems.Length; i++)
            {
                GameObject effectGameObject = UnityHelper.Find(wing, wingSfxItems[i]);
                if (effectGameObject != null)
                {
                    effectGameObject.SetActive(true);
                    NGUITools.SetLayer(effectGameObject, UnityEngine.LayerMask.NameToLayer("EffectLayer"));
                }
            }

            string[] noSfxItems = wingEffect.nosfx.Split('|');
            for (int i = 0; i < noSfxItems.Length; i++)
            {
                GameObject noEffectGameObject = UnityHelper.Find(wing, noSfxItems[i]);
                if (noEffectGameObject != null)
                {
                    noEffectGameObject.SetActive(false);
                }
            }
        }
    }

    public IEnumerator WaitSetSpecialEffect(string name)
    {
        while (m_bIsLoadingBody)
        {
            yield return new WaitForSeconds(0.0f);
        }

        // m_Root is assigned in Awake, so this null branch only matters if it is cleared later.
        GameObject parentObject = m_Root;
        if (parentObject == null)
        {
            AddLoadingFlag(LoadingFlag.IsLoadingSpecialEffect, false);
            yield break;
        }

        // The effect is loaded from the "SFX/" folder with no completion callback. The pending
        // state is ended below by polling the root's children instead.
        string prefabPath = "SFX/" + name;
        LoadFashionFunc(parentObject, prefabPath, null);

        // The bit is cleared once m_Root has at least one child, checked once per frame.
        while (parentObject.transform.childCount == 0)
        {
            yield return new WaitForSeconds(0.0f);
        }
	   AddLoadingFlag(LoadingFlag.IsLoadingSpecialEffect, false);
    }

    public void SetSpecialEffect(string name)
    {
        // The bit is set before the coroutine starts, so IsLoading reports true straight away,
        // even while the coroutine is still waiting for the body.
        AddLoadingFlag(LoadingFlag.IsLoadingSpecialEffect, true);
        StartCoroutine(WaitSetSpecialEffect(name));
    }

}
