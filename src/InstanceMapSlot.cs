/*
 * One dungeon map button. It is locked while the hero's level is below the map's minimum. When
 * clicked, it opens the dungeon form or shows the required level.
 */
using UnityEngine;

public class InstanceMapSlot : MonoBehaviour 
{
    public int m_mapInstanceLevel = 0;
    public UISprite m_lock;
    public UILabel m_levelLabel;

    /// <summary>
    /// Replaced by the map's min_level on refresh. The default appears in the tip only if no
    /// refresh has run while a hero exists.
    /// </summary>
    private uint m_requiredPlayerLevel = 10;

	void Start () 
	{
        OnReset();
	}

    public void OnReset()
    {
        RefreshItemLock();
    }

    private void RefreshItemLock()
    {
        if (Hero.MyHero != null)
        {
            MapInfo mapInfo = DataManager.GetDungeonMapInfoByInstanceLevel((uint)m_mapInstanceLevel);
			m_requiredPlayerLevel = mapInfo.min_level;
            if (Hero.MyHero.GetLevel() >= m_requiredPlayerLevel)
            {
                m_lock.gameObject.SetActive(false);
            }
            else
            {
                m_lock.gameObject.SetActive(true);
            }
			// Example: a name of "A-B" with a minimum of 20 gives the label A, then a line break,
			// then lv20.
			string[] levelInfo = mapInfo.name.Split('-');
			m_levelLabel.text = levelInfo[0] + "\nlv" + m_requiredPlayerLevel;
			m_levelLabel.color = Color.white;
        }
    }   

	void Update () 
	{
	}   

    void OnClickItem()
    {
        if (!m_lock.gameObject.activeSelf)
        {
            ZalleVik.MainUILayer.Instance.PushFormOne(ZalleVik.FormType.FORM_TYPE_JIHAD);
        }
        else
        {
            string tipStr = string.Format("{0}:{1}", DataManager.GetCommomState(StateName.eNeedLevel), m_requiredPlayerLevel);
            HintUILayer.Instance.PopMsgBox(tipStr);
        }
    }
}
