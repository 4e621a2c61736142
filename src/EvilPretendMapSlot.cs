/*
 * Grid slot that shows one map's display name. When clicked, it either warns that the hero is
 * already on that map or starts automatic pathing to an NPC id derived from the map id, then pops
 * forms back to the main view.
 */
using UnityEngine;
using ZalleVik;

public class EvilPretendMapSlot : UIItemSlot
{
    public UILabel mapName;
    MapInfo data;

    protected override void OnReset()
    {
        base.OnReset();

        data = this.GetItemData<MapInfo>();

        if (data != null)
        {
            mapName.text = DataManager.GetStringLangById(data.display_id);
        }

    }

    public override void OnClickItem()
    {
        base.OnClickItem();
        if (data != null)
        {
            if (Hero.MyHero.mapInfo.id == data.id)
            {
                HintUILayer.Instance.PopMsgBox(DataManager.GetStringLangById(98900009), true);
            }
            else
            {
                // The NPC id is the map id shifted left by 10 bits, so map 5 gives 5120.
                uint npcId = data.id << 10;
                Hero.MyHero.AutoWayToNpc(npcId);
            }
            MainUILayer.Instance.PopAllFormInShowUntilType(FormType.FORM_TYPE_MAINVIEW);
        }
    }
}
