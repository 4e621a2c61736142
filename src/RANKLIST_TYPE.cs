// Rank-list ids as SendGetRankingList sends them and ServerDataCache._rankListCache is indexed by; the code fixes 0 (level), 1 (power), 2 (gang), 9 (async arena), 10 (smash), 12 and 13 (recharge and consume).
public enum RANKLIST_TYPE
{
    RANKLIST_CONSUMERMOUNT = 13,
    RANKLIST_RECHARGEMOUNT = 12,
    RANKLIST_CORP_COMBAT = 2,
    RANKLIST_ASYNC_ARENA = 9,
}
