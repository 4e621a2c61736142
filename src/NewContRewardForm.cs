/*
 * Lists the ArenaReward entries whose type equals rewardType. Set rewardType before the form
 * resets, because each reset rebuilds rewardData from scratch and rebinds the grid.
 */
using System.Collections.Generic;
using ZalleVik;

public class NewContRewardForm : Form
{
    public static NewContRewardForm Instance;

    public UIItemGrid rewardGrid;
    public uint rewardType;
    public List<UIItemData> rewardData = new List<UIItemData>();

    public override FormType GetFormType()
    {
        return FormType.FORM_TYPE_CONT_REWARD;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    void OnDestroy()
    {
        // Clears the static only if it still points here.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        rewardData.Clear();
        // Walks the table by index, from 0 to Count minus one.
        for (int i = 0; i < ArenaReward.mTemplateList.Count; i++)
        {
            if (ArenaReward.mTemplateList[i].type == rewardType)
            {
                rewardData.Add(ArenaReward.mTemplateList[i]);
            }
        }
        rewardGrid.DataProvider = rewardData;
    }

    void OnClickClose()
    {
        SafeClose();
    }
}
