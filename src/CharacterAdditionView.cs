/*
 * A table view that shows five strength bonus rows. On reset it takes the lowest strengthen level
 * across the six equipment items. It then finds which band of AllStrenthItem.StrenthLevel that
 * level falls in, and writes that band index and the hero level into every row before binding the
 * list to the grid. Awake sets a static instance and OnDestroy clears it.
 */
using System.Collections.Generic;
using ZalleVik;

public class CharacterAdditionView : TableForm
{
    private uint m_allStrenthLevel;
    public UIItemGrid grid_strengthinfo;
    public List<UIItemData> strengthData = new List<UIItemData>();

    static CharacterAdditionView mInstance;

    public static CharacterAdditionView Instance
    {
        get
        {
            return CharacterAdditionView.mInstance;
        }
    }

    protected override void Awake()
    {
        mInstance = this;

        // The row objects are created once here and updated in place by ShowStrenthAttr, which
        // casts the first five entries to StrengthItemData.
        for (int i = 0; i < 5; i++)
        {
            StrengthItemData StrenthData = new StrengthItemData();

            strengthData.Add(StrenthData);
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
        // With thresholds {0,10,20}: level 5 gives idx 0, level 10 gives idx 1 through the second
        // test, and level 20 gives idx 2. A level above the last threshold, or below the first,
        // leaves idx at -1.
        int idx = -1;
        for (int i = 1; i < AllStrenthItem.StrenthLevel.Length; ++i)
        {
            if (m_allStrenthLevel >= AllStrenthItem.StrenthLevel[i - 1] && m_allStrenthLevel < AllStrenthItem.StrenthLevel[i])
            {
                idx = i - 1;
                break;
            }
            else if (m_allStrenthLevel > AllStrenthItem.StrenthLevel[i - 1] && m_allStrenthLevel <= AllStrenthItem.StrenthLevel[i])
            {
                idx = i;
                break;
            }
        }

        for (int i = 0; i < 5; i++)
        {
            ((StrengthItemData)strengthData[i]).level = Hero.MyHero.Level;
            ((StrengthItemData)strengthData[i]).showLevel = idx;
        }

        grid_strengthinfo.DataProvider = strengthData;
    }

    uint GetAllStrenthLevel()
    {
        // The starting value 18 is the upper bound for the minimum. Any empty slot drops the
        // result to 0 for good, and a missing storage returns 0 at once.
        uint tempLevel = 18;
        for (uint i = 0; i < 6; ++i)
        {
            var storage = Hero.MyHero.GetItemStorage();
            if (storage == null)
            {
                return 0;
            }
            Item item = storage.GetItem(i);
            if (item != null)
            {
                tempLevel = System.Math.Min(tempLevel, item.GetEquipStrengthenLevel());
            }
            else
            {
                tempLevel = 0u;
            }
        }

        return tempLevel;
    }
}
