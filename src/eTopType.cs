// Number of rank lists: the rank caches hold one entry per rank-list id, 0 to 14 (14: the integral activity).
public enum eTopType
{
    eTopType_MaxNum = 15,
}
