using UnityEngine;
using ZalleVik;

public class GangUpdateBuildData : UIItemData
{
    public uint buildType;

    public uint currLevel;

    public uint maxLevel;

    public GangLevelConfig currBuild;

    /// <summary>
    /// The config is looked up by buildType and cached after the first successful lookup. If no
    /// entry exists, currBuild stays null, and the icon and description are skipped.
    /// </summary>
    public void SetGangLevelConfig()
    {
        if (currBuild == null)
        {
            GangLevelConfig.mTemplateList.TryGetValue((uint)buildType, out currBuild);
        }
    }

    /// <summary>
    /// Used both for the list red dots and for the form-level red tip.
    /// </summary>
    public bool CanUpdate()
    {
        return currLevel < maxLevel;
    }
}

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

        // The building name string id is a base id plus the building type.
        nameLevel.text = string.Format(DataManager.GetStringLangById(510000883), data.currLevel, data.maxLevel,DataManager.GetStringLangById(98335204+(uint)data.buildType));

        data.SetGangLevelConfig();

        if (data.currBuild != null)
        {
            DataManager.GetIconPath(data.currBuild.icon,icon); 
            desc.text = DataManager.GetStringLangById(data.currBuild.desid);
        }

        redPoint.SetActive(data.CanUpdate());
    }
}
