/*
 * Shows the strengthening tier of another player's equipment. Awake creates five StrengthItemData
 * rows once. Each reset takes the lowest strengthen level over the six equipment slots of the
 * inspected player and finds the tier of AllStrenthItem.StrenthLevel it falls in. It then writes
 * that tier and the player's level into all five rows before handing them to the grid.
 */
using System;
using System.Collections.Generic;
using ZalleVik;

/// <summary>
/// Row data: the player's level and the tier index to show. Both are the same in every row.
/// </summary>
public class StrengthItemData : UIItemData
{
    public int level;
    public int showLevel;
}

public class TargetPlayerEquipStrengthTableForm : TableForm
{
    public UIItemGrid grid_strengthinfo;

    private uint m_allStrenthLevel;

    private static TargetPlayerEquipStrengthTableForm mInstance;

    public static TargetPlayerEquipStrengthTableForm Instance { get { return mInstance; } }

    //物品信息
    public List<UIItemData> strengthData = new List<UIItemData>();

    protected override void Awake()
    {
        base.Awake();
        mInstance = this;

        // Five rows, to match the loop in ShowStrenthAttr that writes indexes 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            StrengthItemData item = new StrengthItemData();
            strengthData.Add(item);
        }
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    protected override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnReset()
    {
        m_allStrenthLevel = GetAllStrenthLevel();
        ShowStrenthAttr();
    }

    void ShowStrenthAttr()
    {
        // Finds the tier of the total among ascending thresholds; a total equal to a threshold
        // above the first takes that threshold's index. With thresholds 0, 6, 12: 0 gives 0, 6
        // gives 1 through the second test at i=1, 7 gives 1 through the first test at i=2, 12
        // gives 2, and anything above 12 leaves -1.
        int currentIndex = -1;
        int strenthLevel = AllStrenthItem.StrenthLevel[0];
        
        for (int i = 1; i < AllStrenthItem.StrenthLevel.Length; i++)
        {
            if (m_allStrenthLevel >= strenthLevel && m_allStrenthLevel < AllStrenthItem.StrenthLevel[i])
            {
                currentIndex = i - 1;
                break;
            }
            else if (m_allStrenthLevel > strenthLevel && m_allStrenthLevel <= AllStrenthItem.StrenthLevel[i])
            {
                currentIndex = i;
                break;
            }
            strenthLevel = AllStrenthItem.StrenthLevel[i];
        }

        for (int i = 0; i < 5; i++)
        {
            (strengthData[i] as StrengthItemData).level = (int)ServerDataCache.Instance._playerOtherCheckInfo.level;
            (strengthData[i] as StrengthItemData).showLevel = currentIndex;
        }

        grid_strengthinfo.DataProvider = strengthData;
    }

    private uint GetAllStrenthLevel()
    {
        // Starts at 18 and takes the minimum over slots 0 to 5, so the result is the level of the
        // weakest equipped piece, capped at 18. Any empty slot makes it 0, and a missing storage
        // returns 0 at once.
        uint maxLevel = 18;

        for (uint i = 0; i < 6; i++)
        {
            if (ServerDataCache.Instance._playerOtherCheckInfo.m_ItemStorage == null)
            {
                return 0;
            }

            Item data = ServerDataCache.Instance._playerOtherCheckInfo.m_ItemStorage.GetItem(i);
            if (data != null)
            {
                maxLevel = Math.Min(maxLevel, data.GetEquipStrengthenLevel());
            }
            else
            {
                maxLevel = 0;
            }
        }

        return maxLevel;
    }
}
