/*
 * Sends biaoju requests to the game server and handles its replies, keeping the hero's
 * `m_biaojuMan` record in step. `InitHandler` registers thirteen reply handlers on the session
 * table. Each handler reads fields in the packet's fixed order, writes them into
 * `Hero.MyHero.m_biaojuMan`, and then raises an `MPEventManager` event or pops a message. Error
 * codes from several replies go through `ShowError`, which maps `StateName` values to localized
 * message boxes. `SetNpcStatus` mirrors the `CanBeReward` flag onto the target NPC's quest status,
 * so it must run while `biaoJuPrototype` is still set.
 */
using UnityEngine;

public class BiaojuHandler
{
    public string m_biaoJuLog;

    private Hero m_hero;
    private GameSession m_GameSession;
    /// <summary>
    /// False until the first successful `HandleGetBiaoJuResp`; while false, error replies to the
    /// get request are dropped silently.
    /// </summary>
    private bool m_bBiaojuGet;

    public BiaojuHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;
        InitHandler();
        m_bBiaojuGet = false;
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }


    public void InitHandler()
    {
        m_GameSession._handles[(int)OpCode.SMSG_GET_BIAOJU_RESPONSE] += HandleGetBiaoJuResp;
        m_GameSession._handles[(int)OpCode.SMSG_REFRESH_BIAOJU_RESPONSE] += HandleRefreshBiaoJuResp;
        m_GameSession._handles[(int)OpCode.SMSG_UPDATE_BIAOJUSTATUS] += HandleUpdateBiaoJuStatus;
        m_GameSession._handles[(int)OpCode.SS_GET_PRIZELIST_RESP] += HandleGetPrizeListResp;
        m_GameSession._handles[(int)OpCode.SS_GET_PRIZE_RESP] += HandleGetPrizeResp;
        m_GameSession._handles[(int)OpCode.SS_BIAOJU_LOG] += HandleBiaoJuLog;
        m_GameSession._handles[(int)OpCode.SMSG_CREATE_BIAOJU_RESP] += HandleCreateBiaoJuResp;
        m_GameSession._handles[(int)OpCode.SMSG_BIAOJU_RESULT] += HandleBiaoJuResult;
        m_GameSession._handles[(int)OpCode.SMSG_PLUNDER_RESULT] += HandlePlunderResult;
        m_GameSession._handles[(int)OpCode.SMSG_ALERT_BIAOJU_WALK] += HandleBiaoJuWalk;
        m_GameSession._handles[(int)OpCode.SMSG_BIAOJU_HP_CHANGE] += HandleBiaoJuHPChange;
        m_GameSession._handles[(int)OpCode.SMSG_DEFEND_PLUNDER_RESULT] += HandleDefendPlunderResult;
        m_GameSession._handles[(int)OpCode.SMSG_AUTO_WAY_BIAOJU_POS] += HandleAutoWayBiaoJuPos;
    }

    //请求自动走到镖车位置
    public void SendAutoWayToBiaoJu()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_AUTO_WAY_BIAOJU_POS);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    //发送完成镖车
    public void SendFinishBiaoJu(int type)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_REQ_FINISH_YUNBIAO);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    //发送开始接镖命令
    public void SendCreateBiaoJu(bool isUseItem)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_REQ_CREATE_BIAOJU);
        // The only payload is the use-item flag; the reply is handled by `HandleCreateBiaoJuResp`.
        netPacket.Write(isUseItem);
        m_GameSession.SendPacket(netPacket);
    }

    // 获取奖励信息
    public void HandleGetPrizeListResp(NetPacket recvPacket)
    {
        int result;
        // A result of 1 means a prize is pending. Any other value reads nothing further and leaves
        // `m_biaojuMan` unchanged, and so does an item id missing from the template list, since
        // the money fields are then never read.
        recvPacket.Read(out result);
        if (result == 1)
        {
            uint itemId;
            recvPacket.Read(out itemId);
            BiaoJuProtoType biaoJuprototype = null;
            if (BiaoJuProtoType.mTemplateList.TryGetValue(itemId, out biaoJuprototype))
            {
                Hero.MyHero.m_biaojuMan.CanBeReward = true;
                Hero.MyHero.m_biaojuMan.YunBiaoIng = false;
                // The prototype is assigned before `SetNpcStatus` because that method returns
                // early when the prototype is null.
                Hero.MyHero.m_biaojuMan.biaoJuPrototype = biaoJuprototype;
                SetNpcStatus();
                recvPacket.Read(out Hero.MyHero.m_biaojuMan.remainMoneyAsp);
                recvPacket.Read(out Hero.MyHero.m_biaojuMan.remainBmoneyAsp);
            }
        }
    }

    //请求开始接镖
    public void SendGetBiaoJu()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_GET_BIAOJU_REQUEST);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    //请求更换镖车
    public void SendRefreshBiaoJu()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_REFRESH_BIAOJU_REQUEST);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    /// <summary>
    /// Codes not listed, including `eBiaojuMaxGet`, show nothing. The two `baotang` codes and
    /// `eBossAlive` share message 40017.
    /// </summary>
    public void ShowError(uint err)
    {
        switch (err)
        {
            case (uint)StateName.eHasGet:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40012), true);
                break;
            case (uint)StateName.eBiaojuMaxGet:
                break;
            case (uint)StateName.eGoldMiss:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40013), true);
                break;
            case (uint)StateName.eManorMissing:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000356), true);
                break;
            case (uint)StateName.eYunbiaoning:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40014), true);
                break;
            case (uint)StateName.eCantOpreator:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40015), true);
                break;
            case (uint)StateName.eBiaojuNoExist:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40016), true);
                break;
            case (uint)StateName.baotang_use_crystal_not_enough:
            case (uint)StateName.baotang_not_exist:
            case (uint)StateName.eBossAlive:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40017), true);
                break;
            case (uint)StateName.baotang_origin_not_enough:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40019), true);
                break;
            case (uint)StateName.eRepeat_Refresh_Biaoju:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40031), true);
                break;
        }
    }

    public void HandleGetBiaoJuResp(NetPacket recvPacket)
    {
        uint ierr;
        recvPacket.Read(out ierr);
        // On error the method returns before reading any data, so `m_biaojuMan` keeps its previous
        // values.
        if (ierr != (uint)StateName.eNoError)
        {
            if (m_bBiaojuGet)
            {
                ShowError(ierr);
            }
            return;
        }

        recvPacket.Read(out Hero.MyHero.m_biaojuMan.times);
        recvPacket.Read(out Hero.MyHero.m_biaojuMan.attackTimes);
        recvPacket.Read(out Hero.MyHero.m_biaojuMan.biaoJuState);
        uint itemId = 0;
        recvPacket.Read(out itemId);
        // When the id is not in `mTemplateList`, `TryGetValue` writes null into `biaoJuPrototype`,
        // which clears any earlier prototype.
        BiaoJuProtoType.mTemplateList.TryGetValue(itemId, out Hero.MyHero.m_biaojuMan.biaoJuPrototype);
        m_bBiaojuGet = true;

        MPEventManager.Instance.AddNewEvent(MPETypes.UPDATA_INSTANCE_NUM);
    }

    public void HandleRefreshBiaoJuResp(NetPacket recvPacket)
    {
        uint ierr;
        uint chouGaiTime;
        recvPacket.Read(out ierr);
        if (ierr != (uint)StateName.eNoError)
        {
            ShowError(ierr);
            return;
        }

        // The refresh time becomes the single parameter of the `BIAOJU_REFRESH` event.
        recvPacket.Read(out chouGaiTime);

        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.BIAOJU_REFRESH;
        args.Params.Add(chouGaiTime);
        MPEventManager.Instance.AddNewEvent(args);
    }

    public void HandleUpdateBiaoJuStatus(NetPacket recvPacket)
    {
        // `m_bJiebiaoInfos` is only appended to below, never cleared here, so this call comes
        // first so that any reset it performs precedes the new entries.
        Hero.MyHero.m_biaojuMan.CleanBiaoChe();

        int durationTime = 0;
        uint biaoJuId;
        // Layout: id, state, revive value, duration as `int`, a byte count, then that many pairs
        // of `playerId` and name.
        recvPacket.Read(out biaoJuId);
        recvPacket.Read(out Hero.MyHero.m_biaojuMan.m_biaoJuState);
        recvPacket.Read(out Hero.MyHero.m_biaojuMan.m_biaoJuRevies);
        recvPacket.Read(out durationTime); //持续时间
        byte brobnum = 0;
        // The count is a byte, so at most 255 entries are read.
        recvPacket.Read(out brobnum);
        for (int i = 0; i < brobnum; i++)
        {
            BiaoJuMan.JieBiaoInfo jbinfo = new BiaoJuMan.JieBiaoInfo();
            recvPacket.Read(out jbinfo.playerId);
            recvPacket.Read(out jbinfo.name);
            Hero.MyHero.m_biaojuMan.m_bJiebiaoInfos.Add(jbinfo);
        }
        BiaoJuProtoType.mTemplateList.TryGetValue(biaoJuId, out Hero.MyHero.m_biaojuMan.biaoJuPrototype);
        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.UPDATE_BIAOJU_STATUS;

        // Any state other than `E_BIAOJU_FREE` counts as in progress.
        if (Hero.MyHero.m_biaojuMan.m_biaoJuState == (uint)BiaoJuState.E_BIAOJU_FREE)
        {
            Hero.MyHero.m_biaojuMan.YunBiaoIng = false;
        }
        else
        {
            Hero.MyHero.m_biaojuMan.YunBiaoIng = true;
        }

        // The integer duration is widened to float, so 90 becomes 90f.
        Hero.MyHero.m_biaojuMan.m_durationTime = durationTime * 1f;

        MPEventManager.Instance.AddNewEvent(args);
    }

    public void HandleSendGetPrize()
    {
    }

    //发送请求领取奖励
    public void SendGainPrize()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_REQ_GET_PRIZE);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    public void HandleGetPrizeResp(NetPacket recvPacket)
    {
        uint money;
        // Money is read before `errCode` only to match the packet layout.
        recvPacket.Read(out money);
        uint errCode;
        recvPacket.Read(out errCode);
        if (errCode != (uint)StateName.eNoError)
        {
            ShowError(errCode);
            return;
        }
        // Order matters here: the reward flag is cleared, then `SetNpcStatus` runs, and only then
        // is the prototype nulled. Nulling it first would make `SetNpcStatus` return early and
        // leave the NPC status unchanged.
        Hero.MyHero.m_biaojuMan.CanBeReward = false;
        SetNpcStatus();
        Hero.MyHero.m_biaojuMan.biaoJuPrototype = null;
        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_BIAOJU_REWARD);
    }

    public void HandleBiaoJuLog(NetPacket recvPacket)
    {
        string json;
        recvPacket.Read(out json);
        // The raw JSON is turned into display text by `BuildStringFromJson` and passed as the only
        // event parameter.
        json = DataManager.BuildStringFromJson(json);

        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.BIAOJU_LOG;
        args.Params.Add(json);
        MPEventManager.Instance.AddNewEvent(args);
    }

    //处理接镖开始返回
    public void HandleCreateBiaoJuResp(NetPacket recvPack)
    {
        uint ierr;
        recvPack.Read(out ierr);
        if (ierr != (uint)StateName.eNoError)
        {
            ShowError(ierr);
            return;
        }

        Hero.MyHero.m_biaojuMan.YunBiaoIng = true;
        Hero.MyHero.m_biaojuMan.m_biaoJuGoAway = false;
        // The run counter is incremented locally on a successful create rather than waiting for
        // the next get reply.
        Hero.MyHero.m_biaojuMan.times++;
        // `PopMsgBox` can return null, so the prompt call is guarded.
        QuestPrompt questPrompt = QuestPrompt.PopMsgBox();
        if (questPrompt != null)
        {
            questPrompt.QuestJiequ();
        }

        ZalleVik.Form.SafeClose(ZalleVik.FormType.FORM_TYPE_BIAOJU);
    }

    /// <summary>
    /// Builds the NPC guid from the `Npc` role type and the prototype's target NPC id, then looks
    /// up the live object. It returns silently when there is no prototype, the object is not
    /// loaded, it is not an `NpcController`, or it has no `Npc` data. Otherwise it picks one of two
    /// status values by `CanBeReward`.
    /// </summary>
    public void SetNpcStatus()
    {
        if (Hero.MyHero.m_biaojuMan.biaoJuPrototype == null)
        {
            return;
        }
        ulong guid = ObjectDef.MAKE_GUID((uint)eRoleType.Npc, Hero.MyHero.m_biaojuMan.biaoJuPrototype._targetNpcId);
        LocatableController locatableObj = AppGame.Instance.GetGameObject(guid);
        if(locatableObj == null)
        {
           return;
        }
        NpcController npc = locatableObj as NpcController;
        if (npc == null)
            return;
        
        Npc npcdata = npc.GetLocatable<Npc>();
        if (npcdata != null)
        {
            if (Hero.MyHero.m_biaojuMan.CanBeReward)
            {
                npcdata.SetGiverQuestStatus(131075);
            }
            else
            {
                npcdata.SetGiverQuestStatus(131072);
            }  
        }
    }

    public void HandleBiaoJuResult(NetPacket recvPack)
    {
        uint itemId;
        recvPack.Read(out itemId);
        int success;
        recvPack.Read(out success);
        // Only a value of 1 counts as success; anything else shows message 40029. `YunBiaoIng` is
        // cleared and `BIAOJU_JIEBIAO_SHOW` raised in both cases.
        if (success == 1)
        {
            QuestPrompt questPrompt = QuestPrompt.PopMsgBox();
            if (questPrompt != null)
            {
                questPrompt.QuestDacheng();
            }
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40029), true);
        }

        MPEventArgs args = new MPEventArgs();
        Hero.MyHero.m_biaojuMan.YunBiaoIng = false;
        MPEventManager.Instance.AddNewEvent(MPETypes.BIAOJU_JIEBIAO_SHOW);
    }

    public void HandlePlunderResult(NetPacket recvPack)
    {
        int success;
        recvPack.Read(out success);
        int money;
        uint bmoney;
        recvPack.Read(out money);
        recvPack.Read(out bmoney);
        // Both money fields are read before the check, and on a success value of 0 they are
        // formatted as the two arguments of message 97100642.
        if (success == 0)
        {
            QuestPrompt questPrompt = QuestPrompt.PopMsgBox();
            if (questPrompt != null)
            {
                questPrompt.QuestJieBiaoSucess();
            }

            MessageManager.Instance.PopMsgBox(string.Format(DataManager.GetStringLangById(97100642), money, bmoney), DataManager.GetCommandName(CommandName.eOK), null);
        }
    }

    public void HandleBiaoJuWalk(NetPacket recvPack)
    {
        int type;
        recvPack.Read(out type);
        if (type == 1)
        {
            Hero.MyHero.m_biaojuMan.m_biaoJuGoAway = true;
            // The notice is shown only when the hero's level field is above 0; the flag is set
            // regardless.
            if (Hero.MyHero.GetI32Value((int)eUnit.level) > 0)
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(40035), true);
        }
        else
        {
            Hero.MyHero.m_biaojuMan.m_biaoJuGoAway = false;
        }
    }

    public void HandleDefendPlunderResult(NetPacket recvPack)
    {
        QuestPrompt questPrompt = QuestPrompt.PopMsgBox();
        if (questPrompt != null)
        {
            questPrompt.ShouBiao();
        }
    }

    public void HandleAutoWayBiaoJuPos(NetPacket recvPack)
    {
        uint mapId;
        recvPack.Read(out mapId);

        Vector3 pos;
        recvPack.Read(out pos);
        float radius;
        recvPack.Read(out radius);

        // When `SID` is not 1, the move action is preset and a teleport is shown first; when it is
        // 1, the hero walks straight to the position.
        if (Hero.MyHero.InstanceID.SID != 1)
        {
            //先做一次传送
            Hero.MyHero.MyMoveToAction.moveType = MoveToAction.MoveToType.MOVE_TO_BIAOCHE;
            Hero.MyHero.MyMoveToAction.destPosition = pos;
            Hero.MyHero.MyMoveToAction.autoTargetMapID = mapId;
            Hero.MyHero.MyMoveToAction.destRadius = radius;
            InstanceGUID instance_id;
            instance_id = new InstanceGUID();
            instance_id.instanceGUID = Hero.MyHero.InstanceID.instanceGUID; //服务端不会发确切的SMSG_CHANGE_INSTANCE_ZONE
            instance_id.SID = (ushort)SimpleInstanceData.SIMPLE_INSTANCE_OUTCITY;//hardcode to OUTSIDE_CITY

            CastbarForm castbarForm = HintUILayer.Instance.GetCastbarForm();

            // Auto-way info is cleared only when `ShowTeleportMap` returns true.
            if (castbarForm.ShowTeleportMap(true, instance_id, 4 * 1000, 98321029))
            {
                Hero.MyHero.CleanAutoWayInfo();
            }
        }
        else
        {
            // The map id is narrowed to `ushort`, so for example 65537 becomes 1.
            Hero.MyHero.AutoWayToPosition((ushort)mapId, pos, radius);
        }
    }

    public void HandleBiaoJuHPChange(NetPacket recvPack)
    {
        uint chp;
        recvPack.Read(out chp);
        uint chpMax;
        recvPack.Read(out chpMax);
        // HP becomes a ratio, so 300 of 1200 gives 0.25. A `chpMax` of 0 yields infinity, or NaN
        // when `chp` is also 0.
        float changeRate = chp / (float)chpMax;
        Hero.MyHero.m_biaojuMan.m_biaoJuHp = changeRate;
        MPEventArgs args = new MPEventArgs();
        args.Type = MPETypes.BIAOJU_BLOOD_CHANGE;
        MPEventManager.Instance.AddNewEvent(args);
    }
}
