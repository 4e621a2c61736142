/*
 * A singleton commander panel for the player's side in a battle map, driven by server commander
 * data and a one-second refresh of creatures and allied players. OnOpen stores the hero's side
 * value, collects the hero's own type-11 creatures and requests commander info. The reply arrives
 * through OnMPEventHandler, which stores the snapshot in commanderInfo and redraws the team and
 * resource widgets. Two click modes, tower repair and team order, disable most BoxColliders under
 * the form and keep them in _colliders. Setting OperationFlag back to TypeNone re-enables them. A
 * separate team-change view sends the rearranged teams as a flat uint list.
 */
using System.Collections.Generic;
using ZalleVik;
using UnityEngine;

public class GangCommanderForm : TableForm
{
    /// <summary>
    /// Current click mode of the form. OnClickRepairTower enters TypeFixTower and the SelectTeam
    /// setter enters TypeTeamOrder; assigning TypeNone through the property leaves either mode.
    /// </summary>
    public enum OperationFlagType
    {
        TypeNone = 0,
        TypeFixTower = 1,
        TypeCallBoss = 2,
        TypeTeamOrder = 3
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null whenever no form object exists.
    /// </summary>
    private static GangCommanderForm mInstance = null;

    public UILabel formName;
    public GameObject mapCommandObj;
    public UILabel teamNum;
    public UIToggle crystalTog;
    public UISprite crystalBtnSpr;
    public UISprite crystalBtnSpr1;
    public UIToggle coreTog;
    public UISprite coreBtnSpr;
    public UILabel crystalNum;
    public UILabel crystalNum1;
    public UILabel coreNum;
    public UIItemGrid teamGrid;
    public UIItemGrid towerGrid;
    public GameObject teamChangeObj;
    public UIItemGrid teamChangeGrid;
    public GameObject gbfun;
    public GameObject gbTeam;
    public UIToggle togFirst;
    public BoxCollider exitboxc;
    /// <summary>
    /// Latest server snapshot, reset to null in OnOpen until a COMMANDER_INFO event arrives;
    /// RefreshTowers adds the leader and team member entries only while it is set.
    /// </summary>
    private BaseCommanderInfo commanderInfo;
    /// <summary>
    /// Hero's I32 value at index 12, read on open and compared with the same index on creatures to
    /// decide which ones count as the hero's own.
    /// </summary>
    private int m_crossHeroCol;
    private GangCommanderForm.OperationFlagType operationFlag;
    private TeamSlot mSelectTeam;
    /// <summary>
    /// Every BoxCollider under the form when a mode started, with exempt entries nulled;
    /// RestoreColliders re-enables only the non-null entries, which are exactly the ones the mode
    /// disabled. Each new mode replaces the array.
    /// </summary>
    private BoxCollider[] _colliders;
    /// <summary>
    /// Own type-11 creatures, filled only by GetMyTower during OnOpen and used by IsChariotCanSee
    /// as the points an enemy type-12 creature must be near.
    /// </summary>
    private List<CreatureController> m_myTower = new List<CreatureController>();

    public GangCommanderForm.OperationFlagType OperationFlag
    {
        get
        {
            return this.operationFlag;
        }
        set
        {
            // The new flag is stored first, and every tower slot is re-evaluated with CanSelect
            // after each change, including the change to TypeNone.
            this.operationFlag = value;
            // Leaving a mode re-enables the colliders it switched off and drops the selected team,
            // clearing its highlight.
            if (this.operationFlag == GangCommanderForm.OperationFlagType.TypeNone)
            {
                this.RestoreColliders();
                if (this.mSelectTeam != null)
                {
                    this.mSelectTeam.IsSelected = false;
                    this.mSelectTeam = null;
                }
            }
            TowerItemSlot[] towerSlots = this.towerGrid.GetComponentsInChildren<TowerItemSlot>();
            for (int i = 0; i < towerSlots.Length; i++)
            {
                towerSlots[i].CanSelect();
            }
        }
    }

