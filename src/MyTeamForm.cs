/*
 * Drives the "my team" panel. On open it shows the TeamMainForm table. On reset it refreshes the
 * currency count, the level range and target name, the enter-button state, the leader-only apply
 * button, and the application red dot, all read from Hero.MyHero.m_Team. OnClickEnter passes the
 * team target through a series of checks: leader only, student quest, offline members, no target,
 * arena map, module gates. It then either paths the hero to the matching NPC or opens another
 * view. The event handler marks the form dirty on team or friend changes and closes it on quitting
 * the team. On RIFT_UPDATA it stores the map id and sends the rift-enter request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;
using Object = UnityEngine.Object;

public class MyTeamForm : TableForm
{
    public static MyTeamForm Instance;
    public UILabel lbl_name;
    public UILabel lbl_level;
    /// <summary>
    /// Reusable buffer for EnterMultipleInstance; it is cleared before each fill.
    /// </summary>
    List<UIItemData> m_itemData = new List<UIItemData>();

    public UIItemData mapHallInfo;

    /// <summary>
    /// 队伍目标
    /// </summary>
    public TeamDef.TeamTargetType m_teamTarget;

    /// <summary>
    /// Filled from the UID of a BLOOD_VIEW event.
    /// </summary>
    public uint m_bloodMapId = 0;
    /// <summary>
    /// Section id sent with the rift map request in ReqSectionId; it stays 0 until something
    /// assigns it.
    /// </summary>
    public uint curSectionId = 0;

    /// <summary>
    /// Set from the UID of a RIFT_UPDATA event and sent by EnterGreatRiftMapId.
    /// </summary>
    public uint trueBigMapId;

    public UIItemGrid mapGrid;


    /// <summary>
    /// 按钮名称
    /// </summary>
    public UILabel lblBtnName;

    public GameObject go_applyBtn;

    public UIButton btnEnter;

    /// <summary>
    /// One-shot flag read by OneKeySpeakMatch. It is cleared before acting, so the speak and
    /// auto-match run at most once each time it is set.
    /// </summary>
    public bool isChangeRespone = false;

    public GameObject go_TeamApplyPoint;


    /// <summary>
    /// 显示一键申请按钮
    /// </summary>
    public void ShowApplyBtn()
    {
        // When the hero has no team, the button's current active state is left unchanged.
        if (Hero.MyHero.m_Team != null)
        {
            if (Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
            {
                go_applyBtn.SetActive(true);

            }
            else
            {
                go_applyBtn.SetActive(false);
            }
        }
    }
    protected override void OnOpen()
    {
        base.OnOpen();
        OnClickMyTeamMainView();
    }

    protected override void OnReset()
    {
        base.OnReset();
        RefreshCurrencyNum();
        if (Hero.MyHero.m_Team != null)
        {
            ShowApplyBtn();
            // The team target is cached in m_teamTarget because OnClickEnter later branches on
            // this copy.
            m_teamTarget = Hero.MyHero.m_Team.m_teamTarget;
            ShowLevelLimit(Hero.MyHero.m_Team.m_teamLimitLevelMin, Hero.MyHero.m_Team.m_teamLimitLevelMax);
            lbl_name.text = UnityHelper.ShowTeamTargetName(m_teamTarget);

            OneKeySpeakMatch();
            // With no specific target (TTT_ALL), the enter button is shown in its off state with
            // the "qieyebutton" sprite. OnClickEnter also rejects TTT_ALL with a message.
            if (m_teamTarget == TeamDef.TeamTargetType.TTT_ALL)
            {
                UnityHelper.ShowOrHideBtn(btnEnter, false, DataManager.GetStringLangById(98321004), "qieyebutton");
            }
            else
            {
                UnityHelper.ShowOrHideBtn(btnEnter, true, DataManager.GetStringLangById(98321004), "qieyebut2");
            }
           
        }

        // The red dot is refreshed even when the hero has no team; ShowTeamTip then hides it.
        ShowTeamTip();
    }

    public void OneKeySpeakMatch()
    {
        if (isChangeRespone)
        {
            //喊话
            isChangeRespone = false;
            // Both forms must exist. If either is null, the flag has already been cleared and
            // nothing runs.
            if (TeamChallengeForm.Instance != null && TeamMainForm.Instance != null)
            {
                if (TeamChallengeForm.Instance.IsSpeak)
                {
                    TeamMainForm.Instance.OnClickSpeak();
                }

                //自动匹配
                if (TeamChallengeForm.Instance.IsAutoMatch)
                {
                    // The matching flag is cleared first, so OnClickAutoMatch sees no match in
                    // progress.
                    TeamHandler.m_isMathing = false;
                    TeamMainForm.Instance.OnClickAutoMatch();
                }
            }
        }
    }

    /// <summary>
    /// 当前队伍等级
    /// </summary>
    /// <param name="levelLimitMin"></param>
    /// <param name="levelLimitMax"></param>
    private void ShowLevelLimit(uint levelLimitMin, uint levelLimitMax)
    {
        // The format string receives min then max, for example 30 and 50.
        lbl_level.text = string.Format(DataManager.GetStringLangById(510001131), levelLimitMin, levelLimitMax);
    }


    /// <summary>
    /// 我的队伍大界面
    /// </summary>
    void OnClickMyTeamMainView()
    {
        this.SetNextTable("TeamMainForm");
    }

    public void OnClickApplyTeamView()
    {
        // With no pending applications, a message is shown and the apply form is not pushed.
        if (Hero.MyHero.m_Social._BloodFriendAddList.Count == 0)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98335149), true);
            return;
        }
        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_TEAM_APPLY);
    }

    /// <summary>
    /// 调换队伍目标切换队伍
    /// </summary>
    public void OnClickChange()
    {
        // Only the leader can change the target, and only with 5 or fewer members. For example, 6
        // members gets message 1825437. On success, TeamHallForm opens on its TeamChallengeForm
        // table in ChangeView mode.
        if (Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
        {
            if (Hero.MyHero.m_Team.m_members.Count > 5)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(1825437), true);
            }
            else
            {
                TeamHallForm form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEW_TEAM_HALL) as TeamHallForm;
                if (form != null)
                {
                    form.SetNextTable("TeamChallengeForm");
                    form.lbl_title.text = DataManager.GetStringLangById(510001133);
                    form.rightUI = Team_RightUI.ChangeView;
                }
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001134), true);
        }
    }

    /// <summary>
    /// 根据目标点进入
    /// </summary>
    public void OnClickEnter()
    {
        if (Hero.MyHero.m_Team == null)
            return;

        // Every branch below requires the hero to be the team leader.
        if (Hero.MyHero.Guid != Hero.MyHero.m_Team.m_leaderGuid)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001135), true);
            return;
        }

        // The student quest is handled before the offline and no-target checks. If quest log 107
        // exists the hero goes to its quest giver; otherwise the hero paths to the student NPC. In
        // both cases the forms close back to main.
        if (m_teamTarget == TeamDef.TeamTargetType.TTT_STUDENT_QUEST)
        {
            if (Hero.MyHero.m_QuestLogs[107] != null)
            {
                Hero.MyHero.GoToQuester(Hero.MyHero.m_QuestLogs[107].GetQuestId());
                MainUILayer.Instance.ClearFormUntilMain();
            }
            else
            {
                Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_STUENDT),
                    null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                MainUILayer.Instance.ClearFormUntilMain();
            }
            return;
        }

        // Entry is refused while TeamMainForm reports a member offline.
        if (TeamMainForm.Instance.isOtherOutLine)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100725), true);
            return;
        }
        if (m_teamTarget == TeamDef.TeamTargetType.TTT_ALL)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001136), true);
        }
        else
        {
            // Entry is refused while the hero is on an arena-type map.
            if (Hero.MyHero.mapInfo != null
                && Hero.MyHero.mapInfo.maptype == (uint)MapInfo.EMAPTYPE.MT_JINGJI)
            {
                MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000101),
                    DataManager.GetCommandName(CommandName.eOK), null);
            }
            else
            {
                // The module config comes from the hall's current team type,
                // TeamHallForm.curSelectTeamType, not from m_teamTarget. It must pass both the
                // general enter check and the open-time check.
                Struct_ModuleConfig.EModule config = DataManager.GetConfigIdByTeamType(TeamHallForm.curSelectTeamType);

                if (!UnityHelper.CheckCanEnter((int) config))
                {
                    return;
                }
                //检测开放次数
                if (!UnityHelper.CheckCanEnterByOpenTime((int) config))
                {
                    return;
                }
                // Targets without a case here do nothing after passing the checks. Most cases path
                // to an NPC and then pop forms down to the main view.
                switch (m_teamTarget)
                {
                    case TeamDef.TeamTargetType.TTT_RIFT_TRIAL:
                        //一条龙 接npc
                        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ONE_DRAGON),
                            null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);

                        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                        break;
                    case TeamDef.TeamTargetType.TTT_MUL_TOWER:
                        //九重天榜 接npc
                        OnClickGoToTowerNpc();
                        break;
                    case TeamDef.TeamTargetType.TTT_GREAT_RIFT:
                        //大秘境 接npc
                        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIG_MIJING),
                            null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                        break;
                    case TeamDef.TeamTargetType.TTT_BLOOD:
                        //禁地 接npc
                        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_XUEMOMAP),
                           null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                        break;
                    case TeamDef.TeamTargetType.TTT_MINE_REFRESH:
                        //妖矿 寻妖
                        EnterMineRefresh();
                        break;
                    case TeamDef.TeamTargetType.TTT_GUAJI_INSTANCE:
                        //妖魔挂机
                        NpcPrototype.SubActivityType sub = 0;
                        // The hang-up activity tier is picked by level. Level 55 gets GUAJI_3, 45
                        // gets GUAJI_2 and 35 gets GUAJI_1. Below 30, sub stays 0 and that 0 is
                        // passed as the subtype.
                        if (Hero.MyHero.Level >= 50)
                        {
                            sub = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_3;
                        }
                        else if (Hero.MyHero.Level >= 40)
                        {
                            sub = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_2;
                        }
                        else if (Hero.MyHero.Level >= 30)
                        {
                            sub = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_1;
                        }

                        Hero.MyHero.AutoWayToNpc(
                            (uint)
                                DataManager.GetFactionSubType(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ACTIVITY,
                                    (uint)sub), null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                        break;
                    case TeamDef.TeamTargetType.TTT_BIAO_CHE:
                        //劫镖
                        if (Hero.MyHero.m_Team.m_members.Count < 2)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98312020), true);
                            return;
                        }
                        if (Hero.MyHero.m_Team.m_members.Count > 4)
                        {
                            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98312021), true);
                            return;
                        }
                        foreach (var item in Hero.MyHero.m_Team.m_members)
                        {
                            if (item.Value.lastLevel < 30)
                            {
                                HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(98312015), item.Value.name), true);
                                return;
                            }
                        }
                        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOCHE_INS),
                       null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
                        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                        break;

                }
            }
        }
    }

    /// <summary>
    /// Paths to the nine-tower NPC and pops forms to the main view.
    /// </summary>
    void OnClickGoToTowerNpc()
    {
        Hero.MyHero.AutoWayToNpc((uint)DataManager.GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_NINE_TOWER),
            null, MoveToAction.MoveToType.MOVE_TO_NONE, 0);
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }



    /// <summary>
    /// 妖矿 寻妖玩法
    /// </summary>
    void EnterMineRefresh()
    {
        // Mine refresh only opens the EvilPretendFindView tips view.
        RefreshTips();
    }

    /// <summary>
    /// 寻妖tips界面
    /// </summary>
    void RefreshTips()
    {
        MainUILayer.Instance.PushForm("EvilPretendFindView");
    }

    private void CloseMineRefresh()
    {

    }

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_NEW_MY_TEAM;
    }

    void OnClickClose()
    {
        Form.SafeClose(FormType.FORM_TYPE_NEW_MY_TEAM);
    }
    protected override void Awake()
    {
        base.Awake();
        MyTeamForm.Instance = this;
    }

    /// <summary>
    /// 进入多倍体力副本
    /// </summary>
    void EnterMultipleInstance()
    {
        // Needs at least 2 members. The candidates are TeamHallForm.curSelectMapId plus the first
        // double-power template map, if one exists. Random.Range with int bounds excludes the max,
        // so with 2 candidates each has a one-in-two chance.
        if (Hero.MyHero.m_Team.m_members.Count <= 1)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001137), true);
            return;
        }
        List<uint> mapId = new List<uint>();
        mapId.Add(TeamHallForm.curSelectMapId);
        m_itemData.Clear();
        foreach (var item in JehadMap.mTemplateList)
        {
            if (item.subType == (uint)MapInfo.EMAPSUBTYPE.MST_DOUBLE_POWER_INS)
            {
                m_itemData.Add(item);
            }
        }
        if (m_itemData.Count > 0)
        {
            uint mapId1 = ((JehadMap)m_itemData[0]).mapId;
            mapId.Add(mapId1);
        }
        Int32 random = UnityEngine.Random.Range(0, mapId.Count);
        Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallenge(mapId[random]);

    }
    /// <summary>
    /// 进入禁地副本
    /// </summary>
    void EnterBloodInstance()
    {
        // Needs at least 3 members and a passing BooldSeekerCountJudge check. The challenge is
        // then sent by team target rather than by map id.
        if (Hero.MyHero.m_Team.m_members.Count < 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(510001138), true);
            return;
        }
        //寻血兽族
        if (!UnityHelper.BooldSeekerCountJudge(MapInfo.EMAPSUBTYPE.MST_BLOOD_INS))
        {
            return;
        }
        Hero.MyHero.GameServerSession.m_TeamHandler.SendLeadTeamChallengeByTeamTarget(m_teamTarget);
    }

    /// <summary>
    /// 进入大秘境副本
    /// </summary>
    public void EnterGreatRiftInstance(MapInstanceAttr mapData)
    {
        // Only the first required item is checked. For example, holding 2 when 3 are needed shows
        // the missing-item message. After the remaining-count check, a confirm box asks to spend
        // the items, and OK calls ReqSectionId.
        uint itemCount = Hero.MyHero.GetItemStorage().GetItemCount(mapData.needItemId[0],false);
        uint needItemCount = mapData.needItemNum[0];
        if (itemCount < needItemCount)
        {
            HintUILayer.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(510001139), DataManager.GetItemName(mapData.needItemId[0])), true);
            return;
        }
        //检测开放次数
        if (!UnityHelper.CheckCanEnterByRemainCount(MapInfo.EMAPSUBTYPE.MST_GREAT_RIFT_INS))
        {
            return;
        }
        MessageManager.Instance.PopMsgBox(String.Format(DataManager.GetStringLangById(510001140), mapData.needItemNum[0], DataManager.GetItemName(mapData.needItemId[0])),
            DataManager.GetCommandName(CommandName.eOK), new Response(ReqSectionId), DataManager.GetCommandName(CommandName.eCancel), null);
    }
    public void ReqSectionId(MessageBox messageBox)
    {
        // Difficulty is the member count plus one, so 3 members gives 4.
        uint difficulty = (uint)(Hero.MyHero.m_Team.m_members.Count + 1);
        GameSession.Instance.m_TeamHandler.Send_GET_RIFT_MAP(this.curSectionId, difficulty);

    }
    public void EnterGreatRiftMapId(MessageBox messageBox)
    {
        // The message box argument is not read, which is why the event handler can call this with
        // null.
        GameSession.Instance.m_TeamHandler.SendRIFT_ENTER(this.trueBigMapId);
    }

    /// <summary>
    /// 根据队伍申请数量判断是否显示红点
    /// </summary>
    void ShowTeamTip()
    {
        // The red dot shows only when social data exists, there are applications, and the hero
        // leads a team.
        if (Hero.MyHero.m_Social != null)
        {
            if (Hero.MyHero.m_Social._BloodFriendAddList.Count == 0)
            {
                go_TeamApplyPoint.SetActive(false);
                return;
            }
            else if (Hero.MyHero.m_Team != null
                && Hero.MyHero.Guid == Hero.MyHero.m_Team.m_leaderGuid)
            {
                go_TeamApplyPoint.SetActive(true);
            }
            else
            {
                go_TeamApplyPoint.SetActive(false);
            }
        }
        else
        {
            go_TeamApplyPoint.SetActive(false);
        }
    }

    

    protected override void OnMPEventHandler(MPEventArgs args)
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        // TEAM_UPDATE also matches the next check, so it calls Dirty twice.
        if (args.Type == MPETypes.TEAM_UPDATE)
        {
            Dirty();
        }

        if (args.Type == MPETypes.TEAM_UPDATE
            || args.Type == MPETypes.NEW_FRIENDS_UPDATA)
        {
            Dirty();
        }

        if (args.Type == MPETypes.QUIT_TEAM)
        {
            // The form is marked dirty before closing itself on team quit.
            Dirty();
            OnClickClose();
        }

        if (args.Type == MPETypes.RIFT_UPDATA)
        {
            // The UID is stored even when it matches no template. Only a map of type MT_DIT_ZHU
            // goes on to send the enter request.
            this.trueBigMapId = (uint)args.UID;
            MapInstanceAttr mapData;
            if (MapInstanceAttr.mTemplateList.TryGetValue(this.trueBigMapId, out mapData))
            {
                if (mapData.mapType == (uint)MapInfo.EMAPTYPE.MT_DIT_ZHU)
                {
                    //组队才会弹
                    EnterGreatRiftMapId(null);
                }
            }
        }
        //禁地地图
        if (args.Type == MPETypes.BLOOD_VIEW)
        {
            m_bloodMapId = (uint)args.UID;
        }
    }
}
