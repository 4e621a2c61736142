// VIP service kinds of the VIP service table; the kinds VipService.VIPSERVICETYPE names (1 to 14) keep its numbers, the others follow.
public enum VIPSERVICETYPE
{
    VIPSERVICE_BABEL_CARD = 15,
    VIPSERVICE_BIAO_CHE = (int)VipService.VIPSERVICETYPE.VIPSERVICETYPE_BIAOJU_BUY_ENTER_TIMES,
    VIPSERVICE_POWER_TIME = 16,
    AUCTION_SALE = 17,
}
