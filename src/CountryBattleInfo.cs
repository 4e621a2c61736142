/*
 * CountryBattleInfo holds one gang's id, name and master, plus an apply list of
 * CountryBattleApplyData rows typed as UIItemData. Clear resets all of it, and RemoveGangId
 * deletes one applicant.
 */
using System.Collections.Generic;

public class CountryBattleApplyData : ZalleVik.UIItemData
{
    public uint gangId;
    public string gangName;
    public string masterName;
    public uint gangLevel;


}

public class CountryBattleInfo
{
    public uint gangId;
    public string gangName;
    public string masterName;

    public List<ZalleVik.UIItemData> m_applyList = new List<ZalleVik.UIItemData>();


    public void Clear()
    {
        gangId = 0;
        gangName = string.Empty;
        masterName = string.Empty;
        m_applyList.Clear();
    }

    /// <summary>
    /// Removes only the first entry whose gangId matches and returns true; returns false if none
    /// match. Every entry must be a CountryBattleApplyData, because the cast result is
    /// dereferenced.
    /// </summary>
    public bool RemoveGangId(uint gangId)
    {
        for (int i = 0; i < m_applyList.Count; i++ )
        {
            if ((m_applyList[i] as CountryBattleApplyData).gangId == gangId)
            {
                m_applyList.RemoveAt(i);
                return true;
            }
        }

        return false;
    }
}
