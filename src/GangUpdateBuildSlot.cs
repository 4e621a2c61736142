/*
 * Fills a building slot from its GangUpdateBuildData with a name and level line, an icon and
 * description from the building's config, and a red dot when CanUpdate is true.
 */
using UnityEngine;
using ZalleVik;

public class GangUpdateBuildSlot : UIItemSlot {

    public UISprite icon;

    public UILabel nameLevel;

    public UILabel desc;

    public GameObject redPoint;

    GangUpdateBuildData data;

    protected override void OnReset()
    {
        base.OnReset();

        data = GetItemData<GangUpdateBuildData>();
        if (data == null)
        {
            return;
        }

        nameLevel.text = string.Format(DataManager.GetStringLangById(510000883), data.currLevel, data.maxLevel,DataManager.GetStringLangById(98335204+(uint)data.buildType));

        // Must run before currBuild is read; when currBuild stays null, the icon and description
        // are left untouched.
        data.SetGangLevelConfig();

        if (data.currBuild != null)
        {
            DataManager.GetIconPath(data.currBuild.icon,icon); 
            desc.text = DataManager.GetStringLangById(data.currBuild.desid);
        }

        redPoint.SetActive(data.CanUpdate());
    }
}
