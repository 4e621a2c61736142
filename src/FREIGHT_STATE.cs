public enum FREIGHT_STATE
{
    FSS_FILLED = 0,
    FSS_NOT_FILL = 1,
}
