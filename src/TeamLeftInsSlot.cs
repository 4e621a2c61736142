/*
 * A list entry for one instance map. It shows the map name, and shows the matching flag when
 * matching is on and TeamHallForm has this map selected. An entry without TeamInsData hides
 * itself.
 */
using UnityEngine;
using ZalleVik;

public class TeamLeftInsSlot : UIItemSlot
{
    public UILabel lbl_name;
    public GameObject matchingFlag;

    public TeamInsData data;
    public uint mapId;

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<TeamInsData>();
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }
        mapId = data.mapId;
        lbl_name.text = data.mapName;
        if (matchingFlag != null)
        {
            matchingFlag.SetActive(TeamHandler.m_isMathing && TeamHallForm.curSelectMapId == mapId);
        }
    }
}
