/*
 * Sends commander requests (info, orders, team updates, boss summon, repair, HP, closing the form)
 * and handles four server replies registered in `InitHandler`. `HandleCmderInfo` replaces
 * `cmderInfo` with a new subclass instance chosen by map type and lets it parse the packet.
 * `HandleCmderUpdateResource` then patches that instance, so resource updates that arrive before
 * any info reply are read and discarded. Order results and team-target changes are shown as
 * GM-channel chat messages. `SendCmderOrder` stamps `SendOrderTime` with the hero's server time.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmderHandler
{
    private Hero m_hero;
    private GameSession m_GameSession;

    /// <summary>
    /// Null until the first info reply, and replaced by a new object, not updated, on every later
    /// one.
    /// </summary>
    public BaseCommanderInfo cmderInfo;

    public CmderHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = gameSession.MyHero;

        SendOrderTime = 0;

        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public uint SendOrderTime
    {
        get;
        set;
    }


    public void InitHandler()
    {
        m_GameSession._handles[(int)OpCode.SMSG_COMMANDER_INFO] += HandleCmderInfo;
        m_GameSession._handles[(int)OpCode.SMSG_COMMANDER_ORDER_RESP] += HandleCmderOrderResp;
        m_GameSession._handles[(int)OpCode.SMSG_TEAM_SELECT_TARGET] += HandleCmderTeamTarget;
        m_GameSession._handles[(int)OpCode.SMSG_COMMANDER_UPDATE_RESOURCE] += HandleCmderUpdateResource;
    }

    public void SendCmderInfo()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_GET_COMMANDER_INFO);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    public void HandleCmderInfo(NetPacket recvPacket)
    {
        // A null `mapInfo` or a `maptype` of 10 selects `LeagueCmderInfo`; any other map type
        // selects `ManorCmderInfo`.
        if (Hero.MyHero.mapInfo != null && Hero.MyHero.mapInfo.maptype != 10)
        {
            cmderInfo = new ManorCmderInfo();
        }
        else
        {
            cmderInfo = new LeagueCmderInfo();
        }        

        cmderInfo.PacketTo(recvPacket);

        MPEventManager.Instance.AddNewEvent(MPETypes.COMMANDER_INFO);
    }

    //处理返回联盟资源更新
    public void HandleCmderUpdateResource(NetPacket packet)
    {
        uint recordBossPoint;
        // Both values are read before the null check, so the packet is fully consumed even when
        // there is no `cmderInfo` to update.
        packet.Read(out recordBossPoint);

        uint curMinorCrystal;
        packet.Read(out curMinorCrystal);

        //更新
        if (cmderInfo != null)
        {
            cmderInfo._bossPoint = recordBossPoint;
            cmderInfo._minorCrystal = curMinorCrystal;

            MPEventManager.Instance.AddNewEvent(MPETypes.COMMANDER_RESOURCE_UPDATE);
        }
    }

    //处理返回联盟目标更新通知
    public void HandleCmderTeamTarget(NetPacket packet)
    {
        uint curTargetGuid;
        packet.Read(out curTargetGuid);

        LocatableController obj;
        // A guid of 0 skips the lookup; otherwise the id is turned into a creature-role guid and
        // looked up in `m_CreatureDir`.
        if (0 != curTargetGuid &&
            AppGame.Instance.m_CreatureDir.TryGetValue(ObjectDef.MAKE_GUID((uint)eRoleType.Creature, curTargetGuid), out obj))
        {
            //两方通知
            var creature = obj as CreatureController;
            if (creature != null)
            {
                var myCamp = Hero.MyHero.GetI32Value((int)eUnit.CAMP);
                var tarCamp = creature.m_Creature.GetI32Value((int)eUnit.CAMP);

                string str = string.Empty;
                // Same camp uses icon argument 0 and message 98313011; a different camp uses 1 and
                // 98313012. Both messages take the creature's name.
                if (myCamp == tarCamp)
                {
                    Hero.MyHero.Controller.ShowNavIconTarget(100, 2f, 0);
                    str = string.Format(DataManager.GetStringLangById(98313011), DataManager.GetCreatureName(creature.m_Creature.m_CreatureProto.id));
                }
                else
                {
                    Hero.MyHero.Controller.ShowNavIconTarget(100, 2f, 1);
                    str = string.Format(DataManager.GetStringLangById(98313012), DataManager.GetCreatureName(creature.m_Creature.m_CreatureProto.id));
                }

                m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatChannel.ChatGm, string.Empty, 0, str, 0, 0, null, 0, 0);
            }
        }
    }

    public void SendUpdateTeamTarget(uint teamId, uint target)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_SET_TEAM_TARGET);
        netPacket.Write(teamId);
        netPacket.Write(target);
        m_GameSession.SendPacket(netPacket);
    }

    //处理返回联盟指令
    public void HandleCmderOrderResp(NetPacket packet)
    {
        uint code = 0;

        packet.Read(out code);

        // A nonzero code is used directly as a string id for the chat text; 0 shows nothing.
        if (0 != code)
        {
            m_GameSession.m_ChatSocialHandler.ShowChatMessage((int)ChatChannel.ChatGm, string.Empty, 0, DataManager.GetStringLangById(code), 0, 0, null, 0, 0);
        }
    }

    public void SendCmderOrder(int teamId, NetPacket packet)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_COMMANDER_ORDER);
        netPacket.InitMemory(256);
        netPacket.Write(teamId);
        // The caller-built packet is embedded after the team id.
        netPacket.Write(packet);

        m_GameSession.SendPacket(netPacket);

        //记录发送指令时间
        SendOrderTime = MyHero.GameServerTime;
    }

    public void SendUpdateTeam(List<uint> _guids)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_COMMANDER_UPDATE_TEAM);
        netPacket.InitMemory(256);
        // The guids are written back to back with no count prefix, so an empty list sends only the
        // opcode.
        for (var i = 0; i < _guids.Count; ++i)
        {
            netPacket.Write(_guids[i]);
        }

        m_GameSession.SendPacket(netPacket);
    }

    public void SendSummonBoss(uint pos, uint id)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_COMMANDER_SUMMON_BOSS);
        netPacket.InitMemory(256);
        netPacket.Write(pos);
        netPacket.Write(id);

        m_GameSession.SendPacket(netPacket);
    }

    public void SendRepire(uint guid)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_COMMANDER_REPIRE);
        netPacket.InitMemory(256);
        netPacket.Write(guid);

        m_GameSession.SendPacket(netPacket);
    }

    public void SendAddHP()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_COMMANDER_ADD_HP);
        netPacket.InitMemory(256);

        m_GameSession.SendPacket(netPacket);
    }

    public void SendCloseCommanderForm()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_CLOSE_COMMANDER_FORM);
        netPacket.InitMemory(256);

        m_GameSession.SendPacket(netPacket);
    }

}
