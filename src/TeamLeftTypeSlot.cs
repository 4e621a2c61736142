/*
 * A foldable group entry in the team hall list. It shows the group name and holds a child grid of
 * maps, and a selection in that grid goes to TeamHallForm.MapChangeSelect. The all-match flag
 * appears only on the first entry while matching is on.
 */
using UnityEngine;
using ZalleVik;

public class TeamLeftTypeSlot : UIItemSlot
{
    public UILabel lbl_name;
    public UIItemGrid grid;
    public GameObject openFlag;
    public GameObject allMatchFlag;

    public TeamLeftData data;

    protected override void Awake()
    {
        base.Awake();
        openFlag.SetActive(false);
        // TeamHallForm.Instance must exist before this slot wakes; OnDestroy detaches the same
        // handler again.
        grid._OnSelect += TeamHallForm.Instance.MapChangeSelect;
    }

    void OnDestroy()
    {
        if (TeamHallForm.Instance != null)
        {
            grid._OnSelect -= TeamHallForm.Instance.MapChangeSelect;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<TeamLeftData>();
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        lbl_name.text = data.name;
        // The child list is filled while briefly active and then left folded.
        grid.gameObject.SetActive(true);
        grid.DataProvider = data.gridList;
        grid.gameObject.SetActive(false);
        if (allMatchFlag != null)
        {
            allMatchFlag.SetActive(nIndex == 0 && TeamHandler.m_isMathing);
        }
    }
}
