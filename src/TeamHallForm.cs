/*
 * Runs the team hall window: a left-hand list of nine target categories, each of which expands to
 * show its own instance entries. The current selection is kept in public static fields. On open it
 * sends three server requests, rebuilds the category data in ReadyData, and then clicks a starting
 * category through OnClickFirst, unless the team guide flag is set. A category click
 * (BigTypeChangeSelect) collapses the other categories and then either opens the clicked one and
 * clicks an entry in it, or closes it. An entry selection (MapChangeSelect) records the map and
 * target type, then either requests teams or raises a level-update event, depending on rightUI.
 * Both paths lay out the scroll list again a few frames later through WaitForTripleFrame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalleVik;
using System.Collections;

public class TeamHallForm : TableForm {

    /// <summary>
    /// Set in Awake to the instance that woke most recently.
    /// </summary>
    public static TeamHallForm Instance;

    public UIItemGrid leftGrid;
   
    /// <summary>
    /// Refreshed from leftGrid's children, including inactive ones, before each use, so indexes
    /// follow the grid's child order.
    /// </summary>
    public TeamLeftTypeSlot[] allItemInfo;

    private TeamLeftTypeSlot curTypeSlot;
    public TeamLeftInsSlot curInstanceSlot;

   
    public List<UIItemData> leftDataStruct = new List<UIItemData>();

    /// <summary>
    /// These selection fields are static, so they outlive the form. OnOpen does not reset them, so
    /// in ChangeView mode OnClickFirst reopens at the team type chosen last time.
    /// </summary>
    public static string curSelectMapName = string.Empty;
    public static TeamDef.TeamTargetType curSelectTeamType = TeamDef.TeamTargetType.TTT_ALL;

    /// <summary>
    /// ReadyData builds one header per key from 0 to maxLeftTypeNum - 1.
    /// </summary>
    int maxLeftTypeNum = 9;

    public UILabel lbl_title;

    public Team_RightUI rightUI;

    public bool isGuide = false;

    /// <summary>
    /// Index of the last clicked category. WaitForTripleFrame uses it to choose between scrolling
    /// to the end (6 and above) and resetting the list.
    /// </summary>
    public int tmp_BigType = 0;
    public int tmp_ChildIndex = 0;

    /// <summary>
    /// Null for TTT_ALL, and also when no config matches, because TryGetValue writes the default
    /// value on a miss.
    /// </summary>
    public  static Struct_ModuleConfig moduleConfig = null;

    //当前选中的地图id
    public static uint curSelectMapId = 0;
    public static uint curSelectMapType = 0;

    /// <summary>
    /// Copied from MapInfo on entry selection. When the map has no MapInfo row, the values from the
    /// previous selection stay.
    /// </summary>
    public static uint curSelectMapMinLevel = 0;
    public static uint curSelectMapMaxLevel = 0;

    public UIScrollView leftScoll;

    /// <summary>
    /// First MapInfo with maptype 4 and subType 30 whose level range includes the hero's level,
    /// found in ReadyData; null if there is none.
    /// </summary>
    public MapInfo m_mapInfo = null ;

    /// <summary>
    /// Filled from the UID of a BLOOD_VIEW event.
    /// </summary>
    public uint m_bloodMapId;

    public override FormType GetFormType()
    {
           return FormType.FORM_TYPE_NEW_TEAM_HALL;
    }
    public void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_NEW_TEAM_HALL);
    }
    protected override void Awake()
    {
        base.Awake();

        Instance = this;

        // Every category selection in the left grid is routed through BigTypeChangeSelect.
        leftGrid._OnSelect += BigTypeChangeSelect;
    }
    protected override void OnOpen()
    {
        RefreshCurrencyNum();

        // These requests are sent on every open, before the list is built; nothing here waits for
        // their replies.
        Hero.MyHero.GameServerSession.m_TeamHandler.SendGetEvilPretendTimes();
        Hero.MyHero.GameServerSession.m_TeamHandler.SendGetRAIdBaseInfo();
        GameSession.Instance.m_masterHandler.SendGetMySelfInfo();

        // Cleared so that slot references from a previous opening are not reused against the
        // rebuilt grid.
        curTypeSlot = null;
        curInstanceSlot = null;

        base.OnOpen();
        ReadyData();
        //判断是否新手引导第一次进来
        if (Hero.MyHero.isTeamGuid == true )
        {
           
            // The guide flag is consumed on this open, and the list is left with nothing selected.
            Hero.MyHero.isTeamGuid = false ;
            return;
           
        }
       
        OnClickFirst();

    }

    void OnClickFirst()
    {
        int firstType = 0;
        allItemInfo = leftGrid.GetComponentsInChildren<TeamLeftTypeSlot>(true);


        // Outside ChangeView, firstType stays 0 and the first category opens. In ChangeView, the
        // static team type picks the category; for example TTT_BLOOD opens slot 5. Any type not
        // listed also falls back to 0.
        if (rightUI == Team_RightUI.ChangeView)
        {
            switch (TeamHallForm.curSelectTeamType)
            {
                case TeamDef.TeamTargetType.TTT_ALL:
                    firstType = 0;
                    break;
                case TeamDef.TeamTargetType.TTT_RIFT_TRIAL:
                    firstType = 1;
                    break;
                case TeamDef.TeamTargetType.TTT_GREAT_RIFT:
                    firstType = 2;
                    break;
                case TeamDef.TeamTargetType.TTT_BIAO_CHE:
                    firstType = 3;
                    break;
                case TeamDef.TeamTargetType.TTT_MINE_REFRESH :
                    firstType = 4;
                    break;
                case TeamDef.TeamTargetType.TTT_BLOOD :
                    firstType = 5;
                    break;
                case TeamDef.TeamTargetType.TTT_MUL_TOWER:
                    firstType = 6;
                    break;
                case TeamDef.TeamTargetType.TTT_STUDENT_QUEST:
                    firstType = 7;
                    break;
                case TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE:
                    firstType = 8;
                    break;
            }
        }
       
        // Nothing is clicked when the grid has no category slots.
        if (allItemInfo.Length > 0)
        {
            allItemInfo[firstType].OnClickItem();
        }
    }

    public void BigTypeChangeSelect(UIItemSlot selected)
    {
        // Selections are ignored while the form is inactive in the hierarchy.
        if (gameObject.activeInHierarchy == false)
            return;
        if (selected != null)
        {
            tmp_BigType = selected.nIndex;
            curTypeSlot = (TeamLeftTypeSlot)selected;
            allItemInfo = leftGrid.GetComponentsInChildren<TeamLeftTypeSlot>(true);
            
            // Other categories are collapsed only when the chosen slot is itself active; the
            // chosen slot is handled below as a toggle.
            if (allItemInfo.Length > 0 && allItemInfo[selected.nIndex].gameObject.activeSelf == true)
            {
                for (int j = 0; j < allItemInfo.Length; j++)
                {
                    if (j != selected.nIndex)
                    {
                        allItemInfo[j].grid.gameObject.SetActive(false);
                        allItemInfo[j].openFlag.SetActive(false);
                    }
                }
            }

            // Toggle: a hidden child grid is opened and one of its entries is clicked, while a
            // visible one is closed.
            if (curTypeSlot.grid.gameObject.activeSelf == false)
            {
                curTypeSlot.grid.gameObject.SetActive(true);

                // Without the includeInactive argument only active entries are returned, which is
                // why the grid is activated first.
                var childItem = curTypeSlot.grid.GetComponentsInChildren<UIItemSlot>();
               
                if (childItem.Length > 0)
                {

                    // When TeamChallengeForm holds a map id, the loop tries to reselect that map.
                    // Each child is tested against TeamChallengeForm's map type, then
                    // TeamInfoForm's. The search stops at the first matching id, or at the first
                    // child whose type matches neither form, which clicks child 0 instead. If
                    // every child matches a type but none matches the id, no entry is clicked.
                    if (TeamChallengeForm.m_SelectMapId != 0)
                    {
                        // The foreach casts each UIItemSlot to TeamLeftInsSlot, so every child
                        // must be one.
                        foreach (TeamLeftInsSlot item in childItem)
                        {
                            if (TeamChallengeForm.m_SelectMapType != 0 && item.data.mapType == TeamChallengeForm.m_SelectMapType)
                            {
                                if (item.mapId == TeamChallengeForm.m_SelectMapId)
                                {

                                    item.OnClickItem();

                                    break;

                                }
                            }

                            else if (TeamInfoForm.m_SelectMapType != 0 && item.data.mapType == TeamInfoForm.m_SelectMapType)
                            {
                                if (item.mapId == TeamInfoForm.m_SelectMapId)
                                {

                                    item.OnClickItem();

                                    break;

                                }
                            }
                            else
                            {
                                childItem[0].OnClickItem();
                                break;
                            }
                        }
                    }
                    else
                    {
                        childItem[0].OnClickItem();
                    }

                    // openFlag is shown only when the category has at least one entry.
                    curTypeSlot.openFlag.SetActive(true);
                }
            }
            else
            {
                curTypeSlot.grid.gameObject.SetActive(false);
                curTypeSlot.openFlag.SetActive(false);
                // Collapsing changes the list height, so the grid is laid out again a few frames
                // later.
                StartCoroutine(WaitForTripleFrame());

            }

        }
        else
        {
            // Deselection only drops the reference; grids that are already expanded stay as they
            // are.
            curTypeSlot = null;
        }
       
    }
    /// <summary>
    /// Lays out and resets the scroll view after a fixed 0.3 second delay rather than a frame
    /// count.
    /// </summary>
    IEnumerator ResetScView()
    {
        yield return new WaitForSeconds(0.3f);
        leftGrid.Reposition();
        leftGrid.GetComponent<UIScrollView>().ResetPosition();

    }
    public void MapChangeSelect(UIItemSlot selected)
    {
        if (gameObject.activeInHierarchy == false)
            return;
        if (selected != null)
        {
            // Clears the ChangeScView values, when that view exists, before the new map is
            // applied.
            if (ChangeScView.Instance != null)
                ChangeScView.Instance.ResetValues();
            tmp_ChildIndex = selected.nIndex;
            curInstanceSlot = (TeamLeftInsSlot)selected;
            // Name, id and type are stored in statics, so the selection is still available after
            // this slot object is gone.
            curSelectMapName = curInstanceSlot.data.mapName;
            curSelectMapId = curInstanceSlot.mapId;
            curSelectMapType = curInstanceSlot.data.mapType;

            MapInfo info;
            if (MapInfo.mTemplateList.TryGetValue(curSelectMapId, out info))
            {
                curSelectMapMinLevel = info.min_level;
                curSelectMapMaxLevel = info.max_level;
            }

          // The raw numbers stored in ReadyData (2, 0, 1, 30 or a map type) are taken directly as
          // TeamTargetType values.
          curSelectTeamType = (TeamDef.TeamTargetType)curInstanceSlot.data.m_teamTarget;

          // BattleView asks the server for teams with this target; ChangeView only raises a local
          // event.
          if (rightUI == Team_RightUI.BattleView)
          {
              GameSession.Instance.m_TeamHandler.SendGetTeamsByTarget(curSelectTeamType);
          }
          else if (rightUI == Team_RightUI.ChangeView)
          {
              MPEventManager.Instance.AddNewEvent(MPETypes.TEAM_CHANGE_LV_UPDATE);
          }

          if (curSelectTeamType != TeamDef.TeamTargetType.TTT_ALL)
          {

              var configId = DataManager.GetConfigIdByTeamType(curSelectTeamType);

              Struct_ModuleConfig.mTemplateList.TryGetValue((int)configId, out moduleConfig);
             
          }
          else
          {
              moduleConfig = null;
          }
          

          // The layout pass runs only while the scroll list is shown.
          if (leftScoll.gameObject.activeSelf == true)
          {
             StartCoroutine(WaitForTripleFrame());
           
          }
        }
        else
        {
            curInstanceSlot = null;
        }
    }
    /// <summary>
    /// Waits for three end-of-frame points so that objects switched on or off by the click are in
    /// place before Reposition and CalculateEnable run. Categories 6 to 8 are the last three
    /// headers, so a vertical drag amount of 1 keeps their expanded entries in view; lower indices
    /// reset the list instead.
    /// </summary>
    IEnumerator WaitForTripleFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        leftGrid.Reposition();
        leftScoll.CalculateEnable();

        if (tmp_BigType >= 6)
        {
            leftScoll.SetDragAmount(0.0F, 1.0F, false);
        }
        else
        {
            leftScoll.ResetPosition();
        }
        
    }
    protected override void OnReset()
    {
        base.OnReset();
        
    }
    /// <summary>
    /// Builds nine category headers, each holding its child entry list, and gives them to leftGrid.
    /// Template entries are sorted into buckets by map type. In the code below, "first" means first
    /// in the dictionary's enumeration order, and each indexed bucket must be non-empty or the
    /// lookup throws.
    /// </summary>
    void ReadyData()
    {
        leftDataStruct.Clear();                                                //大类的列表
        var eventInstanceGrid = new List<UIItemData>();                         //重大事件的副本列表
        var expInstanceGrid = new List<UIItemData>();                           //试炼副本的列表
        var greatRiftGrid = new List<UIItemData>();                             //大裂缝的副本列表
        var TowerInstanceGrid = new List<UIItemData>();                         //裂缝副本列表
        var BloodInstanceGrid = new List<UIItemData>();                         //诛魔的副本列表
        var guaJiInstanceGrid = new List<UIItemData>();                         //挂机副本列表

        maxLeftTypeNum = 9;

        //新增9类 指引任务列表
        var instanceGrid = new Dictionary<int, List<UIItemData>>();

        for (int i = 0; i < maxLeftTypeNum; i++)
        {
            instanceGrid[i] = new List<UIItemData>();
        }

        m_mapInfo = null ;

        // Stops at the first match, so when level ranges overlap, enumeration order decides which
        // map is kept.
        foreach (KeyValuePair<uint, MapInfo> kvp in MapInfo.mTemplateList)
        {
            if (kvp.Value.maptype == 4 && kvp.Value.subType == 30)
            {
                if (Hero.MyHero.Level >= kvp.Value.min_level && Hero.MyHero.Level <= kvp.Value.max_level)
                {
                    m_mapInfo = kvp.Value;
                    break;
                }
            }
        }

        foreach (var useData in MapInstanceAttr.mTemplateList.Values)
        {
            //重大事件的类型为33
            if (useData.mapType == (uint)Team_InstanceType.MajorEvent)
            {
                eventInstanceGrid.Add(useData);
            }
            //试炼的类型为24
            if (useData.mapType == (uint)Team_InstanceType.JehadTrial)
            {
                expInstanceGrid.Add(useData);
            }
            //大裂缝的类型为37
            if (useData.mapType == (uint)Team_InstanceType.GreatRift)
            {
                greatRiftGrid.Add(useData);
            }
            //裂缝试炼的类型为39
            if (useData.mapType == (uint)Team_InstanceType.RiftTrial)
            {
                TowerInstanceGrid.Add(useData);
            }
            //诛魔的类型为38
            if (useData.mapType == (uint)Team_InstanceType.Blood)
            {
                BloodInstanceGrid.Add(useData);
            }
            //挂机副本的类型为30
            if (useData.mapType == 30)
            {
                guaJiInstanceGrid.Add(useData);
            }
        }

        //发布队伍界面的大类
        TeamInsData teamData1 = new TeamInsData();
        //重大事件的固定值为2
        teamData1.m_teamTarget = 2;
        // A fixed entry not tied to any template, with target 2 and map type 0.
        teamData1.mapType = 0;

        // Each entry name is wrapped in an NGUI colour tag, and the closing [-] restores the
        // previous colour.
        teamData1.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001150));

        instanceGrid[(int)Team_LeftType.All].Add(teamData1);
        /////////////////////////////////////////////////////////////////////////////////

        TeamInsData teamData2 = new TeamInsData();
        //试炼的固定值为0
        teamData2.m_teamTarget = 0;
        teamData2.mapType = 35;

        teamData2.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001151));

        instanceGrid[(int)Team_LeftType.Jehad].Add(teamData2);
        /////////////////////////////////////////////////////////////////////////////////

        for (int i = 0; i < 3; i++)
        {
            TeamInsData teamData3 = new TeamInsData();
            // Takes MajorEvent entries 0, 4 and 8, so at least nine must exist. The name stays
            // unset when Map_great_rift has no row for the id.
            var mapGrid3 = (MapInstanceAttr)eventInstanceGrid[4 * i];
            teamData3.mapId = mapGrid3.id;
            teamData3.m_teamTarget = (uint)mapGrid3.mapType;
            teamData3.mapType = mapGrid3.mapType;
            Map_great_rift mapdata;
            if (Map_great_rift.mTemplateDic.TryGetValue(mapGrid3.id, out mapdata))
            {
                teamData3.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(mapdata.nameId));
            }


            instanceGrid[(int)Team_LeftType.GreatRiftret].Add(teamData3);
        }
        /////////////////////////////////////////////////////////////////////////////////

        TeamInsData teamData4 = new TeamInsData();
        // The first JehadTrial template is filed under Team_LeftType.Blood, whose header uses the
        // same string id, 510001152.
        var teamGrid24 = (MapInstanceAttr)expInstanceGrid[0];
        teamData4.mapId = teamGrid24.id;
        teamData4.m_teamTarget = (uint)Team_InstanceType.JehadTrial;
        teamData4.mapType = teamGrid24.mapType;

        teamData4.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001152));

        instanceGrid[(int)Team_LeftType.Blood].Add(teamData4);
        /////////////////////////////////////////////////////////////////////////////////
        
        
        TeamInsData teamData7 = new TeamInsData();
        // The first Blood template is filed under Multiple_Tower, whose header uses string id
        // 510001153.
        var teamGrid38 = (MapInstanceAttr)BloodInstanceGrid[0];
        teamData7.mapId = teamGrid38.id;
        teamData7.m_teamTarget = (uint)Team_InstanceType.Blood; 
        teamData7.mapType = teamGrid38.mapType;

        teamData7.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001153));

        instanceGrid[(int)Team_LeftType.Multiple_Tower].Add(teamData7);
        /////////////////////////////////////////////////////////////////////////////////

        TeamInsData teamData6 = new TeamInsData();
        // The first GreatRift template is filed under EvilPretend, whose header uses string id
        // 510001154.
        var teamGrid37 = (MapInstanceAttr)greatRiftGrid[0];
        teamData6.m_teamTarget = (uint)Team_InstanceType.GreatRift;
        teamData6.mapId = teamGrid37.id;
        teamData6.mapType = teamGrid37.mapType;

        teamData6.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001154));

        instanceGrid[(int)Team_LeftType.EvilPretend].Add(teamData6);
        /////////////////////////////////////////////////////////////////////////////////

        TeamInsData teamData9 = new TeamInsData();
        // The master task entry uses fixed values instead of a template: map id 9999 and target 1.
        teamData9.mapId = 9999;
        teamData9.m_teamTarget = 1;
        teamData9.mapType = 0;
        
        teamData9.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001155));
        
        instanceGrid[(int)Team_LeftType.MasterTask].Add(teamData9);
        /////////////////////////////////////////////////////////////////////////////////
        
       
        TeamInsData teamData8 = new TeamInsData();
        // The first RiftTrial template is filed under BiaoChe, whose header uses string id
        // 510001156.
        var teamGrid39 = (MapInstanceAttr)TowerInstanceGrid[0];
        teamData8.mapId = teamGrid39.id;
        teamData8.m_teamTarget = (uint)Team_InstanceType.RiftTrial;
        teamData8.mapType = teamGrid39.mapType;

        teamData8.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(510001156));

        instanceGrid[(int)Team_LeftType.BiaoChe].Add(teamData8);
        /////////////////////////////////////////////////////////////////////////////////

        for (int i = 0; i < 4; i++)
        {
            TeamInsData teamData10 = new TeamInsData();
            // Uses the first four type-30 templates, so at least four are needed. The name comes
            // from MapInfo.display_id and stays unset if that row is missing.
            var teamGrid30 = (MapInstanceAttr)guaJiInstanceGrid[i];
            teamData10.mapId = teamGrid30.id;
            teamData10.m_teamTarget = 30;
            teamData10.mapType = teamGrid30.mapType;
            MapInfo mapInfo;
            if (MapInfo.mTemplateList.TryGetValue(teamGrid30.id, out mapInfo))
            {  
                teamData10.mapName = string.Format("[3188d0ff]{0}[-]", DataManager.GetStringLangById(mapInfo.display_id));
            }
            instanceGrid[(int)Team_LeftType.GuaJiInstance].Add(teamData10);
        }

        // Header i is the category whose Team_LeftType value is i, and it receives instanceGrid[i]
        // as its children. Most headers reuse the string id of their entry; GreatRiftret and
        // GuaJiInstance use ids of their own.
        for (int i = 0; i < maxLeftTypeNum; i++)
        {
             TeamLeftData data2 = new TeamLeftData();

             switch ((Team_LeftType)i)
            {
                case Team_LeftType.All:

                    data2.name = DataManager.GetStringLangById(510001150);
                        //"重大事件";
                    break;
                case Team_LeftType.Jehad:

                    data2.name = DataManager.GetStringLangById(510001151);
                        //"勇者试炼";
                    break;
                case Team_LeftType.GreatRiftret:

                    data2.name = DataManager.GetStringLangById(510001157);
                        //"大裂缝";
                    break;
                case Team_LeftType.Blood:

                    data2.name = DataManager.GetStringLangById(510001152);
                        //"诛邪";
                    break;
                case Team_LeftType.EvilPretend :

                    data2.name = DataManager.GetStringLangById(510001154);
                    break;
                case Team_LeftType.MasterTask:

                    data2.name = DataManager.GetStringLangById(510001155);
                        //"师徒任务";
                    break;
                case Team_LeftType.BiaoChe:

                    data2.name = DataManager.GetStringLangById(510001156);
                        //"镖车护送";
                    break;
                case Team_LeftType.Multiple_Tower:

                    data2.name = DataManager.GetStringLangById(510001153);
                    //"多塔";
                    break;
                case Team_LeftType.GuaJiInstance:
                    data2.name = DataManager.GetStringLangById(98336000);
                    //"挂机副本";
                    break;
            }

            data2.gridList = instanceGrid[i];
            leftDataStruct.Add(data2);
            
        }

        leftGrid.DataProvider = leftDataStruct;
    }

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        // Events are ignored while the form's own object is inactive.
        if(!gameObject.activeSelf)
        {
            return;
        }
        if (args.Type == MPETypes.BLOOD_VIEW)
        {
            // The UID is narrowed to uint and stored, then Dirty(true) is called.
            m_bloodMapId = (uint)args.UID;
            Dirty(true);
        }
    }
}

public class TeamOtherMemData : UIItemData
{
    public uint cls;
    public uint level;
}
