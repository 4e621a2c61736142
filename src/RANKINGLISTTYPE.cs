// Rank-list ids as SendGetRankingList sends them and ServerDataCache._rankListCache is indexed by; the code fixes 0 (level), 1 (power), 2 (gang), 9 (async arena), 10 (smash), 12 and 13 (recharge and consume). LVL and LEVEL are both the level list.
public enum RANKINGLISTTYPE
{
    RANKINGLISTTYPE_LVL = 0,
    RANKINGLISTTYPE_FIGHTING = 1,
    RANKINGLISTTYPE_LEVEL = 0,
    RANKINGLISTTYPE_JIANGSHAN_BANGHUI = 2,
}
