using UnityEngine;
using ZalleVik;

// An NPC in the scene. A click walks the hero to it and opens its dialog or function.
public class NpcController : CreatureController
{
    public Npc m_Npc
    {
        get { return GetLocatable<Npc>(); }
    }

    protected override uint GetModelId()
    {
        Npc npc = m_Npc;
        return npc != null && npc.m_NpcPrototype != null ? npc.m_NpcPrototype.ModelID : base.GetModelId();
    }

    void OnClick()
    {
        OnClickNpc(0);
    }

    // npcFlag: the function to open (NpcPrototype.NPCFlags); 0 opens the NPC's dialog.
    public void OnClickNpc(uint npcFlag)
    {
        PlayerController hero = Hero.MyHero.Controller;
        if (hero == null || m_Npc == null)
        {
            return;
        }
        if ((hero.PositionReal - PositionReal).sqrMagnitude > Hero.NPC_TALK_DISTANCE * Hero.NPC_TALK_DISTANCE * 4f)
        {
            Hero.MyHero.AutoWayToNpc(m_Npc.GuidLow, null, npcFlag == 0 ? MoveToAction.MoveToType.MOVE_TO_NONE : MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, npcFlag);
            return;
        }
        if (npcFlag != 0)
        {
            OpenNpcFunction(m_Npc, (NpcPrototype.NPCFlags)npcFlag);
        }
        else
        {
            Hero.MyHero.GameServerSession.m_QuestHandler.SendGetQuests(MyGuid);
        }
    }

    public void PlayerTalkBegin()
    {
        BeginChatScene();
    }

    public void PlayerTalkEnd()
    {
        EndChatScene();
    }

    // Opens the form of an NPC function; an NPC without one of these shows its dialog.
    public static void OpenNpcFunction(Npc npc, NpcPrototype.NPCFlags flag)
    {
        FormType formType;
        switch (flag)
        {
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_VENDER:
                formType = FormType.FORM_TYPE_SHOP;
                break;
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_ARENA:
                formType = FormType.FORM_TYPE_PVPVIEW;
                break;
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_GANG:
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_GANG_BUILD:
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_GANG_ACTIVITY:
                formType = FormType.FORM_TYPE_SYSTEM_GANG;
                break;
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_BIAOJU_QUESTER:
                formType = FormType.FORM_TYPE_BIAOJU;
                break;
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MOZHU:
                formType = FormType.FORM_TYPE_DAILYTIPMOZHU;
                break;
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_STUENDT:
                formType = FormType.FORM_TYPE_MASTER;
                break;
            case NpcPrototype.NPCFlags.UNIT_NPC_FLAG_MANOR_SIGN:
                formType = FormType.FORM_TYPE_GANG_TERRITORY_FIGHT;
                break;
            default:
                if (npc != null)
                {
                    Hero.MyHero.GameServerSession.m_QuestHandler.SendGetQuests(npc.Guid);
                }
                return;
        }
        MainUILayer.Instance.PushFormOne(formType);
    }
}
