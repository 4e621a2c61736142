/*
 * Places icons for tracked world objects on the radar texture of the main view and keeps them
 * positioned. Config reads the scene's MapSceneBound, sizes the radar at three pixels per world
 * unit and rotates it for tall maps; GetFlagLocationPosition then maps any world x/z into that
 * pixel space. ShowLocatable adds or removes an icon per LocatableController in m_FlagIconDir, and
 * UpdateLocatable moves it. The hero's icon also shifts the radar so the hero stays centred. Icons
 * are recycled through m_IconCache, a pool keyed by sprite name that hides sprites by zero scale,
 * and BeforeLoadNewScene empties both dictionaries and destroys the pooled sprites.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniMapTable : MonoBehaviour
{
    /// <summary>
    /// Rotation of the radar about Z: identity, or 90 degrees when Config finds the map taller than
    /// wide. Icon positions are rotated by it, and the texture-coordinate conversions undo it.
    /// </summary>
    public Quaternion m_texQuat = Quaternion.identity;

    /// <summary>
    /// World-space corners copied from mapBound in Config; GetFlagLocationPosition measures
    /// positions against them.
    /// </summary>
    private Vector3 minVector;
    private Vector3 maxVector;

    public MapSceneBound mapBound;
    /// <summary>
    /// Tracked objects and their icons. A null value is a placeholder added while MainView is
    /// absent, which Config fills in later.
    /// </summary>
    public Dictionary<LocatableController, UISprite> m_FlagIconDir = new Dictionary<LocatableController, UISprite>();
    /// <summary>
    /// Pool of hidden sprites keyed by sprite name, filled by FreeUISprite and drained by
    /// GetUISprite.
    /// </summary>
    public Dictionary<string, List<UISprite>> m_IconCache = new Dictionary<string, List<UISprite>>();

    public GameObject m_HeroFlag;

    /// <summary>
    /// Extents read only by the two texture-coordinate conversions; ResetBound restores these same
    /// starting values. With these values the midpoint (max + min) / 2 is 0 and the span max − min
    /// is −20000.
    /// </summary>
    float minWidth = 10000f;
    float maxWidth = -10000f;
    float minheight = 10000f;
    float maxheight = -10000f;
    
    Vector2 scaleCoord = Vector2.zero;
    
    /// <summary>
    /// 地图世界宽度
    /// </summary>
    public float WorldWidth
    {
        get
        {
            return mapBound.maxX - mapBound.minX;
        }
    }

    /// <summary>
    /// 地图世界高度
    /// </summary>
    public float WorldHeight
    {
        get
        {
            return mapBound.maxZ - mapBound.minZ;
        }
    }

    /// <summary>
    /// 小地图贴图宽度
    /// </summary>
    public int RawTextureWidth
    {
        get
        {
            // Three pixels per world unit, rounded to the nearest integer with halves rounding
            // down. A width of 200 gives CeilToInt(599.5) = 600.
            return Mathf.CeilToInt(WorldWidth * 3f - 0.5f);
        }
    }

    /// <summary>
    /// 小地图贴图高度
    /// </summary>
    public int RawTextureHeight
    {
        get
        {
            return Mathf.CeilToInt(WorldHeight * 3f - 0.5f);
        }
    }

    /// <summary>
    /// 小地图缩放比例
    /// </summary>
    public float Scale
    {
        get
        {
            // Fixed scale applied to the radar in Config and to the recentring offset in
            // UpdateHeroIconFlag.
            return 0.7f;
        }
    }

    private void ResetBound()
    {
        minWidth = 10000;
        maxWidth = -10000;
        minheight = 10000;
        maxheight = -10000;
    }

    private static MiniMapTable mInstance = null;
    public static MiniMapTable Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        // The static instance points at the last awakened object, and the GameObject is registered
        // through AppGame.AddReceiver.
        mInstance = this;
        AppGame.AddReceiver(gameObject);
    }

    /// <summary>
    /// Maps a 0–1 render-texture coordinate onto the extent fields, re-centres it on their
    /// midpoint, undoes m_texQuat, and rescales by half the raw texture size into a 0–1 raw
    /// coordinate.
    /// </summary>
    public Vector2 RenderTextureCordToRawTextureCord(Vector2 pos)
    {
        pos.x = pos.x * (maxWidth - minWidth) + minWidth - (maxWidth + minWidth) / 2;
        pos.y = pos.y * (maxheight - minheight) + minheight - (maxheight + minheight) / 2;
        pos = Quaternion.Inverse(m_texQuat) * pos;
        pos.x = ((pos.x / (RawTextureWidth / 2f) ) + 1)/ 2f;
        pos.y = ((pos.y / (RawTextureHeight / 2f)) + 1)/ 2f;
        
        return pos;
    }

    /// <summary>
    /// Reverses the other conversion: expands 0–1 to −1..1, scales to raw pixels, applies
    /// m_texQuat, shifts by the extents' midpoint, and normalises back to 0–1 over the extents.
    /// </summary>
    public Vector2 RawTextureCordToRenderTextureCord(Vector2 pos)
    {
        pos = pos * 2 - new Vector2(1, 1);
        pos.x *= RawTextureWidth / 2f;
        pos.y *= RawTextureHeight / 2f;
        pos = m_texQuat * pos;
        pos += new Vector2((maxWidth + minWidth) / 2, (maxheight + minheight) / 2);

        return new Vector2((pos.x - minWidth) / (maxWidth - minWidth), (pos.y - minheight) / (maxheight - minheight));
    }

    public void UpdateHeroIconFlag(UISprite flagGo)
    {
        // Does nothing without a map bound or hero controller, or while the small map object is
        // inactive.
        if (mapBound == null || Hero.MyHero.Controller == null || !MainView.Instance._mapMainInfo.litMapObj.activeSelf )
            return;

        // The hero's position is rotated like the radar, and the radar is moved by the opposite
        // amount scaled by Scale, which keeps the hero's icon at the centre. For example, a flag
        // at (100, 0) with identity rotation puts the radar at (−70, 0).
        Vector3 flagPos = this.GetFlagLocationPosition(Hero.MyHero.Controller.gameObject.transform.position, Hero.MyHero.Controller.transform.position.z);
        flagPos = m_texQuat * flagPos;
        MainView.Instance._mapMainInfo.radarMap.gameObject.transform.localPosition = -1f * flagPos * Scale;
        Quaternion quat = Quaternion.identity;
        // The icon turns by the negative of the hero's yaw, so it points the way the hero faces on
        // the map.
        quat.eulerAngles = new Vector3(0f, 0f, -Hero.MyHero.Controller.transform.localEulerAngles.y);
        flagGo.transform.localRotation = quat;

        // An open area map form is refreshed as well.
        if (AreaMapForm.Instance != null && AreaMapForm.Instance.gameObject.activeSelf)
            AreaMapForm.Instance.UpdateHeroIconFlag();
    }

    UISprite GetUISprite(string spriteName)
    {
        UISprite s = null;
        List<UISprite> t = null;
        // Takes the last pooled sprite for that name and restores its scale, which FreeUISprite
        // had set to zero. Returns null when the pool is empty, so the caller creates a new
        // sprite.
        if (m_IconCache.TryGetValue(spriteName, out t) && t.Count > 0)
        {
            s = t[t.Count - 1];
            t.RemoveAt(t.Count - 1);

            if (s != null)
                s.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        return s;
    }

    void FreeUISprite(UISprite sprite)
    {
        if (sprite == null)
            return;

        // Pooled under its current sprite name, which for player icons may have been changed by
        // UpdatePlayerIcon since the sprite was created.
        string spriteName = sprite.spriteName;

        List<UISprite> t = null;
        if(!m_IconCache.TryGetValue(spriteName, out t))
        {
            t = new List<UISprite>();
            m_IconCache.Add(spriteName, t);
        }

        t.Add(sprite);

        // Zero scale hides the sprite while it stays active under the radar.
        sprite.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
    }

    void BeforeLoadNewScene()
    {
        // Tracked icons go back to the pool first, so the loop below destroys them together with
        // those already pooled; both dictionaries end empty.
        foreach (var item in m_FlagIconDir)
            FreeUISprite(item.Value);
        m_FlagIconDir.Clear();

        foreach (var item in m_IconCache)
        {
            for (int i = 0; i < item.Value.Count; ++i)
            {
                if (item.Value[i] != null)
                {
                    if (item.Value[i].gameObject != null)
                    {
                        NGUITools.Destroy(item.Value[i].gameObject);
                    }
                }
            }

            item.Value.Clear();
        }
        m_IconCache.Clear();
    }

    public void Config()//初始化小地图
    {
        // Without MainView nothing changes, and placeholder entries stay null.
        if (MainView.Instance == null)
            return;

        // A missing hero, controller or map info clears the radar texture and leaves mapBound and
        // the corner vectors as they were.
        if (Hero.MyHero == null || Hero.MyHero.Controller == null || Hero.MyHero.mapInfo == null)
        {
            MainView.Instance._mapMainInfo.radarMap.mainTexture = null;
            return;
        }

        // A failed lookup leaves mapBound null, so the radar is left without a texture.
        if (!MapSceneBound.mTemplateList.TryGetValue(Hero.MyHero.mapInfo.sceneId, out mapBound))
        {
            MainView.Instance._mapMainInfo.radarMap.mainTexture = null;
            return;
        }
        // The bounds are copied into the corner vectors that GetFlagLocationPosition uses.
        minVector.x = mapBound.minX;
        minVector.y = mapBound.minY;
        minVector.z = mapBound.minZ;
        maxVector.x = mapBound.maxX;
        maxVector.y = mapBound.maxY;
        maxVector.z = mapBound.maxZ;
        MainView.Instance._mapMainInfo.radarMap.mainTexture = Hero.MyHero.MapTextures;
        MainView.Instance._mapMainInfo.radarMap.alpha = 0.62f;
        // The radar is sized in pixels from the world size; for example, a 200 × 150 map gives 600
        // × 450.
        MainView.Instance._mapMainInfo.radarMap.width = RawTextureWidth;
        MainView.Instance._mapMainInfo.radarMap.height = RawTextureHeight;

        UnityEngine.Vector3 cameraForward = UnityEngine.Camera.main.transform.forward;
        cameraForward.y = 0;
        cameraForward.Normalize();
        UnityEngine.Vector3 axis;
        float ang;
        UnityEngine.Quaternion.LookRotation(cameraForward).ToAngleAxis(out ang, out axis);
        ang *= (axis.y > 0 ? 1 : -1);
        m_texQuat = Quaternion.identity;
        // A map taller than wide is turned 90 degrees: 150 × 300 world units get the rotation,
        // while 300 × 150 do not.
        if (WorldWidth < WorldHeight)
        {
            m_texQuat = Quaternion.Euler(0, 0, 90);
        }

        MainView.Instance._mapMainInfo.radarMap.gameObject.transform.localRotation = m_texQuat;
        MainView.Instance._mapMainInfo.radarMap.transform.localScale = new Vector3(Scale, Scale, 1);

        //initialized maps
        List<LocatableController> removekeys = new List<LocatableController>();

        // Placeholders are collected first and filled in after the enumeration, because a
        // Dictionary may not be modified while it is being enumerated.
        var enumerator = m_FlagIconDir.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value == null)
            {
                removekeys.Add(enumerator.Current.Key);
            }
        }

        enumerator.Dispose();

        for (int i = 0; i < removekeys.Count; i++)
        {
            m_FlagIconDir[removekeys[i]] = CreateUIFlag(removekeys[i]);
        }

        //location all icon
        enumerator = m_FlagIconDir.GetEnumerator();
        // Every icon is placed from its object's world position, and the hero's icon also
        // recentres the radar.
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Key != null)
            {
                enumerator.Current.Value.transform.localPosition = GetFlagLocationPosition(enumerator.Current.Key.gameObject.transform.position, enumerator.Current.Key.transform.localPosition.z);
                if (enumerator.Current.Key == Hero.MyHero.Controller)
                    UpdateHeroIconFlag(enumerator.Current.Value);
            }
        }

        enumerator.Dispose();

        NGUITools.SetActive(this.gameObject, true);
    }

    ///<summary>
    ///更新locatable显示;
    ///</summary>
    public void UpdateLocatable(LocatableController locatableController)
    {
        // Skipped while this object is inactive or MainView is absent; controllers without an
        // entry are ignored.
        if (!this.gameObject.activeSelf)
            return;

        if (MainView.Instance == null)
            return;

        UISprite icon;
        if (m_FlagIconDir.TryGetValue(locatableController, out icon))
        {
            icon.transform.localPosition = GetFlagLocationPosition(locatableController.gameObject.transform.position, locatableController.transform.localPosition.z);
            if (Hero.MyHero.Controller != null && Hero.MyHero.Controller == locatableController)
            {
                UpdateHeroIconFlag(icon);
                // After recentring, the hero's icon is pushed along its own rotated up direction
                // by half its atlas height, for example 16 units for a 32-pixel sprite.
                icon.transform.localPosition += icon.transform.localRotation * (Vector3.up * (icon.GetAtlasSprite().height / 2f));
            }
        }
    }

    public void ShowLocatable(LocatableController locatableController, bool isShow)
    {
        if (isShow)
        {
            // Adding an object that is already tracked does nothing, which keeps one entry per
            // controller.
            if (m_FlagIconDir.ContainsKey(locatableController))
                return;

            if (MainView.Instance == null)
            {
                // Before MainView exists, only a null placeholder is stored, and only for objects
                // that will get a sprite name; Config creates the icon later.
                if (!string.IsNullOrEmpty(GetUIFlagAltasName(locatableController)))
                    m_FlagIconDir.Add(locatableController, null);
                return;
            }

            UISprite icon = CreateUIFlag(locatableController);
            // Objects that get no sprite name are not tracked.
            if (icon == null)
                return;
            m_FlagIconDir.Add(locatableController, icon);

            if (Hero.MyHero.Controller != null && locatableController == Hero.MyHero.Controller)
                UpdateHeroIconFlag(icon);
        }
        else
        {
            UISprite icon;
            // Hiding returns the icon, if there is one, to the pool and drops the entry; an
            // untracked controller changes nothing.
            m_FlagIconDir.TryGetValue(locatableController, out icon);
            if (icon != null)
            {
                FreeUISprite(icon);
            }
            m_FlagIconDir.Remove(locatableController);
        }
    }

    public Vector3 GetFlagLocationPosition(Vector3 position, float depth)
    {
        Vector3 vect = Vector3.zero;
        
       if (mapBound != null)
        {
            // World x and z are normalised against the bounds, spread to −1..1, and scaled by half
            // the texture size, giving pixels from the centre. With bounds 0..200 and width 600, x
            // = 150 gives (0.75 × 2 − 1) × 300 = 150. World y is ignored and depth becomes z; with
            // no bound the result is zero.
            Vector3 newVect = position - minVector;
            vect.x = (newVect.x / (maxVector.x - minVector.x) * 2 - 1) * RawTextureWidth / 2;
            vect.y = (newVect.z / (maxVector.z - minVector.z) * 2 - 1) * RawTextureHeight / 2;

            vect.z = depth;
            
            
        }
        return vect;
        
    }

    string GetPlayerIconName(UInt64 objGuid)
    {
        string iconName = string.Empty;
        // The hero gets "player", members of the hero's team get "teamPlayer", and everyone else
        // gets "otherPlayer".
        if (Hero.MyHero.Guid == objGuid)
        {
            iconName = "player";
        }
        else
        {
            if (Hero.MyHero.m_Team != null)
            {
                if (Hero.MyHero.m_Team.m_members.ContainsKey(objGuid))
                {
                    iconName = "teamPlayer";
                }
                else
                {
                    iconName = "otherPlayer";
                }
            }
            else
            {
                iconName = "otherPlayer";
            }
        }
        return iconName;
    }

    string GetUIFlagAltasName(LocatableController locatableController)
    {
        string spriteName = null;

        // Chooses the sprite name from the object type in the guid; null means no icon.
        switch (ObjectDef.GET_TYPE(locatableController._locatable.Guid))
        {
            case (uint)ObjectDef.OBJECT_TYPE.TYPE_NPC:
                {
                    spriteName = "npc";
                }
                break;
            case (uint)ObjectDef.OBJECT_TYPE.TYPE_CREATURE:
                {
                    Creature creature = locatableController._locatable as Creature;
                    CreaturePrototype crp;
                    // Creatures without a prototype entry get no name. Non-boss creatures of
                    // CreatureType 4 get none either, other non-bosses get "master", and any
                    // non-zero bossType gets "jingying".
                    if (CreaturePrototype.mTemplateDir.TryGetValue(creature.m_templateId, out crp))
                    {
                        if (crp.bossType == 0)
                        {
                            if (crp.CreatureType == 4)
                            {
                                return null;
                            }
                            else
                            {
                                spriteName = "master";
                            }
                        }
                        else
                        {
                            spriteName = "jingying";
                        }
                    }
                }
                break;
            case ObjectDef.TYPE_PLAYER:
                {
                    spriteName = GetPlayerIconName(locatableController._locatable.Guid);
                }
                break;
            case 514:
                {
                    spriteName = "teleport";
                }
                break;
            default:
                return null;
        }

        return spriteName;
    }

    protected UISprite CreateUIFlag(LocatableController locatableController)
    {
        string spriteName = GetUIFlagAltasName(locatableController);
        if (string.IsNullOrEmpty(spriteName))
            return null;

        // A pooled sprite with this name is reused before a new one is added under the radar.
        UISprite sprite = GetUISprite(spriteName);
        if (sprite == null)
        {
            sprite = NGUITools.AddSprite(MainView.Instance._mapMainInfo.radarMap.gameObject, IconSet.Instance.GetFlagIconAtlas(), spriteName);
        }

        // Named after the low guid, so UpdatePlayerIcon can find the sprite among the radar's
        // children.
        sprite.name = locatableController._locatable.GuidLow.ToString();

        // Sized to its atlas sprite and drawn at depth 20.
        sprite.height = sprite.GetAtlasSprite().height;
        sprite.width = sprite.GetAtlasSprite().width;
        sprite.depth = 20;

        // Objects at a world x of 100000 or more keep the sprite's current local position instead
        // of a computed one.
        if (locatableController.gameObject.transform.position.x < 100000)
        {
            Vector3 v = GetFlagLocationPosition(locatableController.gameObject.transform.position, locatableController.gameObject.transform.localPosition.z);
            sprite.gameObject.transform.localPosition = v;
        }

        return sprite;
    }

    /// <summary>
    /// Builds an icon on the given texture. Unlike the protected overload, it always creates a new
    /// sprite and neither pools nor tracks it.
    /// </summary>
    public UISprite CreateUIFlag(LocatableController locatableController, UITexture uiTexture)
    {
        string spriteName = GetUIFlagAltasName(locatableController);
        if (string.IsNullOrEmpty(spriteName))
            return null;

        UISprite sprite = NGUITools.AddSprite(uiTexture.gameObject, IconSet.Instance.GetFlagIconAtlas(), spriteName);

        sprite.name = locatableController._locatable.GuidLow.ToString();

        sprite.height = sprite.GetAtlasSprite().height;
        sprite.width = sprite.GetAtlasSprite().width;
        sprite.depth = 20;

        if (locatableController.gameObject.transform.position.x < 100000)
        {
            Vector3 v = GetFlagLocationPosition(locatableController.gameObject.transform.position, locatableController.gameObject.transform.localPosition.z);
            sprite.gameObject.transform.localPosition = v;
        }

        return sprite;
    }

    /// <summary>
    /// Refreshes the team status of other players' icons by matching sprite names, leaving the
    /// hero's "player" icon alone.
    /// </summary>
    public void UpdatePlayerIcon()
    {
        //update the icon of players

        UISprite[] sprArray = MainView.Instance._mapMainInfo.radarMap.GetComponentsInChildren<UISprite>();

        var enumerator = m_FlagIconDir.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (ObjectDef.IS_KIND_OF(ObjectDef.GET_TYPE(enumerator.Current.Key.MyGuid), ObjectDef.TYPE_PLAYER))
            {
                // Sprites are matched against this int-cast guid value in text form.
                int l = (int)enumerator.Current.Key.MyGuid;
                if (enumerator.Current.Key.MyGuid == Hero.MyHero.Guid)
                {
                    continue;
                }

                for (int m = 0; m < sprArray.Length; m++)
                {
                    if (sprArray[m].name == l.ToString())
                    {
                        UISprite sprct = sprArray[m];
                        if (Hero.MyHero.m_Team != null)
                        {
                            if (Hero.MyHero.m_Team.m_members.ContainsKey(enumerator.Current.Key.MyGuid))
                            {
                                sprct.spriteName = "teamPlayer";
                            }
                            else
                            {
                                sprct.spriteName = "otherPlayer";
                            }
                        }
                        else
                        {
                            sprct.spriteName = "otherPlayer";
                        }
                        // Only the first matching sprite for this player is refreshed before
                        // moving on to the next player.
                        break;
                    }
                }
            }
        }

        enumerator.Dispose();
    }
}
