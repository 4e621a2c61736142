/*
 * Sends benefit, VIP-reward, sign-in and first-pay requests to the game server, and handles the
 * matching replies. The constructor registers one reply handler per opcode on the session's
 * `_handles` table, and the server's answers arrive through those delegates. Each handler reads
 * fields in the fixed order they sit in the packet. It then updates the hero or this object's
 * fields and raises an `MPEventManager` event so listeners can refresh. The session's `MyHero`
 * must already be set when this is built, because it is captured into `m_hero` here.
 */
using UnityEngine;
using System.Collections.Generic;
public class BenefitHandler
{
    private GameSession m_GameSession;
    private Hero m_hero;

    public BenefitHandler(GameSession gameSession)
    {
        m_GameSession = gameSession;
        m_hero = m_GameSession.MyHero;
        // `InitHandler` subscribes with `+=`, so calling it again, or building a second handler on
        // the same session, adds a second subscription and every reply is then handled twice.
        InitHandler();
    }

    public Hero MyHero
    {
        get { return m_hero; }
        set { m_hero = value; }
    }

    public void InitHandler()
    {
        m_GameSession._handles[(int)OpCode.SMSG_GET_BENEFIT_RESPONSE] += HandleGetBenefit;
        m_GameSession._handles[(int)OpCode.SMSG_GET_BENEFIT_INFO] += HandleGetBenefitInfo;
        m_GameSession._handles[(int)OpCode.SS_GET_VIPBENEFIT_RESP] += HandleGetVipBenefit;
        m_GameSession._handles[(int)OpCode.SS_GET_VIPINFO] += HandleGetVipInfo;
        m_GameSession._handles[(int)OpCode.SS_SIGNIN_INFO] += HandleGetSignInfo;
        m_GameSession._handles[(int)OpCode.SMSG_GET_FIRST_PAY_INFO] += HandleGetFirstPayPlayerInfo;
    }

