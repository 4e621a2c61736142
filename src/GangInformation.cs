/*
 * Holds one guild's fields as plain public data with no behaviour. Strings start empty rather than
 * null and the collections start empty, so code that reads them needs no null checks before they
 * are filled.
 */
using System.Collections.Generic;
using ZalleVik;

// One guild as the server describes it (Gang.ReadGangInfo), for the hero's own guild and the
// guild lists.
public class GangInformation : UIItemData
{
    public uint Id;
    public string name = string.Empty;
    public uint gangicon;
    public uint level;
    public uint money;
    public uint gold;
    public string mastername = string.Empty;
    public string notice = string.Empty;
    public uint number;
    public uint fighting;
    public uint exp;
    public int extAddNum;
    public string gauntlet = string.Empty;
    public string gauntleted = string.Empty;
    public uint maxNum;
    public string m_Notice = string.Empty;
    /// <summary>
    /// Two dictionaries with uint keys, kept beside the gauntlet and gauntleted strings.
    /// </summary>
    public Dictionary<uint, GangGauntInfo> gauntletInfo = new Dictionary<uint, GangGauntInfo>();
    public Dictionary<uint, GangGauntInfo> gauntletedInfo = new Dictionary<uint, GangGauntInfo>();

    public string spells = string.Empty;
    public uint activityOpenBossCount;
    public uint activityBossItem;
    public uint activityOpenBossTime;
    public uint donateCount;
    public uint beginTotemTime;
    public uint getGoldTime;
    public uint manorGoldProduction;
    public uint lastFiDonateTime;
    public int FiDonateCount;
    /// <summary>
    /// The guild spells and arrow spells are held as UIItemData lists, so item grids can show them.
    /// </summary>
    public List<UIItemData> m_GangSpell = new List<UIItemData>();
    public List<UIItemData> m_GangArrowSpell = new List<UIItemData>();
    public uint bossDiff;
    public uint nAutoAcceptType;
}
