/*
 * Keeps the most recent combat logs in one shared list, oldest first.
 */
using System.Collections.Generic;

public class CombatLogMgr
{
    public const int MaxLogCount = 100;

    private static CombatLogMgr mInstance = new CombatLogMgr();
    public static CombatLogMgr Instance
    {
        get { return mInstance; }
    }

    public List<CombatLog> m_Logs = new List<CombatLog>();

    public void AddCombatLog(CombatLog log)
    {
        m_Logs.Add(log);
        // Once the list passes 100 entries the oldest is dropped, so it never holds more than 100
        // after an add.
        if (m_Logs.Count > MaxLogCount)
        {
            m_Logs.RemoveAt(0);
        }
    }
}
