/*
 * Builds and maintains the floating name plate over a world object. The plate holds the name text
 * and its color, an optional function name, a title, a gang name and icon, HP and energy bars,
 * team, enemy and chariot markers, and a world-boss countdown. SetTarget, or ConfigUnitIcon
 * directly, resolves the controller from the guid given through TargetGuid, hides every optional
 * row, then fills the rows by object type. AttrChange and OnMPEventHandler later refresh only the
 * parts an attribute or game event touches. Most row toggles set needDirtyPos rather than laying
 * out at once, so Update runs one Repos per frame. Much of the logic reads shared state from
 * Hero.MyHero, and ShowPlayerState also rewrites team markers on other players' icons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitIcon : MonoBehaviour {
    /// <summary>
    /// Guid of the object this icon follows. It is written only through TargetGuid and read by
    /// GetController, so it must be set before ConfigUnitIcon or SetTarget runs.
    /// </summary>
    ulong m_targetGuid;
    public UILabel m_TextMesh;
    public UILabel m_FuncName;
    public UILabel m_gangTextMesh;
    public UISprite gangicon;
    public GameObject m_enemyIcon;
    public GameObject m_TeamIcon;
    public GameObject m_NameBeat;
    public UISprite m_TitleMeshRenderer;

    public UILabel m_TitleTextMesh;

    public UILabel m_bossTime;

    public UILabel m_FightRankScore;

    public UISlider m_sliderHp;
    public UISprite m_Hp;

    public UISlider m_sliderArrowEnergy;

    public UISprite m_ArrowBloodIcon;
    public UISprite iconCar;

    /// <summary>
    /// When true, Update never auto-hides the HP bar after its 15-second timeout. ConfigUnitIcon
    /// sets it for several creature types and for trial-ground players, and nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool m_bAlwaysShowHp = false;
    public Color PlayerColor;
    public Color EnemyNpcColor = Color.red;
    public Color NpcColor = Color.green;
    public Color CreatureColor = Color.red;
    public Color PassiveCreatureColor = new Color(1f, 0.796f, 0f, 1f);
    public Color MiniObjectColor = Color.green;
    public Color ColorGangName;
    public Color clrmyTeam;
    public Color clrOtherTeam;
    public Color clrVip;
    public Color clrBoss;
    /// <summary>
    /// PK name colors indexed by ShowPkValue: 0 for a PK value up to 30, 1 for above 30 and below
    /// 60, 2 for 60 and above, and 3 for players in the hero controller's enemy list. At least four
    /// entries are therefore needed.
    /// </summary>
    public Color[] clrPkValue;
    public Color OtherColor = Color.white;
    public Color clrBlue;
    [HideInInspector]
    public LocatableController m_LocatableController;
    public float m_h1 = 1.8f;//高低
    public float m_h2 = 4f;
    public const float countX = 2;
    /// <summary>
    /// Row count of the title grid used by GetTitleUIPos.
    /// </summary>
    public const float countY = 5;
    public UIGrid grid;
    [HideInInspector]
    bool isHero = false;

    /// <summary>
    /// Write-only; the stored guid takes effect on the next ConfigUnitIcon.
    /// </summary>
    public ulong TargetGuid {
        set {
            m_targetGuid = value;
        }
    }

    /// <summary>
    /// Cached result of ReCaculateHeight, exposed read-only through Height; it stays 0 until a
    /// controller is found.
    /// </summary>
    float m_height = 0;
    public float Height { get { return m_height; } }

    void SetGangIcon() {
    }

    /// <summary>
    /// Order matters here. The controller is re-resolved from m_targetGuid, overwriting any
    /// controller assigned by SetTarget. Every optional row is then hidden and both texts are
    /// cleared, so a reused icon starts blank before the type switch fills it. The method returns
    /// with no change when the guid resolves to no controller or no locatable.
    /// </summary>
    public void ConfigUnitIcon()
    {
        m_LocatableController = GetController();
        if (m_LocatableController == null || m_LocatableController._locatable == null) return;

        iconCar.gameObject.SetActive(false);
        m_TitleTextMesh.gameObject.SetActive(false);
        m_sliderArrowEnergy.gameObject.SetActive(false);
        m_ArrowBloodIcon.gameObject.SetActive(false);
        m_enemyIcon.gameObject.SetActive(false);
        m_TeamIcon.gameObject.SetActive(false);
        m_NameBeat.gameObject.SetActive(false);
        m_TextMesh.text = string.Empty;
        m_FuncName.text = string.Empty;
        m_sliderHp.gameObject.SetActive(false);
        m_TitleMeshRenderer.gameObject.SetActive(false);
        m_FightRankScore.gameObject.SetActive(false);
        m_gangTextMesh.gameObject.SetActive(false);
        m_bossTime.gameObject.SetActive(false);
        m_bossTime.text = string.Empty;
        // The object type comes from the guid itself through ObjectDef.GET_TYPE, not from the
        // controller's class.
        ObjectDef.OBJECT_TYPE g_type = (ObjectDef.OBJECT_TYPE)ObjectDef.GET_TYPE(
        m_LocatableController._locatable.Guid);
        switch (g_type) {
            case ObjectDef.OBJECT_TYPE.TYPE_NPC:
                {

                    NpcController factController = m_LocatableController as NpcController;
                    // Unity's overloaded bool conversion makes a destroyed or null controller
                    // count as false. A non-NPC controller also yields null from the as cast, so
                    // the plate stays empty.
                    if (factController && factController.GetLocatable<Npc>() != null) {
                        //funcnameid != 0 则显示功能名字
                        uint funcnameid = factController.GetLocatable<Npc>().m_NpcPrototype.funcNameId;
                        // A function name id of 0 leaves m_FuncName empty, as cleared above.
                        if (funcnameid != 0) {
                            m_FuncName.text = DataManager.GetStringLangById(funcnameid);
                        }

                        m_TextMesh.text = m_LocatableController._locatable.Name;

                        // The NPC name color follows the hero's gang situation, not the NPC:
                        // EnemyNpcColor when IsInOtherGang, otherwise NpcColor. ShowNameColor
                        // repeats the same rule on later refreshes.
                        if (Hero.MyHero.IsInOtherGang) {
                            m_TextMesh.color = EnemyNpcColor;
                        } else {
                            m_TextMesh.color = NpcColor;
                        }
                    }
                }
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_MINEOBJECT:
                m_TextMesh.text = m_LocatableController._locatable.Name;
                m_TextMesh.color = MiniObjectColor;
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_ITEM_AGENT:
                m_TextMesh.text = m_LocatableController._locatable.Name;
                //未拾取前显示名字为装备品质颜色
                if (m_LocatableController.GetLocatable<DropItem>().canSelect) {
                    m_TextMesh.color = Item.GetItemQualityTextColor(m_LocatableController.GetLocatable<DropItem>().itemProtoType);
                } else {
                    m_TextMesh.color = Color.red;
                }
                break;

            //镖车显示名字红色
            case ObjectDef.OBJECT_TYPE.TYPE_BIAOJU:
                m_TextMesh.text = m_LocatableController._locatable.Name;
                m_TextMesh.color = Color.red;
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_CREATURE:
                {
                    // The creature name depends on the prototype found by template id. Without a
                    // prototype, the plain name is shown in CreatureColor with no level prefix.
                    CreaturePrototype lo_creatureProto = null;
                    CreaturePrototype.mTemplateDir.TryGetValue(m_LocatableController.GetLocatable<Creature>().m_templateId, out lo_creatureProto);
                    if (lo_creatureProto == null) {
                        m_TextMesh.text = m_LocatableController._locatable.Name;
                        m_TextMesh.color = CreatureColor;
                    } else {
                        // The first four types only set a color; the text itself is written after
                        // this chain, below.
                        if (lo_creatureProto.CreatureType == (uint)CreatureDef.TYPE.NORMAL) {
                            m_TextMesh.color = Color.white;
                        } else if (lo_creatureProto.CreatureType == (uint)CreatureDef.TYPE.AGGRESSION) {
                            m_TextMesh.color = Color.red;
                        } else if (lo_creatureProto.CreatureType == (uint)CreatureDef.TYPE.BOSS) {
                            m_TextMesh.color = clrBoss;
                        } else if (lo_creatureProto.CreatureType == (uint)CreatureDef.TYPE.WORLD_BOSS)
                        {
                            m_TextMesh.color = Color.red;
                        } else if (lo_creatureProto.CreatureType == 9) {
                            this.gameObject.SetActive(false);
                            return;
                        } else {

                            //被动怪物（可攻击）
                            if ((CreatureDef.TYPE)lo_creatureProto.CreatureType == CreatureDef.TYPE.PASSIVE) {

                                // Passive, dragon-vein, smash and mine creatures keep their HP bar
                                // always visible. The smash type also turns on the arrow energy
                                // slider and icon, whose value ShowHpValue fills. Any type not
                                // listed here falls through to the text step alone.
                                m_bAlwaysShowHp = true;
                                m_TextMesh.text = m_LocatableController._locatable.Name;
                                ShowNameColor();
                            } else if ((CreatureDef.TYPE)lo_creatureProto.CreatureType == CreatureDef.TYPE.DRAGON_VEIN) {//龙脉不可攻击
                                m_bAlwaysShowHp = true;
                                m_TextMesh.color = Color.white;
                            } else if ((CreatureDef.TYPE)lo_creatureProto.CreatureType == CreatureDef.TYPE.SMASH) //箭塔
                              {
                                m_bAlwaysShowHp = true;
                                m_sliderArrowEnergy.gameObject.SetActive(true);
                                m_ArrowBloodIcon.gameObject.SetActive(true);
                                ShowNameColor();
                            } else if ((CreatureDef.TYPE)lo_creatureProto.CreatureType == CreatureDef.TYPE.MINE)//矿石
                              {
                                m_bAlwaysShowHp = true;
                                m_TextMesh.color = Color.white;
                                ShowNameColor();
                            }
                        }
                        
                        // In the SUB_LEAGUE subtype the bare name is shown and ShowNameColor
                        // recolors it by battle side. Elsewhere the level is inserted through the
                        // localized format from GetCommomState and placed before the name,
                        // replacing any text written in the branches above.
                        if (Hero.MyHero.mapInfo.subType == (int)SceneDef.Type.SUB_LEAGUE)
                        {
                            m_TextMesh.text = m_LocatableController._locatable.Name;
                            ShowNameColor();
                        }
                        else
                        {
                            m_TextMesh.text = string.Format(DataManager.GetCommomState(StateName.eFLevel), m_LocatableController.GetLocatable<Creature>().Level) + " " + m_LocatableController._locatable.Name;
                        }
                    }
                }
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_PLAYER:
                Player player_t = m_LocatableController._locatable as Player;
                // Marks the icon as the hero's own when the guids match; ShowPlayerState reads
                // this flag.
                if (player_t != null && player_t.Guid == Hero.MyHero.Guid) {
                    isHero = true;
                }

                m_TextMesh.text = string.Format("{0}",m_LocatableController._locatable.Name);

                // ShowTitleAndGangName also runs ShowPlayerState, so team and enemy markers are
                // refreshed as part of this step.
                ShowTitleAndGangName();

                ShowNameColor();
                //pk白名环红名
                if (player_t != null && player_t.Guid != Hero.MyHero.Guid && Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_gangInfo != null && player_t.m_gangId != 0) {
                    if (Hero.MyHero.m_gang.m_gangInfo.gauntletInfo.ContainsKey(player_t.m_gangId) ||
                        Hero.MyHero.m_gang.m_gangInfo.gauntletedInfo.ContainsKey(player_t.m_gangId)) {
                        m_TextMesh.color = new Color(255 / 255, 0, 255 / 255);
                    }
                }
                // On trial-ground maps every player keeps a visible HP bar.
                if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_SHILIANCHANG) {
                    m_bAlwaysShowHp = true;
                }
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_TELEPORTOBJECT:
                m_TextMesh.text = m_LocatableController._locatable.Name;
                m_TextMesh.color = OtherColor;
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_STATUE:
                m_TextMesh.text = m_LocatableController._locatable.Name;
                m_TextMesh.color = OtherColor;
                m_TitleMeshRenderer.gameObject.SetActive(false);
                m_FightRankScore.gameObject.SetActive(false);
                break;
            default:
                m_TextMesh.text = m_LocatableController._locatable.Name;
                m_TextMesh.color = OtherColor;
                break;

        }
        // Height and layout are applied immediately rather than through needDirtyPos, so the plate
        // is correct on the same frame. Repos also clears any needDirtyPos request set by the
        // branches above.
        ReCaculateHeight();
        Repos();
    }

    /// <summary>
    /// 以UI的坐标系统来调整位置
    /// </summary>
    public void Repos() {
        // The flag is cleared first so Update skips its own pass. Each child UIWidget is then
        // invalidated so NGUI rebuilds its geometry; GetComponentsInChildren without
        // includeInactive returns only active ones. Finally grid.Reposition lays the rows out
        // again, which is why showing or hiding a row requests this method.
        needDirtyPos = false;
        UIWidget[] widgetArray = gameObject.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgetArray.Length; i++) {
            widgetArray[i].Invalidate(false);
        }

        grid.Reposition();
    }




    /// <summary>
    /// Entry point for binding the icon to a unit. ConfigUnitIcon re-resolves the controller from
    /// m_targetGuid, so the guid must already match locatableController. Only the hero's own icon
    /// starts the once-per-second SetBossTime repeat, which therefore drives the shared world-boss
    /// countdown.
    /// </summary>
    public void SetTarget(LocatableController locatableController) {
        m_LocatableController = locatableController;
        ConfigUnitIcon();
        Player player = m_LocatableController._locatable as Player;
        if (player != null && player.Guid == Hero.MyHero.Guid) {
            InvokeRepeating("SetBossTime", 0, 1);
        }
    }

    /// <summary>
    /// Only the rotation is updated, and nothing happens when the controller or its locatable is
    /// missing.
    /// </summary>
    public void UpdatePosition() {
        if (m_LocatableController != null && m_LocatableController._locatable != null) {
            UpdateRotation();
        }
    }

    public void UpdateRotation() {
        if (CameraController.Instance == null)
            return;
        // Billboarding: the icon's forward axis is aligned with the camera's forward direction so
        // the plate faces the view.
        transform.rotation = Quaternion.LookRotation(CameraController.Instance.ForwardDir);
    }

    void Update() {
        // The HP bar hides 15 real-time seconds after the last ShowHpValue call unless
        // m_bAlwaysShowHp is set. realtimeSinceStartup keeps this timeout independent of
        // Time.timeScale.
        if (m_sliderHp.gameObject.activeSelf && Time.realtimeSinceStartup - m_lastShowHpTime > 15f) {
            if (!m_bAlwaysShowHp)
                m_sliderHp.gameObject.SetActive(false);
        }
        // Batches layout, so any number of row toggles in one frame cost a single Repos here.
        if (needDirtyPos) {
            needDirtyPos = false;
            Repos();
        }
    }

    bool needDirtyPos = false;//是否需要重新排布

    /// <summary>
    /// Stops the countdown repeat. Re-enabling the object does not restart it; only SetTarget does.
    /// </summary>
    void OnDisable() {
        CancelInvoke("SetBossTime");
    }

    public void SetBossTime() {
        // The countdown shows only while both world-boss flags are set and time remains. The first
        // visible tick turns the row on, recalculates the height and requests layout.
        if (SubMenu.isWorldBossLastMatch && SubMenu.isWorldBossMatch && SubMenu.worldBossTimer > 0) {
            if (!m_bossTime.gameObject.activeSelf) {
                m_bossTime.gameObject.SetActive(true);
                ReCaculateHeight();
                needDirtyPos = true;
            }
            // Each call subtracts one second from the shared SubMenu.worldBossTimer, so the hero
            // icon's one-second repeat is what counts the timer down. Convert.ToInt32 rounds to
            // the nearest integer with halves to even: 13.4 shows as 13, and 12.5 as 12.
            SubMenu.worldBossTimer -= 1f;
            m_bossTime.text = string.Format(DataManager.GetStringLangById(98337008), Convert.ToInt32(SubMenu.worldBossTimer).ToString());
        } else {
            // When the match ends or the timer runs out, the row is hidden and layout is
            // requested.
            if (m_bossTime.gameObject.activeSelf) {
                m_bossTime.gameObject.SetActive(false);
                needDirtyPos = true;
            }
        }
    }


    /// <summary>
    /// Routes a changed attribute id to the narrowest refresh. Id 36 only queues SHOW_PLAYER_STATE.
    /// PK and PK mode recolor the name, redo title and gang, and queue the same event. Battle id
    /// and level rebuild the plate through ConfigUnitIcon, and the HP and energy ids update the
    /// bars. Other ids are ignored.
    /// </summary>
    public void AttrChange(uint attrId) {
        if (attrId == 36) {
            MPEventManager.Instance.AddNewEvent(MPETypes.SHOW_PLAYER_STATE);
        }
        //改变PK状态颜色
        else if (attrId == (uint)ValueObjectDef.A_I32_PK || attrId == (uint)ValueObjectDef.A_I32_PK_MODE) {
            ShowNameColor();
            ShowTitleAndGangName();
            MPEventManager.Instance.AddNewEvent(MPETypes.SHOW_PLAYER_STATE);

        } else if (attrId == (uint)ValueObjectDef.A_I32_BATTLE_ID) {
            ShowNameColor();
            ShowTitleAndGangName();
            ConfigUnitIcon();
        } else if (attrId == (uint)ValueObjectDef.A_I32_LEVEL) {
            // A level change rebuilds the plate so the creature's level prefix is rewritten.
            ConfigUnitIcon();

        } else if (attrId == (uint)ValueObjectDef.A_I32_CUR_HP || attrId == (uint)ValueObjectDef.A_I32_MAX_HP || attrId == (uint)ValueObjectDef.A_I32_CUR_ENERGY || attrId == (uint)ValueObjectDef.A_I32_MAX_ENERGY) {

            ShowHpValue();

        }

    }

    /// <summary>
    /// 事件的Receive，和UI一样
    /// </summary>
    /// <param name="args"></param>
    public void OnMPEventHandler(MPEventArgs args) {
        // Events that carry a UID apply only when it matches this unit's guid; the other listed
        // events refresh title, gang and color on every icon that receives them. The checks are
        // separate if statements, so one event can pass several of them. BATTLE_MASTER recolors
        // twice, and TEAM_UPDATE or QUIT_TEAM run ShowPlayerState both in the chain and in the
        // last check.
        if (args.Type == MPETypes.CHANGE_HEAD_SHOW || args.Type == MPETypes.GANG_MEMBER_UPDATE || (args.Type == MPETypes.GANG_MEMBER_UPDATE_ONE && args.UID == m_LocatableController._locatable.Guid)
            || (args.Type == MPETypes.GANG_DELETE && args.UID == m_LocatableController._locatable.Guid) || (args.Type == MPETypes.PLAYER_UPDATE_GANG_NAME && args.UID == m_LocatableController._locatable.Guid)
            || args.Type == MPETypes.BATTLE_MASTER || args.Type == MPETypes.SMASH_RANKINGLIST_UPDATE_LIST || args.Type == MPETypes.ARENA_REFRESH_WIN_COUNT) {
            ShowTitleAndGangName();
            ShowNameColor();
        }
        if (args.Type == MPETypes.BATTLE_MASTER) {
            ShowNameColor();
        } else if (args.Type == MPETypes.GANG_INFO_UPDATE) {
            // After a gang info update, a player whose gang is in either gauntlet dictionary keeps
            // the magenta name. The method then returns, skipping ShowNameColor.
            Player player_t = m_LocatableController._locatable as Player;
            if (player_t != null && player_t.Guid != Hero.MyHero.Guid && Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_gangInfo != null && player_t.m_gangId != 0) {
                if (Hero.MyHero.m_gang.m_gangInfo.gauntletInfo.ContainsKey(player_t.m_gangId) ||
                    Hero.MyHero.m_gang.m_gangInfo.gauntletedInfo.ContainsKey(player_t.m_gangId)) {
                    m_TextMesh.color = new Color(255 / 255, 0, 255 / 255);
                    return;
                }
            }
            ShowNameColor();
        } else if (args.Type == MPETypes.GANG_DELETE) {
            ShowNameColor();
            ShowPlayerState();
        } else if (args.Type == MPETypes.SHOW_PLAYER_STATE || args.Type == MPETypes.TEAM_UPDATE || args.Type == MPETypes.QUIT_TEAM || args.Type == MPETypes.GANG_MEMBER_UPDATE
            || args.Type == MPETypes.GANG_CREATE) {
            ShowPlayerState();
        } else if (args.Type == MPETypes.CHANGE_NAME_SUC) {//改名成功
            // Params[0] must be a boxed ulong guid and Params[1] the new name. Only the icon whose
            // controller guid matches renames its label.
            ulong uid = (ulong)args.Params[0];
            string name = args.Params[1] as string;
            if (m_LocatableController.MyGuid == uid) {
                m_TextMesh.text = name;
            }
        }
        if (args.Type == MPETypes.TEAM_UPDATE || args.Type == MPETypes.QUIT_TEAM || args.Type == MPETypes.TEAM_FOLLOW_UPDATE || args.Type == MPETypes.TEAM_MATCH) {
            ShowPlayerState();
        }
    }

    //显示名称颜色
    void ShowNameColor() {
        // Nothing happens without a label or a hero map. ShowPkValue sets the PK color first.
        // League-style maps then overwrite it with side colors, while other maps keep it except
        // for NPCs.
        if (m_TextMesh == null || Hero.MyHero.mapInfo == null)
            return;
        //在队伍名外圈显示战车标记(双方队长)
        ShowPkValue();
        // On league, statue-occupation and SUB_LEAGUE maps, the side comes from comparing this
        // unit's battle id with the hero's. Different ids mean enemy: red name and chariot sprite
        // car0. Equal ids mean ally: clrBlue name and sprite car1.
        if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_LEAGUE || Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_OCCUPYSTATUE || Hero.MyHero.mapInfo.subType == (int)SceneDef.Type.SUB_LEAGUE) {
            int defender = Hero.MyHero.GetI32Value((uint)ValueObjectDef.A_I32_BATTLE_ID);
            int battlemask = m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_BATTLE_ID);
            if (battlemask != defender) {
                m_TextMesh.color = Color.red;
                //被SC攻打，显示队长的战车
                bool isleader = false;
                // Battle id 1 looks up the unit's low guid among the defender chariot leaders; any
                // other id looks among the attacker leaders. A leader gets the chariot sprite left
                // of the name, so a 100-pixel label places it at x = -(50 + 20) = -70.
                if (battlemask == 1) {
                    isleader = GameSession.Instance.m_leagueHandler.m_defenderChariotLeader.ContainsValue(m_LocatableController._locatable.GuidLow);
                } else {
                    isleader = GameSession.Instance.m_leagueHandler.m_attackerChariotLeader.ContainsValue(m_LocatableController._locatable.GuidLow);
                }
                if (isleader) {
                    if (!iconCar.gameObject.activeSelf) {
                        iconCar.gameObject.SetActive(true);
                        needDirtyPos = true;
                    }
                    iconCar.spriteName = "car0";
                    iconCar.transform.localPosition = new Vector3(-(m_TextMesh.width / 2 + 20), 0, 0);
                } else {
                    if (iconCar.gameObject.activeSelf) {
                        iconCar.gameObject.SetActive(false);
                        needDirtyPos = true;
                    }
                }
            } else if (battlemask == defender) {
                m_TextMesh.color = clrBlue;
                bool isleader = false;
                // Same leader lookup as the enemy branch; only the sprite name and the name color
                // differ.
                if (battlemask == 1) {
                    isleader = GameSession.Instance.m_leagueHandler.m_defenderChariotLeader.ContainsValue(m_LocatableController._locatable.GuidLow);
                } else {
                    isleader = GameSession.Instance.m_leagueHandler.m_attackerChariotLeader.ContainsValue(m_LocatableController._locatable.GuidLow);
                }
                if (isleader) {

                    if (!iconCar.gameObject.activeSelf) {
                        iconCar.gameObject.SetActive(true);
                        needDirtyPos = true;
                    }
                    iconCar.spriteName = "car1";
                    iconCar.transform.localPosition = new Vector3(-(m_TextMesh.width / 2 + 20), 0, 0);
                } else {
                    if (iconCar.gameObject.activeSelf) {
                        iconCar.gameObject.SetActive(false);
                        needDirtyPos = true;
                    }
                }
            }
        } else {
            // Outside those maps only NPC names are recolored here. Players keep the ShowPkValue
            // color, and other types keep the color ConfigUnitIcon set.
            ObjectDef.OBJECT_TYPE g_type = (ObjectDef.OBJECT_TYPE)ObjectDef.GET_TYPE(m_LocatableController._locatable.Guid);
            switch (g_type) {
                case ObjectDef.OBJECT_TYPE.TYPE_NPC:
                    NpcController factController = m_LocatableController as NpcController;
                    if (factController && factController.GetLocatable<Npc>() != null) {
                        if (Hero.MyHero.IsInOtherGang) {
                            m_TextMesh.color = EnemyNpcColor;
                        } else {
                            m_TextMesh.color = NpcColor;
                        }
                    }
                    break;
            }
        }
    }



    void ShowHead() {
        ShowTitleAndGangName();
    }

    /// <summary>
    /// Applies only to players, and not on trial-ground or league maps or when the hero has no map.
    /// For example, a PK value of 45 lies between 30 and 60 and selects clrPkValue[1], while
    /// exactly 30 selects index 0.
    /// </summary>
    void ShowPkValue() {
        Player player = m_LocatableController._locatable as Player;
        if (player == null)
            return;

        if (Hero.MyHero.mapInfo == null || Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_SHILIANCHANG ||
            Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_LEAGUE)
            return;

        if (m_TextMesh == null)
            return;

        //粉红符号
        if (GameSession.Instance.MyHero.Controller.GetComponent<PlayerController>().m_EnemyPlayer.ContainsKey(m_LocatableController._locatable.Guid)) {
            m_TextMesh.color = clrPkValue[3];
            return;
        }

        float fPkValue = m_LocatableController._locatable.GetF32Value((uint)ValueObjectDef.A_I32_PK);
        if (fPkValue <= 30) {
            m_TextMesh.color = clrPkValue[0];
        } else if (fPkValue > 30 && fPkValue < 60) {
            m_TextMesh.color = clrPkValue[1];
        } else if (fPkValue >= 60) {
            m_TextMesh.color = clrPkValue[2];
        }
    }

    float m_lastShowHpTime = 0;

    [HideInInspector]
    public float hpPercent;
    /// <summary>
    /// Needs more than six entries in the unit's value array before reading HP. The percent is
    /// current over max HP, and a max of 0 gives 0 instead of a division by zero; 250 of 1000 gives
    /// 0.25.
    /// </summary>
    public void ShowHpValue() {
        if (m_Hp == null || m_LocatableController == null || m_LocatableController._locatable == null || m_LocatableController._locatable.m_value.Length <= 6)
            return;

        float percent = m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_MAX_HP) == 0 ? 0 : (((float)m_LocatableController._locatable.GetI32Value(
     (uint)ValueObjectDef.A_I32_CUR_HP)) / (float)m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_MAX_HP));

        // For units other than the hero, an escort-type creature also posts Biao_Che_Update with
        // the truncated whole percentage, so 0.257 becomes 25.
        if (m_LocatableController._locatable.Guid != Hero.MyHero.Guid) {
            Player target = m_LocatableController._locatable as Player;
            if (target == null) {
                Creature target1 = m_LocatableController._locatable as Creature;
                if (target1 != null && target1.m_CreatureProto.CreatureType == (uint)CreatureDef.TYPE.ESCORT) {
                    MPEventManager.Instance.AddNewEvent(MPETypes.Biao_Che_Update, (ulong)(percent * 100));
                }
            }
        }

        m_sliderHp.value = percent;

        // Showing the bar requests a layout pass, and Update hides it again after 15 seconds.
        if (!m_sliderHp.gameObject.activeSelf) {
            m_sliderHp.gameObject.SetActive(true);
            needDirtyPos = true;
        }

        // The bar color is settled by a chain of overrides in which the last assignment wins. It
        // starts white, turns green for team or same-gang members, then follows the PK-mode rules,
        // then the map rules, and finally turns red for every non-player.
        Character_Info teamMember = null;
        m_Hp.color = Color.white;
        if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members.TryGetValue(m_LocatableController._locatable.Guid, out teamMember)) {
            m_Hp.color = Color.green;
        }
        Player target_player = m_LocatableController._locatable as Player;
        if (target_player != null) {
            if (Hero.MyHero.m_gang != null && target_player.m_gangId == Hero.MyHero.m_gangId) {
                m_Hp.color = Color.green;
            }
            // The target's battle mask is combined with the hero's PK mode. In army mode the bar
            // starts red, and only team or gang members whose mask has the matching bit turn
            // green. In sign mode the team bit is checked before the gang bit; with neither bit,
            // the bar turns red only if the hero's own PK value is above 0.
            int lo_pkMask = (int)m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_BATTLE_MASK);
            int lo_pkType = Hero.MyHero.GetI32Value((uint)ValueObjectDef.A_I32_PK_MODE);
            if (lo_pkType == (int)Gift.BATTLE_MASK.ARMY_BATTLE_VALIDE) {
                m_Hp.color = Color.red;
                if ((Gift.BATTLE_MASK_COMR.ARMY_BATTLE_TEAM & lo_pkMask) != 0) {
                    if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members.ContainsKey(target_player.Guid)) {
                        m_Hp.color = Color.green;
                    }
                }
                if ((Gift.BATTLE_MASK_COMR.ARMY_BATTLE_GANG & lo_pkMask) != 0) {
                    if (Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_members.ContainsKey(target_player.GuidLow)) {
                        m_Hp.color = Color.green;
                    }
                }
            } else if (lo_pkType == (int)Gift.BATTLE_MASK.SIGN_BATTLE_VALIDE) {
                if ((Gift.BATTLE_MASK_COMR.SIGN_BATTLE_TEAM & lo_pkMask) != 0) {
                    if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members.ContainsKey(m_LocatableController.MyGuid)) {
                        m_Hp.color = Color.green;
                    }
                } else if ((Gift.BATTLE_MASK_COMR.SIGN_BATTLE_GANG & lo_pkMask) != 0) {
                    if (Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_members.ContainsKey(ObjectDef.GET_LOW_GUID(m_LocatableController.MyGuid))) {
                        m_Hp.color = Color.green;
                    }
                } else {
                    if (Hero.MyHero.GetF32Value((uint)ValueObjectDef.A_I32_PK) > 0)
                        m_Hp.color = Color.red;
                }
            } else if ((uint)Hero.MyHero.selfValueMaskObject.GetI32Value((uint)ValueObjectDef.A_I32_CHANGE_TEAM_WISH) == target_player.Guid) {
                m_Hp.color = Color.red;
            }
            // The map rules come last. The hero's own bar is green, and any other player is red on
            // smash, champion and trial-ground maps. On statue-occupation, league and kill maps,
            // players of another gang are red.
            if (target_player.Guid == Hero.MyHero.Guid) {
                m_Hp.color = Color.green;
            } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_SMASH && target_player.Guid != Hero.MyHero.Guid) {
                m_Hp.color = Color.red;
            } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_CHAMPION && target_player.Guid != Hero.MyHero.Guid) {
                m_Hp.color = Color.red;
            } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_SHILIANCHANG && target_player.Guid != Hero.MyHero.Guid) {
                m_Hp.color = Color.red;
            } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_OCCUPYSTATUE && target_player.m_gangId != Hero.MyHero.m_gangId) {
                m_Hp.color = Color.red;
            } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_LEAGUE && target_player.m_gangId != Hero.MyHero.m_gangId) {
                m_Hp.color = Color.red;
            } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_KILL && target_player.m_gangId != Hero.MyHero.m_gangId) {
                m_Hp.color = Color.red;
            }
        }
        if (target_player == null) {
            m_Hp.color = Color.red;
        }

        //更新时间
        m_lastShowHpTime = Time.realtimeSinceStartup;

        // The energy bar is filled only when its slider was turned on, which happens in the smash
        // creature case, and max energy is nonzero. A current energy of 0 gives 0; 30 of 120 gives
        // 0.25.
        if (m_sliderArrowEnergy.gameObject.activeSelf && m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_MAX_ENERGY) != 0) {
            percent = m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_CUR_ENERGY) == 0 ? 0 : (((float)m_LocatableController._locatable.GetI32Value(
            (uint)ValueObjectDef.A_I32_CUR_ENERGY)) / (float)m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_MAX_ENERGY));
            m_sliderArrowEnergy.value = percent;
        }

    }


    /// <summary>
    /// Updates markers for a player icon in three steps: the beat marker, then the enemy icon (both
    /// skipped on the hero's own icon), then the team icon across all player icons.
    /// </summary>
    void ShowPlayerState() {
        Player playerInfo = m_LocatableController._locatable as Player;
        if (playerInfo != null) {
            if (!isHero) {
                bool hasGangFlag = Hero.MyHero.HasFightFlag(2);
                bool hasTeamFlag = Hero.MyHero.HasFightFlag(1);

                // A player whose Level is not above heroLevel, read from selfValueMaskObject at
                // index 7, gets no beat marker from this step. A higher-level player gets it in
                // army PK mode, or in sign mode when their own PK value is above 0. It is cleared
                // again when gang flag 2 or team flag 1 is set and the player belongs to the
                // hero's gang or team.
                int heroLevel = Hero.MyHero.selfValueMaskObject.GetI32Value(7u);
                if (playerInfo.Level <= heroLevel) {
                    m_NameBeat.gameObject.SetActive(false);
                } else {
                    int lo_pkType = Hero.MyHero.GetI32Value((uint)ValueObjectDef.A_I32_PK_MODE);
                    if (lo_pkType == (int)Gift.BATTLE_MASK.ARMY_BATTLE_VALIDE) {
                        m_NameBeat.gameObject.SetActive(true);
                    } else if (lo_pkType == (int)Gift.BATTLE_MASK.SIGN_BATTLE_VALIDE) {
                        if (m_LocatableController._locatable.GetF32Value((uint)ValueObjectDef.A_I32_PK) > 0)
                            m_NameBeat.gameObject.SetActive(true);
                        else {
                            m_NameBeat.gameObject.SetActive(false);
                        }
                    } else {
                        m_NameBeat.gameObject.SetActive(false);
                    }

                    if (hasGangFlag && Hero.MyHero.m_gang != null && playerInfo.m_gangId != 0 && Hero.MyHero.m_gang.m_members.ContainsKey(playerInfo.GuidLow)) {
                        m_NameBeat.gameObject.SetActive(false);
                    }

                    if (hasTeamFlag && Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members.ContainsKey(playerInfo.Guid)) {

                        m_NameBeat.gameObject.SetActive(false);
                    }
                }
                PlayerController focusTarget = m_LocatableController as PlayerController;
                // A change-team-wish match with this player's low guid forces the beat marker on,
                // after all the earlier rules.
                if (Hero.MyHero.selfValueMaskObject.GetI32Value((uint)ValueObjectDef.A_I32_CHANGE_TEAM_WISH) == (int)focusTarget._locatable.GuidLow) {
                    m_NameBeat.gameObject.SetActive(true);
                }
                // The enemy icon uses the target's own PK mode and battle mask. In army mode it
                // shows unless the team or gang bit matches a membership of the hero's. In sign
                // mode it also needs the hero's PK value to be above 0. It sits right of the name
                // at x = width / 2 + 30, for example 65 for a 70-pixel label.
                int lo_targetPkMask = (int)m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_BATTLE_MASK);
                int lo_pkType2 = (int)m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_PK_MODE);

                if (lo_pkType2 == (int)Gift.BATTLE_MASK.ARMY_BATTLE_VALIDE) {
                    bool isInOtherTeam = true;
                    if ((Gift.BATTLE_MASK_COMR.ARMY_BATTLE_TEAM & lo_targetPkMask) != 0) {
                        if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members.ContainsKey(playerInfo.Guid)) {
                            isInOtherTeam = false;
                        }
                    }
                    if ((Gift.BATTLE_MASK_COMR.ARMY_BATTLE_GANG & lo_targetPkMask) != 0) {
                        if (Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_members.ContainsKey(playerInfo.GuidLow)) {
                            isInOtherTeam = false;
                        }
                    }
                    m_enemyIcon.gameObject.SetActive(isInOtherTeam);
                } else if (lo_pkType2 == (int)Gift.BATTLE_MASK.SIGN_BATTLE_VALIDE) {
                    bool isInOtherTeam = true;
                    if ((Gift.BATTLE_MASK_COMR.SIGN_BATTLE_TEAM & lo_targetPkMask) != 0) {
                        if (Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members.ContainsKey(m_LocatableController.MyGuid)) {
                            isInOtherTeam = false;
                        }
                    }
                    if ((Gift.BATTLE_MASK_COMR.SIGN_BATTLE_GANG & lo_targetPkMask) != 0) {
                        if (Hero.MyHero.m_gang != null && Hero.MyHero.m_gang.m_members.ContainsKey(ObjectDef.GET_LOW_GUID(m_LocatableController.MyGuid))) {
                            isInOtherTeam = false;
                        }
                    }
                    if (isInOtherTeam) {
                        if (Hero.MyHero.GetF32Value((uint)ValueObjectDef.A_I32_PK) > 0) {
                            m_enemyIcon.gameObject.SetActive(true);
                        } else {
                            m_enemyIcon.gameObject.SetActive(false);
                        }
                    } else {
                        m_enemyIcon.gameObject.SetActive(false);
                    }
                } else {
                    m_enemyIcon.gameObject.SetActive(false);
                }
                if (m_enemyIcon.gameObject.activeSelf) {
                    m_enemyIcon.gameObject.transform.localPosition = new Vector3(m_TextMesh.width / 2 + 30, 0, 0);
                }
            }
            // Team markers are first cleared on every player icon and on the hero's own icon, then
            // turned on for each current team member, so one call rewrites markers on other icons
            // too. Each member's marker sits 30 pixels left of the name, so an 80-pixel label
            // gives x = -70.
            foreach (KeyValuePair<ulong, LocatableController> item in AppGame.Instance.m_PlayersDir) {
                UnitIcon player_unit = UnitIcon2DManager.Instance.GetUnitIcon(item.Key);
                if (player_unit != null) {
                    player_unit.m_TeamIcon.SetActive(false);
                }
            }
            UnitIcon unit = UnitIcon2DManager.Instance.GetUnitIcon(Hero.MyHero.Guid);
            if (unit != null) {
                unit.m_TeamIcon.SetActive(false);
            }
            if (Hero.MyHero != null && Hero.MyHero.m_Team != null && Hero.MyHero.m_Team.m_members != null && Hero.MyHero.m_Team.m_members.Count != 0) {
                foreach (KeyValuePair<ulong, Character_Info> item in Hero.MyHero.m_Team.m_members) {
                    UnitIcon player_unit = UnitIcon2DManager.Instance.GetUnitIcon(item.Value.guid);
                    if (player_unit != null) {
                        player_unit.m_TeamIcon.SetActive(true);
                        if (!player_unit.m_enemyIcon.activeSelf) {
                            player_unit.m_TeamIcon.transform.localPosition = new Vector3(-(player_unit.m_TextMesh.width / 2 + 30), 0, 0);
                        } else {
                            player_unit.m_TeamIcon.transform.localPosition = new Vector3(-(player_unit.m_TextMesh.width / 2 + 30), 0, 0);
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// 玩家的头顶显示以及帮派显示
    /// </summary>
    void ShowTitleAndGangName() {
        // Only players get title and gang rows, and ShowPlayerState runs first. Champion maps show
        // a win-streak row. Smash maps show a score row when the cached smash list has an entry
        // for this low guid. Other maps show the equipped title, and the gang row is updated last.
        Player player = m_LocatableController._locatable as Player;
        if (player != null) {
            ShowPlayerState();
            if (Hero.MyHero.mapInfo != null) {
                if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_CHAMPION) {
                    m_FightRankScore.gameObject.SetActive(true);
                    if (player.GuidLow == Hero.MyHero.GuidLow) {
                        // The hero's own streak comes from m_Arena; any other player's comes from
                        // the arena enemy count in m_AsyncSmash.
                        m_FightRankScore.text = string.Format(DataManager.GetStringLangById(510000460), Hero.MyHero.m_Arena.contiwinnum);
                    } else {
                        m_FightRankScore.text = string.Format(DataManager.GetStringLangById(510000460), Hero.MyHero.m_AsyncSmash.arenaenemycontiwinnum);
                    }
                    m_FightRankScore.color = new Color(0xee / 255f, 0xd5 / 255f, 0f);
                } else if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_SMASH) {
                    ArenaSmashInfo info = ServerDataCache.Instance._ArenaSmashInfos.Find(item => item.playerId == player.GuidLow);
                    if (info != null) {
                        m_FightRankScore.gameObject.SetActive(true);
                        m_FightRankScore.text = string.Format(DataManager.GetStringLangById(510000462), info.score);
                        m_FightRankScore.color = new Color(0xc3 / 255f, 0x3d / 255f, 0xe5 / 255f);
                    }
                } else {
                    //显示军衔在名字上方
                    if (player.m_currtitle != 0) {
                        // A title id missing from TitleItem.mTemplateDict leaves the rows as they
                        // were. A found title shows its icon and its name, except for display type
                        // 21, where the text is emptied.
                        TitleItem titleItem = null;
                        if (TitleItem.mTemplateDict.TryGetValue(player.m_currtitle, out titleItem)) {
                            if (!m_TitleTextMesh.gameObject.activeSelf) {
                                m_TitleTextMesh.gameObject.SetActive(true);
                                needDirtyPos = true;
                            }
                            DataManager.GetIconPath(titleItem.appearance, m_TitleMeshRenderer, false);
                            m_TitleMeshRenderer.MakePixelPerfect();
                            if (titleItem.destype == 21) {
                                m_TitleTextMesh.text = String.Empty;
                            } else {
                                m_TitleTextMesh.text = titleItem.designationname;
                            }

                            //改变称号颜色
                            uint r = titleItem.textrgb / 1000000;
                            uint g = (titleItem.textrgb / 1000 - r * 1000);
                            uint b = titleItem.textrgb - r * 1000000 - g * 1000;
                            m_TitleTextMesh.color = new Color((float)r / 255, (float)g / 255, (float)b / 255);

                        }
                    } else {
                        if (m_TitleTextMesh.gameObject.activeSelf) {
                            m_TitleTextMesh.gameObject.SetActive(false);
                            needDirtyPos = true;
                        }

                    }
                }
            }
            SetGangName(player);
        }

    }

    /// <summary>
    /// Maps a title id to normalized coordinates in a 2-column, countY-row grid, filled left to
    /// right from the top. Title 1 gives (0, 0.8) and title 4 gives (0.5, 0.6). The arithmetic is
    /// unsigned, so only ids 1 through 10 land inside the grid, and 0 wraps the subtraction.
    /// </summary>
    public static Vector2 GetTitleUIPos(uint title) {
        float x = (float)((title - 1) % 2) / 2.0f;
        float y = (float)((uint)countY - (title - 1) / 2 - 1) / countY;
        return new Vector2(x, y);
    }



    //设置帮派名字和和平为自己的时候高亮显示
    void SetGangName(Player player) {
        // lo_pkType holds the hero's battle id and battlemask holds this unit's. They matter on
        // the hero's own icon, where a nonzero id gives clrBlue, and for other players on league
        // maps, where equal ids give blue and different ids red.
        int lo_pkType = Hero.MyHero.GetI32Value((uint)ValueObjectDef.A_I32_BATTLE_ID);
        int battlemask = m_LocatableController._locatable.GetI32Value((uint)ValueObjectDef.A_I32_BATTLE_ID);
        uint icon = 0;
        // The hero's own gang icon comes from the hero's gang info. Without gang info the method
        // returns before the icon is placed.
        if (player.Guid == Hero.MyHero.Guid) {
            if (player.GangName != string.Empty) {
                if (Hero.MyHero.m_gang == null || Hero.MyHero.m_gang.m_gangInfo == null)
                    return;
                icon = Hero.MyHero.m_gang.m_gangInfo.gangicon;
                DataManager.SetGangIconByIndex(icon, gangicon);
                m_gangTextMesh.text = player.GangName;
                if (!m_gangTextMesh.gameObject.activeSelf) {
                    needDirtyPos = true;
                    m_gangTextMesh.gameObject.SetActive(true);
                }
                if (lo_pkType != 0) {
                    m_gangTextMesh.color = clrBlue;
                } else {
                    m_gangTextMesh.color = ColorGangName;
                }

            } else {
                if (m_gangTextMesh.gameObject.activeSelf) {
                    needDirtyPos = true;
                    m_gangTextMesh.gameObject.SetActive(false);
                }
            }
        } else {
            // For other players the final color is ColorGangName unless the league rule applies. A
            // negative m_gangIcon returns before the icon is set or moved.
            if (player.GangName != string.Empty) {
                m_gangTextMesh.text = player.GangName;
                m_gangTextMesh.color = Color.white;
                if (!m_gangTextMesh.gameObject.activeSelf) {
                    needDirtyPos = true;
                    m_gangTextMesh.gameObject.SetActive(true);
                }
                m_gangTextMesh.color = ColorGangName;
                if (Hero.MyHero.mapInfo.maptype == (int)SceneDef.Type.TYPE_LEAGUE) {
                    if (battlemask != lo_pkType) {
                        m_gangTextMesh.color = Color.red;
                    } else if (battlemask == lo_pkType) {
                        m_gangTextMesh.color = clrBlue;
                    }
                }
                if (player.m_gangIcon < 0)
                    return;
                icon = (uint)player.m_gangIcon;
                DataManager.SetGangIconByIndex(icon, gangicon);

            } else {
                if (m_gangTextMesh.gameObject.activeSelf) {
                    needDirtyPos = true;
                    m_gangTextMesh.gameObject.SetActive(false);
                }

            }
        }
        // The gang icon sits left of the gang label, so a 120-pixel label gives x = -(60 + 20) =
        // -80.
        if (m_gangTextMesh.gameObject.activeInHierarchy) {
            gangicon.transform.localPosition = new Vector3(-(m_gangTextMesh.width / 2 + 20), 0, 0);

        }
    }

    /// <summary>
    /// 得到GameObject的控制器
    /// </summary>
    /// <returns>对应的GameObject控制器</returns>
    private LocatableController GetController() {
        // Looks up the controller in AppGame by the stored guid. The result can be null, and
        // ConfigUnitIcon and ReCaculateHeight check for that.
        LocatableController gc = AppGame.Instance.GetGameObject(m_targetGuid);

        return gc;
    }

    /// <summary>
    /// Re calculates and stores the icon height in m_height and also returns the result.
    /// </summary>
    public float ReCaculateHeight() {
        // Returns 0 without touching m_height when there is no controller, so Height keeps its
        // previous value.
        if (m_LocatableController == null) {
            return 0;
        }
        m_height = m_LocatableController.GetUnitIconHeight();
        return m_height;
    }
}
