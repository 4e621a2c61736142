/*
 * Shows the current map's texture as a clickable area map with flag icons, a tabbed list of NPCs,
 * monsters and lines, and a dotted route to the hero's destination. OnReset fits the texture
 * inside the parent collider, rebuilds the tab entries and recreates flag sprites from
 * MiniMapTable; picking a tab fills the matching grid from prototype tables filtered to the hero's
 * map. A map click is converted from UI space to world X/Z, snapped to the nav mesh and handed to
 * the movement component. Update redraws the route every 0.3 seconds from pooled dot sprites in
 * lstPath, whose placed count _navPointShowId is reset by ClearNavPoint and OnClose.
 */
using ZalleVik;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AreaMapForm : ZalleVik.Form
{
    public GameObject npcPnl;
    public GameObject threadPnl;
    public GameObject monsterPnl;
    /// <summary>
    /// Tab list built in OnReset; its selection events drive OnSelectItem.
    /// </summary>
    public UIItemGrid rightGrid;
    public UILabel tabName;
    public UIItemGrid NPCGrid;
    public UIItemGrid threadGrid;
    public UIItemGrid monsterGrid;
    public GameObject navPointGo;
    public UITexture mapTexture;
    /// <summary>
    /// Collider on the map texture's parent; its size is the area OnReset scales the texture to
    /// fit.
    /// </summary>
    private BoxCollider boxCollider2d;
    /// <summary>
    /// Set in Awake to the most recently awakened form.
    /// </summary>
    public static AreaMapForm Instance = null;
    /// <summary>
    /// Destination marker, placed with MiniMapTable's flag coordinates and hidden when the move
    /// finishes.
    /// </summary>
    public GameObject _mousePoint;
    /// <summary>
    /// Flag sprites created in OnReset, one per MiniMapTable flag entry; destroyed and rebuilt on
    /// each reset.
    /// </summary>
    public List<UISprite> m_Flags = new List<UISprite>();
    public UISprite m_HeroFlag;
    /// <summary>
    /// Hero position recorded at the last map click.
    /// </summary>
    private Vector3 m_lastHeroPos;
    /// <summary>
    /// Uniform texture scale from OnReset; ShowNavPoint divides the dot spacing by the texture's
    /// scale.
    /// </summary>
    private float _Scale = 1f;
    private const int DiffPoint = 3;
    /// <summary>
    /// Seconds accumulated since the last route redraw.
    /// </summary>
    private float m_Time;
    /// <summary>
    /// Pool of route dot sprites, indexed in the order ShowNavPoint lays them from the destination
    /// back toward the hero.
    /// </summary>
    private List<UISprite> lstPath = new List<UISprite>();
    /// <summary>
    /// Count of leading pool entries already placed for the current path; ShowNavPoint only
    /// positions indices at or above it.
    /// </summary>
    private int _navPointShowId;
    //构造函数
    public AreaMapForm()
    {
    }
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        // The parent's BoxCollider size is read in OnReset as the fitting area, so it must exist
        // before the first reset.
        this.boxCollider2d = this.mapTexture.gameObject.transform.parent.gameObject.GetComponent<BoxCollider>();
        // Tab selection drives panel switching; the handler is removed in OnDestroy.
        this.rightGrid._OnSelect += new UIItemGrid.OnSelect(this.OnSelectItem);
    }
    void OnDestroy()
    {
        // Removal matches on target and method, so a fresh delegate removes the one added in
        // Awake.
        this.rightGrid._OnSelect -= new UIItemGrid.OnSelect(this.OnSelectItem);
    }
    public override ZalleVik.FormType GetFormType()
    {
        return FormType.FORM_TYPE_WORLDMAP;
    }
    protected void OnEnable()
    {
        // Enabling and disabling the GameObject are routed to the form's open and close hooks.
        this.OnOpen();
    }
    protected void OnDisable()
    {
        this.OnClose();
    }
    protected override void OnClose()
    {
        base.OnClose();
        // Route dots are destroyed on close, and the placed count is reset so the next route is
        // laid out from index 0.
        for (int i = 0; i < this.lstPath.Count; ++i)
        {
            UnityEngine.Object.DestroyImmediate(this.lstPath[i]);
        }
        this.lstPath.Clear();
        this._navPointShowId = 0;
    }
    protected override void OnOpen()
    {
        base.OnOpen();
    }
    /// <summary>
    /// Switches panels by tab index (0 NPCs, 1 monsters, 2 lines, 3 teleports) and builds
    /// NpcMapData entries for the hero's current map.
    /// </summary>
    public void OnSelectItem(UIItemSlot selected)
    {
        if (selected == null)
        {
            return;
        }
        ObjectDef.OBJECT_TYPE type = ObjectDef.OBJECT_TYPE.TYPE_NPC;
        List<UIItemData> list = new List<UIItemData>();
        switch (selected.nIndex)
        {
            case 0:
                this.npcPnl.SetActive(true);
                this.monsterPnl.SetActive(false);
                this.threadPnl.SetActive(false);
                this.tabName.text = DataManager.GetStringLangById(520000472u);
                type = ObjectDef.OBJECT_TYPE.TYPE_NPC;
                using (Dictionary<uint, NpcPrototype>.Enumerator npcEnumerator = NpcPrototype.mTemplateList.GetEnumerator())
                {
                    while (npcEnumerator.MoveNext())
                    {
                        KeyValuePair<uint, NpcPrototype> npc = npcEnumerator.Current;
                        // NPCs are kept only if on this map and their model ID, active flag and
                        // function name ID are all non-zero.
                        if (npc.Value.mapId == Hero.MyHero.mapInfo.id && npc.Value.ModelID != 0u && npc.Value.isActive != 0 && npc.Value.funcNameId != 0u)
                        {
                            NpcMapData npcMapData = new NpcMapData(string.Empty, string.Empty);
                            npcMapData.objType = type;
                            npcMapData.gmapId = npc.Value.id;
                            // A localized name is used when NameId is set; otherwise the
                            // prototype's raw Name is used.
                            if (npc.Value.NameId != 0u)
                            {
                                npcMapData.name = DataManager.GetStringLangById(npc.Value.NameId);
                            }
                            else
                            {
                                npcMapData.name = npc.Value.Name;
                            }
                            npcMapData.position = new Vector3(npc.Value.x, npc.Value.y, npc.Value.z);
                            list.Add(npcMapData);
                        }
                    }
                }
                // The scroll view is reset before the new data is assigned, so the list starts at
                // the top.
                this.NPCGrid.GetComponentInParent<UIScrollView>().ResetPosition();
                this.NPCGrid.DataProvider = list;
                break;
            case 1:
                this.npcPnl.SetActive(false);
                this.monsterPnl.SetActive(true);
                this.threadPnl.SetActive(false);
                this.tabName.text = DataManager.GetStringLangById(520000473u);
                type = ObjectDef.OBJECT_TYPE.TYPE_CREATURE;
                // Spawn points are looked up per map ID; a map with no entry leaves the monster
                // list empty.
                if (SpawnPointPrototype.mSpawnPointsContactMap.ContainsKey(Hero.MyHero.mapInfo.id))
                {
                    List<uint> spawnPointIds = SpawnPointPrototype.mSpawnPointsContactMap[Hero.MyHero.mapInfo.id];
                    for (int i = 0; i < spawnPointIds.Count; i++)
                    {
                        uint spawnPointId = spawnPointIds[i];
                        SpawnPointPrototype spawnPointPrototype = null;
                        if (SpawnPointPrototype.mTemplateList.TryGetValue(spawnPointId, out spawnPointPrototype))
                        {
                            if (spawnPointPrototype.isactive != 0)
                            {
                                CreaturePrototype creaturePrototype = null;
                                if (CreaturePrototype.mTemplateDir.TryGetValue(spawnPointPrototype.templateId, out creaturePrototype))
                                {
                                    // Only creatures whose CreatureType is 0 are listed.
                                    if (creaturePrototype.CreatureType == 0u)
                                    {
                                        NpcMapData monsterData = new NpcMapData(string.Empty, string.Empty);
                                        monsterData.objType = type;
                                        monsterData.gmapId = spawnPointPrototype.id;
                                        // The display name is built from the creature name, a
                                        // localized string and the creature level, so the same
                                        // creature at the same level gets the same text.
                                        monsterData.name = string.Format("{0}({1}{2})", DataManager.GetStringLangById(creaturePrototype.NameId), DataManager.GetStringLangById(40051u), creaturePrototype.Level);
                                        // Entries are de-duplicated by display name: if two spawn
                                        // points yield an identical name, only the first is
                                        // listed, and its position is the one used. The check is a
                                        // linear scan over the list built so far.
                                        bool alreadyListed = false;
                                        using (List<UIItemData>.Enumerator listedEnumerator = list.GetEnumerator())
                                        {
                                            while (listedEnumerator.MoveNext())
                                            {
                                                UIItemData listedItem = listedEnumerator.Current;
                                                // The cast cannot fail here, since every entry this
                                                // method adds is an NpcMapData.
                                                NpcMapData listedData = listedItem as NpcMapData;
                                                if (listedData.name == monsterData.name)
                                                {
                                                    alreadyListed = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (!alreadyListed)
                                        {
                                            monsterData.position = new Vector3(spawnPointPrototype.x, spawnPointPrototype.y, spawnPointPrototype.z);
                                            list.Add(monsterData);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                this.monsterGrid.GetComponentInParent<UIScrollView>().ResetPosition();
                this.monsterGrid.DataProvider = list;
                break;
            case 2:
                this.npcPnl.SetActive(false);
                this.monsterPnl.SetActive(false);
                this.threadPnl.SetActive(true);
                this.tabName.text = DataManager.GetStringLangById(520000474u);
                // The line tab fills threadGrid through RefreshLineInfo instead of building a list
                // here.
                this.RefreshLineInfo();
                break;
            case 3:
                {
                    type = ObjectDef.OBJECT_TYPE.TYPE_TELEPORTOBJECT;
                    using (Dictionary<uint, TeleportPrototype>.Enumerator teleportEnumerator = TeleportPrototype.mTemplateList.GetEnumerator())
                    {
                        while (teleportEnumerator.MoveNext())
                        {
                            KeyValuePair<uint, TeleportPrototype> teleport = teleportEnumerator.Current;
                            // Teleports are kept when on the hero's map and active; a zero nameId
                            // leaves the name empty.
                            if (teleport.Value.mapId == Hero.MyHero.mapInfo.id && teleport.Value.isactive != 0u)
                            {
                                NpcMapData teleportData = new NpcMapData(string.Empty, string.Empty);
                                teleportData.objType = type;
                                teleportData.gmapId = teleport.Value.id;
                                if (teleport.Value.nameId != 0u)
                                {
                                    teleportData.name = DataManager.GetStringLangById(teleport.Value.nameId);
                                }
                                teleportData.position = new Vector3(teleport.Value.x, teleport.Value.y, teleport.Value.z);
                                list.Add(teleportData);
                            }
                        }
                        break;
                    }
                }
        }
    }
    private void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_WORLDMAP);
    }
    /// <summary>
    /// Rebuilds the three tab entries, hides every panel, fits the map texture and recreates flag
    /// icons.
    /// </summary>
    protected override void OnReset()
    {
        this.tabName.text = string.Empty;
        List<UIItemData> list = new List<UIItemData>();
        // The second constructor argument becomes iconName, which AreaMapNpcTypeSlot uses as the
        // tab's sprite name.
        list.Add(new NpcMapData(DataManager.GetStringLangById(520000472u), "npc"));
        list.Add(new NpcMapData(DataManager.GetStringLangById(520000473u), "monster"));
        list.Add(new NpcMapData(DataManager.GetStringLangById(520000474u), "threadLine"));
        this.rightGrid.DataProvider = list;
        this.rightGrid.Reposition();
        this.npcPnl.SetActive(false);
        this.monsterPnl.SetActive(false);
        this.threadPnl.SetActive(false);
        this.mapTexture.mainTexture = Hero.MyHero.MapTextures;
        // The destination marker is shown only while moving by nav mesh with a non-empty corner
        // list, placed at the last corner.
        int cornerCount = Hero.MyHero.Controller.m_MovementComponent.m_NavPath.corners.Length;
        if (Hero.MyHero.Controller.m_MovementComponent.m_eMoveMethod == MovementComponent.MOVE_MEHTOD.CHAR_NAV && cornerCount > 0)
        {
            Vector3 position = Hero.MyHero.Controller.m_MovementComponent.m_NavPath.corners[cornerCount - 1];
            this._mousePoint.transform.localPosition = MiniMapTable.Instance.GetFlagLocationPosition(position, this._mousePoint.transform.localPosition.z);
            NGUITools.SetActive(this._mousePoint, true);
        }
        else
        {
            NGUITools.SetActive(this._mousePoint, false);
        }
        float colliderWidth = this.boxCollider2d.size.x;
        float colliderHeight = this.boxCollider2d.size.y;
        Quaternion rotation = MiniMapTable.Instance.m_texQuat;
        this.mapTexture.width = MiniMapTable.Instance.RawTextureWidth;
        this.mapTexture.height = MiniMapTable.Instance.RawTextureHeight;
        this.mapTexture.gameObject.transform.localRotation = rotation;
        // The raw texture size is rotated back by the inverse of the texture rotation to get the
        // extent that must fit the collider.
        Vector3 rotatedSize = Quaternion.Inverse(rotation) * new Vector2((float)this.mapTexture.width, (float)this.mapTexture.height);
        // The scale shrinks to fit but is never raised above 1. Example: collider 800 by 600,
        // texture 1024 by 512, no rotation, gives 800 / 1024 = 0.78125; the height 512 fits, so
        // that scale stays.
        this._Scale = 1f;
        if (Mathf.Abs(rotatedSize.x) > colliderWidth)
        {
            this._Scale = colliderWidth * 1f / Mathf.Abs(rotatedSize.x);
        }
        if (rotatedSize.y > colliderHeight)
        {
            this._Scale = Mathf.Min(this._Scale, colliderHeight / Mathf.Abs(rotatedSize.y));
        }
        this.mapTexture.transform.localScale = new Vector3(this._Scale, this._Scale, 1f);
        // Old flags are destroyed before new ones are made, so repeated resets do not stack
        // sprites.
        for (int i = 0; i < this.m_Flags.Count; i++)
        {
            UnityEngine.Object.DestroyObject(this.m_Flags[i]);
        }
        this.m_Flags.Clear();
        this.m_HeroFlag = null;
        foreach (KeyValuePair<LocatableController, UISprite> flagEntry in MiniMapTable.Instance.m_FlagIconDir)
        {
            UISprite flagSprite = MiniMapTable.Instance.CreateUIFlag(flagEntry.Key, this.mapTexture);
            this.m_Flags.Add(flagSprite);
            // The hero's own flag is kept in m_HeroFlag so it can be positioned and rotated.
            if (flagEntry.Key == Hero.MyHero.Controller)
            {
                this.m_HeroFlag = flagSprite;
                this.UpdateHeroIconFlag();
            }
        }
    }
    /// <summary>
    /// Maps a UI-camera world point to world X/Z. It goes into the texture's local space, which
    /// undoes its rotation and scale, then shifts by half the texture size. It divides by the raw
    /// size to get 0 to 1 fractions, then interpolates across mapBound. Example: local (0, 0)
    /// becomes (0.5, 0.5), the middle of the bounds. The returned Y is a fraction, not a height.
    /// </summary>
    private Vector3 GetWorldPosFromGui(Vector3 screenPos)
    {
        Vector3 vector = this.mapTexture.transform.worldToLocalMatrix.MultiplyPoint(screenPos);
        vector += new Vector3((float)this.mapTexture.width / 2f, (float)this.mapTexture.height / 2f, 0f);
        vector.x /= (float)MiniMapTable.Instance.RawTextureWidth;
        vector.y /= (float)MiniMapTable.Instance.RawTextureHeight;
        vector.x = (MiniMapTable.Instance.mapBound.maxX - MiniMapTable.Instance.mapBound.minX) * vector.x + MiniMapTable.Instance.mapBound.minX;
        vector.z = (MiniMapTable.Instance.mapBound.maxZ - MiniMapTable.Instance.mapBound.minZ) * vector.y + MiniMapTable.Instance.mapBound.minZ;
        return vector;
    }
    private void OnClickMap()
    {
        // Clicks are refused with a message while the hero follows a leader.
        if (Hero.MyHero.IsFollowLeader)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306002u), true);
            return;
        }
        Vector3 position = FormManager.Instance.GetUiCamera().ScreenToWorldPoint(Input.mousePosition);
        Vector3 worldPosFromGui = this.GetWorldPosFromGui(position);
        // The hero's current height replaces the fraction in Y, so SamplePosition searches near
        // the hero's level.
        Vector3 sourcePosition = new Vector3(worldPosFromGui.x, Hero.MyHero.Controller.PositionReal.y, worldPosFromGui.z);
        NavMeshHit navMeshHit;
        // The point is snapped to the nearest nav mesh point within 10000 units on any area; if
        // none is found, the click is ignored.
        if (!NavMesh.SamplePosition(sourcePosition, out navMeshHit, 10000f, -1))
        {
            return;
        }
        worldPosFromGui = navMeshHit.position;
        this.m_lastHeroPos = Hero.MyHero.Controller.transform.position;
        Hero.MyHero.TrySendMount();
        Hero.MyHero.IsAutoAction = false;
        Hero.MyHero.Controller.m_MovementComponent.AutoFindWay(worldPosFromGui, 0f, new MovementComponent.OnFinishedMove(this.OnFinishedMove), true);
        // Old route dots are hidden and the placed count reset so Update lays out the new path
        // from scratch.
        this.ClearNavPoint();
        NGUITools.SetActive(this._mousePoint, true);
        this._mousePoint.transform.localPosition = MiniMapTable.Instance.GetFlagLocationPosition(worldPosFromGui, this._mousePoint.transform.localPosition.z);
    }
    protected override void Update()
    {
        base.Update();
        this.m_Time += Time.deltaTime;
        // The timer is zeroed rather than reduced, so any surplus over 0.3 seconds is dropped.
        if (this.m_Time > 0.3f)
        {
            this.ShowMove();
            this.m_Time = 0f;
        }
    }
    /// <summary>
    /// Hides every pooled dot and resets the placed count; sprites are kept for reuse.
    /// </summary>
    private void ClearNavPoint()
    {
        for (int i = 0; i < this.lstPath.Count; i++)
        {
            NGUITools.SetActive(this.lstPath[i].gameObject, false);
        }
        this._navPointShowId = 0;
    }
    /// <summary>
    /// Places dots every spacing units along pos1 to pos2 in X/Z. dst carries the distance left
    /// over from the previous segment, so spacing continues across corners. Example: spacing 6,
    /// length 14, dst 0 gives stepCount 2, dots at 6, 12 and 18 from pos1, and dst 2; the next
    /// segment's first dot is then 4 from its start.
    /// </summary>
    private void ShowNavPoint(Vector3 pos1, Vector3 pos2, ref Vector3 lastPoint, ref int index, ref float dst)
    {
        Vector3 direction = pos2 - pos1;
        direction.y = 0f;
        float magnitude = direction.magnitude;
        magnitude += dst;
        direction.Normalize();
        // A smaller texture scale gives wider world spacing; at scale 0.5 dots are 6 world units
        // apart.
        float spacing = 3f / this.mapTexture.transform.localScale.x;
        int stepCount = (int)(magnitude / spacing);
        for (int i = 0; i <= stepCount; i++)
        {
            if (i == 0)
            {
                lastPoint = pos1 + direction * (spacing - dst);
            }
            else
            {
                lastPoint += direction * spacing;
            }
            // Indices below _navPointShowId keep their earlier positions; they stay valid because
            // dots are laid from the destination, which does not move while the path is unchanged.
            if (index >= this._navPointShowId)
            {
                // The pool grows by one sprite when the index reaches its end.
                if (index >= this.lstPath.Count)
                {
                    UISprite dot = NGUITools.AddSprite(this.navPointGo, IconSet.Instance.GetFlagIconAtlas(), "point");
                    dot.height = 10;
                    dot.width = 10;
                    dot.depth = 20;
                    dot.color = Color.white;
                    this.lstPath.Add(dot);
                    this.lstPath[index].gameObject.transform.localPosition = MiniMapTable.Instance.GetFlagLocationPosition(lastPoint, lastPoint.z);
                    this.lstPath[index].gameObject.SetActive(true);
                }
                else
                {
                    this.lstPath[index].gameObject.transform.localPosition = MiniMapTable.Instance.GetFlagLocationPosition(lastPoint, lastPoint.z);
                    this.lstPath[index].gameObject.SetActive(true);
                }
                this._navPointShowId++;
            }
            index++;
        }
        dst = magnitude - (float)stepCount * spacing;
    }
    /// <summary>
    /// Walks the path-move waypoints from the last one back to m_pathWayId, then to the hero's
    /// position, so dot indices start at the destination.
    /// </summary>
    private void ShowMove()
    {
        int count = Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_movePath.Count;
        if (count == 0)
        {
            return;
        }
        int i = 0;
        float leftover = 0f;
        Vector3 lastPoint = Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_movePath[count - 1];
        int j = Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_movePath.Count - 1;
        while (j > Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_pathWayId)
        {
            Vector3 segmentStart = Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_movePath[j];
            Vector3 segmentEnd = Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_movePath[j - 1];
            this.ShowNavPoint(segmentStart, segmentEnd, ref lastPoint, ref i, ref leftover);
            j--;
        }
        Vector3 wayPoint = Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_movePath[Hero.MyHero.Controller.m_PathMoveComponent._PathMoveAlgor.m_pathWayId];
        Vector3 positionReal = Hero.MyHero.Controller.PositionReal;
        this.ShowNavPoint(wayPoint, positionReal, ref lastPoint, ref i, ref leftover);
        // The loop over the final segment places its last dot past the hero's position; starting
        // the hide at i - 1 removes it together with dots left from a longer previous pass.
        if (i - 1 >= 0)
        {
            for (int k = i - 1; k < this._navPointShowId; k++)
            {
                NGUITools.SetActive(this.lstPath[k].gameObject, false);
            }
        }
        else
        {
            for (int l = i; l < this._navPointShowId; l++)
            {
                NGUITools.SetActive(this.lstPath[l].gameObject, false);
            }
        }
        // The shown count drops to i, so as the hero advances, the dots nearest the hero are
        // hidden on later passes.
        this._navPointShowId = i;
    }
    private void OnFinishedMove(bool isReach)
    {
        NGUITools.SetActive(this._mousePoint, false);
    }
    /// <summary>
    /// Places the hero icon at the hero's map position and rotates it about Z by the negated hero
    /// yaw. It then moves the icon half its atlas height along its rotated up direction.
    /// </summary>
    public void UpdateHeroIconFlag()
    {
        if (this.m_HeroFlag == null)
        {
            return;
        }
        this.m_HeroFlag.transform.localPosition = MiniMapTable.Instance.GetFlagLocationPosition(Hero.MyHero.Controller.PositionReal, Hero.MyHero.Controller.PositionReal.z);
        Quaternion rotation = Quaternion.identity;
        rotation.eulerAngles = new Vector3(0f, 0f, -Hero.MyHero.Controller.transform.localEulerAngles.y);
        this.m_HeroFlag.transform.localRotation = rotation;
        this.m_HeroFlag.transform.localPosition += this.m_HeroFlag.transform.localRotation * (Vector3.up * (this.m_HeroFlag.GetAtlasSprite().height / 2f));
    }
    /// <summary>
    /// Fills threadGrid with one entry per line, numbered from 1, for map types 1 and 4, and clears
    /// it for other types. It returns a localized text, formatted with the current SID for those
    /// types; a null mapInfo returns an empty string and leaves the grid untouched.
    /// </summary>
    public string RefreshLineInfo()
    {
        string result = string.Empty;
        if (Hero.MyHero.mapInfo != null)
        {
            if (Hero.MyHero.mapInfo.maptype == 1 || Hero.MyHero.mapInfo.maptype == 4)
            {
                result = string.Format(DataManager.GetStringLangById(520000468u), Hero.MyHero.InstanceID.SID);
                List<UIItemData> list = new List<UIItemData>();
                for (int i = 0; i < (int)Hero.MyHero.mapInfo.threadCount; i++)
                {
                    ThreadData threadData = new ThreadData();
                    threadData.threadNum = (uint)(i + 1);
                    list.Add(threadData);
                }
                this.threadGrid.DataProvider = list;
            }
            else
            {
                result = DataManager.GetStringLangById(520000467u);
                this.threadGrid.DataProvider = null;
            }
        }
        return result;
    }
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Only texture-change events mark the form dirty; other events are ignored.
        if (args.Type == MPETypes.MAP_TEXTURE_CHANGE)
        {
            base.Dirty(true);
        }
    }
}
