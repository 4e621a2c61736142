/*
 * List entry for one NPC, monster or teleport in the area map. It shows the entry's name and, on
 * click, starts auto-pathing there, then returns the UI to the main view.
 */
using ZalleVik;
using UnityEngine;

public class AreaMapNpcSlot : UIItemSlot
{
    public UILabel name;
    private NpcMapData data;
    protected override void OnReset()
    {
        base.OnReset();
        this.data = this.GetItemData<NpcMapData>();
        if (this.data != null)
        {
            this.name.text = this.data.name;
        }
    }
    public override void OnClickItem()
    {
        base.OnClickItem();
        if (Hero.MyHero.IsFollowLeader)
        {
            HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98306002u), true);
            return;
        }
        // NPCs path by prototype ID; monsters and teleports path to the stored position on the
        // hero's current map.
        switch (this.data.objType)
        {
            case ObjectDef.OBJECT_TYPE.TYPE_NPC:
                // Clicking the NPC the hero is already heading to returns early, without
                // re-pathing or closing forms.
                if (Hero.MyHero.MyMoveToAction.NpcId == this.data.gmapId)
                {
                    return;
                }
                Hero.MyHero.AutoWayToNpc(this.data.gmapId, null, MoveToAction.MoveToType.MOVE_TO_NONE, 0u);
                break;
            case ObjectDef.OBJECT_TYPE.TYPE_CREATURE:
            case ObjectDef.OBJECT_TYPE.TYPE_TELEPORTOBJECT:
                Hero.MyHero.AutoWayToPosition((ushort)Hero.MyHero.mapInfo.id, this.data.position, 0.5f);
                break;
        }
        // Runs for every type that gets past the checks above, including types with no matching
        // case.
        MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
    }
}
