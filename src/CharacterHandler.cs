/*
 * Runs the character-level protocol for one game session. The constructor registers a handler per
 * server command in the session's _handles table. Each Handle method reads its packet fields in a
 * fixed order, then updates Hero.MyHero, state cached on this object or shared singletons, shows
 * UI messages, or posts MPEventManager events for other views to react to. Send methods create a
 * packet for one command, write arguments in the order the server reads them and send it through
 * the same session. Login goes from the character list reply to automatic reselection or the
 * selector/creator forms, then to map entry, which reloads the scene unless the instance is
 * unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using ZalleVik;

public class CharacterHandler
{
    /// <summary>
    /// Starts as the session's MyHero; HandleCharacterEnterMapBegin compares it with Hero.MyHero to
    /// tell whether this handler serves the local player.
    /// </summary>
    private Hero m_hero;
    private GameSession m_GameSession;
    /// <summary>
    /// Filled only by HandleCharacterListResp, which clears it first and keeps at most three
    /// entries.
    /// </summary>
    private List<GC_CharacterItem> mCharacterListList = new List<GC_CharacterItem>();
    /// <summary>
    /// The three chariot values and m_chariotInfo are overwritten together by
    /// HandleGetChariotInfoResp before it posts GANG_CHARIOT.
    /// </summary>
    public uint m_attackerChariotMaxCount;
    public uint m_attackerChariotCount;
    public uint m_ChariotLevel;
    public string m_chariotInfo;
    /// <summary>
    /// Keyed by weaponId and kept alongside m_weaponDecorateStructDic, which holds the lock state
    /// derived from each entry under the same key.
    /// </summary>
    public Dictionary<uint, CharacterWeapon> m_weapons = new Dictionary<uint, CharacterWeapon>();
    private Dictionary<uint, WeaponDecorateStruct> m_weaponDecorateStructDic = new Dictionary<uint, WeaponDecorateStruct>();
    /// <summary>
    /// Describes the equipped decoration; here isLockDecorate1/2 mark which effect is equipped, not
    /// which is unlocked as in the dictionary entries.
    /// </summary>
    public WeaponDecorateStruct currentWeaponDecorateStruct = new WeaponDecorateStruct();
    public GangSacrifice gangSacrificeInfo;

    /// <summary>
    /// These four fields hold the last buy-item notice so that loginNext, run later from a message
    /// box button, can still read them.
    /// </summary>
    public uint insufficientTpye;
    public uint itemId;
    public byte MapMainType;
    public byte MapSubType;

    public CharacterHandler(GameSession gameSession)
    {
        // The session must be stored before InitHandler runs, because every registration goes
        // through m_GameSession.
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
    }

    public Hero MyHero
    {
        set { m_hero = value; }
        get { return m_hero; }
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see it cleared and refilled on each
    /// list response.
    /// </summary>
    public List<GC_CharacterItem> Characters
    {
        get { return mCharacterListList; }
    }


    #region 协议相关
    protected void InitHandler()
    {
        // Plain assignment replaces whatever delegate is stored for the command; the +=
        // registrations further down add to it instead, so other handlers on those commands keep
        // running.
        m_GameSession._handles[(ushort)Command.SC_CHARACTER_LISTRESP_ID] = HandleCharacterListResp;
        m_GameSession._handles[(ushort)Command.SC_SEER_ENTERMAP_BEGIN_ID] = HandleCharacterEnterMapBegin;
        m_GameSession._handles[(ushort)Command.SC_CHARACTER_CREATERESP_ID] = HandleCreateCharacterResp;
        m_GameSession._handles[(ushort)Command.SC_COMMON_LOGINERROR_ID] = HandleCharacterLoginResp;
        m_GameSession._handles[(ushort)Command.SC_CHARACTER_CHECK_OTHER_PLAYER_RESP] = HandleCheckOtherPlayerResp;
        m_GameSession._handles[(ushort)Command.SC_TRIGGER_PLAYEREVENT_ID] = HandleTriggerPlayerEvent;
        m_GameSession._handles[(ushort)Command.SC_COMMON_SET_PLAYER_BEACON] = HandleSetPlayerBeacon;
        m_GameSession._handles[(ushort)Command.SC_COMMON_LOGIN_PENDING_ID] += HandleLoginPending;

        m_GameSession._handles[(ushort)Command.SC_PLAYER_CULTIVATE_RESULT_ID] += HandleCharacterCultviate;
        m_GameSession._handles[(ushort)Command.SC_CHARACTER_CAHNGE_CLASS_RESP_ID] += HandleChangeClassResp;
        m_GameSession._handles[(ushort)Command.SC_OPEN_REVIVAL_FORM_ID] += HandleOpenRevivalForm;
        m_GameSession._handles[(ushort)Command.SC_PLAYER_REVIVAL_POINT_ID] += HandleActivePoint;

        // 翅膀
        m_GameSession._handles[(ushort)Command.SC_PLAYER_WING_ACTIVE_ID] += HandleWingActive;
        m_GameSession._handles[(ushort)Command.SC_PLAYER_WING_QUERY_ID] += HandleWingQuery;
        m_GameSession._handles[(ushort)Command.SC_PLAYER_WING_UPDATE_ID] += HandleWingUpdate;
        m_GameSession._handles[(ushort)Command.SC_PLAYER_WING_INSERT_ID] += HandleWingInsert;

        m_GameSession._handles[(ushort)Command.SC_START_COMMAND_ID] += HandleStartCommand;
        m_GameSession._handles[(ushort)Command.SC_GET_CHARIOT_INFORESP_ID] += HandleGetChariotInfoResp;
        m_GameSession._handles[(ushort)Command.SC_CLEAR_GIFT_MINE_ID] += HandleClearGiftMine;
        m_GameSession._handles[(ushort)Command.SC_CHARACTER_CREATE_CHARIOT_RESP_ID] += HandleCreate_Chariot_Resp;
        m_GameSession._handles[(ushort)Command.SC_MODULE_DYNAMIC_ID] += HandleLoadDynamicConfig;

        
        //外形
        m_GameSession._handles[(ushort)Command.SC_WEAPON_INFO_RESP_ID] += HandleWeaponInfoResp;
        m_GameSession._handles[(ushort)Command.SC_UNLOCK_WEAPON_RESP_ID] += HandleWeaponUnlockResp;
        m_GameSession._handles[(ushort)Command.SC_UNLOCK_WEAPON_SFX_RESP_ID] += HandleWeaponUnlockSfxResp;
        m_GameSession._handles[(ushort)Command.SC_EQUIP_WEAPON_SFX_RESP_ID] += HandleWeaponEquipSfxResp;
        m_GameSession._handles[(ushort)Command.SC_EQUIP_WEAPON_RESP_ID] += HandleWeaponEquipUpdateResp;

        //家族献祭
        m_GameSession._handles[(ushort)Command.SC_GANG_SACRIFICE_RESP_ID] += HandleGangSacrificeResp;
        m_GameSession._handles[(ushort)Command.SC_GANG_SACRIFICE_UPDATE_ID] += HandleGangSacrificeUpdate;
        m_GameSession._handles[(ushort)Command.SC_GANG_EFFECT_UPDATE_ID] += HandleGangEffectpdate;

        m_GameSession._handles[(ushort)Command.SC_NOTIFY_BUY_ITEM_ID] += HandleNotifyBuyItem;
    }

    /// <summary>
    /// Parsing of the dynamic module configuration is left entirely to
    /// stModuleDynamic.CreateFromPacket.
    /// </summary>
    public void HandleLoadDynamicConfig(NetPacket packet)
    {
        stModuleDynamic.CreateFromPacket(packet);
    }

    // 处理 Pending界面的显示
    private void HandleLoginPending(NetPacket packet)
    {
        uint nPendingNum;
        // The single value in the packet is the queue count passed to the pending form.
        packet.Read(out nPendingNum);

        LoginPendingForm form = MainUILayer.Instance.PushFormSingle(FormType.FORM_TYPE_LOGIN_PENDING) as LoginPendingForm;
        form.ShowPendinNum(nPendingNum);
    }


    #endregion

    #region 发协议接口

    /// <summary>
    /// 发送角色列表请求
    /// </summary>
    public void SendReqListCharacter()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_CHARACTER_LISTREQ_ID);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Unknown map ids give false, as does maptype 2; every other known map gives true.
    /// </summary>
    public bool IsCanThread(uint mapId)
    {
        MapInfo mapInfo;
        MapInfo.mTemplateList.TryGetValue(mapId, out mapInfo);
        if (mapInfo == null) return false;
        return mapInfo.maptype != 2;
    }
    #endregion

    #region 收协议处理

    // 处理 进入地图开始命令
    public void HandleCharacterEnterMapBegin(NetPacket recvPacket)
    {
        // Only the 64-bit instanceGUID is read; MAPID used below comes from the same InstanceGUID
        // object.
        InstanceGUID guid = new InstanceGUID();
        recvPacket.Read(out guid.instanceGUID);

        // 别的玩家
        if (MyHero != Hero.MyHero)
        {
            MyHero.InstanceID = guid;
            return;
        }

        // 地图加载
        AppGame.Instance.DeleteAllGameObject();
        Hero.MyHero.IsEnterGame = true;



        WaitingUILayer.Instance.ClearAllForms();

        // 相同的地图
        if (guid.instanceGUID == Hero.MyHero.InstanceID.instanceGUID)
        {
            // With the same instance nothing is reloaded, so load completion is reported straight
            // away instead of after a scene load.
            Hero.MyHero.GameServerSession.m_CharacterHandler.SendLoadFinished();
        }
        else
        {
            Hero.MyHero.oldMapInfo = Hero.MyHero.mapInfo;
            MapInfo newMap;
            // If the map id is unknown, mapInfo becomes null, and the maptype checks further down
            // are then skipped.
            if (!MapInfo.mTemplateList.TryGetValue((uint)guid.MAPID, out newMap))
            {
                Debuger.Log("Error");
            }
            Hero.MyHero.mapInfo = newMap;
            // When the character selector is on top it does the loading itself; otherwise AppGame
            // loads the scene.
            if (MainUILayer.Instance.IsTopmostFormInShowByType(FormType.FORM_TYPE_SELECTCHARACTER))
            {
                RoleSelectorView rsv = (RoleSelectorView)MainUILayer.Instance.TopForm();
                rsv.LoadMap(true);
            }
            else
            {
                AppGame.Instance.LoadScene(true);
            }
        }

        Hero.MyHero.InstanceID = guid;

        // Team-follow state from the previous map is cleared, guarded for a hero that has no
        // controller or component yet.
        if (Hero.MyHero.Controller != null && Hero.MyHero.Controller.m_TeamFollowTargetComponent != null)
        {
            Hero.MyHero.Controller.m_TeamFollowTargetComponent.CleanAll();
        }

        // 处理 bf自动挂机
        if (Hero.MyHero.mapInfo == null)
        {
        }
        else if (Hero.MyHero.mapInfo.maptype == 3) // 战场地图
        {
            Hero.MyHero.IsAutoAction = false;
        }
        else if (Hero.MyHero.mapInfo.maptype == 2 || Hero.MyHero.mapInfo.maptype == 8 || Hero.MyHero.mapInfo.maptype == 9 || Hero.MyHero.mapInfo.maptype == 10 || Hero.MyHero.mapInfo.maptype == 11)
        {
            Hero.MyHero.IsAutoAction = true;
        }
        else
        {
        }
        // Stops any path-finding still running from the previous map.
        if (null != Hero.MyHero.Controller)
        {
            Hero.MyHero.Controller.m_MovementComponent.StopFindWay(false);
        }

        // 关闭npc泡泡
        NPCBubblingBoxManager.Instance.CloseForm();

        // 玩家进入新地图 发送sid事件
        MPEventManager.Instance.AddNewEvent(MPETypes.PLAYER_GET_SID);

        // The name comes from the first text of the map's display string; if that string id is
        // missing, mapName keeps its old value.
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 5)
        {
            StringLang str;
            if (StringLang.mTemplateList.TryGetValue(Hero.MyHero.mapInfo.display_id, out str))
            {
                Hero.MyHero.mapName = str.text[0];
            }
        }
        else
        {
            // Reached for maptype 5 and also when mapInfo is null; the gang name is then requested
            // using the instance UID.
            Hero.MyHero.GameServerSession.m_GangHandler.SendGangGetName(Hero.MyHero.InstanceID.UID);
        }
    }

    public bool NotCansendcomeinmessage = true;

    public void HandleCharacterEnterMapEnd(NetPacket recvPacket)
    {
        uint opCode = recvPacket.OpCode;

        uint rst = 0;
        recvPacket.Read(out rst);
    }

    public void HandleCharacterLoginResp(NetPacket recvPacket)
    {
        uint opResult;
        recvPacket.Read(out opResult);
        // Only LOGIN_SUCCESS carries a further field, the player guid; the queue result and any
        // other value are read and otherwise ignored.
        switch ((LoginError)opResult)
        {
            case LoginError.LOGIN_SUCCESS:
                {
                    UInt64 plguid = 0;
                    recvPacket.Read(out plguid);
                    MyHero.Guid = plguid;
                    break;
                }
            case LoginError.LOGIN_QUEUE:
                {
                    break;
                }
        }
    }

    public void HandleCharacterListResp(NetPacket recvPacket)
    {
        uint nCount = 0;
        // Entries are read one after another from the packet, so the count decides how many
        // PacketToStruct calls follow.
        recvPacket.Read(out nCount);

        mCharacterListList.Clear();

        bool bFind = false;

        // At most three entries are read; with a count of 5, entries four and five stay unread in
        // the packet.
        for (uint i = 0; i < nCount && i < 3; ++i)
        {
            GC_CharacterItem info = new GC_CharacterItem();
            info.PacketToStruct(recvPacket);
            mCharacterListList.Add(info);
            if (MyHero.Guid == info.characterGuid)
            {
                bFind = true;
                // A matched character of level 20 or more with silent downloads pending triggers a
                // forced download and returns at once, leaving the list partly filled and no form
                // switched.
                if (info.level >= 20 && DownLoadManager.Instance.HasNeedDownLoadFile(DownLoadStep.DLS_Silence))
                {
                    DownLoadManager.Instance.PopForceDownLoad(1);
                    return;
                }
            }
        }

        // 如果是回退直接自动登陆
        if (m_GameSession.m_overHeadType == GameSession.ServerOverHeadType.Auto_Login && MyHero.Guid != 0 && bFind)
        {
            SendSelectCharacter(MyHero.Guid, true);
        }
        else
        {
            if (MainUILayer.Instance.IsTopmostFormType(FormType.FORM_TYPE_LOGIN_PENDING)) MainUILayer.Instance.PopForm();
            // An empty list opens the creator and a non-empty one the selector.
            MainUILayer.Instance.SwitchForm(mCharacterListList.Count > 0 ? "RoleSelector" : "RoleCreator");
            if (ServerLoginForm.Instance != null && ServerLoginForm.Instance.gameObject.activeInHierarchy)
            {
                Debug.Log("ServerLoginForm gameObject SetActive(false)");
                ServerLoginForm.Instance.gameObject.SetActive(false);
            }
        }
    }

    public void SendSelectCharacter(UInt64 charGuid, bool isReconnection)
    {
        // A zero guid sends nothing.
        if (charGuid == 0)
        {
            return;
        }

        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_COMMON_SELECT_CHARACTER_ID);

        // Field order is guid, reconnection flag, channel type as int, four device strings, then
        // the client version string.
        packet.Write(charGuid);
        packet.Write(isReconnection);
        uint iVipLeve = 0;
        string accountName = "DMP";
        string openId = "DMP";
        string gameSvrId = "DMP";
        string system = "DMP";
        string device = "DMP";
        packet.Write((int)AppGame.Instance.channelType);

        // m_PhoneInfo is split on '|' and its first four parts are written, the third prefixed
        // with "android "; "a|b|c|d" writes "a", "b", "android c", "d".
        if (AppGame.Instance.m_PhoneInfo != string.Empty)
        {
            string[] phoneinfo = AppGame.Instance.m_PhoneInfo.Split('|');

            packet.Write(phoneinfo[0]);
            packet.Write(phoneinfo[1]);
            packet.Write("android " + phoneinfo[2]);
            packet.Write(phoneinfo[3]);
            packet.Write(DownLoadManager.Instance.GetClientVersion(DownLoadStep.DLS_NewVersion).ToString());

        }
        else
        {
            // With no phone info four fixed placeholders keep the field count the same, followed
            // by the same version string.
            packet.Write("get error");
            packet.Write("get error");
            packet.Write("get error");
            packet.Write("get error");
            packet.Write(DownLoadManager.Instance.GetClientVersion(DownLoadStep.DLS_NewVersion).ToString());
        }

        m_GameSession.SendPacket(packet);
    }

    // 创建角色请求
    public void SendCreateCharacter(string name, byte charClass, uint race)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_CHARACTER_CREATEREQ_ID);
        packet.Write(name);
        packet.Write(charClass);
        packet.Write(race);
        // channelType is written here without the int cast used in SendSelectCharacter, so its
        // width on the wire follows the field's own type.
        packet.Write(AppGame.Instance.channelType);
        m_GameSession.SendPacket(packet);
    }

    // 角色创建返回
    public void HandleCreateCharacterResp(NetPacket recvPacket)
    {
        uint opResult;
        recvPacket.Read(out opResult);

        // 表示过来过
        RoleCreatorView roleCreatorView = MainUILayer.Instance.PushFormOne(FormType.FORM_TYPE_CREATECHARATER) as RoleCreatorView;
        if (null != roleCreatorView)
        {
            roleCreatorView.isFirstClickCreate = true;
        }

        // On success the packet carries the new character index, which is both stored as
        // selectGUID and turned into a full guid with MAKE_GUID for the platform plugin.
        if (opResult == GameProtoMsg.CREATE_RESULT_SUCCESS)
        {
            if (null != roleCreatorView)
            {
                roleCreatorView.isFirstClickCreate = false;
            }
            uint index = 0;
            recvPacket.Read(out index);
            MyHero.selectGUID = index;
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000394), true); //"创建角色成功"

            //选角成功，设置当前登陆角色guid
            UInt64 Guid = ObjectDef.MAKE_GUID((uint)EntityType.ENTITY_TYPE_ACTOR_PLAYER, index);
            String sid = Guid.ToString();

            uint uvip = 1;
            // Reports the new role to the platform plugin with a fixed vip value of 1 and the
            // hero's current gold.
            AppGame.Instance.m_UnityPlugin.DoCreateRole(sid, roleCreatorView.GetPlayerName(), uvip, roleCreatorView.changedClass.index.ToString(), 0, (uint)Hero.MyHero.GameServerSession.GsLoginId, Hero.MyHero.GameServerSession.GsName, Hero.MyHero.GetMoney((uint)MoneyType.MoneyType_Gold));
            // Re-requesting the list lets HandleCharacterListResp switch to the selector now that
            // a character exists.
            SendReqListCharacter();
        }
        else if (opResult == (int)GameProtoMsg.CREATE_RESULT_FAIL_EIXST)
        {
            // 角色名已存在
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000395), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else if (opResult == GameProtoMsg.MAX_PLAYER_CHARACTER)
        {
            // 当前帐号已经有角色了，不能再创建
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000396), DataManager.GetCommandName(CommandName.eOK), null);
            // This reply carries two more uints; the second is appended as text to the account
            // name field in the creator view.
            uint unkonw1 = 0;
            uint index = 0;
            recvPacket.Read(out unkonw1);
            recvPacket.Read(out index);
            roleCreatorView.AccountName.value += index;
        }
        else if (opResult == (int)GameProtoMsg.CREATE_RESULT_FAIL_INVALID)
        {
            // 错误的角色职业
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000397), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else if (opResult == (int)GameProtoMsg.CREATE_RESULT_FAIL_SEX)
        {
            // 性别非法
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000398), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else if (opResult == (int)GameProtoMsg.CREATE_RESULT_FAIL_CONFIG)
        {
            // 表中没配置
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000399), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else if (opResult == (int)GameProtoMsg.CREATE_RESULT_FAIL_FORBIDDEN_NAME)
        {
            // 角色名不可用
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000400), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else if (opResult == (int)GameProtoMsg.CREATE_RESULT_FAIL_LENGTH)
        {
            // 角色名无效，长度有误
            MessageManager.Instance.PopMsgBox(DataManager.GetStringLangById(400000401), DataManager.GetCommandName(CommandName.eOK), null);
        }
        else
        {
            // Unlisted results still show a message, with the numeric result formatted into it.
            MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(400000402), opResult), DataManager.GetCommandName(CommandName.eOK), null);
        }
    }

    /// <summary>
    /// Message box callback; asking for the list again drives the same flow as after a successful
    /// create.
    /// </summary>
    public void OnCreateCharacterSuccessfully(MessageBox messageBox)
    {
        SendReqListCharacter();
    }

    // 推送设备，账号信息
    public void SendPushClientId(string clientId, string devToken)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_PUSHINFO_ID);
        packet.InitMemory(256);
        packet.Write(clientId);
        // The platform string is always "android", between the client id and device token.
        packet.Write("android");
        packet.Write(devToken);
        m_GameSession.SendPacket(packet);
    }

    // 色对其他玩家状态检查
    public void SendCheckOtherPlayer(uint playerId)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_CHARACTER_CHECK_OTHER_PLAYER);
        packet.InitMemory(256);
        packet.Write(playerId);
        m_GameSession.SendPacket(packet);
    }

    // 角色对其他玩家状态检查回包
    private void HandleCheckOtherPlayerResp(NetPacket recvPacket)
    {
        bool success;
        recvPacket.Read(out success);
        if (success)
        {
            // Fields are read straight into the shared ServerDataCache entry in server order, so
            // this sequence must match the reply layout exactly.
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.otherPlayerId);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.playerClass);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.name);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.level);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.gangId);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.gangName);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.vipLevel);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.currtitle);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.realId);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.pkvalue);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.demonscore);
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.pkhonor);
            // Exactly 7 fashion values and then 15 fight attribute values follow; each attribute
            // is zeroed before its read.
            for (int i = 0; i < 7; ++i)
            {
                recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.m_Fashions[i]);
            }
            for (uint i = 0; i < 15; i++)
            {
                ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[i] = 0;
                recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.m_FightAttValues[i]);
            }
            recvPacket.Read(out ServerDataCache.Instance._playerOtherCheckInfo.m_Fighting);
            // Storage is emptied before LoadItems reads the rest of the packet, so items from an
            // earlier check do not remain.
            ServerDataCache.Instance._playerOtherCheckInfo.m_ItemStorage.CleanStorage();
            ServerDataCache.Instance._playerOtherCheckInfo.m_ItemStorage.LoadItems(recvPacket);
            // The target player form opens only after the cache is completely filled.
            MainUILayer.Instance.PushForm("TargetPlayerForm");
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000403), true);
        }
    }

    // 触发玩家事件
    private void HandleTriggerPlayerEvent(NetPacket recvPacket)
    {
        stPlayerEvent evt = new stPlayerEvent();
        recvPacket.Read(out evt.type);
        recvPacket.Read(out evt.id);
        // callbackType is read to keep the packet aligned even though no branch here uses it.
        recvPacket.Read(out evt.callbackType);

        // Dialog events get no client action here; element events play an effect through the
        // hero's controller.
        if (evt.type == (uint)TriggerPlayerEventType.TPET_DIALOG)
        {
        }
        else if (evt.type == (uint)TriggerPlayerEventType.TPET_ELEMENT)
        {
            Hero.MyHero.Controller.PlayEffectEvent(evt.id);
        }
    }

    // 通知Server地图加载完毕
    public void SendLoadFinished()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_COMMON_LOADING_FINISHED_ID);
        m_GameSession.SendPacket(packet);
    }

    // 通知Server对话完毕
    public void SendDialogFinished(stPlayerEvent evt)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_DIALOG_FINISHED_ID);
        packet.InitMemory(256);
        // Only type and id are echoed back; callbackType is not written.
        packet.Write(evt.type);
        packet.Write(evt.id);
        m_GameSession.SendPacket(packet);
    }

    // 处理客户端设置玩家的活动标记
    public void HandleSetPlayerBeacon(NetPacket recvPacket)
    {
        bool haveBeacon = false;
        Vector3 pos = new Vector3();
        recvPacket.Read(out haveBeacon);
        // The position is present in the packet only when the flag is true; it is read into a
        // local and not kept.
        if (haveBeacon)
        {
            recvPacket.Read(out pos);
        }
    }

    #endregion

    #region 发协议
    // 发送修炼请求
    public void SendCultivate()
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_PLAYER_CULCIVATE_ID);
        m_GameSession.SendPacket(p);
    }

    // 角色修炼操作处理
    private void HandleCharacterCultviate(NetPacket recvPacket)
    {
        uint result;
        recvPacket.Read(out result);
        // Results other than success produce no message.
        if (result == (uint)CultivateResult.CULTIVATE_RESULT_SUCCESS)
        {
            byte upOrDown;
            recvPacket.Read(out upOrDown);
            // A zero byte is a belief level rise with its own message, event and sound; any other
            // value is followed by the old cultivate level.
            if (upOrDown == 0)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100645), true);  // 信仰等级已提升！
                MPEventManager.Instance.AddNewEvent(MPETypes.HERO_UP_BELIEVE_LEVEL);
                AudioController.Play("ui_37");
            }
            else
            {
                uint oldLevel;
                recvPacket.Read(out oldLevel);
                uint nowLevel = Hero.MyHero.GetNowCultivateLevel(oldLevel);
                PlayerCultivateRealm oldCultivateRealm = null;
                PlayerCultivateRealm nowCultivateRealm = null;
                // The previous realm is looked up only when nowLevel is above 1, so level 1 leaves
                // it null and the gap 0.
                if (nowLevel > 1)
                {
                    PlayerCultivateRealm.mTemplateList.TryGetValue(nowLevel - 1, out oldCultivateRealm);
                }
                PlayerCultivateRealm.mTemplateList.TryGetValue(nowLevel, out nowCultivateRealm);
                uint dataGap = 0;
                if (oldCultivateRealm != null && nowCultivateRealm != null)
                {
                    // dataGap is the difference in openFunction between the two realms; values 12
                    // and 20 give 8 and select message 97100008.
                    dataGap = nowCultivateRealm.openFunction - oldCultivateRealm.openFunction;
                }
                switch (dataGap)
                {
                    case 4u:
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100007), true);// 生命提升4%
                        break;
                    case 8u:
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100008), true); // 生命提升8%
                        break;
                    case 16u:
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100009), true); // 生命提升16%
                        break;
                    // A missing realm, a gap of 0 or any value other than 4, 8 or 16 shows the
                    // generic message.
                    default:
                        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100646), true);
                        break;
                }
            }
        }
    }

    // 发送转职业请求
    public void SendChangeClass(uint playerClass)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_CHARACTER_CHANGE_CLASS_REQ_ID);
        p.Write(playerClass);
        m_GameSession.SendPacket(p);
    }

    // 角色转职业回包处理
    private void HandleChangeClassResp(NetPacket recvPacket)
    {
        bool success;
        recvPacket.Read(out success);
        // A failed class change produces no feedback here.
        if (success)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100069), true);
            MPEventManager.Instance.AddNewEvent(MPETypes.CHANGE_CLASS_SUC);
        }
    }

    // 发送打开复活界面
    public void SendOpenRevivalForm()
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_OPEN_REVIVAL_FORM_ID);
        m_GameSession.SendPacket(p);
    }

    // 打开复活界面回包
    private void HandleOpenRevivalForm(NetPacket packet)
    {
        UInt64 agility;
        // The leading 64-bit value is consumed so LoadMetePacket reads from the next field.
        packet.Read(out agility);
        Hero.MyHero.LoadMetePacket(packet);
        // 打开复活界面
        MPEventManager.Instance.AddNewEvent(MPETypes.REVIVAL_INFO);
    }

    // 创建龙车请求
    public void SendCreateChariotTest()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_CHARACTER_CREATE_CHARIOT_TEST_ID);
        m_GameSession.SendPacket(packet);
    }

    // 创建龙车请求
    public void SendCreateChariot()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_CHARACTER_CREATE_CHARIOT_ID);
        m_GameSession.SendPacket(packet);
    }

    /// <summary>
    /// Sends a packet with no body under any command code the caller passes.
    /// </summary>
    public void SendMsgCode(ushort code)
    {
        NetPacket packet = NetPacket.CreateNetPacket(code);
        m_GameSession.SendPacket(packet);
    }

    // 发送激活复活挡位请求
    public void SendActivePoint(uint id, uint index, uint count)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_PLAYER_REVIVAL_POINT_ID);
        p.Write(id);
        p.Write(index);
        p.Write(count);
        m_GameSession.SendPacket(p);
    }

    // 激活复活挡位请求的回包处理
    private void HandleActivePoint(NetPacket packet)
    {
        int result = 0;
        packet.Read(out result);
        // The REVIVAL_INFO event is posted with the result for every outcome; the messages below
        // follow only for result 0.
        MPEventManager.Instance.AddNewEvent(MPETypes.REVIVAL_INFO, (ulong)result);
        if (result == 0)
        {
            // Adds one to hasActive before comparing, so hasActive 2 with itemCount 3 gives 3 >= 3
            // and the first message.
            if (RevivalForm.mInstance.currPointSelect.hasActive + 1 >= RevivalForm.mInstance.currPointSelect.itemCount)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100049), true);
            }
            else
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100072), true);
            }
        }
    }

    // 发送翅膀激活请求
    public void SendWingActive()
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_PLAYER_WING_ACTIVE_ID);
        m_GameSession.SendPacket(p);
    }

    // 翅膀激活相应回包
    private void HandleWingActive(NetPacket packet)
    {
        int opResult;
        packet.Read(out opResult);
        // Results 1 to 4 show an error and return; 0 and every other value count as success, which
        // also posts WING_QUERY.
        if (opResult == 1 || opResult == 2)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000345), true); // 激活翅膀参数有误
            return;
        }
        else if (opResult == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);
            return;
        }
        else if (opResult == 4)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000355), true);
            return;
        }
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100052), true);
        MPEventManager.Instance.AddNewEvent(MPETypes.WING_QUERY);
    }

    // 发送翅膀信息请求
    public void SendGetWingQuery()
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_PLAYER_WING_QUERY_ID);
        m_GameSession.SendPacket(p);
    }

    // 翅膀信息相应回包
    private void HandleWingQuery(NetPacket packet)
    {
        UInt64 guid;
        // The guid is read only to advance the packet; the wing fields that follow go directly
        // into Hero.MyHero.
        packet.Read(out guid);
        packet.Read(out Hero.MyHero.WingId);
        packet.Read(out Hero.MyHero.Use);
        packet.Read(out Hero.MyHero.Shield);
        packet.Read(out Hero.MyHero.CurShield);
        // Exactly 7 feather counts follow, one per slot.
        for (int i = 0; i < 7; ++i)
        {
            packet.Read(out Hero.MyHero.WingFeatherCount[i]);
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.WING_QUERY);
    }

    // 发送翅膀升级请求
    public void SendWingUpdate()
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_PLAYER_WING_UPDATE_ID);
        m_GameSession.SendPacket(p);
    }

    // 翅膀升级相应回包
    private void HandleWingUpdate(NetPacket packet)
    {
        int opResult;
        packet.Read(out opResult);
        // Results 1 to 5 show an error and return; any other value shows the upgrade success
        // message and posts WING_QUERY.
        if (opResult == 1 || opResult == 2 || opResult == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000353), true); // 参数有误
            return;
        }
        if (opResult == 4)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000354), true);
            return;
        }
        if (opResult == 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000355), true);
            return;
        }
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100018), true);
        MPEventManager.Instance.AddNewEvent(MPETypes.WING_QUERY);
    }

    // 发送翅膀 羽毛镶嵌请求
    public void SendWingInsert(int slot, int featherCount)
    {
        NetPacket p = NetPacket.CreateNetPacket((ushort)Command.CS_PLAYER_WING_INSERT_ID);
        // slot is written before featherCount.
        p.Write(slot);
        p.Write(featherCount);
        m_GameSession.SendPacket(p);
    }
    #endregion

    #region 收协议处理
    public void StartCameraCommand(uint commandIndex)
    {
        string[] sectionArray = null;

        // Follows a chain of CommandProto entries through nextid, running each entry's command in
        // order.
        CommandProto cmdTemplate = null;
        CommandProto.mTemplateList.TryGetValue(commandIndex, out cmdTemplate);
        if (cmdTemplate == null) return;

        while (cmdTemplate != null)
        {
            string command = cmdTemplate.command;
            // Each command is '|'-separated with a keyword first; only "camera1" and "shake" are
            // acted on, other keywords are skipped.
            sectionArray = command.Split('|');
            if (sectionArray.Length > 0)
            {
                if (sectionArray[0].CompareTo("camera1") == 0)
                {
                    // "camera1" needs a second section, the cinema passed to StartCameraCinema2.
                    CameraController.Instance.StartCameraCinema2(sectionArray[1]);


                }
                else if (sectionArray[0].CompareTo("shake") == 0)
                {
                    // The shake component is added to the main camera the first time it is needed
                    // and reused afterwards.
                    CameraShakeOne shaker = Camera.main.GetComponent<CameraShakeOne>();
                    if (shaker == null)
                    {
                        shaker = Camera.main.gameObject.AddComponent<CameraShakeOne>();
                    }

                    // "shake|0.5|2" parses time 0.5 and amount 2; float.Parse throws on text that
                    // is not a number, which ends the rest of the chain.
                    float time = float.Parse(sectionArray[1]);
                    float amount = float.Parse(sectionArray[2]);
                    shaker.needShake = true;

                }              
                
            }

            // The chain ends at nextid 0 or at a nextid missing from the template list.
            if (cmdTemplate.nextid == 0)
            {
                break;
            }
            else
            {
                if (!CommandProto.mTemplateList.TryGetValue(cmdTemplate.nextid, out cmdTemplate))
                {
                    break;
                }
            }
        }        
    }

    public void HandleStartCommand(NetPacket packet)
    {
        uint commindIndex;
        packet.Read(out commindIndex);

        StartCameraCommand(commindIndex);
    }

    // 通知Client玩家龙车信息
    public void HandleGetChariotInfoResp(NetPacket packet)
    {
        // The text is rebuilt from scratch on each reply, one formatted piece per chariot.
        m_chariotInfo = string.Empty;
        packet.Read(out m_attackerChariotMaxCount);
        packet.Read(out m_attackerChariotCount);

        packet.Read(out m_ChariotLevel);
        Debuger.Log("HandleGetChariotInfoResp m_ChariotLevel" + m_ChariotLevel);

        uint nCount;
        packet.Read(out nCount);
        // Each chariot is a name string then a state byte; two chariots add two formatted strings
        // one after the other.
        for (int i = 0; i < nCount; i++)
        {
            string name = string.Empty;
            packet.Read(out name);

            byte state;
            packet.Read(out state);

            // Running chariots use string 520000351, every other state 520000352.
            if (state == (int)ChariotState.CHARIOT_STATE_RUN)
            {
                m_chariotInfo += string.Format(DataManager.GetStringLangById(520000351), name);
            }
            else
            {
                m_chariotInfo += string.Format(DataManager.GetStringLangById(520000352), name);
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_CHARIOT);
    }

    // 通知Client 删除礼包怪物
    public void HandleClearGiftMine(NetPacket packet)
    {
        // Keys are copied first so entries can be deleted inside the loop even if DeleteGameObject
        // removes them from m_MineDir, which enumerating Keys directly would not allow.
        ulong[] key = new ulong[AppGame.Instance.m_MineDir.Count];
        AppGame.Instance.m_MineDir.Keys.CopyTo(key, 0);
        for (int i = 0; i < key.Length; i++)
        {
            // Only mines whose prototype mineType is 8 are deleted; the packet itself is not read.
            if (AppGame.Instance.m_MineDir[key[i]].GetComponent<MineController>().GetLocatable<Mine>().mineProtoType.mineType == 8)
            {
                AppGame.Instance.DeleteGameObject(key[i]);
            }
        }
    }

    // 创建龙车返回
    public void HandleCreate_Chariot_Resp(NetPacket packet)
    {
        uint opCode;
        packet.Read(out opCode);

        uint nTime;
        packet.Read(out nTime);

        // nTime is divided as a uint, so 2500 gives 2 before CeilToInt; the current server time is
        // saved so the form can count the cooldown from it.
        if (nTime > 0)
        {
            GangBuildChariotForm.timeCD = (uint)Mathf.CeilToInt(nTime / 1000);
            GangBuildChariotForm.nowServerTime = Hero.MyHero.GameServerTime;
        }
        else
        {
            GangBuildChariotForm.timeCD = 0;
        }

        // Result codes outside the four listed show no message, though the cooldown above is still
        // updated.
        if (opCode == (uint)CreateChariotResult.CREATE_CHARIOT_SUCCESS)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000348), true);// 创建龙车成功
        }
        else if (opCode == (uint)CreateChariotResult.CREATE_CHARIOT_NOT_ENOUGH_GOLD)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000349), true);// 创建龙车所需资金不足
        }
        else if (opCode == (uint)CreateChariotResult.CREATE_CHARIOT_GANG_CHARIOT_MAX)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000350), true); // 龙车数量已经达到当前上限，请先提升家族等级
        }
        else if (opCode == (uint)CreateChariotResult.CREATE_CHARIOT_TIME_DONT_ARRIVE)
        {
            // Shows the remaining time divided by 1000 in the message.
            HintUILayer.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(520000584), nTime / 1000), true);
        }
    }

    // 翅膀 羽毛镶嵌回包
    private void HandleWingInsert(NetPacket packet)
    {
        int opResult;
        packet.Read(out opResult);
        // 2 to 5 show errors and return; any other value, including 1, shows the success message.
        if (opResult == 2 || opResult == 3)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000345), true);
            return;
        }
        if (opResult == 4)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000346), true);
            return;
        }
        if (opResult == 5)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000347), true);
            return;
        }
        HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(97100010), true);
    }

    #endregion
    #region 外形
    // 通知Client玩家武器信息
    public class CharacterWeapon
    {
        public uint weaponId;                 //装饰ID        
        public uint unlockType;              //解锁类型
        public uint unlockTime;                //解锁时间
        public byte Equipped;                 //是否装备
        public byte[] sfxUnlock = new byte[2];                  //特效1是否解锁
        public byte sfxEquipId;                    //装备特效id，0：默认特效；1：特效1，：2：特效2

        /// <summary>
        /// Read order differs from declaration order: id, Equipped, unlockType, unlockTime, the two
        /// effect flags, then sfxEquipId.
        /// </summary>
        public void PacketTo(NetPacket pack)
        {
            pack.Read(out weaponId);
            pack.Read(out Equipped);
            pack.Read(out unlockType);
            pack.Read(out unlockTime);
            pack.Read(out sfxUnlock[0]);
            pack.Read(out sfxUnlock[1]);
            pack.Read(out sfxEquipId);
        }
    }

    // 发送武器信息请求
    public void SendGetWeaponInfo()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_WEAPON_INFO_REQ_ID);
        m_GameSession.SendPacket(packet);
    }

    public Dictionary<uint, WeaponDecorateStruct> weaponDecorateStructDic
    {
        get { return m_weaponDecorateStructDic; }
    }

    /// <summary>
    /// Derives the lock state: unlockType 2 is unlocked without limit; otherwise an unlockTime of 0
    /// is locked and a set time stays unlocked only inside a window measured from GameServerTime.
    /// </summary>
    private void WeaponDecorateStructCreate(CharacterWeapon weapon, WeaponDecorateStruct weaponDecorateStruct)
    {
        weaponDecorateStruct.weaponDecorateId = weapon.weaponId;
        weaponDecorateStruct.lockType = WeaponUnLockType.Lock;
        if (weapon.unlockType != 2)
        {
            if (weapon.unlockTime == 0)
            {
                weaponDecorateStruct.lockType = WeaponUnLockType.Lock;
            }
            else
            {
                // With unlockType 0, unlockTime 1000 and server time 500000, elapsed is 499000,
                // under 604800, so the state is UnLockAndTime; a negative elapsed value also
                // counts as inside the window.
                int subTime = (int)(Hero.MyHero.GameServerTime - weapon.unlockTime);
                if (weapon.unlockType == 0 && subTime < 604800)
                {
                    weaponDecorateStruct.lockType = WeaponUnLockType.UnLockAndTime;
                }
                else if (weapon.unlockType == 1 && subTime < 2592000)
                {
                    weaponDecorateStruct.lockType = WeaponUnLockType.UnLockAndTime;
                }
                else
                {
                    weaponDecorateStruct.lockType = WeaponUnLockType.Lock;
                }
            }
        }
        else
        {
            weaponDecorateStruct.lockType = WeaponUnLockType.UnLock;
        }
        // The effect unlock flags are copied as received, unlike currentWeaponDecorateStruct where
        // the same fields record the equipped effect.
        weaponDecorateStruct.time = weapon.unlockTime;
        weaponDecorateStruct.isLockDecorate1 = weapon.sfxUnlock[0];
        weaponDecorateStruct.isLockDecorate2 = weapon.sfxUnlock[1];
    }

    /// <summary>
    /// Full refresh: both dictionaries are cleared and rebuilt from the packet, and the equipped id
    /// is reset to 0 until an entry with Equipped 1 sets it.
    /// </summary>
    public void HandleWeaponInfoResp(NetPacket packet)
    {
        uint nCount;
        packet.Read(out nCount);
        m_weapons.Clear();
        weaponDecorateStructDic.Clear();
        currentWeaponDecorateStruct.weaponDecorateId = 0;
        for (int i = 0; i < nCount; i++)
        {
            CharacterWeapon wep = new CharacterWeapon();
            wep.PacketTo(packet);          
            // m_weapons takes a repeated weaponId by overwriting, but the dictionary Add below
            // throws on a repeated id.
            m_weapons[wep.weaponId] = wep;
            WeaponDecorateStruct weaponDecorateStruct = new WeaponDecorateStruct();
            WeaponDecorateStructCreate(wep, weaponDecorateStruct);
            weaponDecorateStructDic.Add(weaponDecorateStruct.weaponDecorateId, weaponDecorateStruct);
            // sfxEquipId 0 clears both markers, 1 marks effect 1, and any other value marks effect
            // 2.
            if (wep.Equipped == 1)
            {
                currentWeaponDecorateStruct.weaponDecorateId = wep.weaponId;
                if (wep.sfxEquipId == 0)
                {
                    currentWeaponDecorateStruct.isLockDecorate1 = 0;
                    currentWeaponDecorateStruct.isLockDecorate2 = 0;
                }
                else if (wep.sfxEquipId == 1)
                {
                    currentWeaponDecorateStruct.isLockDecorate1 = 1;
                    currentWeaponDecorateStruct.isLockDecorate2 = 0;
                }
                else   
                {
                    currentWeaponDecorateStruct.isLockDecorate1 = 0;
                    currentWeaponDecorateStruct.isLockDecorate2 = 1;
                }
            }
            else if(wep.weaponId == currentWeaponDecorateStruct.weaponDecorateId)
            {
                currentWeaponDecorateStruct.weaponDecorateId = 0;
                if (wep.sfxEquipId == 0)
                {
                    currentWeaponDecorateStruct.isLockDecorate1 = 0;
                    currentWeaponDecorateStruct.isLockDecorate2 = 0;
                }
                else if (wep.sfxEquipId == 1)
                {
                    currentWeaponDecorateStruct.isLockDecorate1 = 1;
                    currentWeaponDecorateStruct.isLockDecorate2 = 0;
                }
                else
                {
                    currentWeaponDecorateStruct.isLockDecorate1 = 0;
                    currentWeaponDecorateStruct.isLockDecorate2 = 1;
                }
            }
        }
        // Posted once after the whole list is processed, not per weapon.
        MPEventManager.Instance.AddNewEvent(MPETypes.WEAPON_DECORATE);
    }

    public void HandleWeaponUnlockResp(NetPacket packet)
    {
        uint code;
        packet.Read(out code);
        // 0 refreshes the effects of the decoration info view if one is open; 518 shows the gold
        // money prompt; other codes are ignored.
        if ((int)code == 0)
        {
            if (WeaponDecorateInfo.m_instance != null)
                WeaponDecorateInfo.m_instance.SetSfx();
        }
        else if ((int)code == 518)
        {           
            uint moneyToType = (uint)MoneyType.MoneyType_Gold;
            HintUILayer.Instance.PopMsgBox(DataManager.GetMoneyPop(moneyToType), true);
        }
    }

    public void HandleWeaponUnlockSfxResp(NetPacket packet)
    {
        uint code;
        packet.Read(out code);

        // These three handlers only consume the result code; success takes no action and failure
        // is ignored.
        if ((int)code == SharedControllerBase.RESULT_SUCCESS)
        {

        }
    }

    public void HandleWeaponEquipResp(NetPacket packet)
    {
        uint code;
        packet.Read(out code);
        if ((int)code == SharedControllerBase.RESULT_SUCCESS)
        {

        }
    }

    public void HandleWeaponEquipSfxResp(NetPacket packet)
    {
        uint code;
        packet.Read(out code);
        if ((int)code == SharedControllerBase.RESULT_SUCCESS)
        {

        }
    }

    /// <summary>
    /// Applies one changed weapon: both dictionaries are upserted with the indexer whether or not
    /// the weapon was known, then the equipped entry is updated.
    /// </summary>
    public void HandleWeaponEquipUpdateResp(NetPacket packet)
    {
        
        CharacterWeapon wep = new CharacterWeapon();
        WeaponDecorateStruct weaponDecorateStruct = new WeaponDecorateStruct();
        wep.PacketTo(packet);
        CharacterWeapon weapon;
        if (m_weapons.TryGetValue(wep.weaponId, out weapon))
        {
            m_weapons[wep.weaponId] = wep;
            WeaponDecorateStructCreate(wep, weaponDecorateStruct);
            weaponDecorateStructDic[wep.weaponId] = weaponDecorateStruct;
        } 
        else
        {
            m_weapons[wep.weaponId] = wep;
            WeaponDecorateStructCreate(wep, weaponDecorateStruct);
            weaponDecorateStructDic[wep.weaponId] = weaponDecorateStruct;
        }
        // The same sfxEquipId mapping as in the full refresh sets the equipped entry when this
        // weapon is now equipped.
        if (wep.Equipped == 1)
        {
            currentWeaponDecorateStruct.weaponDecorateId = wep.weaponId;
            if (wep.sfxEquipId == 0)
            {
                currentWeaponDecorateStruct.isLockDecorate1 = 0;
                currentWeaponDecorateStruct.isLockDecorate2 = 0;
            }
            else if (wep.sfxEquipId == 1)
            {
                currentWeaponDecorateStruct.isLockDecorate1 = 1;
                currentWeaponDecorateStruct.isLockDecorate2 = 0;
            }
            else
            {
                currentWeaponDecorateStruct.isLockDecorate1 = 0;
                currentWeaponDecorateStruct.isLockDecorate2 = 1;
            }
        }
        else if (wep.weaponId == currentWeaponDecorateStruct.weaponDecorateId)
        {
            currentWeaponDecorateStruct.weaponDecorateId = 0;
            if (wep.sfxEquipId == 0)
            {
                currentWeaponDecorateStruct.isLockDecorate1 = 0;
                currentWeaponDecorateStruct.isLockDecorate2 = 0;
            }
            else if (wep.sfxEquipId == 1)
            {
                currentWeaponDecorateStruct.isLockDecorate1 = 1;
                currentWeaponDecorateStruct.isLockDecorate2 = 0;
            }
            else
            {
                currentWeaponDecorateStruct.isLockDecorate1 = 0;
                currentWeaponDecorateStruct.isLockDecorate2 = 1;
            }
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.WEAPON_DECORATE);
    }

    // 发解锁/续费装饰协议
    public void SendUnlockWeapon(uint id, uint type, uint autoBuy)
    {       
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_UNLOCK_WEAPON_REQ_ID);
        // Field order is id, type, autoBuy.
        packet.Write(id);
        packet.Write(type);
        packet.Write(autoBuy);          
        m_GameSession.SendPacket(packet);
    }

    // 发解锁装饰特效协议
    public void SendUnlockWeaponSfx(uint id, uint index)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_UNLOCK_WEAPON_SFX_REQ_ID);
        packet.Write(id);
        packet.Write(index);
        m_GameSession.SendPacket(packet);
    }

    // 发装备特效协议
    public void SendEquipWeaponSfx(uint id, uint index)
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_EQUIP_WEAPON_SFX_REQ_ID);
        packet.Write(id);
        packet.Write(index);
        m_GameSession.SendPacket(packet);
    }


     #endregion
    #region 家族献祭
    // 每日献祭信息
    public class GangSacrifice
    {
        public byte[] everyTimes;
        public byte[] everyTotalTimes;
        public uint process;
        public uint canUseCount;
        public uint nextTime;
        public GangSacrifice()
        {}

        /// <summary>
        /// Reads nextTime, three everyTimes bytes, three everyTotalTimes bytes, process and
        /// canUseCount; both arrays are reallocated on each call.
        /// </summary>
        public void PacketTo(NetPacket pack)
        {
            pack.Read(out nextTime);
            everyTimes = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                pack.Read(out everyTimes[i]);
            }
            everyTotalTimes = new byte[3];
            for (int i = 0; i < 3; i++)
            {
                pack.Read(out everyTotalTimes[i]);
            }
            pack.Read(out process);
            pack.Read(out canUseCount);
        }
    }

    // 发送献祭家族请求
    public void SendGangSacrifice()
    {
        NetPacket packet = NetPacket.CreateNetPacket((ushort)Command.CS_GANG_SACRIFICE_REQ_ID);
        m_GameSession.SendPacket(packet);
    }

    // 处理每日献祭信息
    public void HandleGangSacrificeResp(NetPacket packet)
    {
        // A new object replaces gangSacrificeInfo on every reply, so anything holding the old
        // reference does not see the update.
        gangSacrificeInfo = new GangSacrifice();
        gangSacrificeInfo.PacketTo(packet);
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO_UPDATE);
    }

    // 处理成功献祭信息
    public void HandleGangSacrificeUpdate(NetPacket packet)
    {
        // Parses the same layout as the daily info reply and posts the same event.
        gangSacrificeInfo = new GangSacrifice();
        gangSacrificeInfo.PacketTo(packet);
        MPEventManager.Instance.AddNewEvent(MPETypes.GANG_INFO_UPDATE);
    }

    // 处理成功献祭燃烧特效
    public void HandleGangEffectpdate(NetPacket packet)
    {
        uint slot = 0;
        packet.Read(out slot);
        // The slot read from the packet is passed straight to the main view's effect.
        MainView.Instance.PlayDineSFX(slot);
    }
    #endregion

    public void HandleNotifyBuyItem(NetPacket packet)
    {
        // Type 1 carries the map types and buys more entry times at once; type 2 also carries an
        // item id and asks the player to buy it; other types read nothing more.
        packet.Read(out insufficientTpye);       
        if (insufficientTpye == 1)
        {
            packet.Read(out MapMainType);
            packet.Read(out MapSubType);
            // Only the Rift and Blood subtypes send a purchase request; other subtypes do nothing.
            if (MapSubType == (uint)MapSubType1.MapSubType1_Rift)
            {
                Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_RIFT_INS_BUY_ENTER_TIMES);               
            }
            else if (MapSubType == (uint)MapSubType1.MapSubType1_Blood)
            {
                Hero.MyHero.GameServerSession.SendBuyInstanceTimes(VipService.VIPSERVICETYPE.VIPSERVICETYPE_BLOOD_BUY_ENTER_TIMES);
            }               
           
        }
        else if (insufficientTpye == 2)
        {
            packet.Read(out MapMainType);
            packet.Read(out MapSubType);
            packet.Read(out itemId);
            string itemName = DataManager.GetItemName(itemId);
            uint itemQuality = DataManager.GetItemQuality(itemId);
            string qualityHead = string.Empty;
            // Qualities 3, 4 and 5 prefix the item name with a color tag closed by "[-]"; other
            // qualities leave the name untagged.
            if (itemQuality == 3)
            {
                qualityHead = "[0D69C6FF]";
            }
            else if (itemQuality == 4)
            {
                qualityHead = "[DB00F5FF]";
            }
            else if (itemQuality == 5)
            {
                qualityHead = "[B65E00FF]";
            }
            // The Buy button calls loginNext, which reads the fields stored above, so a later
            // notice that arrives before the click replaces them.
            MessageManager.Instance.PopMsgBox(string.Format(qualityHead + itemName + "[-]" + DataManager.GetStringLangById(520000672)), DataManager.GetCommandName(CommandName.eBuy), loginNext, DataManager.GetCommandName(CommandName.eCancel), null);
            
        }
    }

    public void loginNext(MessageBox messageBox)
    {
        // Acts only when the last notice was type 2; a Rift subtype opens the NormalShop and
        // subtype 12 the BindGemShop, both in the PVP shop view, passing the stored item id.
        if (insufficientTpye == 2)
        {                 
            if (MapSubType == (uint)MapSubType1.MapSubType1_Rift)
            {
                var form = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SHOP_PVP_VIEW) as ShopGemView;
                form.ProcessFuncOp("NormalShop", itemId);                 
            }
            else if (MapSubType == 12)
            {
                var form = MainUILayer.Instance.PushForm(FormType.FORM_TYPE_SHOP_PVP_VIEW) as ShopGemView;
                form.ProcessFuncOp("BindGemShop", itemId);
            }
        }
    }
    
}
