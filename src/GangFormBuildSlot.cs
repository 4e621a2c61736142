/*
 * Shows one gang building in a list. OnReset reads the slot's GangLevelConfig and shows its icon,
 * its name with the building's current level, and its description. Clicking find-way looks up the
 * NPC for that building type and auto-paths to it.
 */
using UnityEngine;

public class GangFormBuildSlot : ZalleVik.UIItemSlot
{
    public UISprite icon;
    public UILabel name;
    public UILabel desc;
    private GangLevelConfig data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<GangLevelConfig>();
        if (data != null)
        {
            DataManager.GetIconPath(data.icon, icon);
            name.text = string.Format(DataManager.GetStringLangById(510001370), UnitDef.GANG_BUILD_NAME[(int)data.type], Hero.MyHero.m_gang.m_gangBuild.buildlevel[(int)data.type]);
            desc.text = DataManager.GetStringLangById(data.desid);
        }
    }

    void OnClickFindWay()
    {
        // On any map type other than 1, 4 or 5, the click silently does nothing.
        if (Hero.MyHero.mapInfo.maptype != 1 && Hero.MyHero.mapInfo.maptype != 4 && Hero.MyHero.mapInfo.maptype != 5)
            return;
        if (data == null) return;


        // The building type becomes a single-bit flag for the NPC lookup: type 3 gives 1 << 3 = 8.
        // A lookup result of 0 means no NPC, so nothing happens.
        int temppp = 1;
        temppp = temppp << (int)data.type;
        int buildnpc = DataManager.GetNpcGangBuildBySubType((uint)temppp);
        if (buildnpc==0)
        {
            return ;
        }
        // Path-finding starts before the forms are popped, the reverse of the order used in
        // GangForm.
        Hero.MyHero.AutoWayToGangNpc(Hero.MyHero.m_gang.m_gangInfo.Id, (uint)buildnpc);
       ZalleVik.MainUILayer.Instance.PopAllFormInShowUntilType(ZalleVik.FormType.FORM_TYPE_MAINVIEW);

    }
}
