using UnityEngine;
using ZalleVik;

// An NPC in the scene. A click walks the hero to it and opens its dialog.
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

    // npcFlag: what a walk to the NPC was for (MoveToAction.paramaction). A guard tower's build type
    // (GuardBuildSlot.OnClickOpenForm) opens that tower's form; at the hall NPC, the guild bag form type
    // (GangBankForm.OnClickUpdate) opens the guild bag, any other value the building upgrade form on that
    // building (GangBuildMainForm.OpenSubForm: 0 is the hall); otherwise, next to the NPC the server is
    // asked for its quests; its answer opens a quest or the NPC's dialog with its guide buttons
    // (NpcViewForm), which open the NPC's forms.
    public void OnClickNpc(uint npcFlag)
    {
        PlayerController hero = Hero.MyHero.Controller;
        if (hero == null || m_Npc == null)
        {
            return;
        }
        // The walk (Hero.AutoWayToNpc) ends at the NPC's place in npc_prototype where it has one: next to that
        // place or to the NPC himself, the hero talks, so that the walk's arrival does not start it again.
        Vector3 place = PositionReal;
        float facing = 0f;
        ObjectDef.OBJECT_TYPE type = ObjectDef.OBJECT_TYPE.TYPE_NPC;
        DataManager.GetGMapPosition(m_Npc.GuidLow, ref place, ref facing, ref type);
        float far = Hero.NPC_TALK_DISTANCE * Hero.NPC_TALK_DISTANCE * 4f;
        if ((hero.PositionReal - PositionReal).sqrMagnitude > far && (hero.PositionReal - place).sqrMagnitude > far)
        {
            Hero.MyHero.AutoWayToNpc(m_Npc.GuidLow, null, npcFlag == 0 ? MoveToAction.MoveToType.MOVE_TO_NONE : MoveToAction.MoveToType.MOVE_TO_NPC_OPEN_FORM, npcFlag);
            return;
        }
        if (npcFlag >= (uint)GangLevelConfig.BUILD_TYPE.BUILD_ARROW1 && npcFlag <= (uint)GangLevelConfig.BUILD_TYPE.BUILD_ARROW8)
        {
            GangBuildGuardForm.GuardId = (GangLevelConfig.BUILD_TYPE)npcFlag;
            MainUILayer.Instance.PushForm("GangBuildGuardForm");
            return;
        }
        if (m_Npc.GuidLow == GangUpdateMainView.ChengBao_zhixin)
        {
            if (npcFlag == (uint)FormType.FORM_TYPE_GANG_BAG)
            {
                MainUILayer.Instance.PushForm(FormType.FORM_TYPE_GANG_BAG);
                return;
            }
            MainUILayer.Instance.PushForm(FormType.FORM_TYPE_GANGUPDATE).OpenSubForm(npcFlag);
            return;
        }
        OpenNpcFunction(m_Npc, (NpcPrototype.NPCFlags)npcFlag);
    }

    public void PlayerTalkBegin()
    {
        BeginChatScene();
    }

    public void PlayerTalkEnd()
    {
        EndChatScene();
    }

    // The "quest" step of a guide button (NpcViewForm.ExeFun) and a click next to the NPC: the NPC's quests.
    public static void OpenNpcFunction(Npc npc, NpcPrototype.NPCFlags flag)
    {
        if (npc != null)
        {
            Hero.MyHero.GameServerSession.m_QuestHandler.SendGetQuests(npc.Guid);
        }
    }
}
