/*
 * Runs the client-side work after a Unity scene finishes loading. LoadSceneComplete branches on
 * the active scene name. The login scene gets camera and login-panel setup. Any other scene goes
 * through LoadFinishedGameMap for music, camera, queued packets and environment sounds, and the
 * server is then told loading is done. Both paths rebuild the scene audio list. LoadSceneFinished
 * is a separate entry that reads Hero.MyHero's map info to open map-specific forms, set PK mode,
 * toggle menu buttons, run the map's client script and set the world-boss countdown.
 * GetWorldBossTime and IsWorldBossTime share the same lookup of three NpcGuide templates to match
 * a map id.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using ZalleVik;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadComplete
{
    // 加载场景结束
    public static void LoadSceneFinished()
    {
        // Clears the hint layer first, so the forms pushed below for the new map start from an
        // empty layer.
        HintUILayer.Instance.ClearAllForms();
        if (Hero.MyHero.GetItemStorage().GetCheckNewEquip() != null)
        {
            NewEquipView _form = HintUILayer.Instance.PushFormSingle(FormType.FORM_TYPE_NEWEQUIPVIEW) as NewEquipView;
            _form.RefreshNewUseData();
        }
        // Everything after this reads the current map info; with no hero or no map, nothing else
        // in the method runs.
        if (Hero.MyHero == null || Hero.MyHero.mapInfo == null)
        {
            return;
        }

        if (Hero.MyHero.Controller != null)
        {
            // Puts the controller back to Teleport_None once the new scene is ready.
            Hero.MyHero.Controller.TeleportState = PlayerController.ETeleportState.Teleport_None;
        }
        // Applies when the hero leaves a story instance whose first quest log can be finished and
        // enters a map of type 1, 4 or 5. In that case it shows the quest-instance completion
        // form, built from the old instance's enter and finish tip texts.
        if (Hero.MyHero.oldMapInfo != null)
        {
            MapInstanceAttr ins;
            if (MapInstanceAttr.mTemplateList.TryGetValue(Hero.MyHero.oldMapInfo.id, out ins))
            {
                if (ins.isStoryIns == 1 && Hero.MyHero.m_QuestLogs[0] != null && Hero.MyHero.m_QuestLogs[0].CanBeFinished)
                {
                    if (Hero.MyHero.mapInfo.maptype == 1
                        || Hero.MyHero.mapInfo.maptype == 4
                        || Hero.MyHero.mapInfo.maptype == 5)
                    {
                        RealmPrototype realm = new RealmPrototype();
                        realm.Id = 0;
                        realm.realmName = DataManager.GetStringLangById(ins.enterTip);
                        realm.desc = DataManager.GetStringLangById(ins.finishTip);
                        if (realm != null)
                        {
                            FinishQuestInsForm _form = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_FINISH_QUEST_INS) as FinishQuestInsForm;
                            _form.ShowContent(realm);
                        }
                    }
                }
            }
        }
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_ARENA)
        {
            if (Hero.MyHero._asyncRandListCache != null)
            {
                // Looks for the first cached ranking entry whose data[1] equals the current arena
                // enemy id. It sets str[0] as the enemy name and data[2] as the class, shows the
                // PK form, then stops; with no match, no form is shown.
                foreach (FightRandItem item2 in Hero.MyHero._asyncRandListCache)
                {
                    if (item2.rankItem.data[1] == Hero.MyHero.GameServerSession.m_ArenaHandler.arenaFightEnemyId)
                    {
                        ShowPKForm.SetEnemyData(true, item2.rankItem.str[0], item2.rankItem.data[2]);
                        ShowPKForm _pk = (ShowPKForm)MainUILayer.Instance.PushForm("ShowPKForm");
                        if (_pk != null)
                            _pk.ShowPKInfo(item2);
                        break;
                    }
                }
            }
        }
        else if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_GANG_SIEGEWAR)
        {
            if (Hero.MyHero.m_AsyncSmash != null)
            {
                ShowPKForm.SetEnemyData(true, Hero.MyHero.m_AsyncSmash.arenaenemyname, Hero.MyHero.m_AsyncSmash.arenaenemyclass);
                ShowPKForm _pk = (ShowPKForm)MainUILayer.Instance.PushForm("ShowPKForm");
                if (_pk != null)
                    _pk.ShowPKInfo(Hero.MyHero.m_AsyncSmash);
            }
        }
        else if (Hero.MyHero.m_Arena != null && Hero.MyHero.m_Arena.arenaType != ArenaType.eArenaCount)
        {
            ShowPKForm.SetEnemyData(false, "?????", 2);
            MainUILayer.Instance.ClearFormUntilMain();
            ShowPKForm _pk = (ShowPKForm)MainUILayer.Instance.PushForm("ShowPKForm");
            if (_pk != null)
                _pk.DontShowInfo();
        }
        // Ranking lists 1, 0 and 2 are requested on every map except the city map.
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != (uint)ENUM_MAPTYPE.MAPTYPE_CITY)
        {
            GameSession.Instance.SendGetRankingList(1);
            GameSession.Instance.SendGetRankingList(0);
            GameSession.Instance.SendGetRankingList(2);
        }
        // VIE maps force PK mode 0: the server is told, the local field is set to match, and the
        // change is broadcast. Every other map clears isNeedPieceMode.
        if (Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_VIE)
        {
            Hero.MyHero.isNeedPieceMode = true;
            int pkMode = 0;
            Hero.MyHero.GameServerSession.SendChangePKMode(pkMode);
            Hero.MyHero.SetI32Value(EPlayerFields.PLAYER_FIELD_PKMODE, pkMode);
            Hero.MyHero.BoardCastAttrDataChanged(EPlayerFields.PLAYER_FIELD_PKMODE, false);
        }
        else
        {
            Hero.MyHero.isNeedPieceMode = false;
        }
        // Controller is null-checked here, like the check near the top of
        // the method.
        if (Hero.MyHero.Controller != null)
            Hero.MyHero.Controller.SceneLoadFinished();
        MapInstanceAttr mapinstance;
        // Entering a story instance shows the realm-complete form, using the instance's enter tip
        // as the realm name.
        if (MapInstanceAttr.mTemplateList.TryGetValue(Hero.MyHero.mapInfo.id,out mapinstance ))
        {
            if ( mapinstance.isStoryIns == 1 )
            {
                RealmPrototype realm = new RealmPrototype();
                realm.Id = 0;
                realm.realmName = DataManager.GetStringLangById(mapinstance.enterTip);
                if (realm != null)
                    HintUILayer.Instance.ShowRealmCompleteForm(realm, false);
            }
        }
        // The talou button shows with FAQ type talou on normal tower maps and fbld on silver-coin
        // map 10017, and is hidden elsewhere.
        if (Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_IMPRESSION && Hero.MyHero.mapInfo.subType == (uint)TOWERMAP_TYPE.TOWERMAP_TYPE_TALOU_NORMAL)
        {
            if (GameSession.Instance.isEnterTower)
            {
                // isEnterTower is cleared before the reward request, so the request goes out once
                // per tower entry rather than on every later load.
                GameSession.Instance.isEnterTower = false;
                GameSession.Instance.SendTowerEnterReward(Hero.MyHero.mapInfo.subType);
            }
            if (MainView.Instance != null)
            {
                MainView.Instance.talouBtn.SetActive(true);
                MainView.Instance.type = FAQTYPE.talou;
            }
        }
        else if (Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_SILVER_COIN_MAP_TYPE && Hero.MyHero.mapInfo.subType == (uint)ENUM_SILVER_COIN_DUPLICATE_TYPE.SILVER_COIN_MAP_TYPE_10017)
        {
            if (MainView.Instance != null)
            {
                MainView.Instance.talouBtn.SetActive(true);
                MainView.Instance.type = FAQTYPE.fbld;
            }
        }
        else
        {
            if (MainView.Instance != null)
                MainView.Instance.talouBtn.SetActive(false);
        }
        if (Hero.MyHero != null)
        {
            // The enter camera cinema plays only when the hero's flag is set and the map names an
            // animation.
            if (Hero.MyHero.m_bPlayEnterAnim && !string.IsNullOrEmpty(Hero.MyHero.mapInfo.enterAnim))
            {
                CameraController.Instance.StartCameraCinema2(Hero.MyHero.mapInfo.enterAnim);
            }
            //执行进入脚本
            if (Hero.MyHero.mapInfo.clientScriptId != 0)
            {
                // One AutomatComponent on the AppGame object is reused across maps and added on
                // first need. It then loads the map's client script id.
                AutomatComponent _autoComponent = AppGame.Instance.gameObject.GetComponent<AutomatComponent>();
                if (_autoComponent == null)
                {
                    _autoComponent = AppGame.Instance.gameObject.AddComponent<AutomatComponent>();
                }
                _autoComponent.LoadAutomat(Hero.MyHero.mapInfo.clientScriptId);
            }
        }

        // On maps of sub type 7, a system-channel chat message is posted with the hero's guid, the
        // localized string as the user name and the Challenger title type.
        if (Hero.MyHero.mapInfo.subType == 7)
        {
            string userName = DataManager.GetStringLangById(400000882);

            GameSession.Instance.m_ChatSocialHandler.ShowChatMessage((int)(GACCHANNELTYPE.GACCHANNEL_SYSTEM), string.Empty, Hero.MyHero.Guid, userName, 0, (int)ImportantAchievementManager.ImportantTitleType.Challenger, null, 0, 0);
        }

        if (Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_GANG)
        {
            if (SubMenu.Instance != null)
                SubMenu.Instance.SetGangBuildDine(true);
        }
        else
        {
            if (SubMenu.Instance != null)
                SubMenu.Instance.SetGangBuildDine(false);
        }

        // isOpenGangMap is true only on a gang map when the hero is not in another gang.
        // SetGangView runs in both branches so the menu follows the flag.
        if (Hero.MyHero.mapInfo.maptype == (uint)ENUM_MAPTYPE.MAPTYPE_GANG && !Hero.MyHero.IsInOtherGang)
        {
            SubMenu.isOpenGangMap = true;
            if (SubMenu.Instance != null)
                SubMenu.Instance.SetGangView();
        }
        else
        {
            SubMenu.isOpenGangMap = false;
            if (SubMenu.Instance != null)
                SubMenu.Instance.SetGangView();
        }
        // GetWorldBossTime returns -1 when the map has no world-boss match. Any other value sets
        // the match flag and becomes the menu timer.
        int m_time = GetWorldBossTime(Hero.MyHero.mapInfo.id);
        if ( m_time != -1 )
        {
            SubMenu.isWorldBossMatch = true;
            SubMenu.worldBossTimer = m_time;

            // 设置所有场景进入世界Boss冲刺倒计时。
            DateTime localTime = UnityHelper.ConvertIntDatetime(Hero.MyHero.GameServerTime);
            // curTimer is the number of seconds since the start of the current hour of server
            // time. For example, 14:23:10 truncates to 14:00:00, giving 1390.
            DateTime parentTime = new DateTime(localTime.Year, localTime.Month, localTime.Day, localTime.Hour, 0, 0);
            TimeSpan subDays = localTime - parentTime;

            uint times = Convert.ToUInt32(subDays.TotalSeconds);
            SubMenu.curTimer = times;

            if (SubMenu.Instance != null)
                SubMenu.Instance.SetWorldBossView();
        }
        else
        {
            // Resets both match flags and the timer to -1, so SetWorldBossView sees no match.
            SubMenu.isWorldBossMatch = false;
            SubMenu.isWorldBossLastMatch = false;
            SubMenu.worldBossTimer = -1;
            if (SubMenu.Instance != null)
                SubMenu.Instance.SetWorldBossView();
        }
        Debuger.Log("LoadComplelte Finished!");
    }

    /// <summary>
    /// Returns true when mapID equals the number parsed from the third '_'-separated part of the
    /// openform of NpcGuide template 72, 73 or 74. Missing templates are skipped, and a part that
    /// fails to parse does not match. Each present openform must split into at least three parts.
    /// </summary>
    public static bool IsWorldBossTime(uint mapID)
    {
        NpcGuide[] worldBossGuideList = new NpcGuide[3];
        for (uint i = 0; i < 3; i++)
        {
            NpcGuide.mTemplateList.TryGetValue(72 + i, out worldBossGuideList[i]);
        }

        for (int i = 0; i < 3; i++)
        {
            if (worldBossGuideList[i] != null)
            {
                string[] openFormSplit = worldBossGuideList[i].openform.Split('_');
                uint mapIDTemp = 0;
                if (UInt32.TryParse(openFormSplit[2], out mapIDTemp) && mapID == mapIDTemp)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the same template search as IsWorldBossTime, but a match also needs the guide's
    /// moduleId in the module config table. The result comes from UnityHelper.GetTime on that
    /// config; -1 means no matching guide or config.
    /// </summary>
    public static int GetWorldBossTime(uint mapID)
    {
        NpcGuide[] worldBossGuideList = new NpcGuide[3];
        for (uint i = 0; i < 3; i++)
        {
            NpcGuide.mTemplateList.TryGetValue(72 + i, out worldBossGuideList[i]);
        }

        for (int i = 0; i < 3; i++)
        {
            Struct_ModuleConfig moduleCfg;
            if (worldBossGuideList[i] != null)
            {
                string[] openFormSplit = worldBossGuideList[i].openform.Split('_');
                uint mapIDTemp = 0;
                if (UInt32.TryParse(openFormSplit[2], out mapIDTemp) && mapID == mapIDTemp && Struct_ModuleConfig.mTemplateList.TryGetValue((int)worldBossGuideList[i].moduleId, out moduleCfg))
                {
                    return UnityHelper.GetTime(moduleCfg);
                }
            }
        }
        return -1;
    }

    // 加载场景完成
    public static void LoadSceneComplete()
    {
        // The login scene gets only login setup; any other scene counts as a game map.
        // SendLoadFinished is sent only after LoadFinishedGameMap has run.
        if (SceneManager.GetActiveScene().name == "LoginScene")
        {
            LoadingLoginScene();
        }
        else
        {
            LoadFinishedGameMap();
            Hero.MyHero.GameServerSession.m_CharacterHandler.SendLoadFinished();
        }
        // Runs for both the login scene and game maps.
        RefreshSceneAudios();
    }
    public static void RefreshSceneAudios()
    {
        // The list is cleared first, so entries from the previous scene are dropped even when this
        // scene has no scene_static object.
        AppGame.m_CurSceneAudios.Clear();
        GameObject scenestatic = GameObject.Find("scene_static");
        if (scenestatic == null)
        {
            return;
        }
        // Passing true includes inactive children. Each source's current volume is kept as
        // OriginalVolume, then the Sfx category volume is applied when an AudioController instance
        // exists.
        AudioSource[] scenestaticaudios = scenestatic.GetComponentsInChildren<AudioSource>(true);
        foreach (AudioSource source in scenestaticaudios)
        {
            SceneAudioSource item = new SceneAudioSource();
            item.m_src = source;
            item.OriginalVolume = source.volume;
            AppGame.m_CurSceneAudios.Add(item);
        }
        if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
        {
            float _vol = AudioController.GetCategoryVolume("Sfx");
            AppGame.ChangeVolumeOfSceneAudios(_vol);
        }
    }
    private static bool isFirstEnterGame = true;

    // 加载登录场景中方法
    public static void LoadingLoginScene()
    {
        if (ShadowLight.Instance != null)
        {
            ShadowLight.Instance.LoadSceneFinished();
            ShadowLight.Instance.SetCameraSize(5.0f);
        }

        CameraBaseController _cameraController = Camera.main.gameObject.GetComponent<CameraBaseController>();

        if (_cameraController == null)
        {
            _cameraController = Camera.main.gameObject.AddComponent<CameraBaseController>();
        }


        // A role change reopens the game session instead of showing the login panel.
        if (Hero.MyHero.m_isChangeRole)
        {
            Hero.MyHero.GameServerSession.ReOpenSession();
        }
        else
        {
            MainUILayer.Instance.ClearAllForms();

            AudioController.SetCategoryVolume("Immediate Music ", 1);
            MainUILayer.Instance.SwitchForm("Login_Panel");
            if (isFirstEnterGame)
            {
                isFirstEnterGame = false;
            }
            FormManager.Instance.EnableCameraAdaptation(true);
        }
    }

    // 加载游戏地图完成
    public static void LoadFinishedGameMap()
    {

        // A game map restores music volume from GameSetting, whereas the login path sets it to 1.
        AudioController.SetCategoryVolume("Immediate Music ", GameSetting.Instance.m_volumeMusic);


        Hero.MyHero.GlobalServerSession.StopSession();

        if (ShadowLight.Instance != null)
        {
            ShadowLight.Instance.LoadSceneFinished();
            ShadowLight.Instance.SetCameraSize(25.0f);
        }


        CameraController _cameraController = Camera.main.GetComponent<CameraController>();

        if (_cameraController == null)
        {
            _cameraController = Camera.main.gameObject.AddComponent<CameraController>();
        }

        GameSetting.Instance.Save();
        FormManager.Instance.LoadSceneFinished();

        // Packets queued during loading run only after the camera and forms are set up; the
        // session's block time is then set to 0.
        Hero.MyHero.GameServerSession.ExecuteWaitingPacket();         // 执行所有缓存消息
        Hero.MyHero.GameServerSession.SessionBlockTime = 0;           // 屏蔽时间置0
        if (Hero.MyHero != null)
        {
            AudioController.PlayMusic(DataManager.GetBGMusicByMapId(Hero.MyHero.InstanceID.MAPID));
        }
        List<ResourceSoundInfo> MapEnvAudio = DataManager.GetEnvAudioByMapId(Hero.MyHero.InstanceID.MAPID);
        // Each environment sound plays at its configured position, named by its path's file name
        // without extension. Entries whose name comes out empty are skipped.
        for (int i = 0; i < MapEnvAudio.Count; i++)
        {
            string sound = System.IO.Path.GetFileNameWithoutExtension(MapEnvAudio[i].path);
            if (!string.IsNullOrEmpty(sound))
            {
                AudioController.Play(sound, new Vector3((float)MapEnvAudio[i].x, MapEnvAudio[i].y, (float)MapEnvAudio[i].z));
            }
        }
        // Clears the change-role flag, which LoadingLoginScene reads to choose between reopening
        // the session and showing the login panel.
        Hero.MyHero.m_isChangeRole = false;
        Hero.MyHero.m_isChangeSever = false;
        // 更新组队图标
        if (null != Hero.MyHero.m_Team)
        {
            Hero.MyHero.m_Team.UpdateMyselfInfo();
        }
        // Queues a CHANGE_HEAD_SHOW event as the final step.
        MPEventManager.Instance.AddNewEvent(MPETypes.CHANGE_HEAD_SHOW);
    }
}
