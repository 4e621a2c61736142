/*
 * Team row in a team-editing view. OnReset reads a BattleTeam, shows its one-based number and
 * total fighting value, and feeds the member grid a list padded to five entries, with null for
 * empty positions. It then swaps child slot positions based on which TeamMemberChangeSlot children
 * hold Data. After a drag swap, TeamMemberDragItem calls RefreshFighting, which re-sums the total
 * from the child slots rather than from the stored team.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZalleVik;


public class TeamChangeSlot : UIItemSlot
{
    public UILabel teamNum;
    public UILabel teamFighting;
    public UIItemGrid memberGrid;

    public BaseCommanderInfo.BattleTeam data;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<BaseCommanderInfo.BattleTeam>();

        if (data != null)
        {
            // The string fetched by id is used as a format string with the one-based slot index as
            // its single argument.
            teamNum.text = string.Format(DataManager.GetStringLangById(510000873), nIndex + 1);

            UInt32 fight = 0;
            for (int i = 0; i < data._members.Count; ++i)
            {
                // Members with a zero _guid are empty seats and add nothing to the total.
                if (data._members[i]._guid != 0)
                {
                    fight += data._members[i]._fight;
                }
            }
            teamFighting.text = fight.ToString();

            List<UIItemData> list = new List<UIItemData>();
            // The grid always receives exactly five entries; members beyond the fifth are not
            // shown, and missing ones become null.
            for (int i = 0; i < 5; ++i)
            {
                if (data._members.Count > i)
                {
                    list.Add(data._members[i]);
                }
                else
                {
                    list.Add(null);
                }
            }
            memberGrid.DataProvider = list;

            // 顺序排下
            SortChildPos();
        }
    }

    /// <summary>
    /// Walks children in array order, with index counting slots that have Data so far. When a
    /// filled slot sits later in the array than that count, its localPosition is swapped with the
    /// slot at array position index. For example, with [empty, A], A takes slot 0's position and
    /// slot 0 takes A's. A slot whose member has _guid 0 still has non-null Data here.
    /// </summary>
    private void SortChildPos()
    {
        TeamMemberChangeSlot[] slots = GetComponentsInChildren<TeamMemberChangeSlot>();
        if (slots.Length > 0)
        {
            byte index = 0;

            for (int i = 0; i < slots.Length; ++i)
            {
                if (slots[i].Data != null)
                {
                    if (i > index)
                    {
                        Vector3 pos = slots[i].transform.localPosition;
                        slots[i].transform.localPosition = slots[index].transform.localPosition;
                        slots[index].transform.localPosition = pos;
                    }

                    index++;
                }
            }
        }
    }

    public void RefreshFighting()
    {
        uint fight = 0;

        TeamMemberChangeSlot[] slots = GetComponentsInChildren<TeamMemberChangeSlot>();
        if(slots.Length > 0)
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                // Unlike SortChildPos, this also skips Data whose _guid is 0. A row with no member
                // slots shows 0.
                if (slots[i].Data != null && slots[i].Data._guid != 0)
                {
                    fight += slots[i].Data._fight;
                }
            }

            
        }

        teamFighting.text = fight.ToString();
    }
}
