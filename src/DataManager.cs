/*
 * Central static lookup layer over the game's parsed template tables: it drives table loading,
 * derives indexes once loading completes, and answers UI and gameplay queries for localized names,
 * quality colors and sprites, reward lists, NPC targets and teleport routes. Startup order
 * matters: the lazily created singleton applies the current language in its constructor, InitCSV
 * starts the loader, UpdateInitCSV is polled until it returns exactly 1, and only then does
 * InitFinished build the routing matrices, the quest-to-realm map, egg spawn points and
 * achievement groups before setting HasLoadFinished. Queries read the template dictionaries and
 * the local hero directly, while route, realm and achievement-index lookups depend on InitFinished
 * and find nothing before it has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using ZalleVik;

/// <summary>
/// One shared instance, created lazily through Instance, holds the per-instance state: the language
/// suffix, achievement groupings, egg spawn points and boss spawn times. Everything else is static
/// and shared by every caller, so the static routing tables and quest map survive even if the
/// instance is replaced.
/// </summary>
public class DataManager
{
    /// <summary>
    /// ELang values are turned by ConfigLang into a table suffix stored in lang and a language code
    /// written to GameSetting. eLangZH is pinned to 0 and the others count up from it, so
    /// reordering the members changes their numeric values.
    /// </summary>
    public enum ELang
    {
        eLangZH  = 0, //中文简体
        eLangKO,      //韩文
        eLangZH_T,    //中文繁体
        eLangTH,
        eLangNA,      //美服
    }


    /// <summary>
    /// Read only by ChangeButton: with CancelLeft a two-button pair trades places, with CancelRight
    /// the buttons keep the positions they were laid out with.
    /// </summary>
    public enum ButtonPos
    {
        CancelLeft = 0,
        CancelRight = 1,
    }

    /// <summary>
    /// Shared by every caller of ChangeButton; it starts at CancelLeft, so pairs are swapped until
    /// something sets it to CancelRight.
    /// </summary>
    [HideInInspector]
    public static ButtonPos buttonPos = ButtonPos.CancelLeft;
    /// <summary>
    /// Static, so it outlives the singleton; the constructor reads it through ConfigLang, which
    /// means a fresh instance starts with the NA suffix and language code unless SetLanguage
    /// changed this value first.
    /// </summary>
    [HideInInspector]
    public static ELang eLang = ELang.eLangNA;
    /// <summary>
    /// Suffix per language. The values match what ConfigLang assigns to lang, but ConfigLang uses
    /// its own switch and does not read this table, so a suffix change has to be made in both
    /// places to stay consistent.
    /// </summary>
    [HideInInspector]
    public static Dictionary<ELang, string> langDic = new Dictionary<ELang, string>()
    {
        {ELang.eLangKO, "_ko" },
        {ELang.eLangZH, "_ch" },
        {ELang.eLangZH_T, "_ch_t" },
        {ELang.eLangTH, "_th" },
        {ELang.eLangNA, "_na" },
    };


    /// <summary>
    /// Suffix appended to table and texture names, for example the language table name plus "_na";
    /// the initializer value is replaced by ConfigLang as soon as the constructor runs.
    /// </summary>
    [HideInInspector]
    public string lang = "_ch";
    /// <summary>
    /// Filled by InitFinished with creature spawn points on normal maps whose creature has a
    /// nonzero eggId; GetEggSpawnPoint scans every entry to pick one by level.
    /// </summary>
    Dictionary<SpawnPointPrototype, CreaturePrototype> m_EggCreatureSpawnPoint = new Dictionary<SpawnPointPrototype, CreaturePrototype>();

    /// <summary>
    /// Backing field for Instance; it stays null until the first read of Instance or a direct
    /// CreateInstance call.
    /// </summary>
    static DataManager mInstance = null;

    static float m_randomNpcDis = UnityEngine.Random.Range(0.0f, 2.0f);

    /// <summary>
    /// Quest id to realm id, filled by CalcQuestRealmMap during InitFinished and read by
    /// GetRealmIdByQuestId. Being static, entries from an earlier InitFinished run stay, and only
    /// quests visited again are overwritten.
    /// </summary>
    static Dictionary<uint, uint> questRealmMap = new Dictionary<uint, uint>();

    /// <summary>
    /// Built in InitFinished from localized strings and currency names; it is indexed by a shop
    /// item's need type, and some slots hold an empty string or null.
    /// </summary>
    public static string[] GangShopItemNeedType;


    List<string> m_LoadUIAtlass = new List<string>();
    private int m_LoadingUIAtlasCount = 0;

    /// <summary>
    /// Achievements with a nonzero limitDay, grouped by that day in template enumeration order;
    /// GetAchievementIndex reports positions within these lists, so their order is part of the
    /// contract.
    /// </summary>
    public Dictionary<uint, List<Achievement>> DayAchievement = new Dictionary<uint, List<Achievement>>();
    /// <summary>
    /// Achievements with limitDay 0, grouped by conditionid and sorted by conditionnum at the end
    /// of InitFinished.
    /// </summary>
    public Dictionary<uint, List<Achievement>> ComAchievement = new Dictionary<uint, List<Achievement>>();

    /// <summary>
    /// Wild boss spawn points keyed by their refresh time in seconds after midnight, filled by
    /// InitSpawnPointPrototypes.
    /// </summary>
    public Dictionary<uint, SpawnPointPrototype> bossSpawnPoints = new Dictionary<uint, SpawnPointPrototype>();

    /// <summary>
    /// Applies the static eLang immediately so lang and GameSetting agree before any table is
    /// loaded; HasLoadFinished stays false until InitFinished reaches its last step.
    /// </summary>
    public DataManager()
    {
        ConfigLang();
        HasLoadFinished = false;
    }
    /// <summary>
    /// Every read goes through CreateInstance, so the first access builds the instance and each
    /// later access returns that same object.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            CreateInstance();
            return mInstance;
        }
    }

    /// <summary>
    /// Set false by the constructor and true only at the very end of InitFinished, after routing
    /// tables, the quest map and achievement groups are built; readers can use it to know those
    /// structures exist.
    /// </summary>
    public bool HasLoadFinished { get; set; }


    public static void CreateInstance()
    {
        if (mInstance == null)
        {
            mInstance = new DataManager();
        }
    }

    /// <summary>
    /// Swaps the local positions of exactly two buttons when buttonPos is CancelLeft; a null array
    /// or any other length is left alone. The first position is copied out before the swap because
    /// that slot is overwritten before the second button is assigned.
    /// </summary>
    public static void ChangeButton(Transform[] buttons)
    {
        if (buttonPos == ButtonPos.CancelLeft && buttons != null && buttons.Length == 2)
        {
            Vector3 temp = buttons[0].localPosition;
            buttons[0].localPosition = buttons[1].localPosition;
            buttons[1].localPosition = temp;
        }
    }

    /// <summary>
    /// Decides whether a daily guide entry is open right now. The hero's level must reach
    /// levelminlimit; when the entry has a module schedule, the current server time must be at or
    /// after today's next opening and not past today's last closing. Schedule times are floats
    /// encoded as hour.minute, so 20.30 means 20:30.
    /// </summary>
    public static bool CheckCanDaily(GameGuiderData data)
    {
        // The level gate runs first, so schedules are never read for a hero below the minimum
        // level.
        if (Hero.MyHero.GetLevel() < data.levelminlimit)
            return false;

        if (data.struct_ModuleConfig != null)
        {
            // Server time is used rather than device time, so opening windows follow the server
            // clock.
            DateTime now = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);

            // The last entry of endCloseTime is taken as the day's final close, so the list must
            // not be empty. A value of 0 means the entry has no closing time and counts as open
            // without looking at the opening times.
            float endClose = data.struct_ModuleConfig.endCloseTime[data.struct_ModuleConfig.endCloseTime.Count - 1];
            if (endClose == 0)
                return true;

            // Minutes come from the fractional part: for 20.3f the fraction is about 0.2999992,
            // times 100 gives 29.99992, minus 0.5 gives 29.49992, and Ceil yields 30. Subtracting
            // 0.5 and taking the ceiling rounds to the nearest minute, so float error cannot turn
            // 30 into 29.
            DateTime endCloseTime = new DateTime(now.Year, now.Month, now.Day,
                (int)endClose, (int)Mathf.Ceil((endClose - (int)endClose) * 100 - 0.5f), 0);

            // A positive difference means today's final closing time has already passed, so the
            // entry is shut for the rest of the day.
            double diff = (now - endCloseTime).TotalSeconds;
            if (diff > 0)
                return false;

            float nextOpen;
            float nextClose;
            // GetNextTime chooses the next opening and closing pair from the two schedule lists,
            // which are passed by reference.
            UnityHelper.GetNextTime(ref data.struct_ModuleConfig.startOpenTime, ref data.struct_ModuleConfig.endCloseTime, out nextOpen, out nextClose);

            DateTime nextOpenTime = new DateTime(now.Year, now.Month, now.Day,
               (int)nextOpen, (int)Mathf.Ceil((nextOpen - (int)nextOpen) * 100 - 0.5f), 0);

            DateTime nextCloseTime = new DateTime(now.Year, now.Month, now.Day,
               (int)nextClose, (int)Mathf.Ceil((nextClose - (int)nextClose) * 100 - 0.5f), 0);

            // A negative difference means the next opening has not arrived yet; the entry only
            // counts as open from that moment on.
            double diffOpen = (now - nextOpenTime).TotalSeconds;
            if (diffOpen < 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Routes a guide entry click by ggtype. Some cases open a form; others close forms back to the
    /// main view, end the current auto action and path the hero to an NPC found by function flag.
    /// Gang cases first require a gang and show a message otherwise, and they stop quietly when no
    /// gang NPC matches. Types without a case do nothing.
    /// </summary>
    public static void OnClickGoToNpc(GameGuiderData data)
    {
        // Gang-only entries clicked by a hero without a gang open the gang form instead of routing
        // anywhere.
        if (data.isgang == 1 && Hero.MyHero.m_gang == null)
        {
            SystemGangView gangView = (SystemGangView)MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_GANG);
            gangView.OnClickGangView();
            return;
        }

        if (data == null)
            return;
        // Cases appear out of numeric order; cases 1, 2, 9 and 15 end without any action.
        switch (data.ggtype)
        {
            case 1:
                {//世界Bos
                } break;
            case 2:
                {//国家Boss
                } break;
            case 3:
                {//苦境
                    DungeonView form = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_JIHAD) as DungeonView;
                } break;
            case 4:
                {//世界事件
                    // Gang activities need a gang; without one a message is shown and nothing else
                    // happens.
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    // Looks up the gang activity NPC for this sub-activity; 0 means none exists
                    // and the click is dropped, otherwise the id is passed as the second argument
                    // of AutoWayToGangNpc.
                    int factor = GetNpcGangBuildBySubType((uint)NpcPrototype.SubActivityType.ACITIVITY_specialMonsterRefresh);
                    if (factor == 0)
                        return;

                    // Forms above the main view are closed and the running auto action is ended
                    // before the new route starts, the same three-step order used by every routing
                    // case below.
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)factor);
                } break;
            case 6:
                {//卫神冢
                        MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_NEWEXP);
                } break;
            case 7:                                                                 //打造铸炼
                {
                    SystemEquipView ev = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                    ev.OnClickWashForm();
                } break;
            case 9:
                { // 檬缝栏
                    break;
                    
                }
            case 10:
                {//登陆有礼
                    BenefitView bv = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_BENEFIT) as BenefitView;
                    bv.OnClickLotView();
                } break;
            case 30:
                {
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    if (Hero.MyHero.IsFollowLeader)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(98306002));
                    }
                    else
                    {
                        // If quest log slot 109 holds a quest, the hero goes to that quest's giver
                        // instead, and no NPC route is started.
                        if (Hero.MyHero.m_QuestLogs[109] != null)
                        {
                            Hero.MyHero.GoToQuester(Hero.MyHero.m_QuestLogs[109].GetQuestId());
                            return;
                        }

                        Hero.MyHero.Controller.EndAutoAction();
                        // A missing NPC gives id 0 from GetNpcIdByFunction, which is still passed
                        // to AutoWayToNpc.
                        Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ONE_DRAGON));
                    }
                } break;
            case 11:
                {//帮战
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    int factor = GetNpcGangBuildBySubType((uint)NpcPrototype.SubActivityType.ACITIVITY_GANGWAR);
                    if (factor == 0)
                        return;

                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);

                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)factor);
                    
                } break;
            case 33:
                {//帮派战
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    int factor = GetNpcGangBuildBySubType((uint)NpcPrototype.SubActivityType.ACITIVITY_GANG_BATTLE);
                    if (factor == 0)
                        return;

                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)factor);
                } break;
            case 25:
                { //VIP副本
                    MainUILayer.Instance.PushForm("VIPInstanceView");
                } break;
            case 27:
                { //领地
                    // The territory sign NPC is looked up before the forms close, so the lookup
                    // result does not depend on the UI state.
                    int jihudikuai = GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN);
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)jihudikuai);
                } break;
            case 13:
                { //玲珑楼
                    MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_LEVEL_INSTANCE);
                } break;
            case 14:
                {
                    int jihudikuai = GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOJU_QUESTER);
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)jihudikuai);
                }
                break;
            case 15:
                { //训练
                } break;
            case 16:
                {//强化
                    // The equipment form opens on its strength page through PushForm rather than
                    // PushFormOne.
                    SystemEquipView ev = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                    ev.OnClickStrengthForm();
                    // The first sub-form toggle is switched on so that page starts on its first
                    // tab.
                    ev.mTableSubFormElement[0].toggle.value = true;
                } break;
            case 17:
                {//冒险
                    SystemAchievementView sav = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_ACHIEVEMENT) as SystemAchievementView;
                    sav.OnClickAdventure();
                } break;
            case 18:
                {//合成
                    SystemEquipView ev = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                    ev.OnClickEquipMake();
                } break;
            case 19:
                 {//武道场

                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    int factor = GetNpcGangBuildBySubType((uint)NpcPrototype.SubActivityType.ACITIVITY_GANG_TRAINING);
                    if (factor == 0)
                        return;

                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)factor);
                } break;
            case 20:
                {//帮派祭坛

                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    int factor = GetNpcGangBuildBySubType((uint)NpcPrototype.SubActivityType.ACITIVITY_GANG_SACRIFICE);
                    if (factor == 0)
                        return;

                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)factor);
                } break;
            case 21:
                {//悬赏
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    int xuanshang = GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_XUANSHANG);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)xuanshang);
                } break;
            case 22: //主线副本
                {
                    MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_LEVEL_INSTANCE);
                }
                break;
            case 23: //宝石
                {
                    SystemEquipView ev = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SYSTEM_EQUIPE) as SystemEquipView;
                    ev.OnClickSoulForm();
                } break;
            case 28: //帮派家园
                {
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    // Opens the NPC form by flag instead of pathing; only the gang membership
                    // check precedes it.
                    Hero.MyHero.ToNpcForm((uint)NpcPrototype.NPCFlags.UNIT_NPC_FLAG_HOMETREE);
                } break;
            case 36: //帮战副本
                {
                    if (Hero.MyHero.m_gang == null)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById(97100553));
                        return;
                    }

                    // Sends the request to enter the gang's instance map for the hero's gang id;
                    // the send result leads to no further client action here.
                    if (Hero.MyHero.GameServerSession.m_GangHandler.SendEnterMapInstance(Hero.MyHero.m_gang.m_gangInfo.Id, false))
                    {
                        
                    }
                    break;
                }
                
            // Both arena guide types share a single route to the arena NPC.
            case 5: //竞技场
            case 8: //试练竞技
                {
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ARENA));
                }
                break;

            case 26: //巨械战
                {
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIG_SMASH));
                }
                break;

            case 24: //大秘境
                {
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIG_MIJING));
                }
                break;

            case 29: //无限蜀峰
                {
                    // Blocked with a message while the hero stands on a territory city map.
                    if (Hero.MyHero.mapInfo.subType == (uint)MapInfo.EMAPSUBTYPE.MST_TERRITORY_CITY)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById((520000585)));
                        return;
                    }
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_NINE_TOWER));
                }
                break;

            case 31: //魔族
                {
                    // Blocked with a message while the hero is already inside a blood instance
                    // map.
                    if (Hero.MyHero.mapInfo.subType == (uint)MapInfo.EMAPSUBTYPE.MST_BLOOD_INS)
                    {
                        HintUILayer.Instance.PopMsgBox(GetStringLangById((98900009)));
                        return;
                    }
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MOZHU));
                }
                break;
            case 32: //镖车副本
                {
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOCHE_INS));
                }
                break;
            case 12: //雪魔
                {
                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    Hero.MyHero.AutoWayToNpc((uint)GetNpcIdByFunction(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_XUEMOMAP));
                }
                break;
            case 35://快活林
                {
                    // Picks the idle activity tier by hero level: 61 and up gives GUAJI_4, 50–60
                    // GUAJI_3, 40–49 GUAJI_2, 30–39 GUAJI_1, and below 30 the beginning value
                    // stays. For example, level 45 gives GUAJI_2.
                    NpcPrototype.SubActivityType subType = NpcPrototype.SubActivityType.ACITIVITY_BEGNING;
                    if (Hero.MyHero.Level >= 61)
                    {
                        subType = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_4;
                    }
                    else if (Hero.MyHero.Level >= 50)
                    {
                        subType = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_3;
                    }
                    else if (Hero.MyHero.Level >= 40)
                    {
                        subType = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_2;
                    }
                    else if (Hero.MyHero.Level >= 30)
                    {
                        subType = NpcPrototype.SubActivityType.ACITIVITY_GUAJI_1;
                    }

                    MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
                    Hero.MyHero.Controller.EndAutoAction();
                    // The target NPC must carry the activity flag and match the chosen sub type
                    // exactly; GetFactionSubType returns 0 when none does.
                    Hero.MyHero.AutoWayToNpc((uint)GetFactionSubType(NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ACTIVITY, (uint)subType));
                }break;
        }
    }

    /// <summary>
    /// Updates the static language and then refreshes lang and GameSetting; call it before
    /// LoadLangStr, since that method builds the string table name from lang.
    /// </summary>
    public void SetLanguage(ELang lang)
    {
        eLang = lang;
        ConfigLang();
    }

    /// <summary>
    /// Each case writes both the suffix and the GameSetting language code; a value outside the enum
    /// leaves both as they were.
    /// </summary>
    void ConfigLang()
    {
        switch (eLang)
        {
            case ELang.eLangZH:
                GameSetting.Instance.m_CurrentLanguage = "zh_cn";
                lang = "_ch";
                break;
            case ELang.eLangZH_T:
                GameSetting.Instance.m_CurrentLanguage = "zh_cn_t";
                lang = "_ch_t";
                break;
            case ELang.eLangKO:
                lang = "_ko";
                GameSetting.Instance.m_CurrentLanguage = "zh_ko";
                break;
            case ELang.eLangTH:
                lang = "_th";
                GameSetting.Instance.m_CurrentLanguage = "th";
                break;
            case ELang.eLangNA:
                lang = "_na";
                GameSetting.Instance.m_CurrentLanguage = "na";
                break;
        }
    }

    /// <summary>
    /// Only starts the loader; the result is always true, and completion is reported through
    /// UpdateInitCSV.
    /// </summary>
    public bool InitCSV()
    {
        CsvDataLoader.Instance.BeginLoad();
        return true;
    }

    /// <summary>
    /// Returns the name with the language suffix appended, for example "bg" becomes "bg_na" under
    /// the NA setting; the += acts on the parameter, so the caller's string is not changed.
    /// </summary>
    public string GetBuildInTextureByLang(string tex)
    {
        return tex += lang;
    }

    /// <summary>
    /// Poll this repeatedly until it returns 1: at exactly 1 the loader is closed and InitFinished
    /// builds the derived tables. The same value is returned, so it can drive a progress display; a
    /// value that never reaches exactly 1 means InitFinished never runs.
    /// </summary>
    public float UpdateInitCSV()
    {
        float value = CsvDataLoader.Instance.UpdateLoad();
        if (value == 1)
        {
            CsvDataLoader.Instance.EndLoad();
            InitFinished();
        }
        return value;
    }

    /// <summary>
    /// Loads the string table for the current suffix, for example the table name plus "_ch"; each
    /// row is handed to StringLang.CreateFromCsvRow.
    /// </summary>
    public void LoadLangStr()
    {
        CSVHelper.CsvLoader csvLoader = new CSVHelper.CsvLoader();
        csvLoader.Load(StringLang.GetTableName() + lang, StringLang.CreateFromCsvRow);
    }

    //===============获得地图名称-------------------------
    public static string GetLocationString(uint id)
    {
        StringLang str = null;
        if (!StringLang.mTemplateList.TryGetValue(id, out str))
            return null;
        // Returns null, not an empty string, for an unknown id; only the first text entry is used.
        return str.text[0];
    }

    /// <summary>
    /// Splits a level into a tier and a level within the tier, 70 levels each, using 70 rather than
    /// 0 for exact multiples: 75 gives [1, 5], 140 gives [1, 70] and 70 gives [0, 70].
    /// </summary>
    public static uint[] GetPlayerLevel(uint level)
    {
        uint[] temp = new uint[2];
        temp[0] = level / 70;
        temp[1] = level % 70;
        if (temp[1] == 0)
        {
            --temp[0];
            temp[1] = 70;
        }

        return temp;
    }

    /// <summary>
    /// Resolves an icon id to its sprite name and, when a sprite is given, applies it, optionally
    /// switches to the atlas holding that id, and makes the sprite visible. An unknown id is logged
    /// and gives an empty string with the sprite untouched.
    /// </summary>
    public static string GetIconPath(uint id, UISprite sprite, bool setAltlas = true)
    {
        ResourceTextureInfo textureInfo = null;
        if (!ResourceTextureInfo.mTemplateList.TryGetValue(id, out textureInfo))
        {
            Debuger.Log("ResourceTextureInfo can not find  iconid " + id);
            return string.Empty;
        }
        if (sprite != null)
        {
            if(setAltlas)
                sprite.atlas = IconSet.Instance.FindAtlasBySpriteId(id);
            // The cached template's path is replaced by its file name without directory or
            // extension, so both the returned name and later reads of this template's path see the
            // short form.
            textureInfo.path = Path.GetFileNameWithoutExtension(textureInfo.path);
            sprite.spriteName = textureInfo.path;
            if (sprite.gameObject.activeSelf == false)
                sprite.gameObject.SetActive(true);
        }
        return textureInfo.path;
    }

    /// <summary>
    /// Sets a fixed sprite name per currency; a type with no branch keeps the sprite's current
    /// name. With setAltlas the atlas is looked up from the final sprite name, which is why the
    /// name is set before the atlas.
    /// </summary>
    public static void GetIconPathByMoneyType(UISprite sprite,CurrencyType type,bool setAltlas = true)
    {
        if (type == CurrencyType.eSilver)
        {//银币
            sprite.spriteName = "item_gold_1";
        }
        else if (type == CurrencyType.eGoldStock)
        {
            sprite.spriteName = "item_gold_s";
        }
        else if (type == CurrencyType.eBindGold)
        {//绑定钻石
            sprite.spriteName = "item_diamond_2";
        }
        else if (type == CurrencyType.eGold)
        {//钻石
            sprite.spriteName = "item_diamond_1";
        }
        else if (type == CurrencyType.eSpellEnergy)
        {//灵力
            sprite.spriteName = "item_spell_energy_1";
        }
        else if (type == CurrencyType.eExp)
        {//经验
            sprite.spriteName = "item_exp_1";
        }
        else if (type == CurrencyType.eGangContribute)
        {//军贡
            sprite.spriteName = "item_grgx";
        }
        else if (type == CurrencyType.eGangMoney)
        {//帮钱
            sprite.spriteName = "item_zdzj";
        }
        else if (type == CurrencyType.eDemonScore)
        {//魔界
            sprite.spriteName = "item_demon";
        }
        else if (type == CurrencyType.eArenaCurrency)
        {//竞技币
            sprite.spriteName = "arenaSore";
        }
        else if (type == CurrencyType.eMasterShiSheng)
        {//师承点
            sprite.spriteName = "ssb";
        }
        else if (type == CurrencyType.eMasterShiDe)
        {//师德点
            sprite.spriteName = "ssb";
        }
        else if (type == CurrencyType.eGangGold)
        {//帮派金币
            sprite.spriteName = "item_gold";
        }
        else if (type == CurrencyType.ePKvalue)
        {//pk值
            sprite.spriteName = "attack";
        }
        // The atlas lookup runs even when no branch matched, using whatever name the sprite
        // already had.
        if(sprite != null && setAltlas)
            sprite.atlas = IconSet.Instance.FindAtlasBySpriteName(sprite.spriteName);
    }

    /// <summary>
    /// Only purple and the three orange grades get a highlight sprite; every other quality, and an
    /// unknown item, give an empty string.
    /// </summary>
    public static string GetItemQualityLightColor(uint itemId)
    {
        ItemPrototype proto;
        if (!ItemPrototype.mTemplateList.TryGetValue(itemId, out proto))
            return String.Empty;

        string lightColor;
        switch (proto.quality)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                lightColor = "panzi_zi";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                lightColor = "panzi_cheng";
                break;
            default:
                lightColor = String.Empty;
                break;
        }

        return lightColor;
    }



    /// <summary>
    /// Returns 0 when the item id is unknown, which callers cannot tell apart from a real quality
    /// of 0.
    /// </summary>
    public static uint GetItemQuality(uint itemId)
    {
        ItemPrototype proto;
        if (!ItemPrototype.mTemplateList.TryGetValue(itemId, out proto))
            return 0;

        return proto.quality;

    }

    /// <summary>
    /// Maps a quality to a frame sprite in the UI icon atlas and makes the sprite visible.
    /// Undefined, white and unlisted qualities share the white frame, and light and middle orange
    /// share one frame.
    /// </summary>
    public static void GetQualitySprite(uint quality, UISprite sprite)//获取装备品质相对应的icon atlas
    {
        string spriteName;
        switch (quality)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_UNDEF:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_WHITE:
                spriteName = "ZhuangBei(BaiZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GREEN:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_BLUE:
                spriteName = "ZhuangBei(LanZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                spriteName = "ZhuangBei(ZiZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
                spriteName = "ZhuangBei(ChengZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                spriteName = "bj_zb6";
                break;
            default:
                spriteName = "ZhuangBei(BaiZhuang)";
                break;
        }
        // The sprite is activated before the atlas and name are set; a null sprite is not allowed
        // here.
        if (sprite.gameObject.activeSelf == false)
            sprite.gameObject.SetActive(true);
        
        sprite.atlas = IconSet.Instance.GetUIIconAtlas();
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// Same mapping as GetQualitySprite, but the quality comes from the item template, and an
    /// unknown item id leaves the sprite completely untouched.
    /// </summary>
    public static void GetItemQualitySprite(uint itemId, UISprite sprite)//获取装备品质相对应的icon atlas
    {
        ItemPrototype proto;
        if (!ItemPrototype.mTemplateList.TryGetValue(itemId, out proto))
            return;

        string spriteName;
        switch (proto.quality)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_UNDEF:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_WHITE:
                spriteName = "ZhuangBei(BaiZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GREEN:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_BLUE:
                spriteName = "ZhuangBei(LanZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                spriteName = "ZhuangBei(ZiZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
                spriteName = "ZhuangBei(ChengZhuang)";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                spriteName = "bj_zb6";
                break;
            default:
                spriteName = "ZhuangBei(BaiZhuang)";
                break;
        }
        if (sprite.gameObject.activeSelf == false)
            sprite.gameObject.SetActive(true);
        
        sprite.atlas = IconSet.Instance.GetUIIconAtlas();
        sprite.spriteName = spriteName;
    }
    /// <summary>
    /// Numeric variant for pets: 0–1 white frame, 2 green, 3 blue, 4 purple, 5–6 orange, 7 the top
    /// frame; any other value sets an empty sprite name. Unlike the item variants, the sprite is
    /// not activated.
    /// </summary>
    public static void GetItemPetQualitySprite( UISprite sprite,uint petQuality)
    {
        string spriteName;
        switch (petQuality)
        {
            case 0:
            case 1:
                spriteName = "ZhuangBei(BaiZhuang)";
                break;
            case 2:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case 3:
                spriteName = "ZhuangBei(LanZhuang)";
                break;
            case 4:
                spriteName = "ZhuangBei(ZiZhuang)";
                break;
            case 5:
            case 6:
                spriteName = "ZhuangBei(ChengZhuang)";
                break;
            case 7:
                spriteName = "bj_zb6";
                break;
            default:
                spriteName = string.Empty;
                break;
        }
        // The atlas is set even when the name is empty, so the sprite keeps its atlas but shows
        // nothing.
        sprite.atlas = IconSet.Instance.GetUIIconAtlas();
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// 判断是否要显示福利按钮里的小红点
    /// </summary>
    public static bool IsBenefitRedTip()
    {
        // Checks run in this order and stop at the first true: sign-in rewards, seven-day
        // achievements, then online-time rewards.
        if (HaveSignBenefit() ||
            CanSevenRedTip() ||
            CanBenefitOnlineRedTip())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when a sign-in reward in the current 30-day window can be claimed, or any type 4 reward
    /// can be claimed.
    /// </summary>
    public static bool HaveSignBenefit()
    {
        uint cDays = Hero.MyHero.m_continuousdays;

        // 当累计登陆超过90天时，从当前月的领取情况重新计算
        if (cDays >= 90)
        {
            cDays %= 90;
        }
        // Window for type 3 rewards: 95 days wraps to 5, giving monthStep 0 and conditions in (0,
        // 30]; 45 days gives monthStep 1 and (30, 60]. An exact multiple of 30 starts the next
        // window, so 30 days gives (30, 60].
        uint _mod = cDays % 30;
        uint monthStep = cDays / 30;
        uint maxSign = (monthStep + 1) * 30;
        uint minSign = monthStep * 30;


        // Type 3 entries outside the window are skipped; type 4 entries count whatever the day
        // count.
        foreach (KeyValuePair<uint, Hero.benefitinfo> iter in Hero.MyHero.m_benefits)
        {
            if (iter.Value.condition > minSign &&
               iter.Value.condition <= maxSign &&
               iter.Value.type == 3)
            {
                if (iter.Value.CanGet && !iter.Value.hadGet)
                {
                    return true;
                }
            }
            else if (iter.Value.type == 4 &&
                     iter.Value.CanGet &&
                     !iter.Value.hadGet)
            {
                return true;
            }

        }
        

        return false;
    }

    /// <summary>
    /// Looks only at type 2 definitions meant for the hero's class, or for every class when
    /// need_class is 0, and only where the hero already has a reward record.
    /// </summary>
    public static bool CanBenefitOnlineRedTip()
    {
        Hero.benefitinfo tempInfo;
        for (int i = 0; i < Hero.MyHero.benefitDefInfoList.Count; i++)
        {
            var benefitInfo = Hero.MyHero.benefitDefInfoList[i];
            if (Hero.MyHero.m_benefits.TryGetValue(benefitInfo.id, out tempInfo))
            {
                // The two need_class tests together accept 0 or the hero's own class value.
                if ((benefitInfo.need_class != 0 &&
                    benefitInfo.need_class == (uint)Hero.MyHero.Class) ||
                     benefitInfo.need_class == 0)
                {
                    if (benefitInfo.type == 2 &&
                        !tempInfo.hadGet && tempInfo.CanGet)
                    {
                        return true;
                    }
                }
            }
        }

        // Second pass: an unclaimed entry whose condition is already below the hero's online time
        // also lights the tip, even while its CanGet flag is still false.
        for (int i = 0; i < Hero.MyHero.benefitDefInfoList.Count; i++)
        {
            var benefitInfo = Hero.MyHero.benefitDefInfoList[i];
            if (Hero.MyHero.m_benefits.TryGetValue(benefitInfo.id, out tempInfo))
            {
                if ((benefitInfo.need_class != 0 &&
                    benefitInfo.need_class == (uint)Hero.MyHero.Class) ||
                     benefitInfo.need_class == 0)
                {
                    if (benefitInfo.type == 2 &&
                        !tempInfo.hadGet && !tempInfo.CanGet &&
                        benefitInfo.condition < Hero.MyHero.OnlineTime)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Lights a tip during the first days after character creation when any day 1–7 achievement is
    /// complete, its day has been reached and its claim bit is still clear.
    /// </summary>
    public static bool CanSevenRedTip()
    {
        uint createTime = (uint)Hero.MyHero.selfValueMaskObject.GetI32Value((int)UpdateFields.EPlayerFields.PLAYER_FIELD_CREATE_TIME);
        DateTime createDate = UnityHelper.ConvertIntDatetime(createTime);
        // The check window ends eight days after creation; once the remaining-time text equals
        // that localized string, no tip is shown and the achievement scan is skipped.
        DateTime end = createDate.AddDays(8);
        uint endUnix = UnityHelper.DateTimeToUnixTimestamp(end);
        string str = UnityHelper.GetShowCommonDiffTime(endUnix);

        // 已经过了七天
        if (str == GetStringLangById(510000503))
        {
            return false;
        }

        uint[] getAchivDay = new uint[7];
        // Templates are bucketed by limitDay 1–7 in enumeration order; an achievement's position j
        // in its day's list is the bit tested in that day's claim flag, so the bucket order must
        // match the server's bit order.
        Dictionary<int, List<UIItemData>> achivementDict = new Dictionary<int, List<UIItemData>>();
        for (int i = 1; i <= 7; i++)
        {
            achivementDict[i] = new List<UIItemData>();
            foreach (var achiev in Achievement.mTemplateList)
            {
                if (achiev.Value.limitDay == i)
                {
                    achivementDict[i].Add(achiev.Value as UIItemData);
                }
            }
        }

        for (int i = 1; i <= 7; i++)
        {
            for (int j = 0; j < achivementDict[i].Count; j++)
            {
                Achievement achievement = (Achievement)achivementDict[i][j];
                AchievementData data;
                // Achievements with no progress record for their condition are skipped entirely.
                if (Hero.MyHero._achievements.TryGetValue(achievement.conditionid, out data))
                {
                    if (data.num < achievement.conditionnum)
                    {
                        continue;
                    }

                    // An achievement counts only once the character has existed for at least its
                    // limitDay days.
                    if (Hero.MyHero.GetCreateDay() < (uint)achievement.limitDay)
                    {
                        continue;
                    }
                    // Example: the third day-3 achievement (j = 2) with achievementFlag[2] = 3,
                    // bits 0 and 1 set, has bit 2 clear, so day 3 is marked.
                    if ((Hero.MyHero.achievementFlag[achievement.limitDay - 1] & (1 << j)) == 0)
                    {
                        getAchivDay[i - 1] = 1;
                    }
                }
            }
        }

        // Any marked day lights the tip.
        for (int i = 0; i < getAchivDay.Length; i++)
        {
            if (getAchivDay[i] == 1)
            {
                return true;
            }
        }

        return false;

    }
    

    /// <summary>
    /// Green frame for every currency except bound gold, which gets blue, and gold, which gets
    /// purple; a null sprite is ignored.
    /// </summary>
    public static void GetCurrencyQualitySprite(CurrencyType type, UISprite sprite)//获取货币相对应的icon atlas
    {
        if (sprite == null)
            return;
        string spriteName;
        switch (type)
        {
            case CurrencyType.eExp:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case CurrencyType.eSpellEnergy:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case CurrencyType.eSilver:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case CurrencyType.eGangContribute:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case CurrencyType.eGangMoney:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case CurrencyType.eBindGold:
                spriteName = "ZhuangBei(LanZhuang)";
                break;
            case CurrencyType.eGold:
                spriteName = "ZhuangBei(ZiZhuang)";
                break;
            case CurrencyType.eDemonScore:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            case CurrencyType.eGoldStock:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
            default:
                spriteName = "ZhuangBei(LvZhuang)";
                break;
        }
        
        sprite.atlas = IconSet.Instance.GetUIIconAtlas();
        sprite.spriteName = spriteName;
    }

    /// <summary>
    /// The starting white is replaced before the switch, so every currency gets the default tint
    /// and only bound gold and gold get tints of their own.
    /// </summary>
    public static Color GetCurrencyQualityTextColor(CurrencyType type)
    {
        Color color = Color.white;

        color = new Color(0, 126.0f / 255.0f, 6.0f / 255.0f);
        switch (type)
        {
            case CurrencyType.eBindGold:
                color = new Color(24.0f / 255.0f, 131.0f / 255.0f, 231.0f / 255.0f, 1.0f);
                break;
            case CurrencyType.eGold:
                color = new Color(219.0f / 255.0f, 0, 245.0f / 255.0f);
                break;
        }

        return color;
    }
    /// <summary>
    /// White for undefined, white and unlisted qualities; middle and high orange return the same
    /// tint.
    /// </summary>
    public static Color GetItemQualityTextColor(uint quality)
    {
        Color color = Color.white;

        switch (quality)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_UNDEF:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_WHITE:
                {
                    color = Color.white;
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GREEN:
                {
                    color = new Color(0, 126.0f / 255.0f, 6.0f / 255.0f);
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_BLUE:
                {
                    color = new Color(13.0f / 255.0f, 105.0f / 255.0f, 198.0f / 255.0f);
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                {
                    color = new Color(219.0f / 255.0f, 0, 245.0f / 255.0f);
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
                {
                    color = new Color(182.0f / 255.0f, 94.0f / 255.0f, 0 / 255.0f);
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
                {
                    color = new Color(198.0f / 255.0f, 13.0f / 255.0f, 13.0f / 255.0f);
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                {
                    color = new Color(198.0f / 255.0f, 13.0f / 255.0f, 13.0f / 255.0f);
                }
                break;
            default:
                break;
        }

        return color;
    }

    /// <summary>
    /// Picks a tint by strength level against the ItemWing thresholds: below PURPLE_LEVEL, below
    /// ORIENGE_LEVEL, below RED_LEVEL, or the last branch for everything from RED_LEVEL up.
    /// </summary>
    public static Color GetItemWingTextColor(uint strenthlevel)
    {
        Color color = Color.white;
        if (strenthlevel < ItemWing.PURPLE_LEVEL)
        {
            color = new Color(13.0f / 255.0f, 105.0f / 255.0f, 198.0f / 255.0f);
        }
        else if (strenthlevel < ItemWing.ORIENGE_LEVEL)
        {
            color = new Color(219.0f / 255.0f, 0, 245.0f / 255.0f);
        }
        else if (strenthlevel < ItemWing.RED_LEVEL)
        {
            color = new Color(182.0f / 255.0f, 94.0f / 255.0f, 0 / 255.0f);
        }
        else
        {
            color = new Color(255.0f, 0, 0);
        }

        return color;
    }


    /// <summary>
    /// Qualities 1–4 and 5–8 repeat the same four colors (Color.red, Color.yellow, Color.blue, then
    /// a custom tint); 0 and anything above 8 stay Color.black.
    /// </summary>
    public static Color GetBossBloodColor(uint quality)
    {
        Color color = Color.black;
        switch (quality)
        {
            case 0:
                break;
            case 1:
                color = Color.red;
                break;
            case 2:
                color = Color.yellow;
                break;
            case 3:
                color = Color.blue;
                break;
            case 4:
                color = new Color(177.0f / 255.0f, 29.0f / 255.0f, 209.0f / 255.0f, 255.0f / 255.0f);
                break;
            case 5:
                color = Color.red;
                break;
            case 6:
                color = Color.yellow;
                break;
            case 7:
                color = Color.blue;
                break;
            case 8:
                color = new Color(177.0f / 255.0f, 29.0f / 255.0f, 209.0f / 255.0f, 255.0f / 255.0f);
                break;
            default:
                break;
        }

        return color;
    }


    /// <summary>
    /// Bands use strict lower bounds: 77 and up, 52–76, 27–51 and 2–26 each get their own tint,
    /// while 0 and 1 stay white; for example 51 falls in the 27–51 band.
    /// </summary>
    public static Color GetRateColor(uint rate)
    {
        Color color = Color.white;
        if (rate > 76)
        {
            color = new Color(182.0f / 255.0f, 90.0f / 255.0f, 0 / 255.0f);
        }
        else if (rate > 51)
        {
            color = new Color(219.0f / 255.0f, 0, 245.0f / 255.0f);
        }
        else if (rate > 26)
        {
            color = new Color(51.0f / 255.0f, 204.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
        }
        else if (rate > 1)
        {
            color = Color.green;
        }
        return color;
    }

    /// <summary>
    /// Localized name for each escort color; unlisted values give an empty string.
    /// </summary>
    public static string GetBiaoJuColor(BiaoJuColorType colortype)
    {
        switch (colortype)
        {
            case BiaoJuColorType.E_BIAOJU_COLOR_BEGIN:
                return GetStringLangById(510000004);
            case BiaoJuColorType.E_BIAOJU_COLOR_BLUE:
                return GetStringLangById(510000005);
            case BiaoJuColorType.E_BIAOJU_COLOR_PURLE:
                return GetStringLangById(510000006);
            case BiaoJuColorType.E_BIAOJU_COLOR_GOLD:
                return GetStringLangById(510000007);
        }
        return string.Empty;

    }

    /// <summary>
    /// Takes the currency as a raw uint and maps it to a localized name; unlisted currencies give
    /// an empty string.
    /// </summary>
    public static string GetMoneyName(uint type)
    {
        string str = string.Empty;

        if (type == (uint)CurrencyType.eGangMoney)
        {//帮钱
            str = GetStringLangById(510000008);
        }
        else if (type == (uint)CurrencyType.eSilver)
        {//银币
            str = GetStringLangById(510000009);
        }
        else if (type == (uint)CurrencyType.eGangContribute)
        {//军功
            str = GetStringLangById(510000010);
        }
        else if (type == (uint)CurrencyType.eBindGold)
        {//绑钻
            str = GetStringLangById(510000011);
        }
        else if (type == (uint)CurrencyType.eGold)
        {//钻石
            str = GetStringLangById(510000012);
        }
        else if (type == (uint)CurrencyType.eDemonScore)
        {//魔界积分 T_魔界币
            str = GetStringLangById(510000013);
        }
        else if (type == (uint)CurrencyType.eSpellEnergy)
        {//竞技积分
            str = GetStringLangById(510000014);
        }
        else if (type == (uint)CurrencyType.eArenaCurrency)
        {//竞技币
            str = GetStringLangById(510000015);
        }
        else if (type == (uint)CurrencyType.eMasterShiSheng)
        {//师承点
            str = GetStringLangById(510000016);
        }
        else if (type == (uint)CurrencyType.eExp)
        {//经验
            str = GetStringLangById(96000959);
        }
        else
        {
            str = string.Empty;
        }

        return str;
    }

    /// <summary>
    /// Returns a hex color code for the item's quality, not a sprite: "FFFFFF" for undefined, white
    /// or unlisted grades, and an empty string when the item id is unknown.
    /// </summary>
    public static string GetItemQualitySprite(uint itemId)//获取装备品质相对应的icon atlas
    {
        ItemPrototype proto;
        if (!ItemPrototype.mTemplateList.TryGetValue(itemId, out proto))
            return string.Empty;

        string spriteName = "FFFFFF";
        switch (proto.quality)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_UNDEF:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_WHITE:
                spriteName = "FFFFFF";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GREEN:
                spriteName = "18B90C";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_BLUE:
                spriteName = "1883E7";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                spriteName = "B11DD1";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
                spriteName = "C4690F";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
                spriteName = "C4690F";
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                spriteName = "FF1010";
                break;
        }

        return spriteName;
    }

    /// <summary>
    /// Hex color per currency: the common currencies share one code, bound gold, gold and demon
    /// score share another, and anything else is "FFFFFF".
    /// </summary>
    public static string GetCurrencyHexQualityColor(CurrencyType type)
    {
        string str = "FFFFFF";

        switch (type)
        {
            case CurrencyType.eSpellEnergy:
                str = "18B90C";
                break;
            case CurrencyType.eExp:
                str = "18B90C";
                break;
            case CurrencyType.eSilver:
                str = "18B90C";
                break;
            case CurrencyType.eGangContribute:
                str = "18B90C";
                break;
            case CurrencyType.eGangMoney:
                str = "18B90C";
                break;
            case CurrencyType.eBindGold:
                str = "1883E7";
                break;
            case CurrencyType.eGold:
                str = "1883E7";
                break;
            case CurrencyType.eDemonScore:
                str = "1883E7";
                break;
            default:
                str = "FFFFFF";
                break;
        }
        return str;

    }

    /// <summary>
    /// Hex text color per quality; several grades use different codes from GetItemQualitySprite, so
    /// the two are not interchangeable.
    /// </summary>
    public static string GetItemHexQualityColor(uint quality)
    {
        string str = "FFFFFF";

        switch (quality)
        {
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_UNDEF:
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_WHITE:
                {
                    str = "FFFFFF";
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_GREEN:
                {
                    str = "007f06";
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_BLUE:
                {
                    str = "0d69c6";
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_PURPLE:
                {
                    str = "db00f5";
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_LORANGE:
                {
                    str = "b65e00";
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_MORANGE:
                {
                    str = "C4690F";
                }
                break;
            case (uint)ItemPrototype.ITEM_QUALITY.IQ_HORANGE:
                {
                    str = "c60d0d";
                }
                break;
            default:
                break;
        }

        return str;
    }

    /// <summary>
    /// Maps a fraction to a hex code by strict lower bounds at 0.99, 0.9, 0.75, 0.55 and 0.3; for
    /// example 0.8 gives "B11DD1", while exactly 0.3 stays "FFFFFF".
    /// </summary>
    public static string GetQualityColor(float per)
    {
        string qColor = "FFFFFF";
        if (per > 0.99f)
        {
            qColor = "FFFF00";
        }
        else if (per > 0.9f)
        {
            qColor = "C4690F";
        }
        else if (per > 0.75f)
        {
            qColor = "B11DD1";
        }
        else if (per > 0.55f)
        {
            qColor = "1883E7";
        }
        else if (per > 0.3f)
        {
            qColor = "18B90C";
        }

        return qColor;
    }

    /// <summary>
    /// Steps every three levels through the six bands named in the inline comments; levels above 18
    /// fall back to white.
    /// </summary>
    public static Color GetStarLevelColorByLevel(uint level)
    {
        Color color = Color.white;
        if (level <= 3)//白
        {
            color = Color.white;
        }
        else if (level <= 6)//绿
        {
            color = new Color(24.0f / 255.0f, 185.0f / 255.0f, 12.0f / 255.0f);
        }
        else if (level <= 9)//蓝
        {
            color = new Color(24.0f / 255.0f, 131.0f / 255.0f, 231.0f / 255.0f);
        }
        else if (level <= 12)//紫
        {
            color = new Color(177.0f / 255.0f, 29.0f / 255.0f, 209.0f / 255.0f);
        }
        else if (level <= 15)//橙
        {
            color = new Color(196.0f / 255.0f, 105.0f / 255.0f, 15.0f / 255.0f);
        }
        else if (level <= 18)//红
        {
            color = new Color(255.0f / 255.0f, 16.0f / 255.0f, 16.0f / 255.0f);
        }

        return color;
    }

    /// <summary>
    /// Hex-string twin of GetStarLevelColorByLevel with the same bands; threshold changes need to
    /// be made in both methods.
    /// </summary>
    public static string GetStarLevelTextColorByLevel(uint level)
    {
        string color = "FFFFFF";
        if (level <= 3)//白
        {
            color = "FFFFFF";
        }
        else if (level <= 6)//绿
        {
            color = "18B90C";
        }
        else if (level <= 9)//蓝
        {
            color = "1883E7";
        }
        else if (level <= 12)//紫
        {
            color = "B11DD1";
        }
        else if (level <= 15)//橙
        {
            color = "C4690F";
        }
        else if (level <= 18)//红
        {
            color = "FF1010";
        }

        return color;
    }

    /// <summary>
    /// Returns null when either map is unknown or the target is an instance map, an empty list when
    /// no teleporter chain connects them, and otherwise the teleporters to use in order. It reads
    /// the matrices built by InitFinished, so before loading finishes it finds nothing.
    /// </summary>
    public static List<TeleportPrototype> searchRoad(uint nCurMapID, uint targetMapID)      // 全局搜索最短路径
    {
        MapInfo curMapInfo;
        if (!MapInfo.mTemplateList.TryGetValue(nCurMapID, out curMapInfo))
        {
            return null;
        }
        MapInfo targetMapInfo;
        if (!MapInfo.mTemplateList.TryGetValue(targetMapID, out targetMapInfo))
        {
            return null;
        }
        // Instance maps are never routed to, even when a teleporter chain would reach them.
        if (targetMapInfo.maptype == (int)MapInfo.EMAPTYPE.MAP_TYPE_INSTANCE)
        {
            return null;
        }
        List<TeleportPrototype> tempList = new List<TeleportPrototype>();
        List<TeleportPrototype> resultList = new List<TeleportPrototype>();
        searchMap(nCurMapID, targetMapID, tempList, ref resultList);

        return resultList;
    }

    /// <summary>
    /// Linear scan over every teleporter template; maps without teleporters give an empty list.
    /// </summary>
    static List<TeleportPrototype> GetTeleporterByMapID(uint mapId)
    {
        List<TeleportPrototype> teleportList = new List<TeleportPrototype>();

        foreach (var pair in TeleportPrototype.mTemplateList)
        {
            if (pair.Value.mapId == mapId)
            {
                teleportList.Add(pair.Value);
            }
        }
        return teleportList;
    }

    /// <summary>
    /// One cell of the route table: dest is the hop count from a row map to a column map, and
    /// teleportProto the first teleporter on that route.
    /// </summary>
    private class DestCell
    {
        public TeleportPrototype teleportProto = null;
        /// <summary>
        /// ushort.MaxValue marks no route. It is far below uint's range, so adding two of them
        /// (131070) cannot wrap, and unreachable pairs never look shorter.
        /// </summary>
        public uint dest = ushort.MaxValue;
    }

    /// <summary>
    /// Map ids that own at least one teleporter, in first-seen order; mapIdIndex gives each id its
    /// row and column in both matrices.
    /// </summary>
    static List<uint> mapIdList = new List<uint>();
    static Dictionary<uint, int> mapIdIndex = new Dictionary<uint, int>();
    /// <summary>
    /// movematrix[i][j] is the first teleporter to take from map i toward map j, or null when none;
    /// dest holds the hop counts behind those choices.
    /// </summary>
    static TeleportPrototype[][] movematrix;
    static DestCell[][] dest;

    /// <summary>
    /// Form type to a server-side index, filled once by InitFormTypeToServer.
    /// </summary>
    public static Dictionary<uint, int> formTypeToServer = new Dictionary<uint, int>();

    /// <summary>
    /// Scratch list reused by GetRndSpwanPoint; its contents are only meaningful until the next
    /// call.
    /// </summary>
    static List<uint> rndSpawnpoints = new List<uint>();

    /// <summary>
    /// Weight per base attribute position, used by GetFighting; the sixth weight is 0, so that
    /// attribute adds nothing to the total.
    /// </summary>
    public static float[] fFightAspect = { 1.3f, 2.7f, 2.7f, 2.7f, 2.7f, 0f, 2.3f, 2.3f, 2.3f, 2.3f, 1.8f, 1.8f, 1f, 1f, 3.5f };

    /// <summary>
    /// Ascending by conditionnum, used for every condition type except 80.
    /// </summary>
    static int SortAchievement1(Achievement a1, Achievement a2)
    {
        if (a1.conditionnum < a2.conditionnum)
            return -1;
        else
            return 1;
    }

    /// <summary>
    /// Descending by conditionnum, used only when the condition type is 80.
    /// </summary>
    static int SortAchievement2(Achievement a1, Achievement a2)
    {
        if (a1.conditionnum > a2.conditionnum)
            return -1;
        else
            return 1;
    }

    /// <summary>
    /// Runs once the loader reports completion: it frees the CSV bundle, then derives every lookup
    /// the static queries rely on. HasLoadFinished is set only at the end, so anything gated on
    /// that flag sees all structures built.
    /// </summary>
    public void InitFinished()
    {
        string dirName = ResourcePath.CSVDir + "csv";
        // The CSV asset bundle is unloaded once EndLoad has run and the rows live in the template
        // tables.
        ResourceManager.Instance.UnLoadObjectBundle(dirName, true);
        // The hero's character stars are reset here, after the tables they may read are loaded.
        Hero.MyHero.ResetCharacterStar();


        // Assigns matrix indexes to each map that owns a teleporter. The list and index are static
        // and only new ids are appended, so an index handed out earlier stays the same on a
        // repeated run.
        foreach (var pair in TeleportPrototype.mTemplateList)
        {
            if (!mapIdList.Contains(pair.Value.mapId))
            {
                mapIdIndex[pair.Value.mapId] = mapIdList.Count;
                mapIdList.Add(pair.Value.mapId);
            }
        }

        // Both matrices are square in the map count, so n maps cost n*n cells each; 200 maps, for
        // example, give 40000 DestCells.
        int nSize = mapIdList.Count;
        movematrix = new TeleportPrototype[nSize][];
        for (uint i = 0; i < nSize; ++i)
        {
            movematrix[i] = new TeleportPrototype[nSize];
        }

        // Every cell starts as a fresh DestCell with no route, so earlier results are discarded on
        // a repeated run.
        dest = new DestCell[nSize][];
        for (uint i = 0; i < nSize; ++i)
        {
            dest[i] = new DestCell[nSize];
            for (uint j = 0; j < nSize; ++j)
            {
                dest[i][j] = new DestCell();
            }
        }

        // 生成邻接矩阵
        foreach (var pair in TeleportPrototype.mTemplateList)
        {
            // Teleporters whose target map owns no teleporter of its own have no column and are
            // skipped, so routes only end on maps that have teleporters.
            int row = mapIdIndex[pair.Value.mapId];
            int col = 0;

            if (!mapIdIndex.TryGetValue(pair.Value.target_mapid, out col))
            {
                continue;
            }

            // A direct teleporter counts as one hop; when several teleporters join the same pair,
            // the last one enumerated is kept.
            dest[row][col].dest = 1;
            dest[row][col].teleportProto = pair.Value;

            // 用于短途传送型
            movematrix[row][col] = pair.Value;
        }

        // 寻求最短路径
        for (int k = 0; k < nSize; ++k)
        {
            for (int i = 0; i < nSize; ++i)
            {
                for (int j = 0; j < nSize; ++j)
                {
                    // Floyd–Warshall relaxation over hop counts: a route i→k→j replaces i→j when
                    // shorter, and the first teleporter of i→j becomes that of i→k. Example: A→B
                    // and B→C give dest[A][C] = 1 + 1 = 2 with A's teleporter to B as the first
                    // hop. The diagonal is skipped, so a map's route to itself exists only if a
                    // teleporter points back to its own map.
                    if (i != j)
                    {
                        if (dest[i][k].dest + dest[k][j].dest < dest[i][j].dest)
                        {
                            dest[i][j].dest = dest[i][k].dest + dest[k][j].dest;
                            dest[i][j].teleportProto = dest[i][k].teleportProto;

                            // 用于短途传送型
                            movematrix[i][j] = dest[i][k].teleportProto;
                        }
                    }
                }
            }
        }
        // Index 0 is an empty string, indexes 8–10 are null and 11 is the last entry; need types
        // in those null slots have no name.
        GangShopItemNeedType = new string[]{ string.Empty, GetStringLangById(510000017), GetStringLangById(510000018),
                                             GetCurrencyTypeName(CurrencyType.eBindGold), GetCommonName(CommonName.eArenaCurrency)
                                            ,GetCommonName(CommonName.eArenaCurrency), GetCommonName(CommonName.eGangContribute), Struct_Language.getKeyValue("gongxun"), null, null, null,
                                            GetStringLangById(510000019)};
        
        // Fills formTypeToServer; on later runs it finds the dictionary non-empty and returns at
        // once.
        InitFormTypeToServer();

        // Walks each realm's quest chain from its first quest, so GetRealmIdByQuestId can answer
        // for any quest on that chain.
        foreach (var e in RealmPrototype.mTemplateList)
        {
            CalcQuestRealmMap(e.Value.beginQuestId, e.Value.Id, false);
        }

        // Only creature spawn points (spawnType 0) are considered here.
        foreach (var it in SpawnPointPrototype.mTemplateList)
        {
            if (it.Value.spawnType == 0)
            {
                MapInfo temp = null ;
                // The map id is the spawn point id shifted right by 10 bits; points on unknown or
                // non-normal maps are skipped.
                if (!MapInfo.mTemplateList.TryGetValue(it.Value.id >> 10, out temp) ||
                    temp.maptype != (int)MapInfo.EMAPTYPE.MAP_TYPE_NORMAL)
                {
                    continue;
                }

                CreaturePrototype proto = null;
                // A spawn point is kept only when its creature template exists and has a nonzero
                // eggId.
                if (CreaturePrototype.mTemplateDir.TryGetValue(it.Value.templateId, out proto) &&
                    proto.eggId != 0)
                {
                    m_EggCreatureSpawnPoint.Add(it.Value, proto);
                }
            }
        }

        foreach (var it in GangLevelConfig.mTemplateList)
        {
            // Only main buildings with a real extparam are parsed; "0" and empty mean no limits.
            if (it.Value.type == (uint)GangLevelConfig.BUILD_TYPE.BUILD_MAIN && it.Value.extparam != "0" && !string.IsNullOrEmpty(it.Value.extparam))
            {
                // extparam holds comma-separated type:maxlevel pairs, for example "1:5,3:8" sets
                // mainEffectMaxLevel[1] = 5 and [3] = 8. A pair without a colon or with a
                // non-number makes the indexing or int.Parse throw.
                string[] strExt = it.Value.extparam.Split(',');
                for (int i = 0; i < strExt.Length; i++)
                {
                    string[] strRet = strExt[i].Split(':');
                    int type = int.Parse(strRet[0]);
                    int maxlevel = int.Parse(strRet[1]);
                    it.Value.mainEffectMaxLevel[type] = maxlevel;
                }
            }
        }

        // Each template goes into exactly one group: by day when limitDay is nonzero, otherwise by
        // conditionid.
        foreach (var it in Achievement.mTemplateList)
        {
            List<Achievement> achievements = null;
            if (it.Value.limitDay != 0)
            {
                if (!DayAchievement.TryGetValue((uint)it.Value.limitDay, out achievements))
                {
                    achievements = new List<Achievement>();
                    DayAchievement.Add((uint)it.Value.limitDay, achievements);
                }
            }
            else
            {
                if (!ComAchievement.TryGetValue(it.Value.conditionid, out achievements))
                {
                    achievements = new List<Achievement>();
                    ComAchievement[it.Value.conditionid] = achievements;
                }
            }
            achievements.Add(it.Value);
        }

        // Sorting needs each group's AchievementProto; a group whose conditionid has no proto
        // keeps template order.
        foreach (var pair in ComAchievement)
        {
            AchievementProto proto = null;
            if (AchievementProto.mTemplateList.TryGetValue(pair.Key, out proto))
            {
                // Condition type 80 sorts largest-first, every other type smallest-first.
                if (proto.conditiontype != 80)
                {
                    pair.Value.Sort(SortAchievement1);
                }
                else
                {
                    pair.Value.Sort(SortAchievement2);
                }   
            }
            
        }

        HasLoadFinished = true;
    }

    /// <summary>
    /// Follows next_quest_id from beginQuest and maps every visited quest to realmid. At a
    /// class-restricted quest it also visits the following consecutive ids sharing its
    /// previous_quest_id, recursing with isInList set, then resumes at that quest's next quest.
    /// Example: quest 100 (class-restricted, previous 99, next 110), with 101 and 102 also previous
    /// 99 and 103 previous 50: 101 and 102 are walked, 103 ends the scan, and the walk continues at
    /// 110.
    /// </summary>
    void CalcQuestRealmMap(uint beginQuest, uint realmid, bool isInList)
    {
        QuestPrototype proto = null;
        QuestPrototype.mTemplateList.TryGetValue(beginQuest, out proto);
        while (proto != null)
        {
            // The quest is mapped before any stop check, so even the quest that ends a variant
            // walk gets the realm.
            questRealmMap[proto.Id] = realmid;
            // Inside a variant walk, the recursion stops at the next class-restricted quest after
            // its start and leaves the rest of the chain to the outer walk.
            if (isInList && proto.required_class != 0 && proto.Id != beginQuest)
            {
                break;
            }

            // Class-restricted quests start the sibling scan; their ids are saved first because
            // proto is reused by the scan below.
            if (proto.required_class != 0)
            {
                uint previousQuestId = proto.previous_quest_id;
                uint nextQuestId = proto.next_quest_id;
                uint id = proto.Id + 1;

                // id++ advances before the loop body runs, so each pass looks at the next
                // consecutive quest id; a missing id or a different previous_quest_id ends the
                // scan.
                while (QuestPrototype.mTemplateList.TryGetValue(id++, out proto))
                {
                    if (proto.previous_quest_id != previousQuestId)
                        break;
                    CalcQuestRealmMap(proto.Id, realmid, true);
                }

                // proto was overwritten by the scan, so the next quest is looked up from the saved
                // nextQuestId; a missing id sets proto to null and ends the walk.
                QuestPrototype.mTemplateList.TryGetValue(nextQuestId, out proto);
            }
            else
            {
                // A chain ends when next_quest_id names no template; the walk has no other stop,
                // so next ids must not form a cycle.
                QuestPrototype.mTemplateList.TryGetValue(proto.next_quest_id, out proto);
            }
        }
    }

    /// <summary>
    /// Follows first hops through movematrix from the current map to the target, appending each
    /// teleporter and moving to its target map until the target's row is reached, then reports
    /// whether anything was added. With A→B→C it adds A's teleporter to B, then B's to C, and stops
    /// at C. When the current map equals the target, the diagonal usually holds no teleporter, so
    /// nothing is added.
    /// </summary>
    static bool searchMap(uint nCurMapID, uint nTargetMapID, List<TeleportPrototype> tempList, ref List<TeleportPrototype> resultList)                             // 类邮资运算
    {
        // A map that owns no teleporter has no index, so there is no route and the list stays empty.
        int row;
        int col;
        if (!mapIdIndex.TryGetValue(nCurMapID, out row) || !mapIdIndex.TryGetValue(nTargetMapID, out col))
        {
            return false;
        }

        // A null cell means there is no further hop from this map toward the target.
        while (movematrix[row][col] != null)
        {
            resultList.Add(movematrix[row][col]);
            // The hop's target map always has an index, because InitFinished only recorded hops
            // whose target owned one.
            row = mapIdIndex[movematrix[row][col].target_mapid];

            if (row == col)
            {
                break;
            }
        }
        // Returns true only when at least one teleporter was appended to resultList.
        return resultList.Count > 0;
    }
    //=================创建文字---------------------------
    public static string GetCreatureName(uint CreatuerId)
    {
        CreaturePrototype proto;
        if (!CreaturePrototype.mTemplateDir.TryGetValue(CreatuerId, out proto))
        {
            return string.Empty;
        }

        StringLang lang;
        if (StringLang.mTemplateList.TryGetValue(proto.NameId, out lang))
        {
            return lang.text[0];

        }
        return string.Empty;
    }

    public static string GetMineName(uint mineId)
    {
        MinePrototype proto;
        if (!MinePrototype.mTemplateList.TryGetValue(mineId, out proto))
            return string.Empty;

        StringLang lang;
        if (StringLang.mTemplateList.TryGetValue(proto.nameId, out lang))
        {
            return lang.text[0];
        }
        return string.Empty;
    }

    /// <summary>
    /// Item id 0 gives a fixed localized string rather than an empty one; an unknown id or missing
    /// name gives an empty string.
    /// </summary>
    public static string GetItemName(uint itemProtoId)
    {
        if (itemProtoId == 0)
        {
            return GetStringLangById(510000020);
        }

        ItemPrototype proto;
        if (!ItemPrototype.mTemplateList.TryGetValue(itemProtoId, out proto))
            return string.Empty;

        StringLang lang;
        if (StringLang.mTemplateList.TryGetValue(proto.nameId, out lang))
        {

            return lang.text[0];
        }
        return string.Empty;
    }

    public static string GetEquipPrefixName(uint prefixid)
    {
        ItemPrefix prefix;
        if (ItemPrefix.mTemplateList.TryGetValue(prefixid, out prefix))
        {
            return GetStringLangById(prefix.stringid);
        }
        return string.Empty;
    }

    public static string GetSoulTypeName(byte soulType)
    {
        // Types above 128 have 128 removed first, so 131 becomes 3; 0, 128 and anything outside
        // 1–8 give null.
        if (soulType > 128)  soulType -= 128;

        switch (soulType)
        {
            case 0: return null;
            case 1: return GetStringLangById(510000021); 
            case 2: return GetStringLangById(510000022); 
            case 3: return GetStringLangById(510000023); 
            case 4: return GetStringLangById(510000024); 
            case 5: return GetStringLangById(510000025); 
            case 6: return GetStringLangById(510000026); 
            case 7: return GetStringLangById(510000027); 
            case 8: return GetStringLangById(510000028); 
        }

        return null;
    }

    /// <summary>
    /// Every quality outside the eight listed shares one fallback string.
    /// </summary>
    public static string GetEquipQualityName(ItemPrototype.ITEM_QUALITY quality)
    {
        switch (quality)
        {
            case ItemPrototype.ITEM_QUALITY.IQ_UNDEF: return GetStringLangById(510000029); 
            case ItemPrototype.ITEM_QUALITY.IQ_WHITE: return GetStringLangById(510000030); 
            case ItemPrototype.ITEM_QUALITY.IQ_GREEN: return GetStringLangById(510000031); 
            case ItemPrototype.ITEM_QUALITY.IQ_BLUE: return GetStringLangById(510000032); 
            case ItemPrototype.ITEM_QUALITY.IQ_PURPLE: return GetStringLangById(510000033); 
            case ItemPrototype.ITEM_QUALITY.IQ_LORANGE: return GetStringLangById(510000034); 
            case ItemPrototype.ITEM_QUALITY.IQ_MORANGE: return GetStringLangById(510000035); 
            case ItemPrototype.ITEM_QUALITY.IQ_HORANGE: return GetStringLangById(510000036); 
            default: return GetStringLangById(510000037); 
        }
    }

    public static string GetItemTypeName(uint type)
    {
        return string.Empty; 
    }

    /// <summary>
    /// Unlisted parts give null rather than an empty string.
    /// </summary>
    public static string GetEquipPartName(ItemEquip.EQUIP_PART part)
    {
        switch (part)
        {
            case ItemEquip.EQUIP_PART.EP_NECKLACE: return GetStringLangById(510000038); 
            case ItemEquip.EQUIP_PART.EP_HAT: return GetStringLangById(510000039); 
            case ItemEquip.EQUIP_PART.EP_WEAPON: return GetStringLangById(510000040); 
            case ItemEquip.EQUIP_PART.EP_CLOTHES: return GetStringLangById(510000041); 
            case ItemEquip.EQUIP_PART.EP_RING: return GetStringLangById(510000042); 
            case ItemEquip.EQUIP_PART.EP_SHOES: return GetStringLangById(510000043); 
            case ItemEquip.EQUIP_PART.EP_TALISMAN: return GetStringLangById(510000044); 
            case ItemEquip.EQUIP_PART.EP_TALENT: return GetStringLangById(510000045); 
            case ItemEquip.EQUIP_PART.EP_FASHION: return GetStringLangById(510000046); 
            case ItemEquip.EQUIP_PART.EP_MOUNT: return GetStringLangById(510000047); 
            case ItemEquip.EQUIP_PART.EP_SUPPLY: return GetStringLangById(510000048); 
            case ItemEquip.EQUIP_PART.EP_HAIR: return GetStringLangById(510000049); 
            case ItemEquip.EQUIP_PART.EP_BODY: return GetStringLangById(510000050); 
            case ItemEquip.EQUIP_PART.EP_WING: return GetStringLangById(510000051); 
            case ItemEquip.EQUIP_PART.EP_FASHIONWEAPON: return GetStringLangById(510000052); 
            case ItemEquip.EQUIP_PART.EP_BADGE1: return GetStringLangById(510000053); 
            case ItemEquip.EQUIP_PART.EP_BADGE2: return GetStringLangById(510000054); 
            case ItemEquip.EQUIP_PART.EP_BADGE3: return GetStringLangById(510000055); 
            default: return null;
        }
    }

    /// <summary>
    /// Literal backslash-n pairs in the text become real line breaks, the same conversion
    /// GetStringLangById applies.
    /// </summary>
    public static string GetItemDescription(uint ItemId)
    {
        ItemPrototype ip;
        if (!ItemPrototype.mTemplateList.TryGetValue(ItemId, out ip))
        {
            return string.Empty;
        }

        StringLang text;
        if (!StringLang.mTemplateList.TryGetValue(ip.baseDesc, out text))
        {
            return string.Empty;
        }
        return text.text[0].Replace("\\n", "\n");
    }


    public static ItemPrototype GetItemPrototype(uint ItemId)
    {
        ItemPrototype temp = null;
        if (!ItemPrototype.mTemplateList.TryGetValue(ItemId, out temp))
        {
            return null;
        }

        return temp;
    }

    /// <summary>
    /// For an unknown map, id 0 gets the string with id 20000370 as-is and any other id is
    /// formatted into it; a known map without a display string gives an empty string.
    /// </summary>
    public static string GetMapName(uint mapId)
    {
        MapInfo mapData;
        if (!MapInfo.mTemplateList.TryGetValue(mapId, out mapData))
        {
            if (mapId == 0)
            {
                return GetStringLangById(20000370);
            }
            else
            {
                return string.Format(GetStringLangById(20000370), mapId.ToString());
            }
        }

        StringLang lang;
        if (StringLang.mTemplateList.TryGetValue(mapData.display_id, out lang))
        {
            return lang.text[0];
        }
        return string.Empty;
    }

    /// <summary>
    /// The sprite is made visible before the icon lookup, then GetIconPath applies the item's icon;
    /// the sprite must not be null.
    /// </summary>
    public static string GetItemIconPath(uint ItemId, UISprite sprite)
    {
        ItemPrototype itemData;
        if (!ItemPrototype.mTemplateList.TryGetValue(ItemId, out itemData))
        {
            return string.Empty;
        }
        if (sprite.gameObject.activeSelf == false)
        {
            sprite.gameObject.SetActive(true);
        }
        return DataManager.GetIconPath(itemData.iconId, sprite);
    }

    /// <summary>
    /// Logs and returns null for an unknown id; otherwise returns the node's file name without
    /// directory or extension.
    /// </summary>
    public static string GetResourceDBPath(uint id)
    {
        ResourceNodeInfo node;
        if (!ResourceNodeInfo.mTemplateList.TryGetValue(id, out node))
        {
            Debuger.Log("there is not Resource Id : " + id);
            return null;
        }
        string assetName = Path.GetFileNameWithoutExtension(node.path);
        return assetName;
    }

    public static string GetNpcName(uint NpcId)
    {
        NpcPrototype proto;
        if (!NpcPrototype.mTemplateList.TryGetValue(NpcId, out proto))
        {
            return string.Empty;
        }

        StringLang lang;
        if (StringLang.mTemplateList.TryGetValue(proto.NameId, out lang))
        {
            return lang.text[0];
        }
        return string.Empty;
    }


    // A map object id (NPC, spawn point, teleporter or trigger) holds its map id above the low 10 bits.
    public static bool GetGMapPosition(uint gmapId, ref Vector3 position, ref float orientation, ref ObjectDef.OBJECT_TYPE objType)
    {
        // Tables are tried in order NPC, spawn point, teleporter, area trigger, and the first one
        // holding the id wins. Only spawn points set orientation; the other cases leave it as it
        // was passed in.
        NpcPrototype npc = null;
        if (NpcPrototype.mTemplateList.TryGetValue(gmapId, out npc))
        {
            position = new Vector3(npc.x, npc.y, npc.z);
            objType = ObjectDef.OBJECT_TYPE.TYPE_NPC;
            return true;
        }
        SpawnPointPrototype spawn = null;
        if (SpawnPointPrototype.mTemplateList.TryGetValue(gmapId, out spawn))
        {
            position = new Vector3(spawn.x, spawn.y, spawn.z);
            orientation = spawn.o;
            // Spawn points of the mine type are reported as mines, every other spawn type as a
            // creature.
            objType = spawn.spawnType == (byte)SpawnPointPrototype.SPAWN_TYPE.SPWAN_MINE ? ObjectDef.OBJECT_TYPE.TYPE_MINE : ObjectDef.OBJECT_TYPE.TYPE_CREATURE;
            return true;
        }
        TeleportPrototype teleport = null;
        if (TeleportPrototype.mTemplateList.TryGetValue(gmapId, out teleport))
        {
            position = new Vector3(teleport.x, teleport.y, teleport.z);
            objType = ObjectDef.OBJECT_TYPE.TYPE_TELEPORTOBJECT;
            return true;
        }
        AreaTriggerObjectPrototype trigger = null;
        if (AreaTriggerObjectPrototype.mTemplateList.TryGetValue(gmapId, out trigger))
        {
            position = new Vector3(trigger.x, trigger.y, trigger.z);
            objType = ObjectDef.OBJECT_TYPE.TYPE_OBJECT;
            return true;
        }
        return false;
    }

    // The egg creature of the highest level not above the given one; mapId stays 0 when there is none.
    public void GetEggSpawnPoint(uint level, out Vector3 position, out ushort mapId)
    {
        position = Vector3.zero;
        mapId = 0;
        int bestLevel = -1;
        // Keeps the highest level not above the limit; for eggs at levels 10, 20 and 30 and a
        // limit of 25, the level-20 point wins. Ties keep the first point found, because an equal
        // level fails the greater-than test.
        foreach (var it in m_EggCreatureSpawnPoint)
        {
            if (it.Value.Level > level || it.Value.Level <= bestLevel)
            {
                continue;
            }
            bestLevel = it.Value.Level;
            position = new Vector3(it.Key.x, it.Key.y, it.Key.z);
            mapId = (ushort)(it.Key.id >> 10);
        }
    }

    /// <summary>
    /// Returns the first NPC, in template enumeration order, whose NpcType shares any bit with the
    /// flag; 0 when none matches.
    /// </summary>
    public static int GetNpcIdByFunction(NpcPrototype.NPCFlags npcFlag)
    {
        foreach (var it in NpcPrototype.mTemplateList)
        {
            if ((it.Value.NpcType & (uint)npcFlag) != 0)
            {
                return (int)it.Value.id;
            }
        }
        return 0;
    }

    /// <summary>
    /// First gang-activity NPC whose SubNpcType shares a bit with npcFlag; callers in
    /// OnClickGoToNpc treat the 0 returned when none matches as nothing to route to.
    /// </summary>
    public static int GetNpcGangBuildBySubType(uint npcFlag,int factor = 0)
    {
        foreach (var it in NpcPrototype.mTemplateList)
        {
            if (((it.Value.NpcType & (uint)NpcPrototype.NPCFlags.UNIT_NPC_FLAG_GANG_ACTIVITY) != 0) && ((it.Value.SubNpcType & npcFlag) != 0))
            {
                // A nonzero factor also requires the NPC's Faction to match; 0 disables that
                // filter.
                if (factor != 0 && it.Value.Faction != factor)
                    continue;
                return (int)it.Value.id;
            }
        }
        return 0;
    }

    /// <summary>
    /// Unlike GetNpcGangBuildBySubType, the sub type must match exactly rather than by shared bits.
    /// </summary>
    public static int GetFactionSubType(NpcPrototype.NPCFlags npcFlag,uint subFlag)
    {
        foreach (var it in NpcPrototype.mTemplateList)
        {
            if (((it.Value.NpcType & (uint)npcFlag) != 0) && (it.Value.SubNpcType == subFlag))
            {
                return (int)it.Value.id;
            }
        }
        return 0;
    }



    //=============读取技能名称---------------------------

    public static uint GetSpellFighting(uint SpellId)
    {
        SpellPrototype proto;
        if (!SpellPrototype.mTemplateList.TryGetValue(SpellId, out proto))
        {
            return 0;
        }

        return proto.fighting;

    }

     public static string GetSpellName(uint SpellId)
    {
        SpellPrototype proto;
        if (!SpellPrototype.mTemplateList.TryGetValue(SpellId, out proto))
        {
            return string.Empty;
        }

        return proto.spellName;

    }

     public static string GetSpellLeamName(uint SpellId)
     {
         Spell_Learn learn;
         if (!Spell_Learn.mTemplateList.TryGetValue(SpellId, out learn))
         {
             return string.Empty;
         }
         return learn.spellName;
     }

    /// <summary>
    /// The class is reduced to its base id first; only three base classes have a camera slot, and
    /// every other value gives -1.
    /// </summary>
    public static int GetPlayerCameraIndex(PlayerClass playerClass)
    {
        switch((PlayerClass)GetBaseClassId((uint)playerClass))
        {
            case PlayerClass.CLASS_ZHANSHI:
                return 0;
            case PlayerClass.CLASS_FASHI:
                return 1;
            case PlayerClass.CLASS_LIEREN:
                return 2;
            case PlayerClass.CLASS_CIKE:
                return -1;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Only the four base classes are matched; any other value, including variant classes, uses the
    /// last model path.
    /// </summary>
    public static string GetPlayerBuiltIn(PlayerClass playerClass)
    {
        switch(playerClass)
        {
            // 昼华
            case PlayerClass.CLASS_FASHI:
                return "Player/3015_player_quanhou";

            // 琉璃
            case PlayerClass.CLASS_ZHANSHI:
                return "Player/3014_player_yujie";

            // 梦难
            case PlayerClass.CLASS_LIEREN:
                return "Player/3012_player_mengnan";

            // 莎织
            case PlayerClass.CLASS_CIKE:
                return "Player/3011_player_luoli";
            default:
                return "Player/3011_player_luoli";
        }
    }


    /// <summary>
    /// Groups each base class with its three variants under one avatar; unknown classes give null.
    /// </summary>
    public static string GetPlayerAvatarName(PlayerClass playerClass)
    {
        switch (playerClass)
        {
            case PlayerClass.CLASS_FASHI:
            case PlayerClass.CLASS_AFASHI:
            case PlayerClass.CLASS_MFASHI:
            case PlayerClass.CLASS_DFASHI:
                return "3015_player_quanhou";

            case PlayerClass.CLASS_ZHANSHI:
            case PlayerClass.CLASS_AZHANSHI:
            case PlayerClass.CLASS_MZHANSHI:
            case PlayerClass.CLASS_DZHANSHI:
                return "3014_player_yujie";

            case PlayerClass.CLASS_LIEREN:
            case PlayerClass.CLASS_ALIEREN:
            case PlayerClass.CLASS_MLIEREN:
            case PlayerClass.CLASS_DLIEREN:
                return "3012_player_mengnan";

            case PlayerClass.CLASS_CIKE:
            case PlayerClass.CLASS_ACIKE:
            case PlayerClass.CLASS_MCIKE:
            case PlayerClass.CLASS_DCIKE:
                return "3011_player_luoli";
        }

        return null;
    }


    /// <summary>
    /// A null avatar name concatenates as nothing, so an unknown class yields just the player
    /// directory.
    /// </summary>
    public static string GetPlayerAvatarPath(PlayerClass class_id)
    {
        return ResourcePath.PlayerDir + GetPlayerAvatarName(class_id);
    }

    /// <summary>
    /// Subdirectory for the id plus the asset name; for an unknown id only the directory remains,
    /// since the null name concatenates as nothing.
    /// </summary>
    public static string GetAssetPathById(uint modelId)
    {
        return ResourcePath.GetResourceSubDir(modelId) + GetResourceDBPath(modelId);
    }

    public static MapInstanceAttr GetMapInstanceAttr(uint mapid)
    {
       MapInstanceAttr temp = null;
       MapInstanceAttr.mTemplateList.TryGetValue(mapid,out temp);
       return temp;
    }

    /// <summary>
    /// Null when the map or its loading texture is unknown; the path is returned as stored, not
    /// stripped.
    /// </summary>
    public static string GetMapLoadingTexturePath(uint mapid)
    {
        MapInfo info = null;
        if (MapInfo.mTemplateList.TryGetValue(mapid, out info))
        {
            uint resourceId = info.loadingTextureID;
            ResourceTextureInfo resourceTextureInfo = null;
            if (ResourceTextureInfo.mTemplateList.TryGetValue(resourceId, out resourceTextureInfo))
            {
                return resourceTextureInfo.path;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads up to five loot slots, each count scaled by asp and truncated: count 3 with asp 1.5
    /// gives 4. Silver and exp are appended unscaled after the items. An unknown map gives an empty
    /// list.
    /// </summary>
    public static List<UIItemData> GetDungeonReward(uint mapid,float asp)
    {
        InstanceReward temp = null;
        List<UIItemData> list = new List<UIItemData>();
        if (InstanceReward.mTemplateList.TryGetValue(mapid, out temp))
        {
            // The five-slot limit is fixed here, so lootitemcount and lootitemid need at least
            // five entries.
            for (uint i = 0; i < 5; i++)
            {
                if (temp.lootitemcount[i] > 0)
                {
                    UIGameItemData item = Item.CreateGameItemData(temp.lootitemid[i], (uint)(temp.lootitemcount[i] * asp));
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }

            // Currency entries are built directly rather than through Item.CreateGameItemData.
            if (temp.silver > 0)
            {
                UIGameItemData silverData = new UIGameItemData();
                silverData.currencyType = CurrencyType.eSilver;
                silverData.number = temp.silver;
                list.Add(silverData);
            }
            if (temp.exp > 0)
            {
                UIGameItemData expData = new UIGameItemData();
                expData.currencyType = CurrencyType.eExp;
                expData.number = temp.exp;
                list.Add(expData);
            }
        }
        return list;
    }

    /// <summary>
    /// Items required to enter the instance; slots with a zero count or an item that cannot be
    /// created are left out, and an unknown map gives an empty list.
    /// </summary>
    public static List<UIItemData> GetMapInstanceNeed(uint mapid)
    {
        InstanceReward temp = null;
        List<UIItemData> list = new List<UIItemData>();
        MapInstanceAttr attr;
        if (MapInstanceAttr.mTemplateList.TryGetValue(mapid, out attr))
        {
            for (uint i = 0; i < attr.needItemNum.Length; i++)
            {
                if (attr.needItemNum[i] > 0)
                {
                    UIGameItemData item = Item.CreateGameItemData(attr.needItemId[i], attr.needItemNum[i]);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
        }
        return list;
    }

    public static InstanceReward GetDungeonRewardIns(uint mapid)
    {
        InstanceReward temp = null;
        InstanceReward.mTemplateList.TryGetValue(mapid, out temp);
        return temp;
    }


    public static uint GetDungeonRewardExp(uint mapid)
    {
        InstanceReward temp = null;
        if (InstanceReward.mTemplateList.TryGetValue(mapid, out temp))
        {
            return temp.exp;
        }
        return 0;
    }

    /// <summary>
    /// Uses the map's own name field rather than a localized string.
    /// </summary>
    public static string GetDungeonNameByDungeonId(uint dungeonId)
    {
        MapInfo temp = null;
        if (MapInfo.mTemplateList.TryGetValue(dungeonId, out temp))
        {
            return temp.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Turns mapdiff 1–4 into 0–3; any other value or an unknown map gives 0, the same result as
    /// mapdiff 1.
    /// </summary>
    public static int GetDungeonDiffById(uint dungeonId)
    {
        MapInstanceAttr temp = null;
        if (MapInstanceAttr.mTemplateList.TryGetValue(dungeonId, out temp))
        {
            if (temp.mapdiff == 1)
            {
                return 0;
            }
            else if (temp.mapdiff == 2)
            {
                return 1;
            }
            else if (temp.mapdiff == 3)
            {
                return 2;
            }
            else if (temp.mapdiff == 4)
            {
                return 3;
            }
        }
        return 0;
    }

    public static uint GetDungeonDifficultyById(uint dungeonId)
    {
        MapInstanceAttr temp = null;
        if (MapInstanceAttr.mTemplateList.TryGetValue(dungeonId, out temp))
        {
            return temp.mapdiff;
        }
        return 0;
    }

    /// <summary>
    /// An unknown map or difficulty leaves the string id at 0, which is then looked up like any
    /// other id.
    /// </summary>
    public static string GetDungeonRecommandPlayerCountById(uint dungeonId)
    {
        uint strId = 0;
        MapInstanceAttr temp = null;
        if (MapInstanceAttr.mTemplateList.TryGetValue(dungeonId, out temp))
        {
            if (temp.mapdiff == 1)
            {// 英雄
                strId = 30000000;
            }
            else if (temp.mapdiff == 2)
            {//精英
                strId = 30000001;
            }
            else if (temp.mapdiff == 3)
            {//普通
                strId = 30000002;
            }
            else if (temp.mapdiff == 4)
            {//简单
                strId = 30000003;
            }

        }
        return GetStringLangById(strId);
    }

    /// <summary>
    /// Team types without a case fall back to RiftTrial.
    /// </summary>
    public static Struct_ModuleConfig.EModule GetConfigIdByTeamType(TeamDef.TeamTargetType ttt)
    {
        Struct_ModuleConfig.EModule type = Struct_ModuleConfig.EModule.RiftTrial;
        switch (ttt)
        {
            case TeamDef.TeamTargetType.TTT_RIFT_TRIAL:
                type = Struct_ModuleConfig.EModule.RiftTrial;
                break;
            case TeamDef.TeamTargetType.TTT_GREAT_RIFT:
                type = Struct_ModuleConfig.EModule.GreatRift;
                break;
            case TeamDef.TeamTargetType.TTT_BLOOD:
                type = Struct_ModuleConfig.EModule.BloodInstance;
                break;
            case TeamDef.TeamTargetType.TTT_MINE_REFRESH:
                type = Struct_ModuleConfig.EModule.MINE_REFRESH_1;
                break;
            case TeamDef.TeamTargetType.TTT_BIAO_CHE:
                type = Struct_ModuleConfig.EModule.BIAOCHE_INS;
                break;
            case TeamDef.TeamTargetType.TTT_MUL_TOWER:
                type = Struct_ModuleConfig.EModule.Mul_Tower;
                break;
            case TeamDef.TeamTargetType.TTT_STUDENT_QUEST:
                type = Struct_ModuleConfig.EModule.Master;
                break;
            default:
                break;
        }

        return type;
    }

    /// <summary>
    /// Takes a map sub type; sub types without a case map to RiftTrial, the same as the
    /// multiple-player sub type.
    /// </summary>
    public static Struct_ModuleConfig.EModule GetConfigId(uint type)
    {
        Struct_ModuleConfig.EModule id = Struct_ModuleConfig.EModule.RiftTrial;
        switch ((MapInfo.EMAPSUBTYPE)type)
        {
            case MapInfo.EMAPSUBTYPE.MST_EXP_INS:
                id = Struct_ModuleConfig.EModule.Exp_Instance;
                break;
            case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_PLAYER:
                id = Struct_ModuleConfig.EModule.RiftTrial;
                break;
            case MapInfo.EMAPSUBTYPE.MST_GREAT_RIFT_INS:
                id = Struct_ModuleConfig.EModule.GreatRift;
                break;
            case MapInfo.EMAPSUBTYPE.MST_BLOOD_INS:
                id = Struct_ModuleConfig.EModule.BloodInstance;
                break;
            case MapInfo.EMAPSUBTYPE.MST_MINE_REFRESH:
                id = Struct_ModuleConfig.EModule.MINE_REFRESH_1;
                break;
            case MapInfo.EMAPSUBTYPE.MST_BIAOCHE:
                id = Struct_ModuleConfig.EModule.BIAOCHE_INS;
                break;
            case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER:
                id = Struct_ModuleConfig.EModule.Mul_Tower;
                break;
            default:
                break;
        }

        return id;
    }

    /// <summary>
    /// With no prerequisite instance, difficulty 4 shows the required map points and difficulty 1
    /// the minimum level from MapLevel, while other difficulties give an empty string. With a
    /// prerequisite, its map name is shown.
    /// </summary>
    public static string GetDungeonEnterConditionById(uint dungeonId)
    {
        MapInstanceAttr temp = null;
        if (MapInstanceAttr.mTemplateList.TryGetValue(dungeonId, out temp))
        {
            if (temp.needfnishinstanceid == 0)
            {//需要通关的前置副本
                if (temp.mapdiff == 4)
                {//简单
                    return string.Format(GetStringLangById(30000004), temp.needMapPoint.ToString());
                }
                else if (temp.mapdiff == 1)
                {//英雄
                    MapLevel lvData;
                    if (MapLevel.mTemplateList.TryGetValue(temp.maplevel, out lvData))
                    {
                        return string.Format(GetStringLangById(30000005), lvData.minrequiredlevel.ToString());
                    }
                }
            }
            else
            {
                MapInfo info;
                if (MapInfo.mTemplateList.TryGetValue(temp.needfnishinstanceid, out info))
                {
                    return string.Format(GetStringLangById(30000006), info.name);
                }
            }
        }
        return string.Empty;
    }

    public static QuestPrototype GetQuestPrototype(uint questid)
    {
        QuestPrototype temp = null;
        if (QuestPrototype.mTemplateList.TryGetValue(questid, out temp))
        {
            return temp;
        }
        return null;
    }

    /// <summary>
    /// First extension row for the quest whose requireClass shares a bit with the hero's class,
    /// both compared as bytes; null when none matches.
    /// </summary>
    public static QuestRewardExt GetQuestRewardExt(uint questId)
    {
        foreach (var pair in QuestRewardExt.mTemplateList)
        {
            // The class mask is cut to a byte, so only the low eight class bits take part in the
            // match.
            if (pair.Value.questId == questId &&
               ((byte)pair.Value.requireClass & (byte)Hero.MyHero.Class) != 0)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the reward list for a quest: money, spell energy and exp first, then items from the
    /// class-specific extension if one exists, otherwise from the quest itself. Returns null for an
    /// unknown quest, which callers can tell apart from an empty list.
    /// </summary>
    public static List<UIItemData> GetQuestRewardItem(uint questid, float asp = 1.0f)
    {
        QuestPrototype temp = null;
        List<UIItemData> list = new List<UIItemData>();
        ItemPrototype proto = null;
        if (QuestPrototype.mTemplateList.TryGetValue(questid, out temp))
        {//设置奖励铜钱
            if (temp.reward_money > 0)
            {
                UIGameItemData money = new UIGameItemData();
                // Money's currency depends on quest type: gang quests pay gang money, ring quests
                // gold stock, risk quests silver, demon quests demon score, all others silver.
                if (temp.questType == (uint)QUEST_TYPE.QUEST_TYPE_GANG)
                {
                    money.currencyType = CurrencyType.eGangMoney;
                }
                else if (temp.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING)
                {
                    money.currencyType = CurrencyType.eGoldStock;
                    // Ring quests replace asp with a level-scaled factor: with 25 completions,
                    // level 40 and a minimum level of 30, ringCircle is 2 and asp = (2*7 + 18) *
                    // 12.8 * (10*0.012 + 1) = 32 * 12.8 * 1.12 ≈ 458.75. This asp also scales the
                    // exp below.
                    int ringCircle = (int)Hero.MyHero.m_ringdcCount / 10;
                    asp = (ringCircle * 7 + 18) * 12.8f * ((Hero.MyHero.GetLevel() - (long)temp.required_min_level) * 0.012f + 1f);
                }
                else if (temp.questType == (uint)QUEST_TYPE.QUEST_TYPE_RISK)
                {
                    money.currencyType = CurrencyType.eSilver;
                    // Risk quests count the coming run: with 14 completions, 15 splits into circle
                    // 1 and index 5, so asp = (18 + (1 + 5 - 1)*7) * level factor = 53 * level
                    // factor.
                    int riskCircle = ((int)Hero.MyHero.m_ringdcCount + 1) / 10;
                    int riskIndex = ((int)Hero.MyHero.m_ringdcCount + 1) % 10;
                    asp = (18f + (riskCircle + riskIndex - 1) * 7) * ((Hero.MyHero.GetLevel() - (long)temp.required_min_level) * 0.012f + 1f);
                }
                else if (temp.questType == (uint)QUEST_TYPE.QUEST_TYPE_DEMON)
                {
                    money.currencyType = CurrencyType.eDemonScore;
                }
                else
                {
                    money.currencyType = CurrencyType.eSilver;
                }

                money.number = (uint)(temp.reward_money * asp);

                // For ring quests the scaled amount is replaced by reward_money times the circles
                // counted including the coming run: 25 completions give 26 / 10 = 2, so twice the
                // base money.
                if (temp.questType == (uint)QUEST_TYPE.QUEST_TYPE_RING)
                {
                    int circleRingDcNum = (int)Hero.MyHero.m_ringdcCount + 1;
                    int questRingCount = circleRingDcNum / 10;
                    money.number = (uint)(temp.reward_money * questRingCount);
                }
                

                list.Add(money);
            }

            // Gang quests pay this reward as gang contribution scaled by asp; every other quest
            // pays spell energy at the base amount.
            if (temp.reward_spell_e > 0)
            {
                UIGameItemData spellenergy = new UIGameItemData();
                if (temp.questType == (uint)QUEST_TYPE.QUEST_TYPE_GANG)
                {
                    spellenergy.currencyType = CurrencyType.eGangContribute;
                    spellenergy.number = (uint)(temp.reward_spell_e * asp);
                }
                else
                {
                    spellenergy.currencyType = CurrencyType.eSpellEnergy;
                    spellenergy.number = (uint)temp.reward_spell_e;
                }
                list.Add(spellenergy);
            }

            if (temp.reward_exp > 0)
            {
                UIGameItemData expdata = new UIGameItemData();
                expdata.currencyType = CurrencyType.eExp;
                expdata.number = (uint)(temp.reward_exp * asp);
                list.Add(expdata);
            }


            // When an extension row exists, only its items are listed and the quest's own reward
            // items are not shown.
            QuestRewardExt extReward = GetQuestRewardExt(questid);
            if (extReward == null)
            {
                for (int i = 0; i < temp.reward_item.Length; i++)
                {
                    if (temp.reward_item[i] != 0 && temp.reward_itemcount[i] > 0)
                    {
                        uint rewardItemId = temp.reward_item[i];

                        UIGameItemData item = Item.CreateGameItemData(rewardItemId, temp.reward_itemcount[i]);
                        if (item != null)
                        {
                            list.Add(item);
                        }
                    }
                }
            }else
            {
                for (int i = 0; i < extReward.reward_item.Length; i++)
                {
                    if (extReward.reward_item[i] != 0 && extReward.reward_itemcount[i] > 0)
                    {
                        uint rewardItemId = extReward.reward_item[i];
                        UIGameItemData item = Item.CreateGameItemData(rewardItemId, extReward.reward_itemcount[i]);
                        if (item != null)
                        {
                            list.Add(item);
                        }
                    }
                }
            }

            
            return list;
        }
        return null;
    }

    /// <summary>
    /// Returns null, not an empty string, when the quest has no text entry.
    /// </summary>
    public static string GetQuestNamebyId(uint questId)
    {
        StringQuest str = new StringQuest();
        if (StringQuest.mTemplateList.TryGetValue(questId,out str))
        {
            return str.strName;
        }
        return null;
    }

    /// <summary>
    /// Unlisted quest types give an empty string.
    /// </summary>
    public static string GetQuestTypeNamebyId(QUEST_TYPE questtype)
    {
        string questTypeName;
        switch (questtype)
        {
            case QUEST_TYPE.QUEST_TYPE_MAIN:
                questTypeName = GetStringLangById(510000056); 
                break;
            case QUEST_TYPE.QUEST_TYPE_MINOR:
                questTypeName = GetStringLangById(510000057); 
                break;
            case QUEST_TYPE.QUEST_TYPE_RING:
                questTypeName = GetStringLangById(510000058); 
                break;
            case QUEST_TYPE.QUEST_TYPE_CHALL:
                questTypeName = GetStringLangById(510000059); 
                break;
            case QUEST_TYPE.QUEST_TYPE_STUD:
                questTypeName = GetStringLangById(510000060); 
                break;
            case QUEST_TYPE.QUEST_TYPE_GANG:
                questTypeName = GetStringLangById(510000061); 
                break;
            case QUEST_TYPE.QUEST_TYPE_RISK:
                questTypeName = GetStringLangById(510000062); 
                break;
            case QUEST_TYPE.QUEST_TYPE_SUB:
                questTypeName = GetStringLangById(510000063); 
                break;
            case QUEST_TYPE.QUEST_TYPE_SHARE_STUD:
                questTypeName = GetStringLangById(510000064); 
                break;
            default:
                questTypeName = string.Empty;
                break;
        }
        return questTypeName;
    }

    public static string GetQuestDescbyId(uint questId)
    {
        StringQuest str = new StringQuest();
        if (StringQuest.mTemplateList.TryGetValue(questId, out str))
        {
            return str.strAccept;
        }
        return null;
    }

    /// <summary>
    /// Formats the objective from a localized template per condition type; most cases pass a target
    /// name and condition_num, while level-up and class-change pass condition_id itself.
    /// </summary>
    public static string GetQuestPrototypeObjective(QuestPrototype questProto)
    {
        string str = null;
        switch ((QUEST_CONDITION_TYPE)questProto.condition_type)
        {
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_SLAY:
                {
                    str = GetStringLangById(20000200u);
                    return string.Format(str, GetCreatureName(questProto.condition_id), questProto.condition_num);
                }
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LOOT:
                {
                    str = GetStringLangById(20000201);
                    return string.Format(str, GetItemName(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_DAILOG:
                {
                    str = GetStringLangById(20000202);
                    return string.Format(str, GetNpcName(questProto.condition_id));
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ANSWER:
                {
                    str = GetStringLangById(20000203);
                    return string.Format(str, GetNpcName(questProto.condition_id), questProto.condition_num);
                }

            // Cast and morph objectives name the source item when srcitem is a known item,
            // otherwise the learnable spell named by condition_id.
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_CAST:
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_MORPH:
                {
                    ItemPrototype itemProto = null;
                    string name = GetSpellLeamName(questProto.condition_id);
                    if (ItemPrototype.mTemplateList.TryGetValue(questProto.srcitem, out itemProto))
                    {
                        name = GetStringLangById(itemProto.nameId);
                    }
                    str = GetStringLangById(20000204);
                    return string.Format(str, name, questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_BUY:
                {
                    str = GetStringLangById(20000205);
                    return string.Format(str, GetItemName(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_ESCORT:
                {
                    str = GetStringLangById(20000206);
                    return string.Format(str, GetCreatureName(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_SEND_ITEM:
                {
                    str = GetStringLangById(20000207);
                    return string.Format(str, GetItemName(questProto.srcitem), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_PVP:
                {
                    str = GetStringLangById(20000208);
                    return string.Format("PVP ");
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_KILL_GETITEM:
                {
                    str = GetStringLangById(20000209);
                    return string.Format(str, GetItemName(questProto.condition_id), questProto.condition_num);
                }

            //副本
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_PASS_MAPINSTANCE:
                {
                    str = GetStringLangById(20000210);
                    return string.Format(str, GetMapName(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LEARNSPELL:
                {
                    str = GetStringLangById(20000211);
                    return string.Format(str, GetSpellLeamName(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_LEVELUP:
                {
                    str = GetStringLangById(20000212);
                    return string.Format(str, questProto.condition_id);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_EXPLORE:
                {
                    // The text for condition_id is read straight from StringLang, so that id must
                    // exist in the string table.
                    StringLang lang = null;
                    StringLang.mTemplateList.TryGetValue(questProto.condition_id, out lang);
                    str = GetStringLangById(20000213);
                    return string.Format(str, lang.text[0]);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_GUARD:
                {
                    str = GetStringLangById(20000214);
                    return string.Format(str, GetMapTargetBossName(questProto.condition_id), questProto.condition_num);
                }

            // Here condition_id is used as a string id, not as a creature or map id.
            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_MAPINSTANCE_KILL:
                {
                    str = GetStringLangById(510000065); 
                    return string.Format(str, GetStringLangById(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_OPENGEAR: //开启机关宝箱
                {
                    str = GetStringLangById(510000066); 
                    return string.Format(str, GetMineName(questProto.condition_id), questProto.condition_num);
                }

            case QUEST_CONDITION_TYPE.QUEST_CONDITION_TYPE_CHANGE_CLASS: //改变职业
                {
                    str = GetStringLangById(510000067); 
                    return string.Format(str, questProto.condition_id);
                }
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Clears the given list, then adds every instance attribute on the level in template order;
    /// the list must not be null.
    /// </summary>
    public static void GetSubDungeonListById(uint levelId, ref List<UIItemData> outDataList)
    {
        outDataList.Clear();
        foreach (var pair in MapInstanceAttr.mTemplateList)
        {
            if (pair.Value.maplevel == levelId)
            {
                outDataList.Add(pair.Value);
            }
        }
    }

    /// <summary>
    /// First instance on the level, in template order, whose id is also a known map; null when
    /// none.
    /// </summary>
    public static MapInfo GetDungeonMapInfoByInstanceLevel(uint levelId)
    {
        foreach (var pair in MapInstanceAttr.mTemplateList)
        {
            if (pair.Value.maplevel == levelId)
            {
                if (MapInfo.mTemplateList.ContainsKey(pair.Value.id))
                {
                    return MapInfo.mTemplateList[pair.Value.id];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// An unknown title gives an empty string.
    /// </summary>
    public static string GetTitleById(uint id)
    {
        TitleItem temp = new TitleItem();
        if (TitleItem.mTemplateDict.TryGetValue(id, out temp))
        {
            return temp.designationname;
        }
        return string.Empty;
    }

    /// <summary>
    /// Compress Pos
    /// </summary>
    public static void GetCompressPosElement(float value, float sceneMixValue, ref CompressPosElement retValue)
    {
        retValue.x = 0;
        retValue.y = 0;

        // Stores the offset from the scene minimum as a whole part and two decimal digits, both
        // truncated: 123.456 with minimum 100 gives 23.456, so x = 23 and y = 45, and decoding
        // returns 123.45. The whole part only fits for offsets from 0 to 65535.
        float excludeMin = value - sceneMixValue;
        retValue.x = (ushort)excludeMin;
        retValue.y = (byte)((excludeMin - retValue.x) * (100.0f));
    }

    /// <summary>
    /// Leaves x, y and z untouched when no scene bound is set.
    /// </summary>
    public static void GetCompressPos(Vector3 pos, ref CompressPosElement x, ref CompressPosElement y, ref CompressPosElement z)
    {
        if (Hero.MyHero.m_SceneBound != null)
        {
            GetCompressPosElement(pos.x, Hero.MyHero.m_SceneBound.minX,ref x);
            GetCompressPosElement(pos.y, Hero.MyHero.m_SceneBound.minY, ref y);
            GetCompressPosElement(pos.z, Hero.MyHero.m_SceneBound.minZ, ref z);
        }
    }

    /// <summary>
    /// Reverse of GetCompressPosElement on each axis; it requires m_SceneBound to be set, since the
    /// bound is read directly.
    /// </summary>
    public static Vector3 GetUnCompressPosByElement(CompressPosElement xPos, CompressPosElement yPos, CompressPosElement zPos)
    {
        Vector3 temp = new Vector3();

        float tempX = xPos.x + ((float)xPos.y / 100.0f);
        float tempY = yPos.x + (float)yPos.y / 100.0f;
        float tempZ = zPos.x + (float)zPos.y / 100.0f;

        temp.x = tempX + Hero.MyHero.m_SceneBound.minX;
        temp.y = tempY + Hero.MyHero.m_SceneBound.minY;
        temp.z = tempZ + Hero.MyHero.m_SceneBound.minZ;

        return temp;
    }

    /// <summary>
    /// Decodes hundredths relative to the scene minimum: x = 2345 gives 23.45 + minX. With no bound
    /// the zero vector is returned.
    /// </summary>
    public static Vector3 GetUnCompressPos(short x, short y, short z)
    {
        Vector3 temp = new Vector3();
        if (Hero.MyHero.m_SceneBound != null)
        {
            temp.x = (float)x / 100.0f + Hero.MyHero.m_SceneBound.minX;
            temp.y = (float)y / 100.0f + Hero.MyHero.m_SceneBound.minY;
            temp.z = (float)z / 100.0f + Hero.MyHero.m_SceneBound.minZ;
        }
        return temp;
    }



    /// <summary>
    /// The class id is looked up in HeroCreateInfo; unknown ids give an empty string.
    /// </summary>
    public static string GetPlayerClassById(uint classid)
    {
        HeroCreateInfo info;
        if (HeroCreateInfo.mTemplateList.TryGetValue(classid, out info))
        {
            return GetStringLangById(info.nameid);
        }
        return string.Empty;
    }

    /// <summary>
    /// Next(1, Count) picks a key from 1 to Count-1, so tip keys are expected to start at 1; five
    /// tips, for example, give keys 1–4.
    /// </summary>
    public static string GetLoadingTip()
    {
        System.Random rd = new System.Random();
        LoadingTips tips = null; 
        
        // One tip or fewer, a missing key or a missing string all give an empty string.
        if(LoadingTips.mTemplateList.Count>1 && LoadingTips.mTemplateList.TryGetValue((uint)(rd.Next(1, LoadingTips.mTemplateList.Count)), out tips))
        {
            StringLang lang = null;
            if (StringLang.mTemplateList.TryGetValue(tips.tipsid, out lang))
            {
                return lang.text[0];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// First background sound for the map in template order, as a bare file name; empty when the
    /// map has none.
    /// </summary>
    public static string GetBGMusicByMapId(uint mapId)
    {
        string str = string.Empty;

        foreach (var it in ResourceSoundInfo.mTemplateList)
        {
            if (it.Value.mapId == mapId && it.Value.type == (uint)ResourceSoundInfo.SOUND_TYPE.SOUND_TYPE_BG)
            {
                return Path.GetFileNameWithoutExtension(it.Value.path);
            }
        }

        return str;
    }

    /// <summary>
    /// Collects every environment sound for the map, in template order.
    /// </summary>
    public static List<ResourceSoundInfo> GetEnvAudioByMapId(uint mapId)
    {
        List<ResourceSoundInfo> listSound = new List<ResourceSoundInfo>();
        foreach (var it in ResourceSoundInfo.mTemplateList)
        {
            if (it.Value.mapId == mapId && it.Value.type == (uint)ResourceSoundInfo.SOUND_TYPE.SOUND_TYPE_ENVIRONMENT)
            {
                listSound.Add(it.Value);
            }
        }

        return listSound;
    }

    public static List<UIItemData> GetVipBenefitDefList()
    {
        List<UIItemData> dataList = new List<UIItemData>();
        foreach (var pair in VipBenefitDef.mTemplateList)
        {
            dataList.Add(pair.Value);
        }
        return dataList;
    }

    /// <summary>
    /// Tiers by fighting power: 3,000,000 and up gives "1", down to 600,000–899,999 giving "5";
    /// below that the sprite name "empty" is returned.
    /// </summary>
    public static string GetRankListGangRemarkSpriteByFighting(uint fighting)
    {
        if (fighting >= 3000000)
        {
            return "1";
        }
        else if (fighting >= 2100000 && (fighting < 3000000))
        {
            return "2";
        }
        else if (fighting >= 1400000 && (fighting < 2100000))
        {
            return "3";
        }
        else if (fighting >= 900000 && (fighting < 1400000))
        {
            return "4";
        }
        else if (fighting >= 600000 && (fighting < 900000))
        {
            return "5";
        }


        return "empty";
    }

    /// <summary>
    /// Command values from eBackTown up to, but not including, eOK take string id 30000250 plus the
    /// enum value; eOK through eAck use the switch, and anything else gives null.
    /// </summary>
    public static string GetCommandName(CommandName comType)
    {
        if (comType < CommandName.eOK && comType >= CommandName.eBackTown)
        {
            return GetStringLangById(30000250u + (uint)comType);
        }

        switch (comType)
        {
            case CommandName.eOK: return GetStringLangById(510000068); 
            case CommandName.eCancel: return GetStringLangById(510000069); 
            case CommandName.eReceive: return GetStringLangById(510000070); 
            case CommandName.eCool: return GetStringLangById(510000071); 
            case CommandName.eLearn: return GetStringLangById(510000072); 
            case CommandName.eLevelUp: return GetStringLangById(510000073); 
            case CommandName.eBuy: return GetStringLangById(510000074); 
            case CommandName.eAck: return GetStringLangById(510000075); 

        }

        return null;
    }

    /// <summary>
    /// Module ids without a case give an empty string.
    /// </summary>
    public static string GetModuleConfigName(int modelId)
    {
        switch (modelId)
        {
            case 1: return GetCommonName(CommonName.eSpell);
            case 2: return GetCommonName(CommonName.eStrength);
            case 3: return GetCommonName(CommonName.eGang);
            case 4: return Struct_Language.getKeyValue("jimaiheng");
            case 5: return Struct_Language.getKeyValue("xianqian");
            case 6: return Struct_Language.getKeyValue("Arena");
            case 18: return GetStringLangById(510000076); 
        }

        return string.Empty;
    }


    /// <summary>
    /// Unlisted states give null.
    /// </summary>
    public static string GetCommomState(StateName stateName)
    {
        switch (stateName)
        {
            case StateName.eHasReceive: return GetStringLangById(510000077); 
            case StateName.eNotReceive: return GetStringLangById(510000078); 
            case StateName.eOpenLimit1: return GetStringLangById(510000079); 
            case StateName.eOpenLimit2: return GetStringLangById(510000080); 
            case StateName.eOpenAll: return GetStringLangById(510000081); 
            case StateName.eOpenTime: return GetStringLangById(510000082); 
            case StateName.eTimeHMS: return GetStringLangById(510000083); 
            case StateName.eTimeMS: return GetStringLangById(510000084); 
            case StateName.eTimeS: return GetStringLangById(510000085); 
            case StateName.eFLevel: return GetStringLangById(510000086); 
            case StateName.eEnterCombat: return GetStringLangById(510000087); 
            case StateName.eLevelCombat: return GetStringLangById(510000088); 
            case StateName.eNeedHuoYueDu: return GetStringLangById(510000089); 
            case StateName.eGetHuoYueDu: return GetStringLangById(510000090); 
            case StateName.eReceiveSuccess: return GetStringLangById(510000091); 
            case StateName.eReceiveFailed: return GetStringLangById(510000092); 
            case StateName.eNeedPassMapInstance: return GetStringLangById(510000093); 
            case StateName.eAdornLevel: return GetStringLangById(510000094); 
            case StateName.eEquipLevel: return GetStringLangById(510000095); 
            case StateName.eEquipFighting: return GetStringLangById(510000096); 
            case StateName.eStrengthLevel: return GetStringLangById(510000097); 
            case StateName.eItemCat: return GetStringLangById(510000098); 
            case StateName.eExtSpell: return GetStringLangById(510000099); 
            case StateName.ePrice: return GetStringLangById(510000100); 
            case StateName.eDeadline: return GetStringLangById(510000101); 
            case StateName.eBuyCod: return GetStringLangById(510000102); 
            case StateName.eBaseAttr: return GetStringLangById(510000103); 
            case StateName.eRandAttr: return GetStringLangById(510000104); 
            case StateName.eJewelSlot: return GetStringLangById(510000105); 
            case StateName.eNeedLevel: return GetStringLangById(510000106); 
            case StateName.eNeedClass: return GetStringLangById(510000107); 
            case StateName.eTalismanRealm: return GetStringLangById(510000108); 
            case StateName.eTalismanLevel: return GetStringLangById(510000109); 
            case StateName.eBindCat: return GetStringLangById(510000110);
            case StateName.eHasEquip: return GetStringLangById(510000111);
        }

        return null;
    }

    /// <summary>
    /// Unlisted names give null rather than an empty string.
    /// </summary>
    public static string GetCommonName(CommonName comName)
    {
        switch (comName)
        {
            case CommonName.eExp: return GetStringLangById(510000112); 
            case CommonName.eArenaCurrency: return GetStringLangById(510000113); 
            case CommonName.eHuoli: return GetStringLangById(510000114); 
            case CommonName.eTitle: return GetStringLangById(510000115); 
            case CommonName.eTeam: return GetStringLangById(510000116); 
            case CommonName.eMount: return GetStringLangById(510000117); 
            case CommonName.eTalisman: return GetStringLangById(510000118); 
            case CommonName.eHairStyle: return GetStringLangById(510000119); 
            case CommonName.eCloth: return GetStringLangById(510000120); 
            case CommonName.eGang: return GetStringLangById(510000121); 
            case CommonName.eGangExp: return GetStringLangById(510000122); 
            case CommonName.eGangMoney: return GetStringLangById(510000123); 
            case CommonName.eGangContribute: return GetStringLangById(510000124); 
            case CommonName.eGangList: return GetStringLangById(510000125); 
            case CommonName.eGangCreate: return GetStringLangById(510000126); 
            case CommonName.eGangLevelUp: return GetStringLangById(510000127); 
            case CommonName.eGangTraining: return GetStringLangById(510000128); 
            case CommonName.eGangSacfifice: return GetStringLangById(510000129); 
            case CommonName.eDye: return GetStringLangById(510000130); 
            case CommonName.eTime: return GetStringLangById(510000131); 
            case CommonName.eLevel: return GetStringLangById(510000132); 
            case CommonName.eCharacter: return GetStringLangById(510000133); 
            case CommonName.eBag: return GetStringLangById(510000134); 
            case CommonName.eSpell: return GetStringLangById(510000135); 
            case CommonName.eEquip: return GetStringLangById(510000136); 
            case CommonName.eTalent: return GetStringLangById(510000137); 
            case CommonName.ePet: return GetStringLangById(510000138); 
            case CommonName.eSocial: return GetStringLangById(510000139); 
            case CommonName.eMail: return GetStringLangById(510000140); 
            case CommonName.eConfig: return GetStringLangById(510000141); 
            case CommonName.eVender: return GetStringLangById(510000142); 
            case CommonName.eShop: return GetStringLangById(510000143); 
            case CommonName.eMapDoor: return GetStringLangById(510000144); 
            case CommonName.eBabelDoor: return GetStringLangById(510000145); 
            case CommonName.eGangLevel: return GetStringLangById(510000146); 
            case CommonName.eGangName: return GetStringLangById(510000147); 
            case CommonName.eGangMaster: return GetStringLangById(510000148); 
            case CommonName.eGangNumber: return GetStringLangById(510000149);
            case CommonName.eBabel: return GetStringLangById(510000150); 
            case CommonName.eGangCombat: return GetStringLangById(510000151);
            case CommonName.eHuangQuest: return GetStringLangById(510000152);
            case CommonName.eGangAll: return GetStringLangById(510000153); 
            case CommonName.eHuoliRemain: return GetStringLangById(510000154); 
            case CommonName.eArenaCurrencyGet: return GetStringLangById(510000155); 
            case CommonName.eFSell: return GetStringLangById(510000156); 
            case CommonName.eSFSell: return GetStringLangById(510000157); 
            case CommonName.eStrength: return GetStringLangById(510000158); 
            case CommonName.eFuWen: return GetStringLangById(510000159); 
            case CommonName.eOther: return GetStringLangById(510000160); 
            case CommonName.eAll: return GetStringLangById(510000161); 
            case CommonName.eWaitingDel: return GetStringLangById(510000162);
            case CommonName.eFriend: return GetStringLangById(510000163);
            case CommonName.eTalismanUpgrade: return GetStringLangById(510000164);
        }

        return null;

    }

    /// <summary>
    /// Unlisted channel types give an empty string.
    /// </summary>
    public static string GetChatChannelName(ChatDef.MessageType chatType)
    {
        switch (chatType)
        {
            case ChatDef.MessageType.tWhisper: return GetStringLangById(510000165);
            case ChatDef.MessageType.tTeam: return GetStringLangById(510000166);
            case ChatDef.MessageType.tGang: return GetStringLangById(510000167);
            case ChatDef.MessageType.tServer: return GetStringLangById(510000168);
            case ChatDef.MessageType.tServerMsg: return GetStringLangById(510000169);
            case ChatDef.MessageType.tServerNotice: return GetStringLangById(510000170);
            case ChatDef.MessageType.tServerTeam: return GetStringLangById(510000171);
            case ChatDef.MessageType.tRecruit: return GetStringLangById(15);
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds a bracketed channel tag wrapped in [RRGGBB]...[-] color markup; channels 0, 1 and
    /// unlisted numbers give an empty string.
    /// </summary>
    public static string GetColorTextChat(int channelNum, GlobalGangId gangGlobal = null)
    {
        string str = string.Empty;

        switch(channelNum)
        {
            case 0:
                break;
            case 1:
                break;
            case 2:
                str = string.Format("[FF66FF][{0}][-]",GetChatChannelName(ChatDef.MessageType.tWhisper));
                break;
            case 3:
                str = string.Format("[33CCFF][{0}][-]",GetChatChannelName(ChatDef.MessageType.tTeam));
                break;
            case 4:
                str = string.Format("[CC99FF][{0}][-]",GetChatChannelName(ChatDef.MessageType.tGang));
                break;
            case 5:
                str = string.Format("[FFFF99][{0}][-]", GetChatChannelName(ChatDef.MessageType.tServer));
                break;
            case 6:
                str = string.Format("[99FFFF][{0}][-]",GetChatChannelName(ChatDef.MessageType.tServerMsg));
                break;
            case 7:
                str = string.Format("[FF0000][{0}][-]",GetChatChannelName(ChatDef.MessageType.tServerNotice));
                break;
            case 8:
                str = string.Format("[87CEFA][{0}][-]",GetChatChannelName(ChatDef.MessageType.tServerTeam));
                break;
            case 17:
                str = GetStringLangById(510000173); 
                break;
            case 20:
                str = string.Format("[00BB00][{0}][-]",GetChatChannelName(ChatDef.MessageType.tRecruit));
                break;
            // Channel 18 chooses between two strings depending on whether the given gang is the
            // hero's own, matched by server id and gang id; with no gang given, the result stays
            // empty.
            case 18:
                if(gangGlobal != null)
                {
                    if(gangGlobal._gsId == Hero.MyHero.m_globalGangId._gsId 
                        && gangGlobal._gangId == Hero.MyHero.m_gang.m_gangInfo.Id)
                    {
                        str = GetStringLangById(510000174); 
                    }
                    else
                    {
                        str = GetStringLangById(510000175); 
                    }

                }
                break;
            default:
                break;
        }

        return str;
    }




    /// <summary>
    /// Unlisted gang titles give an empty string.
    /// </summary>
    public static string GetTitleName(GANG_TITLE_TYPE title)
    {
        switch (title)
        {
            case GANG_TITLE_TYPE.TT_MASTER:
                return GetStringLangById(510000176); 
            case GANG_TITLE_TYPE.TT_SUBMASTER:
                return GetStringLangById(510000177); 
            case GANG_TITLE_TYPE.TT_MEMBER:
                return GetStringLangById(510000178); 
        }
        return string.Empty;
    }

    public static string GetBindTypeName(ItemPrototype.ITEM_BIND_TYPE bindType)
    {
        // Bind types from IBT_NONE up to, but not including, IBT_NONEATALL take string id 30000350
        // plus the value; other values fall through to the switch, and unmatched ones give an
        // empty string.
        if (bindType < ItemPrototype.ITEM_BIND_TYPE.IBT_NONEATALL && bindType >= ItemPrototype.ITEM_BIND_TYPE.IBT_NONE)
        {
            return GetStringLangById(30000350u + (uint)bindType);
        }

        switch (bindType)
        {
            case ItemPrototype.ITEM_BIND_TYPE.IBT_NONE:
                return GetStringLangById(510000179); 
            case ItemPrototype.ITEM_BIND_TYPE.IBT_PICKUP:
                return GetStringLangById(510000180); 
            case ItemPrototype.ITEM_BIND_TYPE.IBT_EQUIP:
                return GetStringLangById(510000181); 
            case ItemPrototype.ITEM_BIND_TYPE.IBT_BOUND:
                return GetStringLangById(510000182); 
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlisted currencies give null; InitFinished uses this for one GangShopItemNeedType slot.
    /// </summary>
    public static string GetCurrencyTypeName(CurrencyType currencyType)
    {
        switch(currencyType)
        {
            case CurrencyType.eSilver:
                return GetStringLangById(97204101);
            case CurrencyType.eGold:
                return GetStringLangById(97204102);
            case CurrencyType.eBindGold:
                return GetStringLangById(97204103);
            case CurrencyType.eGangContribute:
                return GetStringLangById(97204107);
            case CurrencyType.eGangMoney:
                return GetStringLangById(97204104);
            case CurrencyType.eSpellEnergy:
                return GetStringLangById(97204105);
            case CurrencyType.eDemonScore:
                return GetStringLangById(97204106);
            case CurrencyType.eExp:
                return GetStringLangById(97204108);
            case CurrencyType.eGoldStock:
                return GetStringLangById(20000312);
            case CurrencyType.eArenaCurrency:
                return GetStringLangById(520000557); //竞技币
            case CurrencyType.eMasterShiSheng:
                return GetStringLangById(98335007);
            case CurrencyType.eMasterShiDe:
                return GetStringLangById(98335008);
            case CurrencyType.eGangGold:
                return GetStringLangById(96000961);//帮派金币
            case CurrencyType.ePKvalue:
                return GetStringLangById(98344000);
        }

        return null;
    }

    /// <summary>
    /// Spends rmbcount level by level from VIP 1 to one past the current level: each level it can
    /// pay is subtracted, and a level it cannot pay records the shortfall. Example: current level
    /// 1, costs 10 and 20, rmbcount 25: level 1 leaves 15, level 2 needs 20, so the result is 5. If
    /// every level is paid, the result is 0.
    /// </summary>
    public static uint GetNeedRmbCountForVipLevelUp(uint rmbcount)
    {
        uint needcount = 0;
        int count = (int)Hero.MyHero.VipLevel;
        for (int i = 0; i < count + 1; i++)
        {
            VipBenefitDef vipdef = null;
            if (VipBenefitDef.mTemplateList.TryGetValue((uint)(i+1),out vipdef))
            {
                if (vipdef.needrmb > rmbcount)
                {
                    needcount = vipdef.needrmb - rmbcount;
                }
                else
                {
                    rmbcount -= vipdef.needrmb;
                }
            }
        }

        return needcount;
    }

    /// <summary>
    /// Cumulative cost of levels 1 through level: costs 10 and 20 give 30 for level 2; levels with
    /// no template add nothing.
    /// </summary>
    public static uint GetNeedRmbCountByVipLevel(uint level)
    {
        uint needrmbcount = 0;

        for (int i = 1; i <= level; i++)
        {
            VipBenefitDef vipdef = null;
            if (VipBenefitDef.mTemplateList.TryGetValue((uint)i, out vipdef))
            {
                needrmbcount += vipdef.needrmb;
            }
        }

        return needrmbcount;
    }

    /// <summary>
    /// Null for an unknown instance; otherwise the name of its target boss creature, which may be
    /// empty.
    /// </summary>
    public static string GetMapTargetBossName(uint mapId)
    {
        MapInstanceAttr attr;
        if (!MapInstanceAttr.mTemplateList.TryGetValue(mapId, out attr))
            return null;

        return DataManager.GetCreatureName(attr.targetBossId);
    }

    /// <summary>
    /// Model ids of the creatures spawned on the map; the set drops duplicates when several spawn
    /// points share a model.
    /// </summary>
    public static HashSet<uint> GetMapUserAssetName(uint mapId)
    {
        List<SpawnPointPrototype> spawnPoints = new List<SpawnPointPrototype>();
        foreach (var it in SpawnPointPrototype.mTemplateList)
        {
            if (it.Value.mapId == mapId)
            {
                spawnPoints.Add(it.Value);
            }
        }

        HashSet<uint> ids = new HashSet<uint>();
        foreach (SpawnPointPrototype sp in spawnPoints)
        {
            if (sp.spawnType == 0)
            {
                CreaturePrototype ct = null;
                if (CreaturePrototype.mTemplateDir.TryGetValue(sp.templateId, out ct))
                {
                    ids.Add(ct.ModelID);
                }
            }
        }
        return ids;
    }

    public static string GetVitalityDescByTypeId(uint typeid)
    {
        GG_EverydayMustDo temp = null;
        string str = string.Empty;
        if (!GG_EverydayMustDo.mTemplateList.TryGetValue(typeid,out temp))
        {
            return string.Empty;
        }
        return str;
    }

    /// <summary>
    /// Only gifts whose funcId is 0 are returned.
    /// </summary>
    public static List<UIItemData> GetEverydayMustDoReward()
    {
        List<UIItemData> tempList = new List<UIItemData>();
        foreach (var it in GG_EverydayMustDoGift.mTemplateList)
        {
            if (it.Value.funcId != 0)
                continue;

            tempList.Add(it.Value);
        }

        return tempList;

    }

    /// <summary>
    /// Money slots become entries whose id is the slot index, while items keep their item id.
    /// Unlike GetItemBoxDataById, an unknown box returns null instead of an empty list.
    /// </summary>
    public static List<UIItemData> GetGameGuideItemBoxDataById(int boxid)
    {
        ItemBoxDef temp = null;
        List<UIItemData> list = new List<UIItemData>();
        if (!ItemBoxDef.mTemplateList.TryGetValue((uint)boxid, out temp))
            return null;
        for (int i = 0; i < temp.money.Length; i++)
        {
            if (temp.money[i] != 0)
            {
                GameGuideItemBox item = new GameGuideItemBox();
                item.id = i;
                item.count = (int)temp.money[i];
                list.Add(item);
            }
        }
        for (int i = 0; i < temp.itemid.Length; i++)
        {
            if (temp.itemid[i] != 0)
            {
                GameGuideItemBox item = new GameGuideItemBox();
                item.id = (int)temp.itemid[i];
                item.count = (int)temp.itemnum[i];
                list.Add(item);
            }
        }
        return list;
    }

    /// <summary>
    /// Reuses the caller's list, creating one when null and clearing it first; an unknown box
    /// leaves it empty. Money slots keep their currency type from moneyType, and items need both an
    /// id and a nonzero count.
    /// </summary>
    public static void GetItemBoxDataById(ref List<UIItemData> data, int boxid)
    {
        if (data == null)
            data = new List<UIItemData>();
        data.Clear();
        ItemBoxDef temp = null;
        if (!ItemBoxDef.mTemplateList.TryGetValue((uint)boxid, out temp))
            return;
        for (int i = 0; i < temp.money.Length; i++)
        {
            if (temp.money[i] != 0)
            {
                UIGameItemData d = new UIGameItemData();
                CurrencyType type = ((CurrencyType)temp.moneyType[i]);
                d.currencyType = type;
                d.number = temp.money[i];
                data.Add(d);
            }
        }

        for (int i = 0; i < temp.itemid.Length; i++)
        {
            if (temp.itemid[i] != 0 && temp.itemnum[i] != 0)
            {
                UIGameItemData d = Item.CreateGameItemData(temp.itemid[i], temp.itemnum[i]);
                if (d != null)
                {
                    data.Add(d);
                }
            }
        }
    }

    /// <summary>
    /// Plain text lookup without the line-break conversion that GetStringLangById applies.
    /// </summary>
    public static string GetStainColorById(uint id)
    {
        StringLang temp = null;
        if (StringLang.mTemplateList.TryGetValue(id,out temp))
        {
            return temp.text[0];
        }
        return string.Empty;
    }


    /// <summary>
    /// randomId 0–4 selects chat1–chat5; a stored "0" marks an unused line, and it, null or any
    /// other index give null.
    /// </summary>
    public static string GetPopoString(int popId, uint randomId)
    {
        StringPopo pop;
        StringPopo.mTemplateList.TryGetValue(popId, out pop);
        if (pop == null)
        {
            return null;
        }
        string str = null;
        switch(randomId)
        {
            case 0:
                str = pop.chat1;
                break;
            case 1:
                str = pop.chat2;
                break;
            case 2:
                str = pop.chat3;
                break;
            case 3:
                str = pop.chat4;
                break;
            case 4:
                str = pop.chat5;
                break;
        }
        if (str != null && str != "0")
        {
            return str;
        }
        return null;
    }


    /// <summary>
    /// CLASS_LIEREN and every class not listed use the first id set; CLASS_CIKE and CLASS_ZHANSHI
    /// use the second. Body parts other than the five listed give 0.
    /// </summary>
    public static uint GetDuanZaoItemId(PlayerClass playerClass, ItemPrototype._SUB_CLASS bodyPart)
    {
        bool flag = true;
        switch (playerClass)
        {
            case PlayerClass.CLASS_CIKE:
                flag = false;
                break;
            case PlayerClass.CLASS_ZHANSHI:
                flag = false;
                break;
            case PlayerClass.CLASS_LIEREN:
                flag = true;
                break;
            default:
                break;
        }

        if (flag)
        {
            switch (bodyPart)
            {
                case ItemPrototype._SUB_CLASS.SC_CLOTHES:
                    return 4023;
                case ItemPrototype._SUB_CLASS.SC_HAT:
                    return 4024;
                case ItemPrototype._SUB_CLASS.SC_SHOE:
                    return 4025;
                case ItemPrototype._SUB_CLASS.SC_NECKLACE:
                    return 4026;
                case ItemPrototype._SUB_CLASS.SC_RING:
                    return 4027;
                default:
                    break;
            }
        }
        else
        {
            switch (bodyPart)
            {
                case ItemPrototype._SUB_CLASS.SC_CLOTHES:
                    return 4028;
                case ItemPrototype._SUB_CLASS.SC_HAT:
                    return 4029;
                case ItemPrototype._SUB_CLASS.SC_SHOE:
                    return 4030;
                case ItemPrototype._SUB_CLASS.SC_NECKLACE:
                    return 4031;
                case ItemPrototype._SUB_CLASS.SC_RING:
                    return 4032;
                default:
                    break;
            }
        }

        return 0;
    }

    /// <summary>
    /// Every material row for the synthesis id, in template order.
    /// </summary>
    public static List<UIItemData> GetSyntheticMaterial(uint synid)
    {
        List<UIItemData> synList = new List<UIItemData>();
        foreach (var it in ItemSyntheticMaterial.mTemplateList)
        {
            if (it.Value.synid == synid)
            {
                synList.Add(it.Value);
            }
        }
        return synList;
    }

    /// <summary>
    /// Every world boss template, in enumeration order.
    /// </summary>
    public static List<UIItemData> GetWorldBossList()
    {
        List<UIItemData> bossList = new List<UIItemData>();
        foreach (var it in stWorldBoss.mTemplateList)
        {
            bossList.Add(it.Value);
        }

        return bossList;
    }

    /// <summary>
    /// Each loot item is created with count 0; items that cannot be created are left out.
    /// </summary>
    public static List<UIItemData> GetWorldBossLootById(uint bossid)
    {
        stWorldBoss temp = null;
        List<UIItemData> list = new List<UIItemData>();
        if (stWorldBoss.mTemplateList.TryGetValue(bossid, out temp))
        {
            uint length = (uint)temp.lootitemid.Length;
            for (uint i = 0; i < length; i++)
            {
                uint itemid = temp.lootitemid[i];
                UIGameItemData item = Item.CreateGameItemData(itemid, 0);
                if (item != null)
                {
                    list.Add(item);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Finds the first creature-loot relation for the instance's key creature, then lists every
    /// loot item in that group with chance above 0.001. Null when no relation exists; an empty list
    /// for an unknown map.
    /// </summary>
    public static List<UIItemData> GetMapBossLootById(uint mapId)
    {
        MapInstanceAttr attr;
        List<UIItemData> list = new List<UIItemData>();
        Loot_relation proto = null;

        if (MapInstanceAttr.mTemplateList.TryGetValue(mapId, out attr))
        {
            foreach (Loot_relation re in Loot_relation.mTemplateList)
            {
                if (re.victimId == attr.keyCreatureId && ((Loot_relation.LOOT_TYPE)re.lootType) == Loot_relation.LOOT_TYPE.CreatureLoot)
                {
                    proto = re;
                    break;
                }
            }
            if (proto == null) return null;

            foreach (var it in Loot_items.mTemplateList)
            {
                if (it.Value.groupId == proto.groupId && it.Value.chance > 0.001f)
                {
                    UIGameItemData item = Item.CreateGameItemData(it.Value.lootItemid, 0);
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the raw template path, unlike GetIconPath, which strips directory and extension.
    /// </summary>
    public static string GetWorldBossIcon(uint bossiconid)
    {
        ResourceTextureInfo temp = null;
        if (ResourceTextureInfo.mTemplateList.TryGetValue(bossiconid,out temp))
        {
            return temp.path;
        }
        return string.Empty;
    }



    public static string GetDailyActivityDescById(uint introduceid)
    {
        StringLang temp = null;
        if (StringLang.mTemplateList.TryGetValue(introduceid, out temp))
        {
            return temp.text[0];
        }
        return string.Empty;
    }

    public static string GetDailyActivitySprById(uint dailyactivityid)
    {
        ResourceTextureInfo temp = null;
        if (ResourceTextureInfo.mTemplateList.TryGetValue(dailyactivityid,out temp))
        {
            return temp.path;
        }
        return string.Empty;
    }

    public static string GetDailyActivityNameById(uint activitynameid)
    {
        StringLang temp = null;
        if (StringLang.mTemplateList.TryGetValue(activitynameid,out temp))
        {
            return temp.text[0];
        }
        return string.Empty;
    }

    /// <summary>
    /// Weighted pick among formula rows: with weights 10 and 30 the sum is 40, Range(0, 40) gives
    /// 0–39, rolls 0–9 pick the first item and 10–39 the second.
    /// </summary>
    public static uint GetRandomItemByFomulaId(uint formulaId)
    {
        List<ItemFormula> list = new List<ItemFormula>();
        uint probabilitySum = 0;
        foreach (var it in ItemFormula.mTemplateList)
        {
            if (it.formulaId == formulaId)
            {
                list.Add(it);
                probabilitySum += it.probability;
            }
        }

        // No rows, or all weights 0, skip the roll and return 0.
        if (probabilitySum > 0)
        {
            int truProbability = UnityEngine.Random.Range(0, (int)probabilitySum);
            uint sum = 0;

            for (int i=0;i <list.Count;i++)
            {
                sum += list[i].probability;
                if (sum > truProbability)
                {
                    return list[i].itemId;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// pos is the zero vector when the id is unknown.
    /// </summary>
    public static bool GetBornPointPos(uint id, out Vector3 pos)
    {
        BornPoint temp = new BornPoint();
        pos = new Vector3();
        if (BornPoint.mTemplateList.TryGetValue(id,out temp))
        {
            pos.Set(temp.x, temp.y, temp.z);
            return true;
        }
        return false;
    }


    /// <summary>
    /// Ids of trigger-type static objects on the map.
    /// </summary>
    public static List<uint> GetDoors(uint mapId)
    {
        List<uint> doorList = new List<uint>();

        foreach (var pair in StaticObjectPrototype.mTemplateList)
        {
            if (pair.Value.mapId == mapId && pair.Value.staticType == (uint)StaticObjectPrototype.STATIC_OBJ_TYPE.STATIC_OBJ_TRIGGER)
            {
                doorList.Add(pair.Value.id);
            }
        }
        return doorList;
    }

    /// <summary>
    /// True only when the realm exists and has a first quest.
    /// </summary>
    public bool HasQuestByRealmId(uint realmId)
    {
        RealmPrototype proto = null;
        if (RealmPrototype.mTemplateList.TryGetValue(realmId, out proto))
        {
            return (proto.beginQuestId == 0 ? false : true);
        }
        return false;
    }

    /// <summary>
    /// First synthesis base, in template order, for the exact class value, not its base class.
    /// </summary>
    public static ItemSyntheticBase GetSyntheticItemByClass(PlayerClass cls)
    {
        foreach (var it in ItemSyntheticBase.mTemplateList)
        {
            if (it.Value.classlimit == (uint)cls)
            {
                return it.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// First VipService row for the level and service type; data0 stays 0 and the result is false
    /// when none matches.
    /// </summary>
    public static bool GetVipServiceDataValue(uint level, VIPSERVICETYPE type, out uint data0)
    {
        bool haveValue = false;
        data0 = 0;
        List<UIItemData> vipServiceList = new List<UIItemData>();
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.viplevel == level && it.Value.servicetype == (uint)type)
            {
                data0 = it.Value.data0;
                haveValue = true;
                break;
            }
        }

        return haveValue;
    }

    /// <summary>
    /// Same lookup as the single-output overload, also returning data1; both outputs stay 0 when
    /// nothing matches.
    /// </summary>
    public static bool GetVipServiceDataValue(uint level, VIPSERVICETYPE type, out uint data0, out uint data1)
    {
        bool haveValue = false;
        data0 = 0;
        data1 = 0;
        List<UIItemData> vipServiceList = new List<UIItemData>();
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.viplevel == level && it.Value.servicetype == (uint)type)
            {
                data0 = it.Value.data0;
                data1 = it.Value.data1;
                haveValue = true;
                break;
            }
        }

        return haveValue;
    }

    public static List<UIItemData> GetVipServiceDataByLevel(uint level)
    {
        List<UIItemData> vipServiceList = new List<UIItemData>();
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.viplevel == level)
            {
                vipServiceList.Add(it.Value);
            }
        }

        return vipServiceList;
    }

    /// <summary>
    /// data0 of the first card-service row for the level, 0 when none.
    /// </summary>
    public static uint GetVipBabelCardFreeTimeByLevel(uint level)
    {
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.viplevel == level && it.Value.servicetype == (uint)VIPSERVICETYPE.VIPSERVICE_BABEL_CARD)
            {
                return it.Value.data0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns data0 plus one for a matching row and 0 when none, so a found row never yields 0.
    /// </summary>
    public static uint GetVipBiaoJuTimesByLevel(int level)
    {
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.viplevel == level && it.Value.servicetype == (uint)VIPSERVICETYPE.VIPSERVICE_BIAO_CHE)
            {
                return it.Value.data0 + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// data0 of the first power-time row for the level, 0 when none.
    /// </summary>
    public static uint GetVipPowerExByLevel(uint level)
    {
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.viplevel == level && it.Value.servicetype == (uint)VIPSERVICETYPE.VIPSERVICE_POWER_TIME)
            {
                return it.Value.data0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Bands of three VIP levels from 1 to 15, each with its own color tag; 0 and levels above 15
    /// give an empty string.
    /// </summary>
    public static string GetSpokesmanHexColorByVipLevel(int viplevel)
    {
        string str = string.Empty;

        if (1 <= viplevel && viplevel <= 3)
        {
            str = "[00FF00]";
        }
        else if (4 <= viplevel && viplevel <= 6)
        {
            str = "[3399FF]";
        }
        else if (7 <= viplevel && viplevel <= 9)
        {
            str = "[A800FF]";
        }
        else if (10 <= viplevel && viplevel <= 12)
        {
            str = "[FFCC00]";
        }
        else if (13 <= viplevel && viplevel <= 15)
        {
            str = "[FFFF00]";
        }
        else
        {
            str = string.Empty;
        }

        return str;
    }

    /// <summary>
    /// Picks a random spawn point id sharing the spawn type and template of the quest's navigation
    /// spawn point; 0 when that point is unknown.
    /// </summary>
    public static uint GetRndSpwanPoint(QuestPrototype questProto)
    {
        SpawnPointPrototype questerSp = null;
        if (!SpawnPointPrototype.mTemplateList.TryGetValue(questProto.nav_npcId, out questerSp))
        {
            return 0;
        }

        // The shared scratch list is cleared first, so ids from an earlier call never leak into
        // this pick.
        rndSpawnpoints.Clear();
        Dictionary<uint, SpawnPointPrototype>.Enumerator itSP = SpawnPointPrototype.mTemplateList.GetEnumerator();
        while(itSP.MoveNext()) 
        {
            if (itSP.Current.Value.spawnType != questerSp.spawnType) continue;

            if (itSP.Current.Value.templateId != questerSp.templateId ) continue;
               
            rndSpawnpoints.Add(itSP.Current.Value.id);
        }
        itSP.Dispose();
  
        // Random.Range with int bounds excludes the upper bound, so the index always stays below
        // Count.
        uint idx = (uint)UnityEngine.Random.Range(0, rndSpawnpoints.Count);
        return rndSpawnpoints[(int)idx];
    }

    /// <summary>
    /// Finds the first wash interval whose percent range contains the value, so 0.45 falls into
    /// 40–60; its washtype indexes the color table and must be 0–6. No match keeps washtype 1,
    /// giving "FFFFFF".
    /// </summary>
    public static string GetColorByItemRandAttr(float value)
    {

        float valueRate = value;
        string[] colors = { string.Empty, "FFFFFF", "00FF00", "3399FF", "A800FF", "FFCC00", "FFFF00" };
        uint washtype = 1;
        foreach (var washInterval in ItemEquipWashInterval.mTemplateList)
        {
            if (valueRate >= (float)(washInterval.Value.minrate / 100.0f) && valueRate <= (float)(washInterval.Value.maxrate / 100.0f))
            {
                washtype = washInterval.Value.washtype; break;
            }
        }
        return colors[washtype];
    }

    /// <summary>
    /// Returns early when already filled, because Add would throw on a key that is already present.
    /// </summary>
    void InitFormTypeToServer()
    {
        if (formTypeToServer.Count != 0)
        {
            return;
        }

        formTypeToServer.Add((uint)FormType.FORM_TYPE_INTEGRAL_SHOP, 0);
        formTypeToServer.Add((uint)FormType.FORM_TYPE_ARENA_SHOP, 1);
        formTypeToServer.Add((uint)FormType.FORM_TYPE_BAG_SHOP, 2);
        formTypeToServer.Add((uint)FormType.FORM_TYPE_SHOP, 3);
        formTypeToServer.Add((uint)FormType.FORM_TYPE_GANG_SHOP, 4);
        formTypeToServer.Add((uint)FormType.FORM_TYPE_FIGHT_AREA, 5);
        formTypeToServer.Add((uint)FormType.FORM_TYPE_TEAMINFOVIEW, 6);
    }

    /// <summary>
    /// Parses time as H:M into seconds after midnight, so "20:30" gives 73800; only wild bosses
    /// with a time are kept, and the first point wins for a repeated time. Malformed numbers make
    /// uint.Parse throw. InitFinished does not call this.
    /// </summary>
    public void InitSpawnPointPrototypes()
    {
        foreach (var iter in SpawnPointPrototype.mTemplateList)
        {
            if (!string.IsNullOrEmpty(iter.Value.time) && iter.Value.wildBoss == 1)
            {
                string[] hourMin = iter.Value.time.Split(':');
                if (hourMin.Length > 1)
                {
                    uint hour = uint.Parse(hourMin[0]);
                    uint min = uint.Parse(hourMin[1]);
                    uint refreshtime = hour * 3600 + min * 60;
                    if (!bossSpawnPoints.ContainsKey(refreshtime))
                    {
                        bossSpawnPoints.Add(refreshtime, iter.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Central string lookup used throughout the class: literal backslash-n becomes a line break,
    /// and an unknown id or null text gives an empty string.
    /// </summary>
    public static string GetStringLangById(uint id)
    {
        StringLang lang;
        if (StringLang.mTemplateList.TryGetValue(id, out lang))
        {
            if (lang.text[0] != null)
            {
                return lang.text[0].Replace("\\n","\n");
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlisted values give an empty string.
    /// </summary>
    public static string GetWeekStr(WeekName weekName)
    {
        switch (weekName)
        {
            case WeekName.eAll:
                return GetStringLangById(510000184); 
            case WeekName.eMonday:
                return GetStringLangById(510000185); 
            case WeekName.eTuesday:
                return GetStringLangById(510000186); 
            case WeekName.eWednesday:
                return GetStringLangById(510000187); 
            case WeekName.eThursday:
                return GetStringLangById(510000188); 
            case WeekName.eFriday:
                return GetStringLangById(510000189); 
            case WeekName.eStaturday:
                return GetStringLangById(510000190); 
            case WeekName.eSunday:
                return GetStringLangById(510000191); 
        }
        return string.Empty;
    }

    /// <summary>
    /// Has no entry for eAll; Sunday uses a string id outside the run used by the other days.
    /// </summary>
    public static string GetSmipleWeekStr(WeekName weekName)
    {
        switch (weekName)
        {
            case WeekName.eMonday:
                return GetStringLangById(510000192); 
            case WeekName.eTuesday:
                return GetStringLangById(510000193); 
            case WeekName.eWednesday:
                return GetStringLangById(510000194); 
            case WeekName.eThursday:
                return GetStringLangById(510000195); 
            case WeekName.eFriday:
                return GetStringLangById(510000196); 
            case WeekName.eStaturday:
                return GetStringLangById(510000197); 
            case WeekName.eSunday:
                return GetStringLangById(98325001);
        }
        return string.Empty;
    }

    /// <summary>
    /// The sprite name is a prefix chosen by color plus the number, so 7 with color 1 gives
    /// "NumRed7"; an unknown color uses the bare number. The sprite is resized to the atlas sprite
    /// only when the atlas holds that name.
    /// </summary>
    public static void SetNumberArtFont(int num, UISprite spr, uint color = 0)
    {

        string strFront = string.Empty;
        switch (color)
        {
            case 0:
                strFront = "XingJi";
                break;
            case 1:
                strFront = "NumRed";
                break;
            case 2:
                strFront = "NumGray";
                break;
            default:
                break;
        }
        strFront += num.ToString();
        spr.spriteName = strFront;
        if (spr.GetAtlasSprite() != null)
        {
            spr.SetDimensions(spr.GetAtlasSprite().width, spr.GetAtlasSprite().height);
        }
    }


    /// <summary>
    /// Values 1–4 each get their own tint; 0, negatives and anything above 4 share the last one.
    /// </summary>
    public static Color SetGangStarLevelColor(int num)
    {
        if (num == 1)
            return new Color(0, 126.0f / 255.0f, 6.0f / 255.0f);
        else if (num == 2)
            return new Color(13.0f / 255.0f, 105.0f / 255.0f, 198.0f / 255.0f);
        else if (num == 3)
            return new Color(219.0f / 255.0f, 0, 245.0f / 255.0f);
        else if (num == 4)
            return new Color(182.0f / 255.0f, 94.0f / 255.0f, 0 / 255.0f);
        else
            return new Color(198.0f / 255.0f, 13.0f / 255.0f, 13.0f / 255.0f);
    }

    /// <summary>
    /// Accepts 0–6, each with its own string; other values give an empty string.
    /// </summary>
    public static string GetWeekNum(int num)
    {
        string str = string.Empty;
        switch (num)
        {
            case 1:
                str = GetStringLangById(98335267);
                break;
            case 2:
                str = GetStringLangById(98335268);
                break;
            case 3:
                str = GetStringLangById(98335269);
                break;
            case 4:
                str = GetStringLangById(98335270);
                break;
            case 5:
                str = GetStringLangById(98335271);
                break;
            case 6:
                str = GetStringLangById(98335272);
                break;
            case 0:
                str = GetStringLangById(98335273);
                break;
        }
        return str;
    }

    /// <summary>
    /// Only 1–10 and 20, 30, 40 and 50 have strings, and other numbers give an empty string; 1–6
    /// reuse the short weekday string ids from GetSmipleWeekStr.
    /// </summary>
    public static string GetChineseNum(int num)
    {
        string str = string.Empty;
        switch (num)
        {
            case 1:
                str = GetStringLangById(510000192); 
                break;
            case 2:
                str = GetStringLangById(510000193); 
                break;
            case 3:
                str = GetStringLangById(510000194); 
                break;
            case 4:
                str = GetStringLangById(510000195); 
                break;
            case 5:
                str = GetStringLangById(510000196); 
                break;
            case 6:
                str = GetStringLangById(510000197);
                break;
            case 7:
                str = GetStringLangById(510000198);
                break;
            case 8:
                str = GetStringLangById(510000199);
                break;
            case 9:
                str = GetStringLangById(510000200);
                break;
            case 10:
                str = GetStringLangById(510000201);
                break;
            case 20:
                str = GetStringLangById(510000202);
                break;
            case 30:
                str = GetStringLangById(510000203);
                break;
            case 40:
                str = GetStringLangById(510000204);
                break;
            case 50:
                str = GetStringLangById(510000205);
                break;

        }
        return str;
    }



    /// <summary>
    /// calType 0 formats as additive, such as "name + 50"; any other type as multiplicative in
    /// percent, with attrvalue 1500 giving "name * 15%". Null input or an attribute id past
    /// FIGHT_ATTRIBUTES gives null.
    /// </summary>
    public static string GetActiveAttrDesc(Item.ItemActiveAttr activeAttr)
    {
        if (activeAttr == null)
        {
            return null;
        }
        if (activeAttr.attrid >= (uint)UnitDef.FIGHT_ATTRIBUTES.Length)
        {
            return null;
        }
        string attrStr = UnitDef.FIGHT_ATTRIBUTES[activeAttr.attrid];
        if (activeAttr.calType == 0)// 如果是加法
        {
            return string.Format("{0} {1} {2}", attrStr,"+",activeAttr.attrvalue);
        }

        return string.Format("{0} {1} {2}%", attrStr, "*",(float)activeAttr.attrvalue / 100.0f);
    }
     
    /// <summary>
    /// Returns the attribute name in both branches, whatever calType holds; null input or an
    /// out-of-range id gives null.
    /// </summary>
    public static string GetActiveAttrName(Item.ItemActiveAttr activeAttr)
    {
        if (activeAttr == null)
        {
            return null;
        }
        if (activeAttr.attrid >= (uint)UnitDef.FIGHT_ATTRIBUTES.Length)
        {
            return null;
        }
        string attrStr = UnitDef.FIGHT_ATTRIBUTES[activeAttr.attrid];
        if (activeAttr.calType == 0)// 如果是加法
        {
            return string.Format(attrStr);
        }

        return string.Format(attrStr);
    }


    /// <summary>
    /// Expects JSON with stringId and a params array, fetches the localized template and fills it
    /// left to right: %f, %d and %s insert the next parameter as float, int or raw text, %i the
    /// localized string for the next id, %t the next title's name, and %% a literal percent.
    /// Template "Got %d %%" with params [3] gives "Got 3 %". A failed parse or empty template
    /// returns the input unchanged.
    /// </summary>
    public static string BuildStringFromJson(string jsonStr)
    {
        SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(jsonStr);
        if (node == null)
        {
            return jsonStr;
        }
        int stringId = node["stringId"].AsInt;

        SimpleJSON.JSONNode para = node["params"];
        int paraIndex = 0;
        string str = GetStringLangById((uint)stringId);
        StringBuilder ret = new StringBuilder();
        if (str != string.Empty)
        {
            for (int i = 0; i < str.Length; )
            {
                // Unknown specifiers and a trailing % are copied as they are.
                if (str[i] == '%')
                {
                    if (i + 1 < str.Length)
                    {
                        if (str[i + 1] == 'f')
                        {// %f
                            ret.Append(para[paraIndex].AsFloat);
                            paraIndex++;
                            i += 2;
                        }
                        else if (str[i + 1] == 'd')
                        {// %d
                            ret.Append(para[paraIndex].AsInt);
                            paraIndex++;
                            i += 2;
                        }
                        else if (str[i + 1] == 's')
                        {// %s
                            ret.Append(para[paraIndex].Value);
                            paraIndex++;
                            i += 2;
                        }
                        else if (str[i + 1] == '%')
                        {// %%
                            ret.Append('%');
                            i += 2;
                        }
                        else if (str[i + 1] == 'i')
                        {// %i
                            // %i treats the parameter as a string id and inserts that localized
                            // text.
                            ret.Append(GetStringLangById((uint)para[paraIndex].AsInt));
                            paraIndex++;
                            i += 2;
                        }
                        else if (str[i + 1] == 't')
                        {// %t
                            // %t consumes a parameter even when no title matches, so later
                            // specifiers still line up with their parameters.
                            uint titleId = (uint)para[paraIndex].AsInt;
                            TitleItem title;
                            TitleItem.mTemplateDict.TryGetValue(titleId, out title);
                            if (title != null)
                            {
                                ret.Append(title.designationname);
                            }
                            paraIndex++;
                            i += 2;
                        }
                        else
                        {
                            ret.Append(str[i]);
                            i++;
                        }
                    }
                    else
                    {
                        ret.Append(str[i]);
                        i++;
                    }
                }
                else
                {
                    ret.Append(str[i]);
                    i++;
                }
            }
        }else
        {
            return jsonStr;
        }



        return ret.ToString();
    }

    /// <summary>
    /// 0 for quests not reached by any realm chain, and for every query made before InitFinished.
    /// </summary>
    public static uint GetRealmIdByQuestId(uint questId)
    {
        uint realmId = 0;
        questRealmMap.TryGetValue(questId, out realmId);

        return realmId;
    }
    //==============================
    public static string GetBluePrintMaterial(uint itemtype)
    {
        // Unlisted sub classes give an empty string.
        switch ((ItemPrototype._SUB_CLASS)itemtype)
        {
            case ItemPrototype._SUB_CLASS.SC_NECKLACE:
                return GetStringLangById(510000206); 
            case ItemPrototype._SUB_CLASS.SC_HAT:
                return GetStringLangById(510000207); 
            case ItemPrototype._SUB_CLASS.SC_WEAPON:
                return GetStringLangById(510000208); 
            case ItemPrototype._SUB_CLASS.SC_CLOTHES:
                return GetStringLangById(510000209); 
            case ItemPrototype._SUB_CLASS.SC_RING:
                return GetStringLangById(510000210); 
            case ItemPrototype._SUB_CLASS.SC_SHOE:
                return GetStringLangById(510000211); 
            case ItemPrototype._SUB_CLASS.SC_SUPPLY_ITEM:
                return GetStringLangById(510000212); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_HAIR:
                return GetStringLangById(510000213); 
        }

        return string.Empty;
    }

    /// <summary>
    /// Covers more sub classes than GetBluePrintMaterial; unlisted ones give an empty string.
    /// </summary>
    public static string GetSpecialBluePrintMaterial(uint itemtype)
    {
        switch ((ItemPrototype._SUB_CLASS)itemtype)
        {
            case ItemPrototype._SUB_CLASS.SC_NECKLACE:
                return GetStringLangById(510000214);
            case ItemPrototype._SUB_CLASS.SC_HAT:
                return GetStringLangById(510000215);
            case ItemPrototype._SUB_CLASS.SC_WEAPON:
                return GetStringLangById(510000216);
            case ItemPrototype._SUB_CLASS.SC_CLOTHES:
                return GetStringLangById(510000217); 
            case ItemPrototype._SUB_CLASS.SC_RING:
                return GetStringLangById(510000218); 
            case ItemPrototype._SUB_CLASS.SC_SHOE:
                return GetStringLangById(510000219); 
            case ItemPrototype._SUB_CLASS.SC_SUPPLY_ITEM:
                return GetStringLangById(510000220); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_HAIR:
                return GetStringLangById(510000221); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_BODY:
                return GetStringLangById(510000222); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_HEADWEAR:
                return GetStringLangById(510000223); 
            case ItemPrototype._SUB_CLASS.SC_BADGE1:
                return GetStringLangById(510000224); 
            case ItemPrototype._SUB_CLASS.SC_BADGE2:
                return GetStringLangById(510000225); 
            case ItemPrototype._SUB_CLASS.SC_BADGE3:
                return GetStringLangById(510000226); 
            case ItemPrototype._SUB_CLASS.SC_EGG_MATERIAL:
                return GetStringLangById(510000227); 
            case ItemPrototype._SUB_CLASS.SC_FEATHER:
                return GetStringLangById(510000228); 
            case ItemPrototype._SUB_CLASS.SC_BLUEPRINT_GEM:
                return GetStringLangById(510000229); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_STONE:
                return GetStringLangById(510000230); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_TIMBER:
                return GetStringLangById(510000231); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_BRICK:
                return GetStringLangById(510000232); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_DINAS:
                return GetStringLangById(510000233); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_IRON:
                return GetStringLangById(510000234); 
            case ItemPrototype._SUB_CLASS.SC_GANGDIJINGCHUISHOU:
                return GetStringLangById(510000235); 
            case ItemPrototype._SUB_CLASS.SC_GANGDIJINGFASHI:
                return GetStringLangById(510000236); 
            case ItemPrototype._SUB_CLASS.SC_YINJINGYOULIEZHE:
                return GetStringLangById(510000237); 
            case ItemPrototype._SUB_CLASS.SC_YINJINGKUANGXIZHE:
                return GetStringLangById(510000238);
            case ItemPrototype._SUB_CLASS.SC_XIELONGKUANGREZHE:
                return GetStringLangById(510000239); 
            case ItemPrototype._SUB_CLASS.SC_LIELONGYOUXIA:
                return GetStringLangById(510000240); 
            case ItemPrototype._SUB_CLASS.SC_LIELONGSONGZHOUSHI:
                return GetStringLangById(510000241); 
        }

        return string.Empty;
    }


    /// <summary>
    /// True for instance and battle map types, the blood instance sub type, or while the hero is in
    /// the quest-region ghost state; that hero state is checked whatever map arguments are passed.
    /// </summary>
    public static bool CanLeaveInstanceMapType(MapInfo.EMAPTYPE maptype, MapInfo.EMAPSUBTYPE subType = MapInfo.EMAPSUBTYPE.MST_NORMAL)
    {
        return maptype == MapInfo.EMAPTYPE.MAP_TYPE_INSTANCE || 
               maptype == MapInfo.EMAPTYPE.MAP_TYPE_BATTLE_ARENA ||
               maptype == MapInfo.EMAPTYPE.MAP_TYPE_BATTLE_ASYNC ||
               maptype == MapInfo.EMAPTYPE.MAP_TYPE_BATTLE_SMASH ||
               maptype == MapInfo.EMAPTYPE.MAP_TYPE_BATTLE_CROSS ||
               maptype == MapInfo.EMAPTYPE.MAP_TYPE_BATTLE_LEAGUE ||
               subType == MapInfo.EMAPSUBTYPE.MST_BLOOD_INS ||
               Hero.MyHero.ghostMapGUID.GHOSTTYPE == (uint)Hero.GHOSTTYPE.GHOSTTYPE_QUESTREGION;
    }

    // 是否可以点开其他玩家的头像界面
    public static bool CanClickPlayerHead(MapInfo.EMAPTYPE maptype)
    {
        // 不是副本，可以点开
        return !CanLeaveInstanceMapType(maptype);
    } 



    /// <summary>
    /// Only the five gang donation materials have names; others give an empty string.
    /// </summary>
    public static string GetGangMaterialName(ItemPrototype._SUB_CLASS subClass)
    {
        switch (subClass)
        {
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_STONE:
                return GetStringLangById(510000242); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_TIMBER:
                return GetStringLangById(510000243); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_BRICK:
                return GetStringLangById(510000244); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_DINAS:
                return GetStringLangById(510000245); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_IRON:
                return GetStringLangById(510000246); 
        }

        return string.Empty;
    }

    /// <summary>
    /// Both experience instance sub types share one string; unlisted sub types give an empty
    /// string.
    /// </summary>
    public static string GetInstanceName(uint insSubType)
    {
        switch ((MapInfo.EMAPSUBTYPE)insSubType)
        {
            case MapInfo.EMAPSUBTYPE.MST_EPIC_INS:
                return GetStringLangById(510000247); 
            case MapInfo.EMAPSUBTYPE.MST_BLOOD_INS:
                return GetStringLangById(510000248); 
            case MapInfo.EMAPSUBTYPE.MST_EXP_ANCIENT_INS:
            case MapInfo.EMAPSUBTYPE.MST_EXP_INS:
                return GetStringLangById(510000249); 
            case MapInfo.EMAPSUBTYPE.MST_GREAT_RIFT_INS:
                return GetStringLangById(510000250); 
            case MapInfo.EMAPSUBTYPE.MST_VIP_INS:
                return GetStringLangById(510000251); 
            case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_PLAYER:
                return GetStringLangById(510000252); 
            case MapInfo.EMAPSUBTYPE.MST_MULTIPLE_TOWER:
                return GetStringLangById(510000253); 
            case MapInfo.EMAPSUBTYPE.MST_MINE_REFRESH:
                return GetStringLangById(510000254); 
            case MapInfo.EMAPSUBTYPE.MST_BIAOCHE:
                return GetStringLangById(510000256); 
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlisted sub classes give an empty string.
    /// </summary>
    public static string GetItemCallGemName(uint itemtype)
    {
        switch ((ItemPrototype._SUB_CLASS)itemtype)
        {
            case ItemPrototype._SUB_CLASS.SC_NECKLACE:
                return GetStringLangById(510000257); 
            case ItemPrototype._SUB_CLASS.SC_HAT:
                return GetStringLangById(510000258); 
            case ItemPrototype._SUB_CLASS.SC_WEAPON:
                return GetStringLangById(510000259); 
            case ItemPrototype._SUB_CLASS.SC_CLOTHES:
                return GetStringLangById(510000260); 
            case ItemPrototype._SUB_CLASS.SC_RING:
                return GetStringLangById(510000261); 
            case ItemPrototype._SUB_CLASS.SC_SHOE:
                return GetStringLangById(510000262); 
            case ItemPrototype._SUB_CLASS.SC_SUPPLY_ITEM:
                return GetStringLangById(510000263); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_HAIR:
                return GetStringLangById(510000264); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_BODY:
                return GetStringLangById(510000265); 
            case ItemPrototype._SUB_CLASS.SC_FASHION_HEADWEAR:
                return GetStringLangById(510000266); 
            case ItemPrototype._SUB_CLASS.SC_BADGE1:
                return GetStringLangById(510000267); 
            case ItemPrototype._SUB_CLASS.SC_BADGE2:
                return GetStringLangById(510000268); 
            case ItemPrototype._SUB_CLASS.SC_BADGE3:
                return GetStringLangById(510000269); 
            case ItemPrototype._SUB_CLASS.SC_EGG_MATERIAL:
                return GetStringLangById(510000270); 
            case ItemPrototype._SUB_CLASS.SC_FEATHER:
                return GetStringLangById(510000271); 
            case ItemPrototype._SUB_CLASS.SC_BLUEPRINT_GEM:
                return GetStringLangById(510000272); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_STONE:
                return GetStringLangById(510000273); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_TIMBER:
                return GetStringLangById(510000274); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_BRICK:
                return GetStringLangById(510000275); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_DINAS:
                return GetStringLangById(510000276); 
            case ItemPrototype._SUB_CLASS.SC_GANG_DONATE_ITEM_IRON:
                return GetStringLangById(510000277); 
            case ItemPrototype._SUB_CLASS.SC_GANGDIJINGCHUISHOU:
                return GetStringLangById(510000278); 
            case ItemPrototype._SUB_CLASS.SC_GANGDIJINGFASHI:
                return GetStringLangById(510000279); 
            case ItemPrototype._SUB_CLASS.SC_YINJINGYOULIEZHE:
                return GetStringLangById(510000280); 
            case ItemPrototype._SUB_CLASS.SC_YINJINGKUANGXIZHE:
                return GetStringLangById(510000281); 
            case ItemPrototype._SUB_CLASS.SC_XIELONGKUANGREZHE:
                return GetStringLangById(510000282); 
            case ItemPrototype._SUB_CLASS.SC_LIELONGYOUXIA:
                return GetStringLangById(510000283); 
            case ItemPrototype._SUB_CLASS.SC_LIELONGSONGZHOUSHI:
                return GetStringLangById(510000284);
            case ItemPrototype._SUB_CLASS.SC_MOOUSOUSUOZHE:
                return GetStringLangById(510000285); 
            case ItemPrototype._SUB_CLASS.SC_MOHUAZHIZHU:
                return GetStringLangById(510000286); 
            case ItemPrototype._SUB_CLASS.SC_GANGDIJINGSHASHOU:
                return GetStringLangById(510000287); 
            case ItemPrototype._SUB_CLASS.SC_DAODANGUI:
                return GetStringLangById(510000288); 
            case ItemPrototype._SUB_CLASS.SC_MOHUASHIJIU:
                return GetStringLangById(510000289); 
            case ItemPrototype._SUB_CLASS.SC_YEZHU:
                return GetStringLangById(510000290); 
            case ItemPrototype._SUB_CLASS.SC_ZIPAOJISI:
                return GetStringLangById(510000291); 
            case ItemPrototype._SUB_CLASS.SC_JICHUXINGMOOU:
                return GetStringLangById(510000292); 
            case ItemPrototype._SUB_CLASS.SC_KAIJIADUJIAOXIAN:
                return GetStringLangById(510000293); 
            case ItemPrototype._SUB_CLASS.SC_SHIXIANGGUI:
                return GetStringLangById(510000294); 
            case ItemPrototype._SUB_CLASS.SC_SHIXIANGBIANFU:
                return GetStringLangById(510000295); 
            case ItemPrototype._SUB_CLASS.SC_MOOUFANGSHENGMA:
                return GetStringLangById(510000296); 
            case ItemPrototype._SUB_CLASS.SC_DIXIXIELONG:
                return GetStringLangById(510000297); 
            case ItemPrototype._SUB_CLASS.SC_DIXIMOLONG:
                return GetStringLangById(510000298); 
            case ItemPrototype._SUB_CLASS.SC_YOUMEIYOUMUZHE:
                return GetStringLangById(510000299); 
            case ItemPrototype._SUB_CLASS.SC_LIELONGBUDAOSHI:
                return GetStringLangById(510000300); 
            case ItemPrototype._SUB_CLASS.SC_XIELONGNVWANG:
                return GetStringLangById(510000301); 
            case ItemPrototype._SUB_CLASS.SC_LINGHUNSHOUGEZHE:
                return GetStringLangById(510000302);
            case ItemPrototype._SUB_CLASS.SC_OUTINUSI:
                return GetStringLangById(510000303);
            case ItemPrototype._SUB_CLASS.SC_KAAO:
                return GetStringLangById(510000304); 
            case ItemPrototype._SUB_CLASS.SC_MEIZEER:
                return GetStringLangById(510000305); 
            case ItemPrototype._SUB_CLASS.SC_SANTOUQUAN:
                return GetStringLangById(510000306); 
            case ItemPrototype._SUB_CLASS.SC_LUOEN:
                return GetStringLangById(510000307); 
            case ItemPrototype._SUB_CLASS.SC_NIMO:
                return GetStringLangById(510000308); 
            case ItemPrototype._SUB_CLASS.SC_LUTE:
                return GetStringLangById(510000309); 
            case ItemPrototype._SUB_CLASS.SC_MAMI:
                return GetStringLangById(510000310); 
            case ItemPrototype._SUB_CLASS.SC_JUSHI:
                return GetStringLangById(510000311); 
            case ItemPrototype._SUB_CLASS.SC_LUOAI:
                return GetStringLangById(510000312); 
            case ItemPrototype._SUB_CLASS.SC_LUOLUN:
                return GetStringLangById(510000313); 
            case ItemPrototype._SUB_CLASS.SC_LUOYE:
                return GetStringLangById(510000314); 
            case ItemPrototype._SUB_CLASS.SC_LUOWEN:
                return GetStringLangById(510000315); 
        }
        return string.Empty;
    }

    /// <summary>
    /// An unknown star equipment id gives an empty string.
    /// </summary>
    public static string GetItemStarName(uint itemStarId)
    {
        CharacterStarEquip equipStar = null;
        if (CharacterStarEquip.mTemplateList.TryGetValue(itemStarId, out equipStar))
        {
            return GetStringLangById(equipStar.nameid);
        }
        
        return string.Empty;
    }

    /// <summary>
    /// Values below 16 are returned as they are; higher ranges collapse to a base id: 16–127 gives
    /// 1, 128–1023 gives 2, 1024–8191 gives 4, 8192–32768 gives 8, and anything above gives 0. For
    /// example, 200 gives 2.
    /// </summary>
    public static uint GetBaseClassId(uint _cls)//获取基本职业
    {
        if (0u <= _cls && _cls < 16u)
            return _cls;
        else if (16u <= _cls && _cls < 128u)
            return 1u;
        else if (128u <= _cls && _cls < 1024u)
            return 2u;
        else if (1024u <= _cls && _cls < 8192u)
            return 4u;
        else if (8192u <= _cls && _cls <= 32768u)
            return 8u;
        return 0;
    }

    //设置帮派标记
    public static void SetGangIconByIndex(uint iconIndex,UISprite gangIcon)
    {
        // The sprite name is the flag prefix plus the index, so 3 gives "GangFlagIcon_3"; a null
        // sprite is ignored.
        if (gangIcon != null)
            gangIcon.spriteName = "GangFlagIcon_" + iconIndex;
    }

    //货币描述
    public static string GetCurrencyDescByType(CurrencyType currencyType)
    {
        // Unlisted currencies give an empty string.
        string str = string.Empty;
        switch (currencyType)
        {
            case CurrencyType.eExp:
                str = GetStringLangById(97204008);
                break;
            case CurrencyType.eSpellEnergy:
                str = GetStringLangById(97204005);
                break;
            case CurrencyType.eSilver:
                str = GetStringLangById(97204001);
                break;
            case CurrencyType.eGangContribute:
                str = GetStringLangById(97204007);
                break;
            case CurrencyType.eGangMoney:
                str = GetStringLangById(97204004);
                break;
            case CurrencyType.eBindGold:
                str = GetStringLangById(97204003);
                break;
            case CurrencyType.eGold:
                str = GetStringLangById(97204002);
                break;
            case CurrencyType.eDemonScore:
                str = GetStringLangById(97204006);
                break;
            case CurrencyType.eGoldStock:
                str = GetStringLangById(20000313);
                break;
            case CurrencyType.eArenaCurrency:
                str = GetStringLangById(98335297);
                break;
            case CurrencyType.eMasterShiSheng:
                str = GetStringLangById(98335298);
                break;
            case CurrencyType.eGangGold:
                str = GetStringLangById(97204110);
                break;
            case CurrencyType.ePKvalue:
                str = GetStringLangById(98344001);
                break;
        }

        return str;
    }


    /// <summary>
    /// Multiplies every money and item amount by ncount. An unknown box gives an empty list.
    /// </summary>
    public static List<UIItemData> GetItemBoxItems(uint boxid, uint ncount)
    {
        List<UIItemData> list = new List<UIItemData>();
        ItemBoxDef temp = null;
        if (ItemBoxDef.mTemplateList.TryGetValue(boxid, out temp))
        {
            for (int i = 0; i < temp.money.Length; i++)
            {
                if (temp.money[i] != 0)
                {
                    UIGameItemData d = new UIGameItemData();
                    CurrencyType type = ((CurrencyType)temp.moneyType[i]);
                    d.currencyType = type;
                    d.number = (temp.money[i]) * ncount;
                    list.Add(d);
                }
            }

            for (int i = 0; i < temp.itemid.Length; i++)
            {
                if (temp.itemid[i] != 0 && temp.itemnum[i] != 0)
                {
                    uint itemid = temp.itemid[i];
                    // For box type 1, only items at positions 1 through boxindex get a
                    // class-specific id.
                    if(temp.boxtype == 1 && (uint)(i+1) <= temp.boxindex)
                    {// 只有服饰类显示序号
                        ItemPrototype proto = null;
                        if(ItemPrototype.mTemplateList.TryGetValue(temp.itemid[i], out proto))
                        {
                            if(proto.type == (uint)ItemPrototype.ITEM_TYPE.IT_FASHION_EQUIP)
                            {
                                // Fashion equipment shifts by Class/2 * 5000, SC_BADGE1 badge gems
                                // by Class/2 * 2000, and SC_SUPPLY_ITEM badge gems by Class/2 *
                                // 100; for example, Class 4 turns fashion id 30001 into 40001.
                                itemid = temp.itemid[i] + ((((uint)Hero.MyHero.Class)/2)*5000);
                            }
                            else if(proto.type == (uint)ItemPrototype.ITEM_TYPE.IT_BADGE_GEM &&
                                    proto.subType == (uint)ItemPrototype._SUB_CLASS.SC_BADGE1)
                            {
                                itemid = temp.itemid[i] + ((((uint)Hero.MyHero.Class)/2)*2000);
                            }
                            else if(proto.type == (uint)ItemPrototype.ITEM_TYPE.IT_BADGE_GEM &&
                                    proto.subType == (uint)ItemPrototype._SUB_CLASS.SC_SUPPLY_ITEM)
                            {
                                itemid = temp.itemid[i] + ((((uint)Hero.MyHero.Class)/2)*100);
                            }
                        }
                    }
                    UIGameItemData d = Item.CreateGameItemData(itemid, temp.itemnum[i] * ncount);
                    if (d != null)
                    {
                        list.Add(d);
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// With getMaxLimit, returns the largest auction slot count among all VIP levels; otherwise the
    /// count for the hero's current level, 0 when none. A missing hero gives 0.
    /// </summary>
    public static uint GetAuctionMaxSaleNumByVipLevel(bool getMaxLimit = false)
    {
        if (Hero.MyHero == null)
            return 0;
        uint maxNum = 0;
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.servicetype == (uint)VIPSERVICETYPE.AUCTION_SALE)
            {
                if (getMaxLimit)
                {
                    if (it.Value.data0 > maxNum)
                        maxNum = it.Value.data0;
                }
                else
                {
                    if (Hero.MyHero.VipLevel == it.Value.viplevel)
                    {
                        maxNum = it.Value.data0;
                        break;
                    }
                }

            }
        }

        return maxNum;
    }

    /// <summary>
    /// First auction row, in template order, whose slot count covers slotId; its VIP level is
    /// returned, 0 when no row covers it.
    /// </summary>
    public static uint GetVipLevelLimitByAuctionSaleSlot(uint slotId)
    {
        foreach (var it in VipService.mTemplateList)
        {
            if (it.Value.servicetype == (uint)VIPSERVICETYPE.AUCTION_SALE &&
                slotId <= it.Value.data0)
            {

                return it.Value.viplevel;
            }
        }
        return 0;
    }

    /// <summary>
    /// True when any of bits 1, 2, 16, 32, 64, 128, 256 or 512 is set, checked before the others;
    /// false for bits 8, 8192, 16384 or 32768, or when none of the listed bits is set.
    /// </summary>
    public static bool GetSex(uint Class)//获取性别
    {
        int cls = (int)Class;
        if ((cls & 2) > 0 || (cls & 128) > 0 || (cls & 256) > 0 || (cls & 512) > 0)
            return true;
        else if ((cls & 1) > 0 || (cls & 16) > 0 || (cls & 32) > 0 || (cls & 64) > 0)
            return true;
        else if ((cls & 8) > 0 || (cls & 8192) > 0 || (cls & 16384) > 0 || (cls & 32768) > 0)
            return false;

        return false;
    }

    /// <summary>
    /// Sums GetFighting over the equipment in storage slots 0–5, 7 and 15–17; empty slots and the
    /// null placeholder are skipped.
    /// </summary>
    public static uint GetAllEquipFight()
    {
        uint allFight = 0; ;

        List<UIItemData> equipItemData = new List<UIItemData>();
        
        for (uint i = 0; i < 6; ++i) //[0,5]
        {
            if (Hero.MyHero.GetItemStorage() != null)
            {
                uint slotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(i);
                equipItemData.Add(Hero.MyHero.GetItemStorage().GetItem(slotId));
            }
        }

        // The null entry only takes a list position and adds nothing to the total.
        equipItemData.Add(null);

        uint soulStonePartSlotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(7);
        Item soulStonePart = Hero.MyHero.GetItemStorage().GetItem(soulStonePartSlotId);

        equipItemData.Add(soulStonePart);
        
        for (uint i = 15; i <=17; ++i) //[15-17]
        {
            if (Hero.MyHero.GetItemStorage() != null)
            {
                uint slotId = Hero.MyHero.GetItemStorage().GetEquipSlotSlotId(i);
                equipItemData.Add(Hero.MyHero.GetItemStorage().GetItem(slotId));
            }
        }

        foreach(UIItemData refItem in equipItemData)
        {
            if (refItem == null)
            {
                continue;
            }
            Item item = (Item)refItem;
            allFight += item.GetFighting();
        }
        return allFight;
    }

    public static uint GetMountFighting(uint[] bases)
    {
        return 0;
    }

    /// <summary>
    /// Weighted sum of at most the first 15 base values, truncated to an integer: bases [100, 10]
    /// give 100*1.3 + 10*2.7 = 157.
    /// </summary>
    public static uint GetFighting(uint[] bases)
    {
        float fight = 0.0f;
        int fightAttrLen = Mathf.Min(15, bases.Length);
        for (int i = 0; i < fightAttrLen; ++i)
        {
            fight += (float)bases[i] * fFightAspect[i];
        }
        return (uint)fight;
    }

    /// <summary>
    /// Searches the day groups for the id and reports its day and its position in that day's list;
    /// day and index are left unchanged when it is not found.
    /// </summary>
    public bool GetAchievementIndex(uint achivementid, ref int day, ref int achievementindx)
    {
        foreach (var pair in DayAchievement)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (pair.Value[i].id == achivementid)
                {
                    achievementindx = i;
                    day = (int)pair.Key;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 让DataMgr提供的字符串UI层为了有对应可查询。
    /// </summary>
    public static string GetText(string text)
    {
        return text;
    }

    public static string GetText(string text, params object[] args)
    {
        return string.Format(text, args);
    }

    /// <summary>
    /// Money types 1–3 map to their pop-up strings; any other type gives an empty string.
    /// </summary>
    public static string GetMoneyPop(uint moneyType)
    {
        switch (moneyType)
        {
            case 2:
                return GetStringLangById(400000704);
            case 3:
                return GetStringLangById(400000787);
            case 1:
                return GetStringLangById(510001547);
            default:
                break;
        }

        return string.Empty;
    }
}
