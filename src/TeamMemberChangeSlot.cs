/*
 * Grid cell for one team member in the team-editing view. OnReset shows class icon, level, name
 * and fighting value for a real member, or hides the info object for an empty seat. It also sets
 * the sibling TeamMemberDragItem's mTouchID. Empty seats get int.MaxValue and filled ones get
 * int.MinValue, the same pair the drop handler applies.
 */
using UnityEngine;
using ZalleVik;


public class TeamMemberChangeSlot : UIItemSlot
{
    public GameObject infoObj;

    public UISprite classIcon;
    public UILabel level;
    public UILabel name;
    public UILabel fighting;

    private BaseCommanderInfo.TeamMember mData;

	// 对外属性

	public BaseCommanderInfo.TeamMember Data { get { return mData; } }

	// 功能函数

    protected override void OnReset()
    {
        // All setup, including base.OnReset, is skipped when no UIDragDropContainer is an
        // ancestor, so Data keeps its previous value.
        if (GetComponentInParent<UIDragDropContainer>() == null) return;

        base.OnReset();

        mData = GetItemData<BaseCommanderInfo.TeamMember>();
           
        var drag = GetComponent<TeamMemberDragItem>();

        // A null member and a member with _guid 0 are both shown as empty, but only the null case
        // leaves Data null.
        if (mData == null || mData._guid == 0)
        {
            infoObj.SetActive(false);

            if( drag != null)
            {
                drag.mTouchID = int.MaxValue;
            }

            return;
        }
        else
        {
            infoObj.SetActive(true);

            IconSet.Instance.SetPlayerHeadIconClass(classIcon, (PlayerClass)mData._class);
            level.text = mData._level.ToString();
            name.text = mData._name;
            fighting.text = mData._fight.ToString();

            if (drag != null)
            {
                drag.mTouchID = int.MinValue;
            }
        }
    }

}
