// Rank-list ids as SendGetRankingList sends them and ServerDataCache._rankListCache is indexed by; the code fixes 0 (level), 1 (power), 2 (gang), 9 (async arena), 10 (smash), 12 and 13 (recharge and consume).
public enum OPERATE_RANKING_LIST
{
    OPRATE_GET_CONSUMER = 13,
    OPRATE_GET_RECHARGED = 12,
}
