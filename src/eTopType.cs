// Number of rank lists: the rank caches hold one entry per rank-list id, 0 to 13.
public enum eTopType
{
    eTopType_MaxNum = 14,
}
