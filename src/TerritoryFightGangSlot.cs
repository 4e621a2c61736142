/*
 * Fills one territory bid row from a ManorBid with the gang's name, level, member count against
 * capacity, fight value and icon.
 */
using UnityEngine;
using ZalleVik;

public class TerritoryFightGangSlot : UIItemSlot
{
    public UILabel name;
    public UILabel level;
    public UILabel number;
    public UILabel fight;
    public UISprite gangIcon;
    
    private ManorBid data;
    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<ManorBid>();
        // Rows without bid data keep their previous labels.
        if (data != null)
        {
            name.text = data._gangName;
            level.text = string.Format(DataManager.GetStringLangById(510000772), data._gangLeve);
            // Capacity is param[0] of the GangLevelConfig keyed by the gang's level.
            number.text = string.Format(DataManager.GetStringLangById(510001355), data._gangMemberCount, GangLevelConfig.mTemplateList[data._gangLeve].param[0]);
            fight.text = data._fight.ToString();
            DataManager.SetGangIconByIndex(data._gangIcon, gangIcon);
        }
    }
}
