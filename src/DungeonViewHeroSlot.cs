/*
 * Fills one team-member slot from its SlotData each time the slot resets. A nonzero guid shows the
 * class head icon, level, name and fight value. The name is grayed when the member is offline, and
 * m_On is switched on. A zero guid shows only m_Off. Either object may be unassigned, since both
 * are null-checked.
 */
using UnityEngine;
using ZalleVik;

public class DungeonViewHeroSlot : UIItemSlot
{
    public UISprite m_icon;
    public UILabel m_name;
    public UILabel m_level;
    public UILabel m_fight;
    public UISprite m_iconLeader;
    public GameObject m_On;
    public GameObject m_Off;
    /// <summary>
    /// Refetched through GetItemData on every reset; a null result leaves the widgets showing
    /// whatever they had before.
    /// </summary>
    SlotData data;
    public GameObject[] gbStar = new GameObject[2];

    protected override void OnReset()
    {
        base.OnReset();
        data = GetItemData<SlotData>();
        if (data == null)
        {
            return;
        }
        // A zero guid marks an empty place, and in that case none of the other SlotData fields are
        // read.
        if (data.m_guid != 0)
        {
            m_icon.spriteName = IconSet.Instance.GetPlayerHeadIconByClass((PlayerClass)data.m_class);
            m_level.text = string.Format(DataManager.GetStringLangById(510000617), data.m_level);
            m_name.text = data.m_name;
            m_fight.text = data.m_fight.ToString();

            m_name.color = data.m_isOnline ? Color.white : Color.gray;
            if (m_On != null)
            {
                m_On.SetActive(true);
            }
            if (m_Off != null)
            {
                m_Off.SetActive(false);
            }
        }
        else
        {
            if (m_On != null)
            {
                m_On.SetActive(false);
            }
            if (m_Off != null)
            {
                m_Off.SetActive(true);
            }
        }
    }

    public class SlotData : UIItemData
    {
        public ulong m_guid;
        public int m_level;
        public uint m_class;
        public uint m_fight;
        public bool m_isOnline;
        public bool m_isLeader;
        public string m_name = string.Empty;
    }
}