    public TeamSlot SelectTeam
    {
        get
        {
            return this.mSelectTeam;
        }
        set
        {
            // A null assignment is ignored and leaves any current selection in place.
            if (value == null)
            {
                return;
            }
            if (this.mSelectTeam == null)
            {
                // A team with mTeamNum 0 is refused with a message, and its highlight is turned
                // back off.
                if (value.mTeamNum == 0u)
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000870u), true);
                    value.IsSelected = false;
                    return;
                }
                this.mSelectTeam = value;
                this.mSelectTeam.IsSelected = true;
                // Going through the property runs the CanSelect pass on tower slots before the
                // colliders are locked below.
                this.OperationFlag = GangCommanderForm.OperationFlagType.TypeTeamOrder;
                // Only four kinds of collider stay enabled: the form's own, the selected team's,
                // the exit button's and the tower slots'. Every other BoxCollider under the form
                // is disabled, so a click can only reach a tower, the same team or the exit.
                BoxCollider formCollider = base.gameObject.GetComponent<BoxCollider>();
                BoxCollider teamCollider = this.mSelectTeam.GetComponent<BoxCollider>();
                BoxCollider[] towerColliders = this.towerGrid.GetComponentsInChildren<BoxCollider>();
                this._colliders = base.gameObject.GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < this._colliders.Length; i++)
                {
                    // Colliders are matched by GetInstanceID. A matched entry is set to null so
                    // that RestoreColliders will not touch it later.
                    if (this._colliders[i].GetInstanceID() == formCollider.GetInstanceID())
                    {
                        this._colliders[i] = null;
                    }
                    else if (this._colliders[i].GetInstanceID() == teamCollider.GetInstanceID())
                    {
                        this._colliders[i] = null;
                    }
                    else if (this._colliders[i].GetInstanceID() == this.exitboxc.GetInstanceID())
                    {
                        this._colliders[i] = null;
                    }
                    else
                    {
                        for (int j = 0; j < towerColliders.Length; j++)
                        {
                            if (this._colliders[i].GetInstanceID() == towerColliders[j].GetInstanceID())
                            {
                                this._colliders[i] = null;
                                break;
                            }
                        }
                        if (!(this._colliders[i] == null))
                        {
                            this._colliders[i].enabled = false;
                        }
                    }
                }
                return;
            }
            // While a team is selected, only a team with the same nIndex cancels the selection;
            // assigning a different team does nothing.
            if (this.mSelectTeam.nIndex == value.nIndex)
            {
                this.mSelectTeam.IsSelected = false;
                this.OperationFlag = GangCommanderForm.OperationFlagType.TypeNone;
            }
        }
    }

    public static GangCommanderForm Instance
    {
        get
        {
            return GangCommanderForm.mInstance;
        }
    }

    public GangCommanderForm() : base()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        GangCommanderForm.mInstance = this;
    }

    private void OnDestroy()
    {
        GangCommanderForm.mInstance = null;
    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_COMMANDER;
    }

    protected override void OnOpen()
    {
        // The side value must be read before GetMyTower, because that method filters creatures
        // against it.
        this.m_crossHeroCol = Hero.MyHero.GetI32Value(12u);
        this.GetMyTower();
        base.OnOpen();
        // Subscribes to attribute changes; OnClose removes the same handler.
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged += new BitMaskObject.OnAttrDataChanged(this.mySelfOnAtrDataChanged);
        this.commanderInfo = null;
        // Writes the backing fields directly, so no collider restore or CanSelect pass runs here.
        this.operationFlag = GangCommanderForm.OperationFlagType.TypeNone;
        this.mSelectTeam = null;
        this.formName.text = DataManager.GetStringLangById(520000554u);
        this.mapCommandObj.SetActive(true);
        this.teamChangeObj.SetActive(false);
        this.crystalTog.value = false;
        this.coreTog.value = false;
        this.RefreshCurrencyNum();
        // The reply is handled as MPETypes.COMMANDER_INFO in OnMPEventHandler, which fills
        // commanderInfo.
        Hero.MyHero.GameServerSession.m_cmderHandler.SendCmderInfo();
        this.OnClickTeam();
        // Runs RefreshTowers at once and then every second until CancelInvoke in OnClose.
        base.InvokeRepeating("RefreshTowers", 0f, 1f);
    }

    private void OnClickTeam()
    {
        this.togFirst.value = true;
        this.gbTeam.SetActive(true);
        this.gbfun.SetActive(false);
    }

    private void OnClickFun()
    {
        this.gbTeam.SetActive(false);
        this.gbfun.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the whole tower grid on each call. Creatures of type 11, 12 and 13 are listed,
    /// except a type-12 creature of another side, which appears only when IsChariotCanSee finds one
    /// of the hero's type-11 creatures near it.
    /// </summary>
    private void RefreshTowers()
    {
        List<UIItemData> towers = new List<UIItemData>();
        foreach (KeyValuePair<ulong, LocatableController> current in AppGame.Instance.m_CreatureDir)
        {
            CreatureController creatureController = current.Value.GetComponent<CreatureController>();
            if (creatureController.m_Creature.m_CreatureProto.CreatureType == 12u || creatureController.m_Creature.m_CreatureProto.CreatureType == 11u || creatureController.m_Creature.m_CreatureProto.CreatureType == 13u)
            {
                int i32Value = creatureController.m_Creature.GetI32Value(12u);
                // Example: the hero's side value is 1. A type-12 creature with value 2 is listed
                // with bMine false, and only if it is in range. A type-13 creature with value 2 is
                // always listed, also with bMine false.
                if (creatureController.m_Creature.m_CreatureProto.CreatureType == 12u && this.m_crossHeroCol != i32Value)
                {
                    if (this.IsChariotCanSee(creatureController.transform.position))
                    {
                        TowerData towerData = new TowerData();
                        towerData.creatureController = creatureController;
                        towerData.bMine = false;
                        towers.Add(towerData);
                    }
                }
                else
                {
                    TowerData towerData2 = new TowerData();
                    towerData2.creatureController = creatureController;
                    towerData2.bMine = (this.m_crossHeroCol == i32Value);
                    towers.Add(towerData2);
                }
            }
        }
        // Once commander data exists, the hero is added as a leader entry, followed by one entry
        // for each team member currently present as a player.
        if (this.commanderInfo != null)
        {
            TowerData towerData3 = new TowerData();
            towerData3.playerController = Hero.MyHero.Controller;
            towerData3.bMine = true;
            towerData3.bIsLeader = true;
            towerData3.bmyTeam = true;
            towers.Add(towerData3);
            foreach (BaseCommanderInfo.BattleTeam team in this.commanderInfo._teams)
            {
                if (team._members.Count > 0)
                {
                    for (int j = 0; j < team._members.Count; j++)
                    {
                        LocatableController locatableController;
                        // A member's _guid is turned into a player GUID with MAKE_GUID. Members
                        // missing from m_PlayersDir, or not a PlayerController, are skipped.
                        if (AppGame.Instance.m_PlayersDir.TryGetValue(ObjectDef.MAKE_GUID(ObjectDef.TYPE_PLAYER, team._members[j]._guid), out locatableController))
                        {
                            PlayerController playerController = locatableController as PlayerController;
                            if (playerController != null)
                            {
                                towerData3 = new TowerData();
                                towerData3.playerController = playerController;
                                towerData3.bMine = true;
                                towerData3.bIsLeader = false;
                                towerData3.bmyTeam = true;
                                towers.Add(towerData3);
                            }
                        }
                    }
                }
            }
        }
        this.towerGrid.DataProvider = towers;
    }

    /// <summary>
    /// Compares squared distance against 900, which means a distance below 30. An offset of
    /// (20,0,20) gives 800 and returns true; (25,0,20) gives 1025 and is rejected. With no own
    /// towers the result is false.
    /// </summary>
    private bool IsChariotCanSee(Vector3 pos)
    {
        foreach (CreatureController current in this.m_myTower)
        {
            Vector3 offset = current.transform.position - pos;
            if (offset.sqrMagnitude < 900f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clears the list first, so calling it again does not duplicate entries.
    /// </summary>
    private void GetMyTower()
    {
        this.m_myTower.Clear();
        foreach (KeyValuePair<ulong, LocatableController> current in AppGame.Instance.m_CreatureDir)
        {
            CreatureController creatureController = current.Value.GetComponent<CreatureController>();
            if (creatureController.m_Creature.m_CreatureProto.CreatureType == 11u)
            {
                int i32Value = creatureController.m_Creature.GetI32Value(12u);
                if (this.m_crossHeroCol == i32Value)
                {
                    this.m_myTower.Add(creatureController);
                }
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        Hero.MyHero.selfValueMaskObject.onAttrDataChanged -= new BitMaskObject.OnAttrDataChanged(this.mySelfOnAtrDataChanged);
        base.CancelInvoke();
    }

    /// <summary>
    /// Attribute changes are ignored while the form is inactive; only ids 16, 17 and 18 update the
    /// currency display.
    /// </summary>
    private void mySelfOnAtrDataChanged(uint attrId)
    {
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        if (attrId == 16u || attrId == 17u || attrId == 18u)
        {
            this.RefreshCurrencyNum();
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// Checks the handler's cmderInfo but reads commanderInfo. OnMPEventHandler assigns one to the
    /// other just before calling, so both refer to the same snapshot.
    /// </summary>
    private void RefreshTeams()
    {
        if (Hero.MyHero.GameServerSession.m_cmderHandler.cmderInfo == null)
        {
            return;
        }
        // The player count is shown against a fixed 20, for example "7/20"; OnClickRequest uses
        // the same limit.
        this.teamNum.text = string.Format("{0}/20", this.commanderInfo._playerCount);
        List<UIItemData> teams = new List<UIItemData>();
        this.commanderInfo._teams.ForEach(delegate(BaseCommanderInfo.BattleTeam i)
        {
            teams.Add(i);
        });
        this.teamGrid.DataProvider = teams;
    }

    /// <summary>
    /// Colours each button and label by affordability: black sprite with red text when short, white
    /// with green otherwise. The first crystal button compares against the GlobalVar 1 value; the
    /// second crystal button and the core button need at least 1.
    /// </summary>
    private void RefreshResourceNum()
    {
        GlobalVar globalVar;
        if (GlobalVar.mTemplateList.TryGetValue(1u, out globalVar))
        {
            if (this.commanderInfo._minorCrystal < globalVar.value)
            {
                this.crystalBtnSpr.color = Color.black;
                this.crystalNum.color = Color.red;
            }
            else
            {
                this.crystalBtnSpr.color = Color.white;
                this.crystalNum.color = Color.green;
            }
        }
        if (this.commanderInfo._bossPoint < 1u)
        {
            this.coreBtnSpr.color = Color.black;
            this.coreNum.color = Color.red;
        }
        else
        {
            this.coreBtnSpr.color = Color.white;
            this.coreNum.color = Color.green;
        }
        if (this.commanderInfo._minorCrystal < 1u)
        {
            this.crystalBtnSpr1.color = Color.black;
            this.crystalNum1.color = Color.red;
        }
        else
        {
            this.crystalBtnSpr1.color = Color.white;
            this.crystalNum1.color = Color.green;
        }
        // Labels read as "required/current". For example, a required value of 5 with 3 crystals
        // shows "5/3" in red.
        this.crystalNum.text = string.Format("{0}/{1}", globalVar.value, this.commanderInfo._minorCrystal);
        this.crystalNum1.text = string.Format("{0}/{1}", globalVar.value, this.commanderInfo._minorCrystal);
        this.coreNum.text = string.Format("{0}/{1}", globalVar.value, this.commanderInfo._bossPoint);
    }

    /// <summary>
    /// Events are dropped while the form object is inactive. COMMANDER_INFO redraws teams and
    /// resources; COMMANDER_RESOURCE_UPDATE redraws only resources.
    /// </summary>
    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!base.gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.COMMANDER_INFO)
        {
            this.commanderInfo = Hero.MyHero.GameServerSession.m_cmderHandler.cmderInfo;
            this.RefreshTeams();
            this.RefreshResourceNum();
        }
        if (args.Type == MPETypes.COMMANDER_RESOURCE_UPDATE)
        {
            this.commanderInfo = Hero.MyHero.GameServerSession.m_cmderHandler.cmderInfo;
            this.RefreshResourceNum();
        }
    }

    /// <summary>
    /// Sends a request order unless the player count has reached 20 or a previous order is too
    /// recent. The packet carries one int chosen by map type 10, map type 11 or any other type, and
    /// is sent with target -1.
    /// </summary>
    private void OnClickRequest()
    {
        if (this.commanderInfo._playerCount >= 20u)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98313003u), true);
            return;
        }
        // Blocks for 60 server time units after SendOrderTime. With SendOrderTime 1000, a server
        // time of 1030 is refused because 1060 > 1030; at 1060 the request goes through.
        if (Hero.MyHero.GameServerSession.m_cmderHandler.SendOrderTime + 60u > Hero.MyHero.GameServerTime)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98313002u), true);
            return;
        }
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)0);
        if (Hero.MyHero.mapInfo.maptype == 10)
        {
            netPacket.Write(98313001);
        }
        else
        {
            if (Hero.MyHero.mapInfo.maptype == 11)
            {
                netPacket.Write(98313000);
            }
            else
            {
                netPacket.Write(0);
            }
        }
        Hero.MyHero.GameServerSession.m_cmderHandler.SendCmderOrder(-1, netPacket);
    }

    /// <summary>
    /// Swaps to the team-change view and fills its grid with the same teams as the map view;
    /// nothing happens before commander data has arrived.
    /// </summary>
    private void OnClickChangeTeam()
    {
        if (this.commanderInfo == null)
        {
            return;
        }
        this.formName.text = DataManager.GetStringLangById(520000555u);
        this.mapCommandObj.SetActive(false);
        this.teamChangeObj.SetActive(true);
        List<UIItemData> teams = new List<UIItemData>();
        this.commanderInfo._teams.ForEach(delegate(BaseCommanderInfo.BattleTeam i)
        {
            teams.Add(i);
        });
        this.teamChangeGrid.DataProvider = teams;
    }

    /// <summary>
    /// Encodes the edited layout as a flat list: first the team count, then for each team its slot
    /// count followed by one guid per slot, with 0 for an empty slot. Two teams with 3 and 2 slots,
    /// one empty, give [2,3,g1,g2,0,2,g3,g4].
    /// </summary>
    private void OnClickEnsureChange()
    {
        List<uint> teamData = new List<uint>();
        TeamChangeSlot[] teamSlots = this.teamChangeGrid.GetComponentsInChildren<TeamChangeSlot>();
        teamData.Add((uint)teamSlots.Length);
        for (int i = 0; i < teamSlots.Length; i++)
        {
            TeamMemberChangeSlot[] memberSlots = teamSlots[i].GetComponentsInChildren<TeamMemberChangeSlot>();
            teamData.Add((uint)memberSlots.Length);
            for (int j = 0; j < memberSlots.Length; j++)
            {
                if (memberSlots[j].Data == null)
                {
                    teamData.Add(0u);
                }
                else
                {
                    teamData.Add(memberSlots[j].Data._guid);
                }
            }
        }
        // After sending, the form returns to the map command view without waiting for a reply.
        Hero.MyHero.GameServerSession.m_cmderHandler.SendUpdateTeam(teamData);
        this.formName.text = DataManager.GetStringLangById(520000554u);
        this.mapCommandObj.SetActive(true);
        this.teamChangeObj.SetActive(false);
    }

    /// <summary>
    /// Re-enables only the colliders the last mode disabled. Nulled exempt entries are skipped, and
    /// nothing happens before any mode has run.
    /// </summary>
    private void RestoreColliders()
    {
        if (this._colliders == null)
        {
            return;
        }
        for (int i = 0; i < this._colliders.Length; i++)
        {
            if (!(this._colliders[i] == null))
            {
                this._colliders[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Toggles repair mode. If crystals are below the GlobalVar 1 value, the toggle is reset and a
    /// message is shown; a second click while in TypeFixTower cancels the mode.
    /// </summary>
    private void OnClickRepairTower()
    {
        GlobalVar globalVar;
        if (GlobalVar.mTemplateList.TryGetValue(1u, out globalVar) && this.commanderInfo._minorCrystal < globalVar.value)
        {
            this.crystalTog.value = false;
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000871u), true);
            return;
        }
        if (this.OperationFlag == GangCommanderForm.OperationFlagType.TypeFixTower)
        {
            this.OperationFlag = GangCommanderForm.OperationFlagType.TypeNone;
            this.crystalTog.value = false;
        }
        else
        {
            this.OperationFlag = GangCommanderForm.OperationFlagType.TypeFixTower;
            this.crystalTog.value = true;
            // Repair mode exempts the form's own collider, the crystal toggle and the tower slots.
            // The exit button's collider is disabled here, unlike in team-order mode.
            BoxCollider formCollider = base.gameObject.GetComponent<BoxCollider>();
            BoxCollider crystalCollider = this.crystalTog.GetComponent<BoxCollider>();
            BoxCollider[] towerColliders = this.towerGrid.GetComponentsInChildren<BoxCollider>();
            this._colliders = base.gameObject.GetComponentsInChildren<BoxCollider>();
            for (int i = 0; i < this._colliders.Length; i++)
            {
                if (this._colliders[i].GetInstanceID() == formCollider.GetInstanceID())
                {
                    this._colliders[i] = null;
                }
                else
                {
                    if (this._colliders[i].GetInstanceID() == crystalCollider.GetInstanceID())
                    {
                        this._colliders[i] = null;
                    }
                    else
                    {
                        for (int j = 0; j < towerColliders.Length; j++)
                        {
                            if (this._colliders[i].GetInstanceID() == towerColliders[j].GetInstanceID())
                            {
                                this._colliders[i] = null;
                                break;
                            }
                        }
                        if (!(this._colliders[i] == null))
                        {
                            this._colliders[i].enabled = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Requires commander data, sends the summon with zero arguments and then drops any active
    /// click mode.
    /// </summary>
    private void OnClickCallBoss()
    {
        if (this.commanderInfo == null)
        {
            return;
        }
        Hero.MyHero.GameServerSession.m_cmderHandler.SendSummonBoss(0u, 0u);
        this.OperationFlag = GangCommanderForm.OperationFlagType.TypeNone;
    }

    /// <summary>
    /// Adding HP needs at least one crystal; otherwise a message is shown and nothing is sent.
    /// </summary>
    private void OnClickAddHp()
    {
        if (this.commanderInfo._minorCrystal < 1u)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510000871u), true);
            return;
        }
        Hero.MyHero.GameServerSession.m_cmderHandler.SendAddHP();
    }

    /// <summary>
    /// In the team-change view, closing only returns to the map view. Otherwise the server is told
    /// the form closed, and then the form itself closes.
    /// </summary>
    private void OnClickClose()
    {
        if (this.teamChangeObj.activeSelf)
        {
            this.formName.text = DataManager.GetStringLangById(520000554u);
            this.mapCommandObj.SetActive(true);
            this.teamChangeObj.SetActive(false);
            return;
        }
        Hero.MyHero.GameServerSession.m_cmderHandler.SendCloseCommanderForm();
        base.SafeClose();
    }
}