    //请求签到
    public void sendSignin()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_REQ_SIGNIN);
        // The buffer is initialised with a capacity argument of 256 before sending; this request
        // carries nothing but the opcode.
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    //请求VIP奖励
    public void SendGetVipBenefit(uint level)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CS_GET_VIPBENEFIT);
        netPacket.InitMemory(256);
        // The level goes out as a `uint`, and the server's answer comes back through
        // `HandleGetVipBenefit`.
        netPacket.Write(level);
        m_GameSession.SendPacket(netPacket);
    }

    //请求领取福利
    public void SendGetBenefit(uint id)
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_GET_BENEFIT_REQUEST);
        netPacket.InitMemory(256);
        netPacket.Write(id);
        m_GameSession.SendPacket(netPacket);
    }

    //请求福利信息
    public void SendGetBenefitInfo()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_GET_BENEFIT_INFO);
        netPacket.InitMemory(256);
        m_GameSession.SendPacket(netPacket);
    }

    //接收福利信息
    public void HandleGetBenefitInfo(NetPacket recvPacket)
    {
        // The hero parses the whole packet itself, and the event is raised only afterwards so
        // listeners see the new data.
        MyHero.LoadPlayerBenefitPacket(recvPacket);
        MPEventManager.Instance.AddNewEvent(MPETypes.BENEFIT_UPDATE);
    }

    //接收领取福利结果
    public void HandleGetBenefit(NetPacket recvPacket)
    {
        uint id;
        bool result = false;
        // Layout: benefit id first, then the success flag, then any item-box data that
        // `ProcessItemBox` consumes; a failed claim reads nothing past the flag and raises no
        // event.
        recvPacket.Read(out id);
        recvPacket.Read(out result);
        if (result)
        {
            MPEventManager.Instance.AddNewEvent(MPETypes.BENEFITGET, id);
            if (!ItemHandler.ProcessItemBox(recvPacket)) // 先弹ItemBox再弹按钮提示
            {
                BenefitDef.BenefitDefInfo benefitDefInfo = null;
                // Fallback when `ProcessItemBox` returns false: the template's item box id is
                // shown as a single item of quantity 1. An id missing from `mTemplateList`, or an
                // `itemboxid` of 0, shows nothing beyond the `BENEFITGET` event.
                if (BenefitDef.BenefitDefInfo.mTemplateList.TryGetValue(id, out benefitDefInfo))
                {
                    if (benefitDefInfo.itemboxid != 0)
                    {
                        List<ZalleVik.UIItemData> items = new List<ZalleVik.UIItemData>();
                        UIGameItemData item = Item.CreateGameItemData(benefitDefInfo.itemboxid, 1);
                        items.Add(item);
                        HintUILayer.Instance.PopMsgBox(items);
                    }
                }
            }
        }
    }

    //接收VIP信息
    public void HandleGetVipInfo(NetPacket recvPacket)
    {
        MyHero.LoadPlayerVipPacket(recvPacket);
    }

    public void HandleGetSignInfo(NetPacket recvPacket)
    {
        uint vsigndays;
        bool result = false;
        // The order here is flag first, then day count, which is the reverse of `HandleGetBenefit`
        // where the id precedes the flag.
        recvPacket.Read(out result);
        recvPacket.Read(out vsigndays);
        if (result)
        {
            // This writes through the static `Hero.MyHero` rather than `m_hero`.
            Hero.MyHero.m_continuousdays = vsigndays;
            MPEventManager.Instance.AddNewEvent(MPETypes.BENEFIT_UPDATE);
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000357), true);
        }
        else
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(520000358), true);
        }
    }

    //接收VIP奖励结果
    public void HandleGetVipBenefit(NetPacket recvPacket)
    {
        uint code;

        recvPacket.Read(out code);
        // Codes other than the three listed show no message, but `GET_VIP_INFO` is still raised
        // for every code, including unknown ones.
        switch (code)
        {
            case (uint)StateName.eHasHigher:
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(400000392), true);
                break;

            case (uint)StateName.eHasReceive:
                HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eHasReceive), true);
                break;

            case (uint)StateName.eReceiveSuccess:
                // On success, the generic success message appears only when `ProcessItemBox`
                // returns false.
                if (!ItemHandler.ProcessItemBox(recvPacket))
                {
                    HintUILayer.Instance.PopMsgBox(DataManager.GetCommomState(StateName.eReceiveSuccess), true);
                }
                break;

            default:
                break;
        }
        MPEventManager.Instance.AddNewEvent(MPETypes.GET_VIP_INFO);
    }

    /// <summary>
    /// Refilled by `HandleGetFirstPayPlayerInfo`; each entry is a `FirstChargePlayerData` with only
    /// `playerName` set.
    /// </summary>
    public List<ZalleVik.UIItemData> firstPayPlayerNames = new List<ZalleVik.UIItemData>();
    public int firstPayPlayerNum;
    public void SendGetFirstPayPlayerInfo()
    {
        NetPacket netPacket = NetPacket.CreateNetPacket((ushort)OpCode.CMSG_GET_FIRST_PAY_INFO);

        m_GameSession.SendPacket(netPacket);
    }

    private void HandleGetFirstPayPlayerInfo(NetPacket packet)
    {

        // Layout: a total number, then a list count, then that many names. The list is cleared
        // first so it mirrors only the latest reply; a count of 3 reads three names, and 0 or a
        // negative count leaves it empty.
        packet.Read(out firstPayPlayerNum);
        int playersCount = 0;
        packet.Read(out playersCount);
        firstPayPlayerNames.Clear();
        for (int i = 0; i < playersCount; i++)
        {
            FirstChargePlayerData playerData = new FirstChargePlayerData();
            packet.Read(out playerData.playerName);
            firstPayPlayerNames.Add(playerData);
        }

        MPEventManager.Instance.AddNewEvent(MPETypes.FIRST_PAY_INFO);
    }
}
