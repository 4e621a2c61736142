/*
 * Holds one gang building's type and levels, and decides whether the current player may upgrade
 * it. SetGangLevelConfig finds the config row for the type and current level, plus the row after
 * it. CanUpdate calls SetGangLevelConfig when needed, then checks rank, level cap, gang money and
 * required items. For type 0 it also checks the sum of the other buildings' levels.
 */
using System.Collections.Generic;
using ProtoTable;
using ZalleVik;
using UnityEngine;

public class GangUpdateBuildData : UIItemData
{
    public uint buildType;
    public uint currLevel;
    public uint maxLevel;
    public GangLevelConfig currBuild;
    public GangLevelConfig nextBuild;

    public void SetGangLevelConfig()
    {
        // Linear search. If no row matches, currBuild keeps its earlier value.
        foreach (KeyValuePair<uint, GangLevelConfig> item in GangLevelConfig.mTemplateList)
        {
            if (item.Value.type == buildType && item.Value.level == currLevel)
            {
                currBuild = item.Value;
                break;
            }
        }

        if (currBuild != null)
        {
            // The row at the next id must have the same type. If it has another type, currBuild is
            // the last level and nextBuild becomes null.
            if (GangLevelConfig.mTemplateList.TryGetValue(currBuild.id + 1, out nextBuild))
            {
                if (nextBuild.type != buildType)
                {
                    nextBuild = null;
                }
            }
        }
    }

    public bool CanUpdate()
    {
        if (Hero.MyHero.m_gang == null)
        {
            return false;
        }
        if (Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_MASTER ||
                Hero.MyHero.m_gang.GetMySelfTitle() == GANG_TITLE_TYPE.TT_SUBMASTER)
        {
            if (currBuild == null)
            {
                SetGangLevelConfig();
            }
            if (currBuild == null)
            {
                return false;
            }
            if (nextBuild == null)
            {
                return false;
            }
            if (maxLevel > currLevel && currBuild.needMoney <= Hero.MyHero.m_gang.m_gangInfo.money)
            {
                // Only the first two required item slots are checked.
                for (int i = 0; i < 2; i++)
                {
                    if (Hero.MyHero.m_gang.GetItemCount(currBuild.needitemid[i]) < currBuild.needitemcount[i])
                    {
                        return false;
                    }
                }
                // Example for type 0: other buildings at levels 3, 2 and 4 sum to 9, and that sum
                // must reach currBuild.levelCount.
                if (buildType == 0)
                {
                    int sum = 0;
                    for (int i = 1; i < (int)GangLevelConfig.BUILD_TYPE.GUILD_BUILD_MAX; i++)
                    {
                        sum += Hero.MyHero.m_gang.m_gangBuild.buildlevel[i];
                    }
                    if (sum < currBuild.levelCount)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        return false;
    }
}
